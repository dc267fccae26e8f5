/*
 * Request recording a scheme share. Token, scene, device type and joined product ids are always
 * set, and the share-type-specific fields are filled by the switch.
 */
namespace com.sytelor
{
    public class RecordSchemeShareRequestModel : RequestModel
    {
        public string access_token;
        public string scene_id;
        public string scheme_device;
        public string scheme_share;
        public string product_ids;
        public string scheme_image;
        public string area_ids;
        public string scheme_desc;

        /// <summary>
        /// No base() is written, so the parameterless RequestModel constructor runs implicitly.
        /// productIds is always joined and string.Join throws on a null array, so it must be
        /// non-null. areaIds is joined only for OfficialWebsite.
        /// </summary>
        public RecordSchemeShareRequestModel(TokenResponseModel token, string sceneId, SharePlatformType shareType, string[] productIds, string imageStr, string[] areaIds, string desc)
        {
            access_token = token.access_token;
            scene_id = sceneId;

            scheme_device = SystemInfoUtility.DeviceType;
            // Joins with commas and no spaces: {"12","7"} becomes "12,7", and an empty array gives
            // an empty string.
            product_ids = string.Join(",", productIds);
            switch (shareType)
            {
                // Only the official-website share sends image, area ids and description. Other
                // types leave those three fields null, and unmatched types get "Unknown".
                case SharePlatformType.OfficialWebsite:
                    scheme_share = "official";
                    scheme_image = imageStr;
                    area_ids = string.Join(",", areaIds);
                    scheme_desc = desc;
                    break;
                case SharePlatformType.QQFriend:
                    scheme_share = "qq";
                    break;
                case SharePlatformType.WechatFriend:
                    scheme_share = "wechat_friends";
                    break;
                case SharePlatformType.WechatMoment:
                    scheme_share = "wechat_moments";
                    break;
                case SharePlatformType.LocalAlbum:
                    scheme_share = "local_album";
                    break;
                default:
                    scheme_share = "Unknown";
                    break;
            }


        }
    }
}
