// Stands in for the Twitter plug-in: TwitterR.AccessTokenResponse, a user's access token and secret.
namespace TwitterR
{
	public class AccessTokenResponse
	{
		public string Token;
		public string TokenSecret;
	}
}
