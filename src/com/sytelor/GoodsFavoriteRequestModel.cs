/*
 * Models for reading favorites: an item holding one goods_commonid, a request carrying only the
 * access token, and a response that parses a JSON array of items into list.
 */
using System.Collections.Generic;
using LitJson;

namespace com.sytelor
{
	public class GoodsFavoriteItemModel : ItemModel
	{
		public string goods_commonid;
		
		public GoodsFavoriteItemModel () {
		}
		
		/// <summary>
		/// Wraps one product id as a favorite entry.
		/// </summary>
		public GoodsFavoriteItemModel (string productID) {
			goods_commonid = productID;
		}
	}
	
	public class GoodsFavoriteRequestModel : RequestModel
	{
		public string access_token;
		
		public GoodsFavoriteRequestModel (TokenResponseModel token) {
			access_token = token.access_token;
		}
	}
	
	public class GoodsFavoriteResponseModel : ResponseModel
	{
		public List<GoodsFavoriteItemModel> list;
		
		public GoodsFavoriteResponseModel () {
		}
		
		/// <summary>
		/// Replaces list with the parsed array; jsonText must hold an array of objects with
		/// goods_commonid.
		/// </summary>
		public void JsonToObject (string jsonText) {
			list = JsonMapper.ToObject<List<GoodsFavoriteItemModel>>(jsonText);
		}
	}
}
