/*
 * Request that adds favorites, carrying the token's access token and the given list, and a
 * response that turns off isWriteToCache.
 */
using System.Collections.Generic;
using LitJson;

namespace com.sytelor
{
	public class GoodsFavoriteAddRequestModel : RequestModel
	{
		public string access_token;
		public List<GoodsFavoriteItemModel> favorite_list;
		
		public GoodsFavoriteAddRequestModel (TokenResponseModel token, List<GoodsFavoriteItemModel> list) {
			access_token = token.access_token;
			// The list is kept by reference, so later changes to it show in this request.
			favorite_list = list;
		}
	}
	
	public class GoodsFavoriteAddResponseModel : ResponseModel
	{
		public GoodsFavoriteAddResponseModel () {
			isWriteToCache = false;
		}
	}
}
