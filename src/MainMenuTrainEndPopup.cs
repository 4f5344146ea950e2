/*
 * Shows the popup that appears after training or a race for one horse. It shows six ability bars,
 * the leg-type sprite and a status comment. One button sends the player to the stable (feed) or to
 * race review, depending on the status read in `set`. `Awake` starts the popup blank with the
 * button disabled, and `set` fills it and enables the button. Touching outside GUI objects closes
 * the popup.
 */
using System;
using System.Collections;
using UnityEngine;
using _NetTask;

public class MainMenuTrainEndPopup : MonoBehaviour
{
    /// <summary>
    /// Local z used for the button when hidden; `ShowOffset` is the z when shown.
    /// </summary>
    private const float HideOffset = 1.0f;
    private const float ShowOffset = -0.5f;
    private const string FeedButtonText = "エサやり";
    private const string ReviewButtonText = "反省";

    public enum State
    {
        None,
        Connect
    }
    
    public SpriteText title_;
    public SpriteText comment_;
    public UIButton feedButton_;

    public SimpleSprite[] legType_;
    public GameObject[] resultLogoPrefabs_;

    private Scene_CommonMenu parent_;
    private GameObject[] arrows_;

    public UIProgressBar[] progressAbility_ = new UIProgressBar[0];
    public HorseButtonUI2 horseData_;

    private HorseButtonUI2.Status horseStatus_;

	/// <summary>
	/// Starts blank: empty texts, no leg-type sprite and a button with no click handler, until
	/// `set` is called.
	/// </summary>
	private void Awake()
	{
		title_.Text = String.Empty;
		comment_.Text = String.Empty;
		showFeedButton(false);
        foreach (SimpleSprite sprite in legType_)
        {
            sprite.gameObject.SetActive(false);
        }
	}

    private void Start()
    {
        AudioDB adb = GameContext.instance.mAudioDB;
        feedButton_.soundOnClick = adb.get(AudioDB.Category.System, (int)AudioDB.System.ok);
        AudioSource popupSE = adb.get(AudioDB.Category.System, (int)AudioDB.System.window_open_b);
        ObjectUtil.PlayOneShot(popupSE);
    }

    void Update()
    {
        RaycastHit hit;
        bool isInput;
        if (MainMenuPopupUtil.HitGUI(out hit, out isInput))
        {
            GameObject obj = hit.collider.gameObject;

            // "GUI"タグのついているボタンたち以外にタッチしたら閉じる
            if (obj.tag != "GUI" && obj != feedButton_.gameObject)
            {
                close();
            }
        }
        // ボタンじゃないとこに触ったら閉じる
        else if (isInput)
        {
            close();
        }
    }

    /// <summary>
    /// The object is destroyed only when no parent scene was given; the close sound plays in both
    /// cases.
    /// </summary>
    private void close()
    {
        if (parent_ == null)
            Destroy(this.gameObject);

        AudioSource popupClose = GameContext.instance.mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.window_close_b);
        ObjectUtil.PlayOneShot(popupClose);
    }

	/// <summary>
	/// Setting the same button twice is ignored, so repeated calls do not rebuild the display.
	/// </summary>
	public void set(HorseButtonUI2 horseButton, Scene_CommonMenu parent)
    {
        if (horseButton == horseData_)
        {
            return;
        }
        parent_ = parent;
        horseData_ = horseButton;
        horseStatus_ = HorseButtonUI2.getStatus(horseData_.mHorseData);

        // Every leg-type sprite is hidden first, so exactly one is shown after a successful fill.
        foreach (SimpleSprite sprite in legType_)
        {
            sprite.gameObject.SetActive(false);
        }

        if (horseData_ != null)
        {
            HorseData hdata = horseButton.mHorseData;
            // Each raw ability is scaled by the inverse maximum so that the bar value is a
            // fraction of the maximum.
            progressAbility_[0].Value = hdata.mStart * DOCMParam.InvMaxAbility;
            progressAbility_[1].Value = hdata.mCorner * DOCMParam.InvMaxAbility;
            progressAbility_[2].Value = hdata.mBox * DOCMParam.InvMaxAbility;
            progressAbility_[3].Value = hdata.mCompe * DOCMParam.InvMaxAbility;
            progressAbility_[4].Value = hdata.mTenac * DOCMParam.InvMaxAbility;
            progressAbility_[5].Value = hdata.mAgility * DOCMParam.InvMaxAbility;

            // Out-of-range leg types use the last sprite; for example, with 4 sprites and
            // `mLegType` 5 the index becomes 3.
            int legType = (legType_.Length <= hdata.mLegType) ? legType_.Length - 1 : hdata.mLegType;
            legType_[legType].gameObject.SetActive(true);

            // Feed status gets the training comment and the feed label; any other status gets the
            // race comment and the review label.
            if (horseStatus_ == HorseButtonUI2.Status.Feed)
            {
                feedButton_.Text = FeedButtonText;
                setResult();
                showFeedButton(true);
            }
            else
            {
                comment_.Text = "レースお疲れ様でした。";
                feedButton_.Text = ReviewButtonText;
                showFeedButton(true);
            }
        }
    }

    private void setResult()
    {
        comment_.Text = "調教お疲れ様でした。";
    }

    /// <summary>
    /// Hiding removes the click handler as well as moving the button, so a hidden button never
    /// triggers `OnClickFeed`.
    /// </summary>
    private void showFeedButton(bool show)
    {
        Vector3 localPos = feedButton_.transform.localPosition;
        if (show)
        {
            localPos.z = ShowOffset;
            feedButton_.SetValueChangedDelegate(OnClickFeed);
        }
        else
        {
            localPos.z = HideOffset;
            feedButton_.RemoveValueChangedDelegate(OnClickFeed);
        }
        feedButton_.transform.localPosition = localPos;
    }

    private void OnClickFeed(IUIObject obj)
    {
        if (horseData_ != null)
        {
            StartCoroutine(delayToFeed());
        }
    }

    /// <summary>
    /// Input is locked for 0.1 seconds, then the horse is made current before the scene change. The
    /// target scene uses the status read in `set`, not a fresh one.
    /// </summary>
    private IEnumerator delayToFeed()
    {
        UIManager.instance.LockInput();
        yield return new WaitForSeconds(0.1f);
        UIManager.instance.UnlockInput();
        GameContext.instance.CurrentHorse = horseData_.mHorseData;
        if (horseStatus_ == HorseButtonUI2.Status.Feed)
        {
            GameContext.instance.ChangeScene(GameContext.Scene.Stable);
        }
        else
        {
            GameContext.instance.ChangeScene(GameContext.Scene.RaceReview);
        }
    }

}
