// Stands in for the Twitter plug-in: TwitterR.PostTweetCallback, told whether a tweet was posted.
namespace TwitterR
{
	public delegate void PostTweetCallback(bool success, string errorStr);
}
