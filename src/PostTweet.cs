/*
 * Posts a message as a tweet through a coroutine using AutoTweet's stored access token. When the
 * callback runs, the object destroys itself whatever the result.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.Net.Sockets;

/// <summary>
/// @LOGIN サンプルを参考に実装
/// </summary>
public class PostTweet : MonoBehaviour {

    private string msg_;

    public void start( string msg )
    {
        msg_ = msg;
        StartCoroutine(TwitterR.API.PostTweet
            (msg_, "YOUR_CONSUMER_KEY", "YOUR_CONSUMER_SECRET",
            AutoTweet.accessTokenResponce_,
            new TwitterR.PostTweetCallback(OnPostTweet)));

        // Keeps the object through scene loads so the coroutine can reach OnPostTweet.
        DontDestroyOnLoad(gameObject);
	}

    void OnPostTweet(bool success, string errorStr)
    {
        Destroy(this.gameObject);
    }
}
