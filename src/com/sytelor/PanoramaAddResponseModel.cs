/*
 * Parses the JSON for one added panorama into item, with isWriteToCache turned off.
 */
namespace com.sytelor
{
	using LitJson;

	public class PanoramaAddResponseModel : ResponseModel
	{
		public PanoramaItemModel item;
		
		public PanoramaAddResponseModel ()
		{
			isWriteToCache = false;
		}
		
		public void JsonToObject (string jsonText)
		{
			item = JsonMapper.ToObject<PanoramaItemModel> (jsonText);
		}
	}
}
