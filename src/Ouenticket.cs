/*
 * Drives one race card in the datamatch yell list: race titles, start time, a once-per-second
 * countdown, and a main button whose label, state and click action follow the current phase.
 * setOuen must run first. It stores the race data, derives the yell deadline and result time from
 * the program's mEntryTwrd, collects the user's own yells from the cached yell history and calls
 * setLockTimeText once. FixedUpdate then calls setLockTimeText about once a second, which records
 * the phase in Event_status. OnClickbutton_Ouen reads that phase to open the odds table or offer a
 * replay through the Ouen object.
 */
using UnityEngine;
using System;
using _NetTask;
public class Ouenticket : MonoBehaviour
{
    /// <summary>
    /// These arrays are indexed directly by DMatchProgram.mCondition (0 to 3) and mWeather (0 to 4)
    /// in setRaceName; larger values throw IndexOutOfRangeException.
    /// </summary>
    private string[] condition_array = new string[] { "良", "やや重", "重", "不良" };
    private string[] weather_array = new string[] { "晴れ", "曇", "小雨", "雨", "雪" };

    private DateTime now;
    private ulong now_uni;

    /// <summary>
    /// MYELLTIME converts mYellTimeLimit from minutes to seconds. WAITTIME is the number of seconds
    /// after mEntryTwrd when results are shown.
    /// </summary>
    private const long MYELLTIME = 60;
    private const long WAITTIME = 450;
    private int mYellTimeLimit;
    private long mEntryTwrd;
    /// <summary>
    /// These are Unix-second times: remaining_time closes yelling and waiting_time opens the result
    /// phase. Both are set in setOuen.
    /// </summary>
    private long remaining_time;
    private long waiting_time;

    /// <summary>
    /// Phase found by setLockTimeText: 1 while yelling is open, 3 between the deadline and results,
    /// 2 once results are out, and 0 when now equals a boundary exactly.
    /// </summary>
    private int Event_status;
    private const string TEXTBUTTONOUEN = "応援する";
    private const string TEXTBUTTONWAIT = "集計中";
    private const string TEXTBUTTONREPLAY = "結果発表";
    private const string TEXTBUTTONREEND = "終了";
    private const string TEXTUKETUKE = "受付終了時刻";
    private const string TEXTUKETUKEWAIT = "結果発表まで";
    private const string TEXTUKETUKEEND = "結果発表中";
    private const string AWIN = "単勝";
    private const string FRAME = "枠連";
    private const string TEXTUKETUKEXIT = "";
    private const string TEXTTIMEEXIT = "";

    [SerializeField]
    private GameObject prefab_Dancing_table_odds;
    [SerializeField]
    private SpriteText _text_raceName;
    [SerializeField]
    private SpriteText _text_raceSub;
    [SerializeField]
    private SpriteText _text_time_title;
    [SerializeField]
    private SpriteText _text_time;
    [SerializeField]
    private SpriteText _text_text_start_time_title;
    [SerializeField]
    private SpriteText _text_text_start_time;
    [SerializeField]
    private UIButton _button_Ouen;
    [SerializeField]
    private UIButton _select_btndetail;
    [SerializeField]
    private GameObject _select_btndetail_obj;
    [SerializeField]
    private SpriteText _text_button_Ouen;
    [SerializeField]
    private GameObject main_ex3;
    [SerializeField]
    private GameObject _obj_Aggregating;
    [SerializeField]
    private GameObject _obj_text_time_title;
    [SerializeField]
    private GameObject _obj_text_time;
    [SerializeField]
    private GameObject _obj_text_start_time_title;
    [SerializeField]
    private GameObject _obj_text_start_time;
    [SerializeField]
    private GameObject _obj_mask;
    [SerializeField]
    public UIStateToggleBtn courseBG_;

    private string button_status;
    /// <summary>
    /// Passed to Ouen.Replay; it is false when setOuen listed at least one received yell for this
    /// program.
    /// </summary>
    private bool is_main_ex3;
    float testc_ = 0;


    _NetTask.DMatchYell dMatchYell;
    DOCMParam.RaceProgram raceProgram;
    _NetTask.DMatchProgram ProgramData;
    float base_1f = 1.0f;
    /// <summary>
    /// Nonzero once the user's yell history holds an entry for this program; it gates the replay in
    /// both later phases.
    /// </summary>
    ulong mRaceUnique;
    byte mReceivedFlg;
    string ouenbaken = string.Empty;
    string ouenbakenyelltype = string.Empty;

