/*
 * Request to delete one guest, identified by guest_id and sent with the token's access_token.
 */
namespace com.sytelor
{
    public class GuestDeleteRequestModel : RequestModel
    {
        public string access_token;
        public string guest_id;

        public GuestDeleteRequestModel(TokenResponseModel token, string guestID) : base()
        {
            access_token = token.access_token;
            guest_id = guestID;
        }
    }
}
