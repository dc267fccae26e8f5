/*
 * Builds the request that saves a panorama scheme. It carries the user identity from the token,
 * the chosen product and seam ids, the scheme name, six face images and a thumbnail as base64
 * text, and the current language.
 */
namespace com.sytelor
{
	public class PanoramaAddRequestModel : RequestModel
	{
		public string user_id;
		public string user_type;
		public string[] product_ids; // ProductModel.id
		public string[] seam_ids; // SeamModel.id
		public string room_type_id;
		public string style_type_id;
		public string room_scene_id;
		public string name; // 方案名
		public bool type; // 是否新方案
		public string app_identifier;
		
		public string thumbnail; // 缩略图（base64）
		public string front; // 远景贴图（base64）
		public string back; // 近景贴图（base64）
		public string left; // 左一贴图（base64）
		public string right; // 右二贴图（base64）
		public string up; // 天顶贴图（base64）
		public string down; // 地面贴图（base64）
		
		public string lang;

		public PanoramaAddRequestModel (TokenResponseModel token, string[] productIDs, string[] seamIds, string name,
			string thumbnialBase64, string frontBase64, string backBase64, string leftBase64, string rightBase64,
			string upBase64, string downBase64)
		{
			user_id = token.user_id;
			user_type = token.user_type;
			product_ids = productIDs;
			seam_ids = seamIds;
			// Room, style and scene ids come from the room opened by
			// HouseSceneItemModel.OpenRoomScene. With no room open, they are sent as empty
			// strings.
			if (AppConfig.CurrentRoomSceneInstance != null) {
				room_type_id = AppConfig.CurrentRoomSceneInstance.room_type_id;
				style_type_id = AppConfig.CurrentRoomSceneInstance.style_type_id;
				room_scene_id = AppConfig.CurrentRoomSceneInstance.id;
			} else {
				room_type_id = string.Empty;
				style_type_id = string.Empty;
				room_scene_id = string.Empty;
			}
			this.name = name;
			// This constructor always sets type to false.
			type = false;
			app_identifier = "BeltaNix";
			thumbnail = thumbnialBase64;
			front = frontBase64;
			back = backBase64;
			left = leftBase64;
			right = rightBase64;
			up = upBase64;
			down = downBase64;
			lang = Singleton<LanguageManager>.Instance.CurrentLanguageAbbr;
		}
	}
}
