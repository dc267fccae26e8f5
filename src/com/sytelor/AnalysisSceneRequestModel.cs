/*
 * Analytics request naming one room scene: store_id, user_type and user_id are copied from the
 * token, and room_scene_id comes from the caller, so the token must be non-null.
 */
namespace com.sytelor
{
    public class AnalysisSceneRequestModel : RequestModel
    {
        public string store_id;
        public string user_type;
        public string user_id;
        public string room_scene_id;
        public AnalysisSceneRequestModel(TokenResponseModel token, string roomSceneId) : base()
        {
            store_id = token.store_id;
            user_type = token.user_type;
            user_id = token.user_id;
            room_scene_id = roomSceneId;
        }
    }
}