    string ouenbakenoz = string.Empty;

    string ouenbakencount = string.Empty;
    // Use this for initialization
    void Start()
    {

        buttonset();
    }
    private void buttonset()
    {

        if (_button_Ouen != null)
        {
            _button_Ouen.SetValueChangedDelegate(OnClickbutton_Ouen);
        }
        if (_select_btndetail != null)
        {
            _select_btndetail.SetValueChangedDelegate(OnClickbutton_select_btndetail);
        }





        AudioDB mAudioDB = GameContext.instance.mAudioDB;

        AudioSource audioSource = mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);

        if (_button_Ouen != null)
        {
            _button_Ouen.soundOnClick = audioSource;
        }
        if (_select_btndetail != null)
        {
            _select_btndetail.soundOnClick = audioSource;
        }
    }

    void Update()
    {


    }

    void FixedUpdate()
    {
        now = DOCMTimeUtil.getLocalNow();
        now_uni = DOCMTimeUtil.FromDateTime(now);

        // Inside FixedUpdate, Time.deltaTime is the fixed step, so the text refreshes about once
        // per second. Subtracting base_1f instead of zeroing carries leftover time into the next
        // second.
        testc_ += Time.deltaTime;
        if (testc_ >= base_1f)
        {
            setLockTimeText();

            testc_ -= base_1f;
        }

    }

    public void setLockTimeText()
    {
        

        // The deadline is still ahead, so yelling is open and the countdown shows the time left
        // until remaining_time. Convert.ToUInt32 throws if a stored time is negative or above
        // uint.MaxValue.
        if (now < DOCMTimeUtil.FromUnixTime(System.Convert.ToUInt32(remaining_time)))
        {
            if (this._obj_mask.GetActive() == true)
                this._obj_mask.SetActive(false);

            if (_text_button_Ouen.Text != TEXTBUTTONOUEN)
            {
                this.button_status = TEXTBUTTONOUEN;
                _text_button_Ouen.Text = button_status;

            }


            if (_text_time_title.Text != TEXTUKETUKE)
            {
                _text_time_title.Text = "【応援:" + DOCMStringUtil.getRaceTimestring_datetime(DOCMTimeUtil.FromUnixTime(System.Convert.ToUInt32(remaining_time)), 2) + "】まで";
            }
            Event_status = 1;
            DateTime otherDateTimeObject = DOCMTimeUtil.FromUnixTime(System.Convert.ToUInt32(remaining_time));
            TimeSpan differenceTimeSpanObject = otherDateTimeObject - now;
            _text_time.Text = "" + DOCMStringUtil.getRaceTimestring_data_passport(differenceTimeSpanObject, "残り");
        }
        else if (now > DOCMTimeUtil.FromUnixTime(System.Convert.ToUInt32(waiting_time)))
        {
            // Result time has passed. With a race unique, the button becomes an enabled replay
            // button. Otherwise, because the branches are alternatives, the first tick disables it
            // as finished and a later tick sets the title.
            if (this._obj_mask.GetActive() == true)
                this._obj_mask.SetActive(false);

            if (mRaceUnique != 0)
            {
                this._obj_mask.SetActive(false);
                this.button_status = TEXTBUTTONREPLAY;
                _text_button_Ouen.Text = button_status;
                _text_time_title.Text = TEXTUKETUKEEND;


                _text_time.Text = string.Empty;

                _button_Ouen.SetControlState(UIButton.CONTROL_STATE.NORMAL);


            }
            else if (_text_button_Ouen.Text != TEXTBUTTONREEND)
            {
                this.button_status = TEXTBUTTONREEND;
                _text_button_Ouen.Text = button_status;

                _button_Ouen.SetControlState(UIButton.CONTROL_STATE.DISABLED);
            }
            else if (_text_time_title.Text != TEXTUKETUKEEND)
            {
                _text_time_title.Text = TEXTUKETUKEEND;
            }
            Event_status = 2;
            _text_time.Text = string.Empty;
        }
        else if (now > DOCMTimeUtil.FromUnixTime(System.Convert.ToUInt32(remaining_time)) && now < DOCMTimeUtil.FromUnixTime(System.Convert.ToUInt32(waiting_time)))
        {
            // Between the deadline and the result time. This block is skipped once the button
            // already reads as replay, leaving its texts as they are.
            if (_text_button_Ouen.Text != TEXTBUTTONREPLAY)
            {
                if (mRaceUnique != 0)
                {
                    this._obj_mask.SetActive(false);
                    this.button_status = TEXTBUTTONREPLAY;
                    _text_button_Ouen.Text = button_status;
                    _text_time_title.Text = TEXTUKETUKEEND;


                    _text_time.Text = string.Empty;


                    if (_text_time_title.Text != TEXTUKETUKEEND)
                    {
                        _text_time_title.Text = TEXTUKETUKEEND;
                    }
                }
                else
                {
                    // button_status records the waiting state, while the label shown depends on
                    // mEntryTwrd: after it "応援締切", up to it "レース中".
                    this.button_status = TEXTBUTTONWAIT;

                    if (now > DOCMTimeUtil.FromUnixTime(System.Convert.ToUInt32(mEntryTwrd)))
                    {
                        _text_button_Ouen.Text = "応援締切";
                    }
                    else
                    {
                        _text_button_Ouen.Text = "レース中";
                    }

                    _button_Ouen.SetControlState(UIButton.CONTROL_STATE.DISABLED); ;

                    if (_text_time_title.Text != TEXTUKETUKEWAIT)
                    {
                        _text_time_title.Text = TEXTUKETUKEWAIT;
                    }
                    DateTime otherDateTimeObject = DOCMTimeUtil.FromUnixTime(System.Convert.ToUInt32(waiting_time));
                    TimeSpan differenceTimeSpanObject = otherDateTimeObject - now;
                    _text_time.Text = "" + DOCMStringUtil.getRaceTimestring_data_passport(differenceTimeSpanObject, "残り");
                }

            }
            Event_status = 3;
        }
        else
        {
            // Reached only when now equals remaining_time or waiting_time exactly, since every
            // comparison above is strict.
            if (this._obj_mask.GetActive() == false)
                this._obj_mask.SetActive(true);


            if (_text_time_title.Text != string.Empty)
            {
                _text_time_title.Text = string.Empty;
            }
            _text_time.Text = string.Empty;
            Event_status = 0;

        }
    }

    public void setOuen()
    {

    }


    /// <summary>
    /// Must run before the first refresh. For example, mEntryTwrd 1,000,000 with a 10-minute limit
    /// gives a deadline of 999,400 and a result time of 1,000,450.
    /// </summary>
    internal void setOuen(_NetTask.DMatchYell dMatchYell, DOCMParam.RaceProgram raceProgram, _NetTask.DMatchProgram ProgramData)
    {
        this.dMatchYell = dMatchYell;
        this.raceProgram = raceProgram;
        this.ProgramData = ProgramData;

        main_ex3.SetActive(false);

        mYellTimeLimit = GameStatic.instance.vsDataParam.mDatamatchSetting.mYellTimeLimit;
        mEntryTwrd = (long)ProgramData.mEntryTwrd;
        remaining_time = mEntryTwrd - mYellTimeLimit * MYELLTIME;
        waiting_time = mEntryTwrd + WAITTIME;


        _NetTask.GetYellHistoryRepPacket cachedata_ = GameStatic.instance.vsDataParam.result_GetYellHistoryRepPacket;

        // If several history entries share the program ID, the last one's race unique and received
        // flag are kept.
        for (int i = 0; i < cachedata_.mUserYell.Length; i++)
        {
            if (cachedata_.mUserYell[i].mDMatchProgramID == dMatchYell.mDMatchProgramID)
            {
                this.mRaceUnique = cachedata_.mUserYell[i].mRaceUnique;
                this.mReceivedFlg = cachedata_.mUserYell[i].mReceivedFlg;
            }
        }


        _text_text_start_time.Text = DOCMStringUtil.getRaceTimestring_datetime(DOCMTimeUtil.FromUnixTime(System.Convert.ToUInt32(mEntryTwrd)), 1);

        // These texts are placeholders; setRaceName below overwrites both.
        _text_raceName.Text = ProgramData.mRaceName;
        _text_raceSub.Text = ProgramData.mRaceName;

        _obj_mask.SetActive(false);

        setRaceName(ProgramData, raceProgram);

        now = DOCMTimeUtil.getLocalNow();
        now_uni = DOCMTimeUtil.FromDateTime(now);

        // Runs the phase logic right away so the card is correct before the first once-a-second
        // refresh.
        setLockTimeText();



        GetYellHistoryRepPacket gyhrp = GameStatic.instance.vsDataParam.result_GetYellHistoryRepPacket;
        ouenbaken = string.Empty;
        ouenbakenyelltype = string.Empty;
        ouenbakenoz = string.Empty;
        ouenbakencount = string.Empty;
        int count = 0;
        is_main_ex3 = true;
        // Collects this user's received yells for the current datamatch and program. ouenbaken
        // gets one combined line per yell, and three column strings are built for the detail
        // dialog.
        for (int i = 0; i < gyhrp.mUserYell.Length; i++)
        {
            if ((long)gyhrp.mUserYell[i].mDMatchID == GameStatic.instance.vsDataParam.mDatamatchSetting.mDMatchID && gyhrp.mUserYell[i].mDMatchProgramID == dMatchYell.mDMatchProgramID && gyhrp.mUserYell[i].mReceivedFlg == 1)
            {
                main_ex3.SetActive(true);
                is_main_ex3 = false;
                // The cap is checked before appending, so at most 16 yells are listed; a 17th
                // match adds "等" to the count column and stops.
                if (count > 15)
                {
                    ouenbakencount += "等\n";

                    break;
                }


                // Types other than 1 and 2 add no text but still count toward the cap.
                if (gyhrp.mUserYell[i].mYellType == 1)
                {
                    ouenbakenyelltype += AWIN + "\n";
                    ouenbakenoz += gyhrp.mUserYell[i].mYellIdentifier + "\n";
                    ouenbakencount += gyhrp.mUserYell[i].mMedalNum + "枚\n";
                    ouenbaken += AWIN + gyhrp.mUserYell[i].mYellIdentifier + " " + gyhrp.mUserYell[i].mMedalNum + "枚\n";
                }
                else if (gyhrp.mUserYell[i].mYellType == 2)
                {
                    ouenbakenyelltype += FRAME + "\n";
                    ouenbakenoz += gyhrp.mUserYell[i].mYellIdentifier + "\n";
                    ouenbakencount += gyhrp.mUserYell[i].mMedalNum + "枚\n";
                    ouenbaken += FRAME + gyhrp.mUserYell[i].mYellIdentifier + " " + gyhrp.mUserYell[i].mMedalNum + "枚\n";
                }
                count++;
            }
        }

        // With no single or frame yell listed there is nothing to show, so the detail button is
        // hidden.
        if (ouenbaken == string.Empty)
            this._select_btndetail_obj.SetActive(false);









    }

    private void setRaceName(DMatchProgram info, DOCMParam.RaceProgram locprg)
    {
        // A shared builder is reused, so its Length is reset before each of the two lines is
        // built.
        System.Text.StringBuilder builder = GameStatic.TempStrBuilder;
        builder.Length = 0;
        builder.Append("[#F6ED29]");
        builder.Append(" ");
        // Falls back to the local program's short name when the server sends no race name.
        if (info.mRaceName == null)
        {
            builder.Append(locprg.mRaceNameShort.ToString());
        }
        else
        {
            builder.Append(info.mRaceName);
        }
        builder.Append(" ");
        builder.Append(locprg.mDistance);
        int extrasize = 0;
        if (locprg.mSexLimit)
        {
            builder.Append("[#FFB0EB]【牝限】");
            // The extra tag raises the size limit given to raceNameAutoScaleEx from 27 to 36.
            extrasize = 9;
        }
        this._text_raceName.Text = builder.ToString();
        DOCMStringUtil.raceNameAutoScaleEx(this._text_raceName.Text, this._text_raceName.gameObject, 27 + extrasize, 1f);



        
        // The course background is set before the builder is reused for the subtitle line.
        setCourceTexture(this.courseBG_, (DOCMParam.COURSE)(byte)locprg.mCourseID);
        builder.Length = 0;
        builder.Append(locprg.mCourseName);
        builder.Append(" ");
        builder.Append(DOCMStringUtil.getGroundTypeStr(locprg.mGroundType, (int)locprg.mCourseID));

        // Only outer-course races add the in/out text.
        if (locprg.mInOutType == (uint)DOCMParam.INOUT_TYPE.INOUT_TYPE_OUT)
            builder.AppendFormat("{0} ", DOCMStringUtil.getInOutTypeStr(DOCMParam.INOUT_TYPE.INOUT_TYPE_OUT));
        builder.Append(' ');
        builder.Append(locprg.mDistance);
        builder.Append(' ');
        builder.Append(condition_array[info.mCondition]);
        builder.Append(' ');
        builder.Append(weather_array[info.mWeather]);

        this._text_raceSub.Text = builder.ToString();
    }



    /// <summary>
    /// Maps each course to a background state index. Tokyo and Kawasaki are chosen by state name
    /// instead, and any other course leaves the current state unchanged.
    /// </summary>
    public static void setCourceTexture(UIStateToggleBtn courseBG, DOCMParam.COURSE course)
    {
        switch (course)
        {
            case DOCMParam.COURSE.COURSE_SAPPORO:
                courseBG.SetState(0);
                break;
            case DOCMParam.COURSE.COURSE_HAKODATE:
                courseBG.SetState(1);
                break;
            case DOCMParam.COURSE.COURSE_NIGATA:
                courseBG.SetState(4);
                break;
            case DOCMParam.COURSE.COURSE_FUKUSHIMA:
                courseBG.SetState(2);
                break;
            case DOCMParam.COURSE.COURSE_NAKAYAMA:
                courseBG.SetState(3);
                break;
            case DOCMParam.COURSE.COURSE_CHUKYO:
                courseBG.SetState(5);
                break;
            case DOCMParam.COURSE.COURSE_KOKURA:
                courseBG.SetState(9);
                break;
            case DOCMParam.COURSE.COURSE_KYOTO:
                courseBG.SetState(8);
                break;
            case DOCMParam.COURSE.COURSE_HANSHIN:
                courseBG.SetState(7);
                break;
            case DOCMParam.COURSE.COURSE_TOKYO://東京
                courseBG.SetToggleState("11");
                break;
            case DOCMParam.COURSE.COURSE_KAWASAKI:
                courseBG.SetToggleState("12");
                break;
            case DOCMParam.COURSE.COURSE_MORIOKA:
                courseBG.SetState(6);
                break;
    }
    }
    /// <summary>
    /// Shows the type, identifier and medal columns collected in setOuen.
    /// </summary>
    void OnClickbutton_select_btndetail(IUIObject obj)
    {

        CommonDialog.createInstance("応援詳細", "応援一覧", check_dialog, -28f, 0f, -10f, 500f, 600f,
           true, false, false, string.Empty, ouenbakenyelltype, ouenbakenoz, ouenbakencount, 1.0f);
    }

    /// <summary>
    /// Acts on the phase stored by the last setLockTimeText call. Phase 1 opens the odds table for
    /// this race, phases 2 and 3 offer a replay only when a race unique exists, and phase 0 does
    /// nothing.
    /// </summary>
    void OnClickbutton_Ouen(IUIObject obj)
    {
        switch (Event_status)
        {
            case 1:

                GameObject dancing_table_odds = Instantiate(this.prefab_Dancing_table_odds) as GameObject;
                DancingTable dancing_table = dancing_table_odds.GetComponent<DancingTable>();
                dancing_table.initialize(this.dMatchYell, this.raceProgram, this.ProgramData);



                break;
            case 2:
                if (mRaceUnique != 0)
                {
                    Replay();



                }
                GameObject oueninfoevent = GameObject.Find("/Ouen");
                break;

            case 3:
                if (mRaceUnique != 0)
                {
                    Replay();
                }
                break;
        }
    }

    /// <summary>
    /// Tells the user that a successful yell sends items to the present box after the replay is
    /// watched; replay_dialog handles its buttons.
    /// </summary>
    void Replay()
    {
        CommonDialog.createInstance("応援", "\n\n応援に成功した場合\nリプレイ視聴後に \nプレゼントボックスに\nアイテムが送られます。 \n ",
               replay_dialog, -28, 0.0f, 0.0f, true, 378, 600);
    }
    /// <summary>
    /// Whatever button is pressed, the replay starts through the Ouen object at the scene root, if
    /// one is found, and then the dialog is destroyed.
    /// </summary>
    void replay_dialog(GameObject dialog, int buttonNo)
    {
        if (buttonNo == 1)
        {


        }
        GameObject oueninfoevent = GameObject.Find("/Ouen");
        if (oueninfoevent != null)
            oueninfoevent.GetComponent<Ouen>().Replay(this.mRaceUnique, this.dMatchYell.mDMatchYellRaceID, is_main_ex3);
        Destroy(dialog);
    }
    /// <summary>
    /// Closes the detail dialog for any button.
    /// </summary>
    void check_dialog(GameObject dialog, int buttonNo)
    {
        if (buttonNo == 1)
        {

        }
        Destroy(dialog);
    }
}
