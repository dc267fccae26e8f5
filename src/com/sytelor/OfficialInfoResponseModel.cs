/*
 * Holds official contact details and opens the forgot-password page, the website or a phone call
 * through NativeManager.
 */
namespace com.sytelor
{
	public class OfficialInfoResponseModel : ResponseModel
	{
		public string forgot_password_url;
		public string website_url;
		public string contact;
		
		public void OnForgotPassword ()
		{
			if (!string.IsNullOrEmpty (forgot_password_url)) {
				NativeManager.OpenURL (forgot_password_url);
			}
		}
		
		public void OpenWebsite ()
		{
			if (!string.IsNullOrEmpty (website_url)) {
				NativeManager.OpenURL (website_url);
			}
		}
		
		public void CallPhone ()
		{
			// Unlike the two URL methods, this passes contact on without an empty check.
			NativeManager.CallPhone (contact);
		}
	}
}
