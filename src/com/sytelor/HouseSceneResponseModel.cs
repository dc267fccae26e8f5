/*
 * Parses a JSON array into the house scene dictionary list, replacing any earlier list.
 */
namespace com.sytelor
{
	using System.Collections.Generic;
	
	using LitJson;

	public class HouseSceneResponseModel : ResponseModel
	{
		public List<HouseSceneDictItemModel> list;
		
		public void JsonToObject (string jsonText)
		{
			list = JsonMapper.ToObject<List<HouseSceneDictItemModel>> (jsonText);
		}
	}
}
