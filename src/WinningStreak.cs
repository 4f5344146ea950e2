/*
 * Shows and times out a versus win-streak counter kept in preferences under VSWinTime and
 * VSWinCount. initialize loads the streak only during an active win event and otherwise clears any
 * stored count. update then shows the time left and, once winTime_ has passed, resets the stored
 * streak and hides the object. set and the static setWinTime are lighter checks: the first only
 * hides, the second only resets storage.
 */
using UnityEngine;
using System.Text;

public class WinningStreak : MonoBehaviour
{
	public SpriteText	textWinTime_ = null;
	public SpriteText   textWinCount_ = null;
	public SpriteText	textWinEP_ = null;

	ulong winTime_;
	int winCount_;

	//========================================================================
	// public
	//========================================================================

	public static bool isVSBonus()
	{
		_NetTask.EventSchedule eventSchedule = GameContext.instance.mUserData.mEventSchedule;
		// True only for a nonzero event ID of the win type whose play window, inclusive at both
		// ends, contains the local time.
		bool result = ((0 != eventSchedule.mEventID) && (_NetTask.DOCM_GAMEEVENT_TYPE.DOCM_GAMEEVENT_TYPE_WIN == eventSchedule.mEventType));
		if (result)
		{
			System.DateTime timeFrom = DOCMTimeUtil.fromUTC(eventSchedule.mPlayStart);
			System.DateTime timeTo = DOCMTimeUtil.fromUTC(eventSchedule.mPlayEnd);
			System.DateTime nowTime = DOCMTimeUtil.getLocalNow();
			if (timeFrom <= nowTime && nowTime <= timeTo)
			{
				return true;
			}
		}
		return false;
	}

	public void initialize()
	{
		if (isVSBonus())
		{
			winTime_ = GameStatic.getWinTime(GameStatic.PrefKey.VSWinTime);
			winCount_ = GameStatic.getWinCount(GameStatic.PrefKey.VSWinCount);

		}
		else // 0以下だったらおかしい
		{
			winTime_ = 0;
			winCount_ = GameStatic.getWinCount(GameStatic.PrefKey.VSWinCount);
			// Outside the event a leftover streak is wiped from storage and saved at once.
			if (0 != winCount_)
			{
				winCount_ = 0;
				GameStatic.resetWin(GameStatic.PrefKey.VSWinTime, GameStatic.PrefKey.VSWinCount);
				GameStatic.savePrefs();
			}

		}

		// 連勝中だったら期間分の表示を行う
		if (0 < winCount_)
		{
			textWinCount_.Text = string.Format("{0}連勝中！", winCount_);
			// The bonus table is read with winCount_ minus one, so a 3-win streak uses entry 2.
			textWinEP_.Text = string.Format("ライバル先着で「EP+{0}」", DOCMParam.getVSWinBonusEP(winCount_ - 1, GameContext.instance.mUserData.mVsBonusInfo.mBonus));
			update();
		}
		else
		{
			gameObject.SetActive(false);
		}
	}

	public void update()
	{
		if (winCount_ <= 0) // 連勝してなかったらいらない
		{
			return;
		}

		ulong nowTime = DOCMTimeUtil.UTCToSecNow();
		// Checking this first keeps the unsigned subtraction below from wrapping.
		if (nowTime <= winTime_) // まだ時間内
		{
			System.TimeSpan subtract = System.TimeSpan.FromSeconds(winTime_ - nowTime);
			StringBuilder	strb = GameStatic.getTempStrBuilder();
			// Only the Minutes and Seconds parts are shown: 3700 seconds left prints 01:40.
			strb.AppendFormat("残り{0:D2}:{1:D2}", subtract.Minutes, subtract.Seconds);
			textWinTime_.Text = strb.ToString();
		}
		else // 時間を過ぎたので連勝を途切れさせる
		{
			GameStatic.resetWin(GameStatic.PrefKey.VSWinTime, GameStatic.PrefKey.VSWinCount);
			GameStatic.savePrefs();
			winTime_ = 0;
			winCount_ = 0;
			gameObject.SetActive(false);
		}
	}

	public void set()
	{
		if (0 < winCount_)
		{
			ulong nowTime = DOCMTimeUtil.UTCToSecNow();
			// Hides an expired streak without touching the stored values.
			if (winTime_ < nowTime) // 時間を過ぎたので連勝を途切れさせる
			{
				gameObject.SetActive(false);
			}
		}
	}

	public static void setWinTime()
	{
		// These locals shadow the field names; this static check works only on the stored values.
		ulong winTime_ = GameStatic.getWinTime(GameStatic.PrefKey.VSWinTime);
		int winCount_ = GameStatic.getWinCount(GameStatic.PrefKey.VSWinCount);

		if (0 < winCount_)
		{
			ulong nowTime = DOCMTimeUtil.UTCToSecNow();
			if (winTime_ < nowTime)
			{
				// 時間を過ぎたので連勝を途切れさせる
				GameStatic.resetWin(GameStatic.PrefKey.VSWinTime, GameStatic.PrefKey.VSWinCount);
				GameStatic.savePrefs();
			}
		}

	}
}
