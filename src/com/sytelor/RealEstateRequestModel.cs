/*
 * Request for real estates sending the token's store_id with a fixed app identifier, and a
 * response that parses a JSON array into city groups.
 */
using System.Collections.Generic;
using LitJson;

namespace com.sytelor
{
	public class RealEstateRequestModel : RequestModel
	{
		public string store_id;
		public string app_identifier;
		
		public RealEstateRequestModel (TokenResponseModel token) {
			store_id = token.store_id;
			// A constant, so every request sends the same value.
			app_identifier = "BeltaNix";
		}
	}
	
	public class RealEstateResponseModel : ResponseModel
	{
		public List<RealEstateDictItemModel> list;
		
		public RealEstateResponseModel () {
		}
		
		public void JsonToObject (string jsonText) {
			list = JsonMapper.ToObject<List<RealEstateDictItemModel>>(jsonText);
		}
	}
}
