/*
 * Fetches a Twitter user's profile icon without authentication: request the user's XML profile by
 * screen name, extract the profile image address from the reply text, request that image, and load
 * it into a texture. The caller must wait for each WWW to finish before passing it on; empty
 * inputs and missing textures give null.
 */
using UnityEngine;

using xml;

namespace TwitterNoAuth
{
	public class TimeLineStatus
	{
		public string	ScreenName { get; set; }
		public string	Text { get; set; }
		public string	Time { get; set; }
		public Texture2D	Icon { get; set; }
	}
	
	public	class API
	{
		public API()
		{
			DummyData[0] = (byte)0;
		}
		//////////////////////////////////////////////////////////////
		//public用
		//////////////////////////////////////////////////////////////
		public WWW createtUserIconRequest(string screenName) {
			if (string.IsNullOrEmpty(screenName)) {
				return null;
			}
			string strURL = APIRootURL + string.Format(ShowUserInfoURL, screenName);
			return new WWW(strURL);
		}

		/// <summary>
		/// Returns what Parser.findContent finds for the profile_image_url tag in the finished
		/// reply text.
		/// </summary>
		public string createtUserIconURI(WWW www) {
			return Parser.findContent(www.text, IDProfileImageURLTag);
		}
		
		public WWW createProfileImageRequest(string uri) {
			if (string.IsNullOrEmpty(uri)) {
				return null;
			}
			return new WWW(uri);
		}

		public Texture2D getUserIcon(WWW www) {
			if (www == null) {
				return null;
			}
			if (www.texture == null) {
				return null;
			}
			
			// The 48×48 RGBA32 texture is only the starting allocation that LoadImageIntoTexture
			// fills with the downloaded image; point filtering and clamping keep the icon pixels
			// sharp at the edges.
			Texture2D tex = new Texture2D(48, 48, TextureFormat.RGBA32, false); 
			tex.filterMode = FilterMode.Point;
			tex.wrapMode = TextureWrapMode.Clamp;
			www.LoadImageIntoTexture(tex);
			return tex;
		}
		
		public	static string	APIRootURL = "https://api.twitter.com/1/";
		public	static string	APIShowInfoFromScreenName = "https://api.twitter.com/1/users/show.xml";
		
		private static byte[]	DummyData = new byte[1];

		public const string ShowUserInfoURL = "users/show.xml?screen_name={0}";
		public const string	IDText = "text";
		public const string	IDCreateTime = "created_at";
		public const string IDUser = "user";
		public const string IDScreenName = "screen_name";
		public const string IDProfileImageURLTag = "<profile_image_url>";

	}
}
