/*
 * Turns a race result into a ResultAction for the opening of the review and picks a random opening
 * comment for it. The result comes from the finishing position and the expectation rating from
 * RaceReviewAdviceCommentScript.getFavRank. The opening comments come from the welcomeComment
 * array, indexed by the ResultAction value.
 */
using UnityEngine;
using _NetTask;
using static DOCMParam;

	// 表示用コメント.
[System.Serializable]
public class RaceReviewWelComment
{
	public string[] comment;
}


public class RaceReviewCheckScript : MonoBehaviour
{
	// 期待度テーブル.
	public enum FavoriteRank{
		FAV_HIGH = 0,	// 期待値以上.
		FAV_EQ,			// 期待値と同程度.
		FAV_LOW,		// 期待値よりたくさん下.
	}
	// ﾚｰｽ会報導入時：ｺﾒﾝﾄ一覧.
	public RaceReviewWelComment[] welcomeComment;		// 導入文オブジェクト.

	// 初期コメント
	public RaceReviewScript.ResultAction	getRaceResultInitComment( RaceReviewParam raceReviewParam )
	{
		// 導入文を.
		RaceReviewScript.ResultAction	action = RaceReviewScript.ResultAction.RaceWIN;
		int rank = raceReviewParam.mRank + 1;
		// Example: sixth favourite finishing second has rank 2 and FAV_HIGH, so the result is
		// RaceWIN02.
		FavoriteRank favRank = RaceReviewAdviceCommentScript.getFavRank( raceReviewParam );

		// 期待値を超えず、負け.
		if( rank >= 8 ) {	// 負けたら.
			// 8th or worse gives RaceBad whatever the expectation rating.
			action = RaceReviewScript.ResultAction.RaceBad;		// 負け.
		} else {	// 勝ったら.
			// 期待値に近いか、超えてるか.
			switch( favRank ) {
			case FavoriteRank.FAV_HIGH:		// 期待度が高い時
				switch( rank ) {
				case 1:
					action = RaceReviewScript.ResultAction.RaceWIN;
					break;
				case 2: case 3:
					action = RaceReviewScript.ResultAction.RaceWIN02;
					break;
				default:
					action = RaceReviewScript.ResultAction.RaceGood02;
					break;
				}
				
				break;
			case FavoriteRank.FAV_EQ:		// 期待度と近い時.
				switch( rank ) {
				case 1: case 2: case 3:
					action = RaceReviewScript.ResultAction.RaceGood;
					break;
				default:
					action = RaceReviewScript.ResultAction.RaceNormal;	// 負けて.
					break;
				}
				
				break;
			case FavoriteRank.FAV_LOW:	// 期待度が低い時
				// FAV_LOW with a placing of 1st to 7th always gives RaceNormal02, whatever the
				// exact placing.
				action = RaceReviewScript.ResultAction.RaceNormal02;	// 負けて.
				break;
			}
		}

		return action;
	}


	public string getWelcomeComment( RaceReviewScript.ResultAction result )
	{
		// welcomeComment needs an entry at each ResultAction index used, including RaceLastChance
		// and RaceRetire from RaceReviewScript.Init_Update, and each entry needs at least one
		// comment.
		int	max = welcomeComment[(int)result].comment.Length;
		int	id = (int)( Random.value * max );
		// Random.value can return exactly 1.0, which would index one past the end; the clamp maps
		// it to the last comment.
		if( id >= max ) {
			id = max - 1;
		}
		
		return( welcomeComment[(int)result].comment[id] );
	}
}
