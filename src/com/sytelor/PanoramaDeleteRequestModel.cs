/*
 * Builds a panorama delete request from the token's access token and the panorama's id.
 */
namespace com.sytelor
{
	public class PanoramaDeleteRequestModel : RequestModel
	{
		public string access_token;
		public string panorama_id;
		
		public PanoramaDeleteRequestModel (TokenResponseModel token, string panoramaID)
		{
			access_token = token.access_token;
			panorama_id = panoramaID;
		}
	}
}
