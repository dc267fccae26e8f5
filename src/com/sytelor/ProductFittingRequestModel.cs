/*
 * Request for product fittings scoped to the token's store_id, and a response that parses a JSON
 * array into per-product ProductFittingDictItemModel groups.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine.UI;

namespace com.sytelor
{
	public class ProductFittingRequestModel : RequestModel
	{
		public string store_id;
		
		public ProductFittingRequestModel (TokenResponseModel token) {
			store_id = token.store_id;
		}
	}
	
	public class ProductFittingResponseModel : ResponseModel
	{
		public List<ProductFittingDictItemModel> list;
		
		public ProductFittingResponseModel () {
		}
		
		public void JsonToObject (string jsonText) {
			list = JsonMapper.ToObject<List<ProductFittingDictItemModel>>(jsonText);
		}
	}
}
