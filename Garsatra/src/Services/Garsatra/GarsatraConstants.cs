namespace Garsatra.Services.Garsatra
{
	public static class GarsatraConstants
	{
		public const string ApiDomain = "https://api.garsatra.example";
		public const string BaseDomain = "https://garsatra.example";
		const string FacebookOAuth = "www.facebook.com/v3.0/dialog/oauth";
		const string FacebookAppId = "YOUR_FACEBOOK_APP_ID";
		const string FacebookAppScope = "user_photos,email";
		const string FacebookResponseType = "code";
		public static readonly string FacebookRedirectUri = "https://api.garsatra.example/facebook_login/app";

		public static readonly string FacebookLoginRequest = "https://" + FacebookOAuth + "?" +
		                                                     "client_id=" + FacebookAppId +
		                                                     "&redirect_uri=" + FacebookRedirectUri +
		                                                     "&scope=" + FacebookAppScope +
		                                                     "&response_type=" + FacebookResponseType +
		                                                     "&state={0}";
	}
}
