/*
 * Serializable holder for one app ID string per platform, iPhone and Android.
 */
using UnityEngine;

[System.Serializable]
public class AdfurikunMovieRewardAdConfig
{
	public string iPhoneAppID;
	public string androidAppID;

}
