/*
 * Groups room scenes under the house scene id they belong to.
 */
using System.Collections.Generic;

namespace com.sytelor
{
	public class RoomSceneDictItemModel : ItemModel
	{
		public string house_scene_id;
		public List<RoomSceneItemModel> room_list;
		
		public RoomSceneDictItemModel () {
		}
	}
}
