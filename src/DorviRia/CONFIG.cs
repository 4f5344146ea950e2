/*
 * Holds the OAuth endpoints, the tweet posting endpoint and the hashtag used for posting to
 * Twitter. It also holds the app credentials, which stay assignable at run time.
 */
namespace DorviRia
{
	using UnityEngine;

	public static class CONFIG
	{
		public static string CONSUMER_KEY      = string.Empty;
		public static string CONSUMER_SECRET   = string.Empty;

		public const string  URL_OAUTH_GET_REQUEST_TOKEN = "https://api.twitter.com/oauth/request_token";
		public const string  URL_OAUTH_GET_ACCESS_TOKEN  = "https://api.twitter.com/oauth/access_token";
		public const string  URL_XAUTH_GET_ACCESS_TOKEN  = "https://api.twitter.com/oauth/access_token";
		public const string  URL_USER_AUTH_PAGE          = "https://api.twitter.com/oauth/authorize";
		public const string  URL_POST_TWEET              = "https://api.twitter.com/1.1/statuses/update.json";

		/// <summary>
		/// Starts with a space so it can be appended directly after the message text.
		/// </summary>
		public static string HASH_TAG = " #dorbetor_doc";
	}
}
