/*
 * Shows the training-facility picker for one horse: ability bars with quarter-step sub-bars,
 * per-ability icons and glows for the chosen facility, the boost status and a countdown refreshed
 * once a second. set() must run before setFacility(), because it stores the SeqTraining parent and
 * creates the icons that setFacility shows. Buttons report back to the parent. Boost changes from
 * BoostDataUpdater only set a flag, which Update handles on its next frame.
 */
using System;
using System.Text;
using UnityEngine;

public class TrainingSelect : MonoBehaviour
{
    public SpriteText title_;
    public SpriteText rate_;
    public SpriteText comment_;

    public UIButton okButton_;
    public UIButton cancelButton_;

    public UIButton leftButton_;
    public UIButton rightButton_;

    public UIButton toTrainBoostButton_;
    public UIButton toTrainAssistButton_;

    public UIProgressBar[] abilities_;
    public UIProgressBar[] subBars_;
    public SpriteText timeText_;
    public Animation anim_;

    public GameObject trainIconPrefab_;
    public GameObject barEffectPrefab_;
    /// <summary>
    /// Local scale given to each ability-up glow.
    /// </summary>
    public static readonly Vector3 EffectSize = new Vector3( 4.923077f, 1f, 1f );
    private SeqTraining parent_;
    private GameObject image_;

    private const float UpIconXOffset = 358f;

    /// <summary>
    /// One icon per ability, created in set().
    /// </summary>
    private GameObject[] upIcons_;

    /// <summary>
    /// Set by the BoostDataUpdater callback and cleared when Update refreshes the boost text.
    /// </summary>
    private bool trainBoostUpdated_;

    /// <summary>
    /// Countdown to the next refresh of the time text; it starts at zero, so the first frame
    /// refreshes.
    /// </summary>
    private float time_;

    /// <summary>
    /// Counts boost entries with a nonzero horse ID for the comment. With an active boost the rate
    /// text turns red and the animation plays; otherwise it is black and stopped. The rate text is
    /// refreshed only once a facility has been set.
    /// </summary>
    private void setTrainBoost()
    {
        GameContext gameContext = GameContext.instance;
        if(gameContext.mUserData.mTrainingBoost > 0)
        {
            int getHorseNum = 0;
            foreach(_NetTask.TrainingBoostData trainingBoostData in gameContext.mUserData.mTrainingBoostData)
            {
                if(trainingBoostData.mHorseUniqueID != 0)
                {
                    getHorseNum += 1;
                }
            }

            comment_.Text = string.Format("ガチャ馬\u3000{0}頭\u3000配備！完璧率アップ中！", getHorseNum);
            rate_.SetColor(Color.red);
            anim_.Play();
        }
        else
        {
            comment_.Text = "『調教強化』でガチャ馬を配備し、完璧率をアップしよう！";
            rate_.SetColor(Color.black);
            anim_.Stop();
        }

        if(current_ != null)
        {
            rate_.Text = DOCMStringUtil.getFacilityTrainChanceString(current_.mLevel);
        }
    }

    private void Awake()
    {
        SceneRoot.addChild(this.gameObject);
    }

    private void Start()
    {
        trainBoostUpdated_ = false;
        setTrainBoost();

        // Removed again in OnDestroy.
        BoostDataUpdater.AddOnUpdateDelegate(OnTrainBoostUpdated);

        AudioDB db = GameContext.instance.mAudioDB;
        // The decide sound is shared by OK, the arrows and the assist button.
        AudioSource decideAudio = db.get(AudioDB.Category.System, (int)AudioDB.System.kettei);
        okButton_.soundOnClick = decideAudio;
        cancelButton_.soundOnClick = db.get(AudioDB.Category.System, (int)AudioDB.System.cancel);
        leftButton_.soundOnClick = decideAudio;
        rightButton_.soundOnClick = decideAudio;
        toTrainBoostButton_.soundOnClick = db.get(AudioDB.Category.System, (int)AudioDB.System.window_open_a);
        toTrainAssistButton_.soundOnClick = decideAudio;
    }

    private void Update()
    {
        if(trainBoostUpdated_)
        {
            trainBoostUpdated_ = false;
            setTrainBoost();
        }

        time_ -= Time.deltaTime;
        if(time_ < 0)
        {
            time_ = 1f; //1秒おきに更新

            DateTime updateTime = BoostDataUpdater.getUpdateTime();
            DateTime now = DOCMTimeUtil.getLocalNow();

            // MaxValue means no update time is set, and a time already passed also clears the
            // text; 1 h 5 min 9 s left shows 01:05:09.
            if(updateTime < DateTime.MaxValue && now <= updateTime)
            {
                TimeSpan diff = updateTime - now;
                StringBuilder updateTimeText = GameStatic.getTempStrBuilder();
                updateTimeText.AppendFormat("完璧率低下まで {0:D2}:{1:D2}:{2:D2}", diff.Hours, diff.Minutes, diff.Seconds);
                timeText_.Text = updateTimeText.ToString();
            }
            else
            {
                timeText_.Text = string.Empty;
            }
        }
    }

    void OnDestroy()
    {
        BoostDataUpdater.RemoveOnUpdateDelegate(OnTrainBoostUpdated);
    }

    private void OnTrainBoostUpdated()
    {
        trainBoostUpdated_ = true;
    }

