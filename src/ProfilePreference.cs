/*
 * Drives a profile settings panel of on/off switches, each shown as a two-item scroll list with an
 * On and an Off button. Start reads each setting from GameStatic into an int field (1 on, 0 off)
 * and registers the snap and click handlers. The first LateUpdate then scrolls every list to match
 * those fields, and every frame keeps scroll positions within 0..1. A snap turns the item index
 * back into the field value and, for most settings, writes it to GameStatic at once. OnDestroy
 * writes all fields back, so settings held only in fields are saved when the panel goes away.
 */
using UnityEngine;

public class ProfilePreference : MonoBehaviour
{
	public UIButton atMoveOnButton_;

	public UIButton atMoveOffButton_;

	public UIButton revivalOnButton_;

	public UIButton revivalOffButton_;

	public UIButton vibrationOnButton_;

	public UIButton vibrationOffButton_;

	public UIButton soundOnButton_;

	public UIButton soundOffButton_;

	public UIButton assistAnimOnButton_;

	public UIButton assistAnimOffButton_;

	public UIButton raderOnButton_;

	public UIButton raderOffButton_;

	public UIButton warningOnButton_;

	public UIButton warningOffButton_;

	public UIButton friendOnButton_;

	public UIButton friendOffButton_;

	public UIButton retryOnButton_;

	public UIButton retryOffButton_;

	public UIButton raceCameraOnButton_;

	public UIButton raceCameraOffButton_;

	public UIButton raceEffectOnButton_;

	public UIButton raceEffectOffButton_;

	public UIButton clubMatchNortificationOnButton_;

	public UIButton clubMatchNortificationOffButton_;

	public UIScrollList revivalScroll_;

	public UIScrollList vibrationScroll_;

	public UIScrollList soundScroll_;

	public UIScrollList atMoveOnScroll_;

	public UIScrollList assistAnimScroll_;

	public UIScrollList raderScroll_;

	public UIScrollList warningScroll_;

	public UIScrollList friendScroll_;

	public UIScrollList retryScroll_;

	public UIScrollList raceCameraScroll_;

	public UIScrollList raceEffectScroll_;

	public UIScrollList clubMatchNortificationScroll_;

	public UIButton closeButton_;

	public GameObject vibrationObject_;

	public Scene_Profile parent_;

	/// <summary>
	/// Same value as the Z offset Start gives the vibration row when the device has no vibration
	/// support.
	/// </summary>
	private const float HidePos = 20f;

	/// <summary>
	/// Holds 1 or 0 from the push-notification snap handler; OnDestroy clamps it along with the
	/// setting fields.
	/// </summary>
	private int pushNotify_;

	/// <summary>
	/// The setting fields below use 1 for on and 0 for off; each maps to scroll item index 1 -
	/// value, so item 0 is the On entry and item 1 the Off entry.
	/// </summary>
	private int vibration_;

	private int revival_;

	private int sound_;

	private int atmove_;

	/// <summary>
	/// Becomes true after the first LateUpdate has positioned every list, so that positioning runs
	/// once and only after Start has loaded the values.
	/// </summary>
	private bool init_;

	/// <summary>
	/// Set once by the push-notification snap after init_ is true; nothing here clears it.
	/// </summary>
	private bool inRegistNotification_;

	private int assistAnim_;

	private int raderMoveY_;

	private int warning_;

	private int friend_;

	private int retry_;

	private int raceCamera_;

	private int raceEffect_;

	private int clubMatchNortification_;

