/*
 * City entries, plus the request for cities by store, language and a fixed app identifier.
 */
namespace com.sytelor
{
    public class CityItemModel : ItemModel
    {
        public string id;
        public string name;
        public string initial;
        public string order;
    }

    public class CityRequestModel : RequestModel
    {
        public string store_id;
        public string lang;
        public string app_identifier;

        public CityRequestModel(TokenResponseModel token) : base()
        {
            store_id = token.store_id;
            // The language is read once at construction, so a later language switch needs a new
            // request object.
            lang = Singleton<LanguageManager>.Instance.CurrentLanguageAbbr;
            app_identifier = "BeltaNix";
        }
    }
}