    /// <summary>
    /// Wires the buttons to the parent's handlers and fills the bars from the horse.
    /// </summary>
    public void set( _NetTask.HorseData horseData, SeqTraining parent )
    {
        parent_ = parent;
        okButton_.SetValueChangedDelegate( OnClickOKButton );
        cancelButton_.SetValueChangedDelegate( OnClickCancelButton );
        leftButton_.SetValueChangedDelegate( OnClickPrevButton );
        rightButton_.SetValueChangedDelegate( OnClickNextButton );
        toTrainBoostButton_.SetValueChangedDelegate( OnClickToTrainBoost );

        bool autoTrainEnabled = !MapManagerScript.isAutoTrainLocked() && MapManagerScript.isAutoTrainOpen();
        bool speedTrainEnabled = !MapManagerScript.isSpeedTrainLocked() && MapManagerScript.isSpeedTrainOpen();
        // The assist button works when auto or speed training is open and unlocked, and its
        // handler is attached only then.
        if (autoTrainEnabled || speedTrainEnabled)
        {
            ObjectUtil.enableButton(true, toTrainAssistButton_);
            toTrainAssistButton_.SetValueChangedDelegate(OnClickToTrainAssist);
        }
        else
        {
            ObjectUtil.enableButton(false, toTrainAssistButton_);
        }

        abilities_[0].Value = horseData.mStart * DOCMParam.InvMaxAbility;
        abilities_[1].Value = horseData.mCorner * DOCMParam.InvMaxAbility;
        abilities_[2].Value = horseData.mBox * DOCMParam.InvMaxAbility;
        abilities_[3].Value = horseData.mCompe * DOCMParam.InvMaxAbility;
        abilities_[4].Value = horseData.mTenac * DOCMParam.InvMaxAbility;
        abilities_[5].Value = horseData.mAgility * DOCMParam.InvMaxAbility;
        // Sub-bar fill is (value + 1) mod 4 quarters, so a value of 6 shows 0.75 and 7 shows an
        // empty sub-bar.
        subBars_[0].Value = 0.25f * ((horseData.mStart + 1) % 4);
        subBars_[1].Value = 0.25f * ((horseData.mCorner + 1) % 4);
        subBars_[2].Value = 0.25f * ((horseData.mBox + 1) % 4);
        subBars_[3].Value = 0.25f * ((horseData.mCompe + 1) % 4);
        subBars_[4].Value = 0.25f * ((horseData.mTenac + 1) % 4);
        subBars_[5].Value = 0.25f * ((horseData.mAgility + 1) % 4);

        // Icons start hidden, placed at the right of each bar.
        upIcons_ = new GameObject[6];
        for( int i=0; i<6; i++ )
        {
            upIcons_[i] = GameObject.Instantiate( trainIconPrefab_ ) as GameObject;
            upIcons_[i].transform.parent = abilities_[i].transform;
            upIcons_[i].GetComponent<TrainingIcon>().setInitPos( new Vector3( UpIconXOffset, 0f, -0.1f ) );
            upIcons_[i].SetActive( false );
        }
    }

    /// <summary>
    /// OK reports 1 and cancel reports 0 to endSelectFacility.
    /// </summary>
    public void OnClickOKButton( IUIObject obj )
    {
        parent_.endSelectFacility( 1 );
    }

    public void OnClickCancelButton( IUIObject obj )
    {
        parent_.endSelectFacility( 0 );
    }

    public void OnClickNextButton( IUIObject obj )
    {
        parent_.selectNextFacility();
    }

    public void OnClickPrevButton( IUIObject obj )
    {
        parent_.selectPrevFacility();
    }

    public void OnClickToTrainBoost( IUIObject obj )
    {
        parent_.toTrainBoost();
    }

    private void OnClickToTrainAssist(IUIObject obj)
    {
        parent_.toTrainAssist();
    }

    private _NetTask.FacilityData current_;
    /// <summary>
    /// Shows a facility: the title from its object info when found, then, for each ability with a
    /// positive add parameter, an icon and a glow on that bar. The icon's state is 0 if the
    /// computed gain is positive and 2 if not.
    /// </summary>
    public void setFacility( _NetTask.FacilityData facility )
    {
        GameContext gameContext = GameContext.instance;
        current_ = facility;
        ObjectParam.ObjectInfo objectInfo;
        if( gameContext.mObjectParam.TryGetObjectInfo( ( _NetTask.OBJECT_TYPE )facility.mType, out objectInfo ) )
        {
            title_.Text = objectInfo.mName;
        }


        // Icons from the previous facility are hidden before the new ones are shown.
        for( int i=0; i<6; i++ )
        {
            upIcons_[i].SetActive( false );
        }
        // Total of the horse's parameters, passed to each trainAddParam call.
        int factor = GameStatic.getHorseParamTotal( parent_.horse_ );

        AddParams.AddParamInfo addParamInfo;
        if( gameContext.mAddParams.TryGetAddParamInfo( ( _NetTask.OBJECT_TYPE )facility.mType, out addParamInfo ) )
        {
            for( int i=0; i<6; i++ )
            {
                if( 0 < addParamInfo.mAddParam[i] )
                {
                    int up = GameStatic.trainAddParam( parent_.horse_, factor, addParamInfo, i );
                    upIcons_[i].SetActive( true );
                    TrainingIcon icon = upIcons_[i].GetComponent<TrainingIcon>();
                    if( up <= 0 )
                    {
                        icon.setState( 2 );
                    }
                    else
                    {
                        icon.setState( 0 );
                    }
                    icon.reset();

                    createAbilityUpEffect( i );
                }
            }
        }

        rate_.Text = DOCMStringUtil.getFacilityTrainChanceString(facility.mLevel);
    }

    private void createAbilityUpEffect( int index )
    {
        GameObject obj = GameObject.Instantiate( barEffectPrefab_ ) as GameObject;
        obj.transform.parent = abilities_[index].transform;
        obj.transform.localScale = EffectSize;
        Vector3 offset = Vector3.zero;
        offset.z -= 0.1f;
        obj.transform.localPosition = offset;
    }
}
