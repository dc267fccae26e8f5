/*
 * Holds a directory prefix per asset kind. HouseSceneItemModel joins house_small_image or
 * house_large_image with file names and passes house_asset to bundle loads.
 */
namespace com.sytelor
{
	public class OfficialResourceDirResponseModel : ResponseModel
	{
		public string paving_thumbnail;
		public string paving_mask;
		public string paving_gap;
		public string room_large_image;
		public string room_medium_image;
		public string room_small_image;
		public string room_asset;
		public string house_small_image;
		public string house_medium_image;
		public string house_large_image;
		public string house_asset;
	}
}
