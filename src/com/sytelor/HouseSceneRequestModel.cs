/*
 * Builds the house scene list request from the signed-in user's token, adding the current
 * language, a fixed app identifier and tree_struct set to true.
 */
namespace com.sytelor
{
	public class HouseSceneRequestModel : RequestModel
	{
		public string user_id;
		public string user_type;
		public string store_id;
		public string lang;
		public bool tree_struct;
		public string app_identifier;
		
		public HouseSceneRequestModel (TokenResponseModel token)
		{
			user_id = token.user_id;
			user_type = token.user_type;
			store_id = token.store_id;
			lang = Singleton<LanguageManager>.Instance.CurrentLanguageAbbr;
			tree_struct = true;
			app_identifier = "BeltaNix";
		}
	}
}