	/// <summary>
	/// Must run before the first LateUpdate, because initScroll reads the fields loaded here.
	/// </summary>
	private void Start()
	{
		Notification component = GetComponent<Notification>();
		// Each bool setting becomes 1 or 0 so the same number can pick a scroll item in initScroll
		// and be compared with == 1 when saving.
		revival_ = ((GameStatic.isRevivalNotification()) ? 1 : 0);
		sound_ = ((GameStatic.isSoundOn()) ? 1 : 0);
		atmove_ = ((GameStatic.isatmoveOn()) ? 1 : 0);
		assistAnim_ = ((GameStatic.isAssistAnimOn()) ? 1 : 0);
		raderMoveY_ = ((GameStatic.isRaderMoveY()) ? 1 : 0);
		warning_ = ((GameStatic.isWarningRaceSelect()) ? 1 : 0);
		friend_ = ((GameStatic.isFriendRecommend()) ? 1 : 0);
		retry_ = ((GameStatic.isRetryDisp()) ? 1 : 0);
		raceCamera_ = ((GameStatic.isRaceCamera()) ? 1 : 0);
		raceEffect_ = ((GameStatic.isRaceEffect()) ? 1 : 0);
		clubMatchNortification_ = ((GameStatic.isClubMatchNortification()) ? 1 : 0);
		closeButton_.SetValueChangedDelegate(OnClickClose);
		// One ok click sound is shared by every On/Off button; the close button gets its own sound
		// at the end of Start.
		AudioDB mAudioDB = GameContext.instance.mAudioDB;
		AudioSource audioSource = mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);
		// Both buttons of a pair act on the same scroll: clicking either moves the list to the
		// opposite item, and the snap handler registered here then records the new value.
		revivalScroll_.AddItemSnappedDelegate(OnItemSnappedRevival);
		revivalOnButton_.SetValueChangedDelegate(OnClickRevivalOn);
		revivalOffButton_.SetValueChangedDelegate(OnClickRevivalOff);
		revivalOnButton_.soundOnClick = audioSource;
		revivalOffButton_.soundOnClick = audioSource;
		soundScroll_.AddItemSnappedDelegate(OnItemSnappedSound);
		soundOnButton_.SetValueChangedDelegate(OnClickSoundOn);
		soundOffButton_.SetValueChangedDelegate(OnClickSoundOff);
		soundOnButton_.soundOnClick = audioSource;
		soundOffButton_.soundOnClick = audioSource;
		atMoveOnScroll_.AddItemSnappedDelegate(OnItemSnappedAtMove);
		atMoveOnButton_.SetValueChangedDelegate(OnClickatMoveOn);
		atMoveOffButton_.SetValueChangedDelegate(OnClickatMoveOff);
		atMoveOnButton_.soundOnClick = audioSource;
		atMoveOffButton_.soundOnClick = audioSource;
		assistAnimScroll_.AddItemSnappedDelegate(OnItemSnappedAssistAnim);
		assistAnimOnButton_.SetValueChangedDelegate(OnClickAssistAnimOn);
		assistAnimOffButton_.SetValueChangedDelegate(OnClickAssistAnimOff);
		assistAnimOnButton_.soundOnClick = audioSource;
		assistAnimOffButton_.soundOnClick = audioSource;
		raderScroll_.AddItemSnappedDelegate(OnItemSnappedRader);
		raderOnButton_.SetValueChangedDelegate(OnClickRaderOn);
		raderOffButton_.SetValueChangedDelegate(OnClickRaderOff);
		raderOnButton_.soundOnClick = audioSource;
		raderOffButton_.soundOnClick = audioSource;
		warningScroll_.AddItemSnappedDelegate(OnItemSnappedWarning);
		warningOnButton_.SetValueChangedDelegate(OnClickWarningOn);
		warningOffButton_.SetValueChangedDelegate(OnClickWarningOff);
		warningOnButton_.soundOnClick = audioSource;
		warningOffButton_.soundOnClick = audioSource;
		friendScroll_.AddItemSnappedDelegate(OnItemSnappedFriend);
		friendOnButton_.SetValueChangedDelegate(OnClickFriendOn);
		friendOffButton_.SetValueChangedDelegate(OnClickFriendOff);
		friendOnButton_.soundOnClick = audioSource;
		friendOffButton_.soundOnClick = audioSource;
		retryScroll_.AddItemSnappedDelegate(OnItemSnappedRetry);
		retryOnButton_.SetValueChangedDelegate(OnClickRetryOn);
		retryOffButton_.SetValueChangedDelegate(OnClickRetryOff);
		retryOnButton_.soundOnClick = audioSource;
		retryOffButton_.soundOnClick = audioSource;
		raceCameraScroll_.AddItemSnappedDelegate(OnItemSnappedRaceCamera);
		raceCameraOnButton_.SetValueChangedDelegate(OnClickRaceCameraOn);
		raceCameraOffButton_.SetValueChangedDelegate(OnClickRaceCameraOff);
		raceCameraOnButton_.soundOnClick = audioSource;
		raceCameraOffButton_.soundOnClick = audioSource;
		raceEffectScroll_.AddItemSnappedDelegate(OnItemSnappedRaceEffect);
		raceEffectOnButton_.SetValueChangedDelegate(OnClickRaceEffectOn);
		raceEffectOffButton_.SetValueChangedDelegate(OnClickRaceEffectOff);
		raceEffectOnButton_.soundOnClick = audioSource;
		raceEffectOffButton_.soundOnClick = audioSource;
		clubMatchNortificationScroll_.AddItemSnappedDelegate(OnItemSnappedClubMatchNortification);
		clubMatchNortificationOnButton_.SetValueChangedDelegate(OnClickClubMatchNortificationOn);
		clubMatchNortificationOffButton_.SetValueChangedDelegate(OnClickClubMatchNortificationOff);
		clubMatchNortificationOnButton_.soundOnClick = audioSource;
		clubMatchNortificationOffButton_.soundOnClick = audioSource;
		// Without vibration support the row is pushed back 20 on Z and hidden, and vibration_ is
		// forced to 0, which OnDestroy then saves as off.
		if (Binding.isSupportVibration())
		{
			vibration_ = ((GameStatic.getPrefBool(GameStatic.PrefKey.Vibration)) ? 1 : 0);
			vibrationScroll_.AddItemSnappedDelegate(OnItemSnappedVibration);
			vibrationOnButton_.SetValueChangedDelegate(OnClickVibrationOn);
			vibrationOffButton_.SetValueChangedDelegate(OnClickVibrationOff);
			vibrationOnButton_.soundOnClick = audioSource;
			vibrationOffButton_.soundOnClick = audioSource;
		}
		else
		{
			vibration_ = 0;
			ObjectUtil.setLocalPosZ(vibrationObject_, 20f);
			vibrationObject_.SetActive(false);
		}
		closeButton_.soundOnClick = mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.window_close_a);
	}

	/// <summary>
	/// Writes only when the position has overshot, e.g. 1.2 becomes 1 and -0.1 becomes 0; values
	/// inside 0..1 are left as they are.
	/// </summary>
	private void updateScroll(UIScrollList scrollList)
	{
		if (scrollList.ScrollPosition < 0f || scrollList.ScrollPosition > 1f)
		{
			float scrollPosition = Mathf.Clamp01(scrollList.ScrollPosition);
			scrollList.ScrollPosition = scrollPosition;
		}
	}

	/// <summary>
	/// Jumps with zero duration: value 1 (on) selects item 0 and value 0 (off) selects item 1.
	/// </summary>
	private void initScroll(UIScrollList scrollList, int value)
	{
		scrollList.ScrollToItem((value == 0) ? 1 : 0, 0f);
	}

	/// <summary>
	/// Clamping runs every frame for all twelve lists, including the vibration list while its row
	/// is hidden; the one-time positioning follows the clamp on the first call.
	/// </summary>
	private void LateUpdate()
	{
		updateScroll(revivalScroll_);
		updateScroll(vibrationScroll_);
		updateScroll(soundScroll_);
		updateScroll(atMoveOnScroll_);
		updateScroll(assistAnimScroll_);
		updateScroll(raderScroll_);
		updateScroll(warningScroll_);
		updateScroll(friendScroll_);
		updateScroll(retryScroll_);
		updateScroll(raceCameraScroll_);
		updateScroll(raceEffectScroll_);
		updateScroll(clubMatchNortificationScroll_);
		if (!init_)
		{
			initScroll(revivalScroll_, revival_);
			initScroll(vibrationScroll_, vibration_);
			initScroll(soundScroll_, sound_);
			initScroll(atMoveOnScroll_, atmove_);
			initScroll(assistAnimScroll_, assistAnim_);
			initScroll(raderScroll_, raderMoveY_);
			initScroll(warningScroll_, warning_);
			initScroll(friendScroll_, friend_);
			initScroll(retryScroll_, retry_);
			initScroll(raceCameraScroll_, raceCamera_);
			initScroll(raceEffectScroll_, raceEffect_);
			initScroll(clubMatchNortificationScroll_, clubMatchNortification_);
			init_ = true;
		}
	}

	/// <summary>
	/// Works in both directions between item index and setting value: 0 gives 1, and any other
	/// number gives 0.
	/// </summary>
	private int flip(int value)
	{
		return (value == 0) ? 1 : 0;
	}

	private void OnItemSnappedPushNotification(IUIListObject item)
	{
		// Item index 0 gives 1; the flag below is raised only after initial positioning and only
		// once.
		pushNotify_ = flip(item.Index);
		if (init_ && !inRegistNotification_)
		{
			inRegistNotification_ = true;
		}
	}

	/// <summary>
	/// Revival and vibration snaps only update the field; these two settings reach GameStatic in
	/// OnDestroy.
	/// </summary>
	private void OnItemSnappedRevival(IUIListObject item)
	{
		revival_ = flip(item.Index);
	}

	/// <summary>
	/// Scrolls to the item whose index equals the current value, which is the opposite entry: with
	/// revival_ 1 (On, item 0) it moves to item 1, whose snap then sets revival_ to 0. The Off
	/// button does the same, so each button toggles.
	/// </summary>
	private void OnClickRevivalOn(IUIObject obj)
	{
		revivalScroll_.ScrollToItem(revival_, 0f);
	}

	private void OnClickRevivalOff(IUIObject obj)
	{
		revivalScroll_.ScrollToItem(revival_, 0f);
	}

	private void OnItemSnappedVibration(IUIListObject item)
	{
		vibration_ = flip(item.Index);
	}

	private void OnClickVibrationOn(IUIObject obj)
	{
		vibrationScroll_.ScrollToItem(vibration_, 0f);
	}

	private void OnClickVibrationOff(IUIObject obj)
	{
		vibrationScroll_.ScrollToItem(vibration_, 0f);
	}

	/// <summary>
	/// Applies mute immediately, so the change is heard while the panel is open; sound_ 0 means
	/// muted.
	/// </summary>
	private void OnItemSnappedSound(IUIListObject item)
	{
		sound_ = flip(item.Index);
		GameStatic.setMute(0 == sound_);
	}

	private void OnClickSoundOn(IUIObject obj)
	{
		soundScroll_.ScrollToItem(sound_, 0f);
	}

	private void OnClickSoundOff(IUIObject obj)
	{
		soundScroll_.ScrollToItem(sound_, 0f);
	}

	/// <summary>
	/// From here on, each snap handler writes its setting to GameStatic at once as well as keeping
	/// the field.
	/// </summary>
	private void OnItemSnappedAtMove(IUIListObject item)
	{
		atmove_ = flip(item.Index);
		GameStatic.setatmoveOn(atmove_ == 1);
	}

	private void OnClickatMoveOn(IUIObject obj)
	{
		atMoveOnScroll_.ScrollToItem(atmove_, 0f);
	}

	private void OnClickatMoveOff(IUIObject obj)
	{
		atMoveOnScroll_.ScrollToItem(atmove_, 0f);
	}

	private void OnItemSnappedAssistAnim(IUIListObject item)
	{
		assistAnim_ = flip(item.Index);
		GameStatic.setAssistAnimOn(assistAnim_ == 1);
	}

	private void OnClickAssistAnimOn(IUIObject obj)
	{
		assistAnimScroll_.ScrollToItem(assistAnim_, 0f);
	}

	private void OnClickAssistAnimOff(IUIObject obj)
	{
		assistAnimScroll_.ScrollToItem(assistAnim_, 0f);
	}

	private void OnItemSnappedRader(IUIListObject item)
	{
		raderMoveY_ = flip(item.Index);
		GameStatic.setRaderMoveY(raderMoveY_ == 1);
	}

	private void OnClickRaderOn(IUIObject obj)
	{
		raderScroll_.ScrollToItem(raderMoveY_, 0f);
	}

	private void OnClickRaderOff(IUIObject obj)
	{
		raderScroll_.ScrollToItem(raderMoveY_, 0f);
	}

	private void OnItemSnappedWarning(IUIListObject item)
	{
		warning_ = flip(item.Index);
		GameStatic.setWarningRaceSelect(warning_ == 1);
	}

	private void OnClickWarningOn(IUIObject obj)
	{
		warningScroll_.ScrollToItem(warning_, 0f);
	}

	private void OnClickWarningOff(IUIObject obj)
	{
		warningScroll_.ScrollToItem(warning_, 0f);
	}

	private void OnItemSnappedFriend(IUIListObject item)
	{
		friend_ = flip(item.Index);
		GameStatic.setFriendRecommend(friend_ == 1);
	}

	private void OnClickFriendOn(IUIObject obj)
	{
		friendScroll_.ScrollToItem(friend_, 0f);
	}

	private void OnClickFriendOff(IUIObject obj)
	{
		friendScroll_.ScrollToItem(friend_, 0f);
	}

	private void OnItemSnappedRetry(IUIListObject item)
	{
		retry_ = flip(item.Index);
		GameStatic.setRetryDisp(retry_ == 1);
	}

	private void OnClickRetryOn(IUIObject obj)
	{
		retryScroll_.ScrollToItem(retry_, 0f);
	}

	private void OnClickRetryOff(IUIObject obj)
	{
		retryScroll_.ScrollToItem(retry_, 0f);
	}

	private void OnItemSnappedRaceCamera(IUIListObject item)
	{
		raceCamera_ = flip(item.Index);
		GameStatic.setRaceCamera(raceCamera_ == 1);
	}

	private void OnClickRaceCameraOn(IUIObject obj)
	{
		raceCameraScroll_.ScrollToItem(raceCamera_, 0f);
	}

	private void OnClickRaceCameraOff(IUIObject obj)
	{
		raceCameraScroll_.ScrollToItem(raceCamera_, 0f);
	}

	private void OnItemSnappedRaceEffect(IUIListObject item)
	{
		raceEffect_ = flip(item.Index);
		GameStatic.setRaceEffect(raceEffect_ == 1);
	}

	private void OnClickRaceEffectOn(IUIObject obj)
	{
		raceEffectScroll_.ScrollToItem(raceEffect_, 0f);
	}

	private void OnClickRaceEffectOff(IUIObject obj)
	{
		raceEffectScroll_.ScrollToItem(raceEffect_, 0f);
	}

	/// <summary>
	/// Only the field and GameStatic change here; clearing club match notifications on switch-off
	/// happens in OnDestroy.
	/// </summary>
	private void OnItemSnappedClubMatchNortification(IUIListObject item)
	{
		clubMatchNortification_ = flip(item.Index);
		GameStatic.setClubMatchNortification(clubMatchNortification_ == 1);
	}

	private void OnClickClubMatchNortificationOn(IUIObject obj)
	{
		clubMatchNortificationScroll_.ScrollToItem(clubMatchNortification_, 0f);
	}

	private void OnClickClubMatchNortificationOff(IUIObject obj)
	{
		clubMatchNortificationScroll_.ScrollToItem(clubMatchNortification_, 0f);
	}

	/// <summary>
	/// Only asks the parent scene to switch to its Main state; settings are written in OnDestroy,
	/// not here.
	/// </summary>
	private void OnClickClose(IUIObject obj)
	{
		parent_.send(Scene_Profile.State.Main);
	}

	/// <summary>
	/// Clamps most fields to 0..1, then writes every setting back to GameStatic; settings already
	/// stored by snap handlers are written again with the same value.
	/// </summary>
	private void OnDestroy()
	{
		pushNotify_ = Mathf.Clamp(pushNotify_, 0, 1);
		revival_ = Mathf.Clamp(revival_, 0, 1);
		vibration_ = Mathf.Clamp(vibration_, 0, 1);
		warning_ = Mathf.Clamp(warning_, 0, 1);
		friend_ = Mathf.Clamp(friend_, 0, 1);
		atmove_ = Mathf.Clamp(atmove_, 0, 1);
		retry_ = Mathf.Clamp(retry_, 0, 1);
		raceCamera_ = Mathf.Clamp(raceCamera_, 0, 1);
		raceEffect_ = Mathf.Clamp(raceEffect_, 0, 1);
		clubMatchNortification_ = Mathf.Clamp(clubMatchNortification_, 0, 1);
		GameStatic.setPrefBool(GameStatic.PrefKey.Vibration, vibration_ == 1);
		GameStatic.setRevivalNotification(revival_ == 1);
		GameStatic.setSoundOn(sound_ == 1);
		GameStatic.setatmoveOn(atmove_ == 1);
		GameStatic.setAssistAnimOn(assistAnim_ == 1);
		GameStatic.setRaderMoveY(raderMoveY_ == 1);
		// Mirrors setSoundOn: sound_ 1 unmutes and 0 mutes.
		GameStatic.setMute(0 == sound_);
		GameStatic.setWarningRaceSelect(warning_ == 1);
		GameStatic.setFriendRecommend(friend_ == 1);
		GameStatic.setRetryDisp(retry_ == 1);
		GameStatic.setRaceCamera(raceCamera_ == 1);
		GameStatic.setRaceEffect(raceEffect_ == 1);
		GameStatic.setClubMatchNortification(clubMatchNortification_ == 1);
		// Switching club match notifications off also calls clearClubMatchNotification on
		// GameContext.
		if (clubMatchNortification_ != 1)
		{
			GameContext.instance.clearClubMatchNotification();
		}
	}
}
