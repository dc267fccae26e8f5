/*
 * Delete-guest reply with a status flag. isWriteToCache is cleared.
 */
namespace com.sytelor
{
    public class GuestDeleteResponseModel : ResponseModel
    {
        public bool status;
        public GuestDeleteResponseModel() : base() {
            isWriteToCache = false;
        }

    }
}
