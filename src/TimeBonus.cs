/*
 * Shows the time-limited win bonus: the EP multiplier and a countdown to the stored win time. It
 * applies only during an active event that isn't the time-attack or exchange type. Outside one, a
 * nonzero stored win count is reset and saved. update, called each frame, refreshes the countdown
 * every 0.5 s, and once the win time passes, update or set clears the prefs and hides the panel.
 */
using UnityEngine;

public class TimeBonus : MonoBehaviour
{
	public SpriteText textWinTime_;
	public SpriteText textWinEP_;

	private ulong winTime_;
	private int  winCount_;
	private float count_;
	private string ratioString_;

	public static bool isTimeBonus()
	{
		var eventSchedule = GameContext.instance.mUserData.mEventSchedule;
		if (eventSchedule.mEventID == 0 || eventSchedule.mEventType == _NetTask.DOCM_GAMEEVENT_TYPE.DOCM_GAMEEVENT_TYPE_TIMEATACK || eventSchedule.mEventType == _NetTask.DOCM_GAMEEVENT_TYPE.DOCM_GAMEEVENT_TYPE_EXCHANGE)
		{
			return false;
		}

		System.DateTime playStart = DOCMTimeUtil.fromUTC(eventSchedule.mPlayStart);
		System.DateTime playEnd = DOCMTimeUtil.fromUTC(eventSchedule.mPlayEnd);
		System.DateTime localNow = DOCMTimeUtil.getLocalNow();
		return (playStart <= localNow && localNow <= playEnd);
	}

	public static void getMagRate(out int hundred, out int tenth, int magRate)
	{
		// magRate is in hundredths, so 125 gives hundred 1 and tenth 2, shown as 1.2; the last
		// digit is dropped.
		hundred = magRate / 100;
		tenth = (magRate - hundred * 100) / 10;
	}

	public void initialize()
	{
		GameContext gameContext = GameContext.instance;
		_NetTask.TimeBonusInfo timeBonusInfo = gameContext.mUserData.mTimeBonusInfo;
		bool isEvent = isTimeBonus();

		if (isEvent)
		{
			winTime_ = GameStatic.getWinTime(GameStatic.PrefKey.WinTime);
			winCount_ = GameStatic.getWinCount(GameStatic.PrefKey.WinCount);
		}
		else
		{
			winTime_ = 0;
			winCount_ = GameStatic.getWinCount(GameStatic.PrefKey.WinCount);
			if (0 != winCount_)
			{
				winCount_ = 0;
				GameStatic.resetWin(GameStatic.PrefKey.WinTime, GameStatic.PrefKey.WinCount);
				GameStatic.savePrefs();
			}
		}


		if (0 < winCount_)
		{
			var strBuilder = GameStatic.getTempStrBuilder();
			int hundred, tenth;
			getMagRate(out hundred, out tenth, gameContext.mUserData.mTimeBonusInfo.mMagRate);
			strBuilder.AppendFormat("ＥＰｘ{0}.{1}倍", hundred, tenth);
			textWinEP_.Text = strBuilder.ToString();
			strBuilder.Length = 0;
			strBuilder.AppendFormat("x{0}.{1}", hundred, tenth);
			ratioString_ = strBuilder.ToString();
			gameObject.SetActive(true);
			// Fills the countdown right away instead of waiting for the next refresh.
			update();
		}
		else
		{
			ratioString_ = string.Empty;
			gameObject.SetActive(false);
		}
	}

	public void update()
	{
		if (0 >= winCount_)
		{
			return;
		}

		count_ += UnityEngine.Time.deltaTime;
		if (0.5f < count_)
		{
			// Subtracting instead of zeroing keeps the leftover time, so refreshes stay on a 0.5 s
			// cadence.
			count_ -= 0.5f;

			ulong now = DOCMTimeUtil.UTCToSecNow();

			if (now <= winTime_)
			{
				// Only the Minutes field is shown, so an hour or more wraps; 3725 s shows 02:05.
				System.TimeSpan span = System.TimeSpan.FromSeconds(winTime_ - now);
				var strBuilder = GameStatic.getTempStrBuilder();
				strBuilder.AppendFormat("残り{0:D2}:{1:D2}", span.Minutes, span.Seconds);
				textWinTime_.Text = strBuilder.ToString();
			}
			else
			{
				GameStatic.resetWin(GameStatic.PrefKey.WinTime, GameStatic.PrefKey.WinCount);
				GameStatic.savePrefs();
				winTime_ = 0;
				winCount_ = 0;
				ratioString_ = string.Empty;
				gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Checks expiry at once without the 0.5 s wait; a win time equal to now still counts as
	/// running.
	/// </summary>
	public void set()
	{
		if (0 < winCount_)
		{
			ulong now = DOCMTimeUtil.UTCToSecNow();
			if (winTime_ < now)
			{
				GameStatic.resetWin(GameStatic.PrefKey.WinTime, GameStatic.PrefKey.WinCount);
				GameStatic.savePrefs();
				winTime_ = 0;
				winCount_ = 0;
				ratioString_ = string.Empty;
				gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Empty whenever no bonus applies.
	/// </summary>
	public string getRatioString()
	{
		return ratioString_;
	}
}
