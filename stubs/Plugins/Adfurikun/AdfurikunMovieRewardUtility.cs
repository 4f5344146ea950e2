// Stands in for the Adfurikun movie-reward ad SDK: AdfurikunMovieRewardUtility. There is no ad service:
// no movie is ever prepared, and asking to play one logs and answers FAILED (not done) to the source
// object's MovieRewardCallback, as the SDK reports its states.
using System.Collections;
using UnityEngine;

public class AdfurikunMovieRewardUtility : MonoBehaviour
{
	public enum ADF_MovieStatus
	{
		PREPARE_SUCCESS = 1,
		START,
		FINISHED,
		FAILED,
		CLOSE
	}

	GameObject mSrcObject;

	public void initializeMovieReward()
	{
		Debug.Log("[Adfurikun] initializeMovieReward: not done (no ad service)");
	}

	public void setMovieRewardSrcObject(GameObject obj)
	{
		mSrcObject = obj;
	}

	public bool isPreparedMovieReward()
	{
		return false;
	}

	public void playMovieReward()
	{
		Debug.Log("[Adfurikun] playMovieReward: not done (no ad service)");
		if (mSrcObject != null)
		{
			mSrcObject.SendMessage("MovieRewardCallback", new ArrayList { ADF_MovieStatus.FAILED, string.Empty, string.Empty });
		}
	}

	public void dispose()
	{
		mSrcObject = null;
	}

	public void disposeResource()
	{
	}
}
