/*
 * Request and response for the goods-common list: the request copies the user and store ids from a
 * token, and the response parses a JSON array into GoodsCommonDictItemModel items.
 */
using System.Collections.Generic;
using LitJson;

namespace com.sytelor
{
	public class GoodsCommonRequestModel : RequestModel
	{
		public string user_id;
		public string user_type;
		public string store_id;
		
		/// <summary>
		/// token must not be null; its ids are copied once here.
		/// </summary>
		public GoodsCommonRequestModel (TokenResponseModel token)
		{
			user_id = token.user_id;
			user_type = token.user_type;
			store_id = token.store_id;
		}
	}
	
	public class GoodsCommonResponseModel : ResponseModel 
	{
		public List<GoodsCommonDictItemModel> list;
		
		public GoodsCommonResponseModel () {
		}
		
		public void JsonToObject (string jsonText) {
			list = JsonMapper.ToObject<List<GoodsCommonDictItemModel>>(jsonText);
		}
	}
}
