// Stands in for the Twitter plug-in: TwitterR.API. There is no Twitter here: posting logs the text and
// calls back, one frame later, with success false (not done).
using System.Collections;
using UnityEngine;

namespace TwitterR
{
	public static class API
	{
		public static IEnumerator PostTweet(string text, string consumerKey, string consumerSecret, AccessTokenResponse response, PostTweetCallback callback)
		{
			Debug.Log("[TwitterR] PostTweet \"" + text + "\": not done (no Twitter)");
			yield return null;
			callback(false, "not done: no Twitter");
		}
	}
}
