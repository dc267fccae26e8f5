/*
 * Guest entries with helpers for time, sex and calling, plus the request that lists guests for the
 * token's access_token.
 */
using LitJson;

namespace com.sytelor
{
    public class GuestItemModel : ItemModel
    {
        public string guest_id;
        public string guest_name;
        public string guest_mobile;
        public string guest_sex;
        public string guest_addtime;
        public TryoutItemModel tryoutItem;

        public string GetCreationTime()
        {
            // Passes guest_addtime unchanged to DateTimeUtility.ConvertToUniversalTime and returns
            // its string.
            return DateTimeUtility.ConvertToUniversalTime(guest_addtime);
        }

        public bool IsMale()
        {
            // Only "1" counts as male; "0", null or any other value gives false.
            return guest_sex == "1" ? true : false;
        }

        /// <summary>
        /// Passes guest_mobile to NativeManager.CallPhone unchanged.
        /// </summary>
        public void CallPhone()
        {
            NativeManager.CallPhone(guest_mobile);
        }
    }

    public class GuestRequestModel : RequestModel
    {
        public string access_token;

        public GuestRequestModel(TokenResponseModel token) : base()
        {
            access_token = token.access_token;
        }
    }
}
