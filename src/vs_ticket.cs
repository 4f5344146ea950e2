/*
 * Manages one versus-match entry ticket in the race selection screen. It shows the race name,
 * course, entry times and an entry button, and the button's label and enabled state follow the
 * entry window and the ticket's horse and deck state. vs_setup fills the nested Status_ object
 * from the parent scene's entry horse list. Update then calls setLockTimeText once a second, which
 * moves Status_.Status through phase 1 (before opening), phase 2 (open) and phase 3 (closed) and
 * locks or unlocks the buttons along the way. Button clicks go to the Scene_RaseSelectVsData
 * component on the VS_RaceSelect object. Replay requests run as coroutines that poll a network
 * task, fill GameContext and change scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class vs_ticket : MonoBehaviour
{
    /// <summary>
    /// Sets or clears the given bit in regulationFlag_. Bits 1, 2 and 4 match RegulationLock,
    /// RegulationLockAllCleared and RegulationVisible, and other bits are left as they are.
    /// </summary>
    private void setRegulationFlag(int flag, bool value)
    {
        if (value)
        {
            this.regulationFlag_ |= flag;
        }
        else
        {
            this.regulationFlag_ &= ~flag;
        }
    }

    private bool getRegulationFlag(int flag)
    {
        return (this.regulationFlag_ & flag) != 0;
    }

    /// <summary>
    /// Looks up the root object named VS_RaceSelect by absolute path, so vs_raceSelect is null when
    /// no such root object exists. The Status_ object is created here and Status_send is registered
    /// as its callback, which HorceCheck_del relies on.
    /// </summary>
    private void Awake()
    {
        this.gameContext_ = GameContext.instance;
        this.vs_raceSelect = GameObject.Find("/VS_RaceSelect");
        this.status_class = new vs_ticket.Status_();
        this.status_class.addstatusCallback(new vs_ticket.Status_.Delegate_a(this.Status_send));
        // Object.Destroy only takes effect at the end of the frame, so each EP object is
        // unparented first to take it out of this ticket's hierarchy at once. The field is then
        // nulled so later code cannot reach the object while it waits to be destroyed.
        this.numEP_.transform.parent = null;
        UnityEngine.Object.Destroy(this.numEP_.gameObject);
        this.numEP_ = null;
        this.textEP_.transform.parent = null;
        UnityEngine.Object.Destroy(this.textEP_.gameObject);
        this.textEP_ = null;
        this.aggregating_.Text = string.Empty;
        return;
    }

    /// <summary>
    /// Resets the label to the timeTitle_const text and clears the time text until setLockTimeText
    /// fills them.
    /// </summary>
    private void Start()
    {
        this.count_ = 0f;
        this.timeTitle_.Text = "受付終了時刻";
        this.time_.Text = string.Empty;
        return;
    }

    /// <summary>
    /// Hides the regulation state only when both the lock bit (1) and the all-cleared bit (2) are
    /// set. Any other combination leaves it unchanged.
    /// </summary>
    private void setRequlation()
    {
        if (this.getRegulationFlag(1))
        {
            if (this.getRegulationFlag(2))
            {
                this.setVisibleRegulation(false);
            }
        }
        return;
    }

    /// <summary>
    /// Sets or clears RegulationLock. Nothing changes on screen until setRequlation reads the bit.
    /// </summary>
    public void setRegulationLock(bool locked)
    {
        this.setRegulationFlag(1, locked);
        return;
    }

    public void setRegulationAllCleared(bool cleared)
    {
        this.setRegulationFlag(2, cleared);
        return;
    }

    /// <summary>
    /// Starts the entry-status coroutine and returns 1 at once, before any reply arrives. The
    /// result is applied later by EntrystatusReqPacket.
    /// </summary>
    public int EntryCheck()
    {
        base.StartCoroutine(this.EntrystatusReqPacket(this.gameContext_.mUserData.mUserID));
        return 1;
    }

    /// <summary>
    /// Called from vs_setup and once a second from Update. It returns 0 (no deadline, or now equals
    /// the deadline exactly), 1 (before mEntryFrom), 2 (inside the window) or 3 (after the
    /// deadline), and it updates Status_.Status, the time labels and the lock state to match.
    /// </summary>
    public int setLockTimeText()
    {
        // A zero deadline (the value is unsigned) means no entry window, so nothing is shown or
        // changed.
        if (this._vs_data_.mEntryTwrd <= 0UL)
        {
            return 0;
        }
        DateTime localNow = DOCMTimeUtil.getLocalNow();
        // Convert.ToUInt32 throws OverflowException if a stored Unix time does not fit in a uint.
        // Before mEntryFrom the ticket is locked and shows the deadline in format 1.
        if (localNow < vs_ticket.FromUnixTime(Convert.ToUInt32(this._vs_data_.mEntryFrom)))
        {
            // The phase 1 labels and lock are applied only on the first call in that phase. Later
            // once-a-second calls return here.
            if (this.status_class.statusCheck(1))
            {
                return 1;
            }
            this.status_class.Status = 1;
            this.timeTitle_.Text = "開催前";
            this.time_.Text = DOCMStringUtil.getRaceTimestring_datetime(vs_ticket.FromUnixTime(Convert.ToUInt32(this._vs_data_.mEntryTwrd)), 1);
            this.setLock();
            return 1;
        }
        // Phase 2 rewrites both labels on every call because the remaining time changes each
        // second.
        if (localNow < vs_ticket.FromUnixTime(Convert.ToUInt32(this._vs_data_.mEntryTwrd)))
        {
            // Unlocks only on the move from phase 1 to phase 2, and only when the deck is not 1, 2
            // or 7. A submitted deck therefore stays locked when the window opens.
            if (this.status_class.statusCheck(1) && !this.status_class.Is_DeckCheck())
            {
                this.setUnLock();
            }
            this.status_class.Status = 2;
            this.timeTitle_.Text = "【受付:" + DOCMStringUtil.getRaceTimestring_datetime(vs_ticket.FromUnixTime(Convert.ToUInt32(this._vs_data_.mEntryTwrd)), 2) + "まで】";
            // Remaining time is the deadline minus local now. For example, a deadline at 12:00:00
            // read at 11:58:30 gives a 90-second span for the countdown text.
            TimeSpan timeSpan = vs_ticket.FromUnixTime(Convert.ToUInt32(this._vs_data_.mEntryTwrd)) - localNow;
            this.time_.Text = "残り:" + DOCMStringUtil.getRaceTimestring_data(timeSpan);
            return 2;
        }
        // Strict comparison. If local now equals the deadline exactly, no branch matches and 0 is
        // returned with nothing changed.
        if (localNow > vs_ticket.FromUnixTime(Convert.ToUInt32(this._vs_data_.mEntryTwrd)))
        {
            // The label is read before anything below changes it, so the BUTTON_IF test further
            // down sees the state the ticket had before it closed.
            string result = this.status_class.ButtonTextstatusCheck();
            // After the race start time, a BUTTON_ZUMI ticket is moved to is_Deck 2 once.
            // ButtonTextstatusCheck(2) both stores 2 and returns BUTTON_DURING, which is the label
            // Update's 180-second poll looks for.
            if (localNow > vs_ticket.FromUnixTime(Convert.ToUInt32(this._vs_data_.mRaceTime)) && this.status_class.ButtonTextstatusCheck() == "受付済")
            {
                if (this.status_class.Is_Deck == 2)
                {
                    return 3;
                }
                this.status_class.Is_Deck = 2;
                this.aggregating_.Text = "集計中です。しばらくお待ちください。";
                this.button_text_.Text = this.status_class.ButtonTextstatusCheck(2);
            }
            // The phase 3 labels, lock and cleanup run only once. Every later call returns 3 here.
            if (this.status_class.statusCheck(3))
            {
                return 3;
            }
            this.status_class.Status = 3;
            this.timeTitle_.Text = "受付終了";
            this.time_.Text = DOCMStringUtil.getRaceTimestring_datetime(vs_ticket.FromUnixTime(Convert.ToUInt32(this._vs_data_.mEntryTwrd)), 1);
            this.setLock();
            // When a provisional (BUTTON_IF) horse is still set at closing, HorceCheck_del calls
            // Status_send through the Status_ callback. If that clears the horse ID and is_Deck is
            // 0, the recomputed label becomes BUTTON_END; otherwise it stays BUTTON_IF.
            if ("仮受付" == result)
            {
                this.status_class.HorceCheck_del();
            }
            this.button_text_.Text = this.status_class.ButtonTextstatusCheck();
            return 3;
        }
        return 0;
    }

    /// <summary>
    /// Detaches the handlers and click sounds and disables all four buttons, including point ratio.
    /// It then shows lockMask_ and marks the regulation as visible. setUnLock reverses each of
    /// these steps.
    /// </summary>
    public void setLock()
    {
        this.m_select_bt.SetValueChangedDelegate(null);
        this.m_select_bt.soundOnClick = null;
        this.m_select_bt.controlIsEnabled = false;
        this.m_hitosi_bt.SetValueChangedDelegate(null);
        this.m_hitosi_bt.soundOnClick = null;
        this.m_hitosi_bt.controlIsEnabled = false;
        this.m_hitosi_bt_off.SetValueChangedDelegate(null);
        this.m_hitosi_bt_off.soundOnClick = null;
        this.m_hitosi_bt_off.controlIsEnabled = false;
        this.m_pointratio_bt.SetValueChangedDelegate(null);
        this.m_pointratio_bt.soundOnClick = null;
        this.m_pointratio_bt.controlIsEnabled = false;
        this.vs_Flag_ = 0;
        this.lockMask_.SetActive(true);
        this.setVisibleRegulation(true);
        return;
    }

    /// <summary>
    /// Reattaches all four click handlers and gives every button the same system "ok" sound source
    /// fetched from the AudioDB.
    /// </summary>
    public void setUnLock()
    {
        this.vs_Flag_ = 1;
        AudioDB mAudioDB = GameContext.instance.mAudioDB;
        this.m_select_bt.SetValueChangedDelegate(new EZValueChangedDelegate(this.OnClick));
        this.m_hitosi_bt.SetValueChangedDelegate(new EZValueChangedDelegate(this.OnClickHITOSI));
        this.m_hitosi_bt_off.SetValueChangedDelegate(new EZValueChangedDelegate(this.OnClickHITOSIOFF));
        this.m_pointratio_bt.SetValueChangedDelegate(new EZValueChangedDelegate(this.OnClickPOINTRATIO));
        AudioSource audioSource = mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);
        this.m_select_bt.soundOnClick = audioSource;
        this.m_select_bt.controlIsEnabled = true;
        this.m_hitosi_bt.soundOnClick = audioSource;
        this.m_hitosi_bt.controlIsEnabled = true;
        this.m_hitosi_bt_off.soundOnClick = audioSource;
        this.m_hitosi_bt_off.controlIsEnabled = true;
        this.m_pointratio_bt.soundOnClick = audioSource;
        this.m_pointratio_bt.controlIsEnabled = true;
        // lockMask_ has to be hidden before setVisibleRegulation(false) runs. That method
        // re-enables the select and item buttons only while the mask is inactive, so swapping the
        // two lines would leave those buttons disabled.
        this.lockMask_.SetActive(false);
        this.setVisibleRegulation(false);
        return;
    }

    /// <summary>
    /// Sets or clears RegulationVisible and switches the select and both item buttons.
    /// m_pointratio_bt is not touched here, so it follows only setLock and setUnLock.
    /// </summary>
    private void setVisibleRegulation(bool visible)
    {
        if (visible)
        {
            this.setRegulationFlag(4, true);
            this.m_hitosi_bt.controlIsEnabled = false;
            this.m_hitosi_bt_off.controlIsEnabled = false;
            this.m_select_bt.controlIsEnabled = false;
        }
        else
        {
            this.setRegulationFlag(4, false);
            // While lockMask_ is still active, hiding the regulation leaves the buttons disabled.
            this.m_hitosi_bt.controlIsEnabled = (!this.lockMask_.activeSelf);
            this.m_hitosi_bt_off.controlIsEnabled = (!this.lockMask_.activeSelf);
            this.m_select_bt.controlIsEnabled = (!this.lockMask_.activeSelf);
        }
        return;
    }

    /// <summary>
    /// Converts a DateTime to UTC and counts whole seconds since UNIX_EPOCH. The cast truncates
    /// toward zero, so 1.9 seconds after the epoch gives 1.
    /// </summary>
    public static long FromDateTime(DateTime dateTime)
    {
        double totalSeconds = (dateTime.ToUniversalTime() - vs_ticket.UNIX_EPOCH).TotalSeconds;
        return (long)totalSeconds;
    }

    /// <summary>
    /// Adds the seconds to the UTC epoch and only then converts to the device's local time. For
    /// example, 3600 gives one hour past the epoch, shown in the local zone.
    /// </summary>
    public static DateTime FromUnixTime(long unixTime)
    {
        return vs_ticket.UNIX_EPOCH.AddSeconds((double)unixTime).ToLocalTime();
    }

    /// <summary>
    /// Binds this ticket to a match program and its parent scene. It fills Status_ from the
    /// parent's entry list, builds the race labels and sets the initial lock state. It returns
    /// false once the ticket already evaluates to BUTTON_END, and true otherwise.
    /// </summary>
    public bool vs_setup(_NetTask.DMatchProgram info, DOCMParam.RaceProgram locprg, Scene_RaseSelectVsData parent)
    {
        this.superHITOSINumText = parent.SuperHITOSIText_.Text;
        bool result = true;
        this.vs_Flag_ = 1;
        this._vs_data_ = info;
        this.vs_parent_ = parent;
        // The mask goes on first and stays on until setUnLock further down hides it.
        this.lockMask_.SetActive(true);
        this.setRaceName(info, locprg);
        this.status_class.MEntryTwrd = info.mEntryTwrd;
        // Each entry in the list carries five program slots. The first entry and slot whose ID
        // matches this program supply the horse, deck state, name and item flag. If nothing
        // matches, the Status_ values are left as they were.
        for (int i = 0; i < this.vs_parent_.vs_entry_HorseList.Count; i++)
        {
            if (this.vs_parent_.vs_entry_HorseList[i].mDMatchProgramID1 == info.mDMatchProgramID)
            {
                this.status_class.Horce_id = Convert.ToUInt32(this.vs_parent_.vs_entry_HorseList[i].mHorseID);
                this.status_class.Is_Deck = this.vs_parent_.vs_entry_HorseList[i].is_Deck1;
                this.button_text_.Text = this.status_class.ButtonTextstatusCheck(this.vs_parent_.vs_entry_HorseList[i].is_Deck1);
                this.horseData_name_now_.Text = this.vs_parent_.vs_entry_HorseList[i].mName;
                this.status_class.MUseItem = this.vs_parent_.vs_entry_HorseList[i].mUseItem1;
                break;
            }
            else if (this.vs_parent_.vs_entry_HorseList[i].mDMatchProgramID2 == info.mDMatchProgramID)
            {
                this.status_class.Horce_id = Convert.ToUInt32(this.vs_parent_.vs_entry_HorseList[i].mHorseID);
                this.status_class.Is_Deck = this.vs_parent_.vs_entry_HorseList[i].is_Deck2;
                this.button_text_.Text = this.status_class.ButtonTextstatusCheck(this.vs_parent_.vs_entry_HorseList[i].is_Deck2);
                this.horseData_name_now_.Text = this.vs_parent_.vs_entry_HorseList[i].mName;
                this.status_class.MUseItem = this.vs_parent_.vs_entry_HorseList[i].mUseItem2;
                break;
            }
            else if (this.vs_parent_.vs_entry_HorseList[i].mDMatchProgramID3 == info.mDMatchProgramID)
            {
                this.status_class.Horce_id = Convert.ToUInt32(this.vs_parent_.vs_entry_HorseList[i].mHorseID);
                this.status_class.Is_Deck = this.vs_parent_.vs_entry_HorseList[i].is_Deck3;
                this.button_text_.Text = this.status_class.ButtonTextstatusCheck(this.vs_parent_.vs_entry_HorseList[i].is_Deck3);
                this.horseData_name_now_.Text = this.vs_parent_.vs_entry_HorseList[i].mName;
                this.status_class.MUseItem = this.vs_parent_.vs_entry_HorseList[i].mUseItem3;
                break;
            }
            else if (this.vs_parent_.vs_entry_HorseList[i].mDMatchProgramID4 == info.mDMatchProgramID)
            {
                this.status_class.Horce_id = Convert.ToUInt32(this.vs_parent_.vs_entry_HorseList[i].mHorseID);
                this.status_class.Is_Deck = this.vs_parent_.vs_entry_HorseList[i].is_Deck4;
                this.button_text_.Text = this.status_class.ButtonTextstatusCheck(this.vs_parent_.vs_entry_HorseList[i].is_Deck4);
                this.horseData_name_now_.Text = this.vs_parent_.vs_entry_HorseList[i].mName;
                this.status_class.MUseItem = this.vs_parent_.vs_entry_HorseList[i].mUseItem4;
                break;
            }
            else if (this.vs_parent_.vs_entry_HorseList[i].mDMatchProgramID5 == info.mDMatchProgramID)
            {
                this.status_class.Horce_id = Convert.ToUInt32(this.vs_parent_.vs_entry_HorseList[i].mHorseID);
                this.status_class.Is_Deck = this.vs_parent_.vs_entry_HorseList[i].is_Deck5;
                this.button_text_.Text = this.status_class.ButtonTextstatusCheck(this.vs_parent_.vs_entry_HorseList[i].is_Deck5);
                this.horseData_name_now_.Text = this.vs_parent_.vs_entry_HorseList[i].mName;
                this.status_class.MUseItem = this.vs_parent_.vs_entry_HorseList[i].mUseItem5;
                break;
            }
        }
        // Exactly one of the two item buttons is shown: m_hitosi_bt when the item flag is nonzero,
        // and m_hitosi_bt_off otherwise.
        if (this.status_class.MUseItemCheck())
        {
            this.m_hitosi_bt.gameObject.SetActive(true);
            this.m_hitosi_bt_off.gameObject.SetActive(false);
        }
        else
        {
            this.m_hitosi_bt.gameObject.SetActive(false);
            this.m_hitosi_bt_off.gameObject.SetActive(true);
        }
        // 100 is the neutral ratio. Any other value, such as 80 or 120, sets is_ratio, while
        // exactly 100 clears it and hides the PointRatio object.
        if (info.mPointRatio > 100u)
        {
            this.is_ratio = true;
        }
        else if (info.mPointRatio < 100u)
        {
            this.is_ratio = true;
        }
        else
        {
            this.is_ratio = false;
            this.PointRatio.gameObject.SetActive(false);
        }
        this.horceID = this.status_class.Horce_id;
        // setUnLock runs first so the buttons get their handlers. setLockTimeText then relocks
        // them outside the window, and the later checks can lock again. A replay deck (3) is
        // unlocked last, so its result button stays usable.
        this.setUnLock();
        this.setLockTimeText();
        // Decks 1, 2 and 7 count as already submitted, so the ticket is locked whatever the time.
        if (this.status_class.Is_DeckCheck())
        {
            this.setLock();
        }
        this.button_text_.Text = this.status_class.ButtonTextstatusCheck();
        // The label is recomputed first. BUTTON_END comes up when is_Deck is 0, no horse is set
        // and the deadline has passed, and in that case the start time is not filled in.
        if (this.status_class.ButtonTextstatusCheck() == "終了")
        {
            return false;
        }
        // Compares whole Unix seconds. Because FromDateTime truncates, the second equal to
        // mEntryTwrd does not lock here.
        if (Convert.ToUInt64(vs_ticket.FromDateTime(DOCMTimeUtil.getLocalNow())) > info.mEntryTwrd)
        {
            this.setLock();
        }
        if (this.status_class.Is_DeckReplayCheck())
        {
            this.setUnLock();
        }
        this.starttime_.Text = DOCMStringUtil.getRaceTimestring_datetime(vs_ticket.FromUnixTime(Convert.ToUInt32(this._vs_data_.mRaceTime)), 2);
        this.testunixtimefrom = Convert.ToUInt32(info.mEntryFrom);
        this.testunixtimeto = Convert.ToUInt32(info.mEntryTwrd);
        // For decks 2, 3 and 7, both item buttons are moved to z = 1, and HIOTSI_OK is placed at z
        // = -1 using the off button's x and y.
        if (this.status_class.Is_DeckCheck_hitosi())
        {
            Vector3 position = this.m_hitosi_bt.transform.position;
            this.m_hitosi_bt.transform.position = new Vector3(position.x, position.y, 1f);
            position = this.m_hitosi_bt_off.transform.position;
            this.m_hitosi_bt_off.transform.position = new Vector3(position.x, position.y, 1f);
            this.HIOTSI_OK.transform.position = new Vector3(position.x, position.y, -1f);
        }
        return result;
    }

    /// <summary>
    /// Picks a DateTime format: 1 is month, day, hour and minute; 2 is hour and minute; 3 is year,
    /// month and day. Any other value falls back to format 1. The CJK characters are literal text
    /// in the format.
    /// </summary>
    public string getRaceTimestring_datetime(DateTime dtime, int i)
    {
        if (i == 1)
        {
            return dtime.ToString("M月d日HH時mm分");
        }
        if (i == 2)
        {
            return dtime.ToString("HH時mm分");
        }
        if (i == 3)
        {
            return dtime.ToString("yyyy年M月d日");
        }
        return dtime.ToString("M月d日HH時mm分");
    }

    /// <summary>
    /// Fills a reward item view, or destroys it when itemID is 0. The item must have children named
    /// name, hour, num and icon; if one is missing, FindChild returns null and GetComponent throws.
    /// </summary>
    private void setRewardItem(ushort itemID, uint numItems, ref GameObject item)
    {
        if (itemID == 0)
        {
            item.transform.parent = null;
            ObjectUtil.destroyGameObject(ref item);
            return;
        }
        SpriteText nameText = item.transform.FindChild("name").GetComponent<SpriteText>();
        SpriteText hourText = item.transform.FindChild("hour").GetComponent<SpriteText>();
        SpriteText numText = item.transform.FindChild("num").GetComponent<SpriteText>();
        SimpleSprite iconSprite = item.transform.FindChild("icon").GetComponent<SimpleSprite>();
        if (itemID == 2469)
        {
            numText.gameObject.SetActive(false);
        }
        else
        {
            numText.Text = DOCMStringUtil.getItemNumString(numItems, true);
        }
        // Horse items get their run time, name and both icons. Other items clear the time text and
        // take their name and icon from the object table, and when the lookup fails the name and
        // icon are left unchanged.
        if (ObjectUtil.isItemHorse(itemID))
        {
            _NetTask.HorseData horseDataFromItemID = ObjectUtil.getHorseDataFromItemID(itemID);
            hourText.Text = DOCMStringUtil.getHorseTimeString(horseDataFromItemID);
            nameText.Text = horseDataFromItemID.mName;
            this.setSRAIcon(item, horseDataFromItemID);
            this.setRarityIcon(item, horseDataFromItemID);
        }
        else
        {
            hourText.Text = string.Empty;
            ObjectParam.ObjectInfo objectInfo;
            if (GameContext.instance.mObjectParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)itemID, out objectInfo))
            {
                nameText.Text = objectInfo.mName.ToString();
                IconTextureLoader.setIconSizeLimited(iconSprite, objectInfo, 0u);
            }
        }
    }

    /// <summary>
    /// Loads the horse icon, makes it a child of parent and places it at the fixed SRA offset and
    /// scale. The created object is returned to the caller.
    /// </summary>
    protected GameObject setSRAIcon(GameObject parent, _NetTask.HorseData horseData)
    {
        GameObject result = IconTextureLoader.loadHorseIconObject(horseData);
        result.transform.parent = parent.transform;
        result.transform.localPosition = vs_ticket.SRAIconPos;
        result.transform.localScale = vs_ticket.SRAIconSize;
        return result;
    }

    /// <summary>
    /// Gacha race horses get a power icon: the SLE plus variant at 0.8 scale when the check passes,
    /// otherwise the normal one at RarityIconScale. Every other horse gets the rarity icon. All
    /// three go to RarityIconPos.
    /// </summary>
    protected GameObject setRarityIcon(GameObject parent, _NetTask.HorseData horseData)
    {
        GameObject icon;
        if (horseData.IsGatchaRaceHorse())
        {
            if (IconTextureLoader.checkLoadHorsePowerIcon(horseData))
            {
                icon = IconTextureLoader.loadHorsePowerIconSLEPlus(horseData);
                icon.transform.parent = parent.transform;
                icon.transform.localPosition = vs_ticket.RarityIconPos;
                icon.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
            }
            else
            {
                icon = IconTextureLoader.loadHorsePowerIcon(horseData);
                icon.transform.parent = parent.transform;
                icon.transform.localPosition = vs_ticket.RarityIconPos;
                icon.transform.localScale = vs_ticket.RarityIconScale;
            }
        }
        else
        {
            icon = IconTextureLoader.loadHorseRarityIcon(horseData);
            icon.transform.parent = parent.transform;
            icon.transform.localPosition = vs_ticket.RarityIconPos;
            icon.transform.localScale = vs_ticket.RarityIconScale;
        }
        return icon;
    }

    /// <summary>
    /// Maps a course to a background state. Most courses use a numeric state index, while Tokyo and
    /// Kawasaki select named states "11" and "12". Courses not listed leave the toggle unchanged.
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
            case DOCMParam.COURSE.COURSE_TOKYO:
                courseBG.SetToggleState("11");
                break;
            case DOCMParam.COURSE.COURSE_KAWASAKI:
                courseBG.SetToggleState("12");
                break;
            case DOCMParam.COURSE.COURSE_MORIOKA:
                courseBG.SetState(6);
                break;
            default:
                break;
        }
        return;
    }

    /// <summary>
    /// Builds the colored title and the subtitle (course, ground, optional outer-course marker,
    /// distance, condition, weather). The distance_ label gets the race name, or the program's
    /// short name when the race name is null.
    /// </summary>
    private void setRaceName(_NetTask.DMatchProgram info, DOCMParam.RaceProgram locprg)
    {
        StringBuilder tempStrBuilder = GameStatic.TempStrBuilder;
        // GameStatic.TempStrBuilder is a shared buffer, so it is cleared before each use, and its
        // contents are copied out with ToString before the buffer is reused.
        tempStrBuilder.Length = 0;
        tempStrBuilder.Append("[#F6ED29]");
        tempStrBuilder.Append(" ");
        tempStrBuilder.Append(info.mRaceName);
        tempStrBuilder.Append(" ");
        tempStrBuilder.Append(locprg.mDistance);
        // A sex-limited race appends an extra tagged label and raises the auto-scale argument from
        // 27 to 36.
        int nameScaleOffset = 0;
        if (locprg.mSexLimit)
        {
            tempStrBuilder.Append("[#FFB0EB]【牝限】");
            nameScaleOffset = 9;
        }
        this.textRaceName_.Text = tempStrBuilder.ToString();
        DOCMStringUtil.raceNameAutoScaleEx(this.textRaceName_.Text, this.textRaceName_.gameObject, 27 + nameScaleOffset, 1f);
        vs_ticket.setCourceTexture(this.courseBG_, (DOCMParam.COURSE)locprg.mCourseID);
        tempStrBuilder.Length = 0;
        tempStrBuilder.Append(locprg.mCourseName);
        tempStrBuilder.Append(" ");
        tempStrBuilder.Append(DOCMStringUtil.getGroundTypeStr(locprg.mGroundType, (int)locprg.mCourseID));
        if (locprg.mInOutType == 1U)
        {
            tempStrBuilder.AppendFormat("{0} ", DOCMStringUtil.getInOutTypeStr(DOCMParam.INOUT_TYPE.INOUT_TYPE_OUT));
        }
        tempStrBuilder.Append(' ');
        tempStrBuilder.Append(locprg.mDistance);
        tempStrBuilder.Append(' ');
        // Condition and weather values index the arrays directly. Only 0–3 and 0–4 are valid, and
        // larger values throw IndexOutOfRangeException.
        tempStrBuilder.Append(this.condition_array[(int)info.mCondition]);
        tempStrBuilder.Append(' ');
        tempStrBuilder.Append(this.weather_array[(int)info.mWeather]);
        // Appending a null race name to the builder above adds nothing, and here the short name is
        // used instead.
        if (info.mRaceName == null)
        {
            this.distance_.Text = locprg.mRaceNameShort.ToString();
        }
        else
        {
            this.distance_.Text = info.mRaceName;
        }
        this.textRaceSub_.Text = tempStrBuilder.ToString();
        return;
    }

    private void updateEPText()
    {
        return;
    }

    public List<_NetTask.DMatchEntry> __MMatchEntry { get; private set; }

    /// <summary>
    /// Two frame-time accumulators drive the work. One triggers setLockTimeText every test_f (1)
    /// second; the other triggers an entry-status poll every count_180_f (180) seconds, but only
    /// while the label is BUTTON_DURING.
    /// </summary>
    private void Update()
    {
        this.testc_ += Time.deltaTime;
        this.count_180_c += Time.deltaTime;
        // Subtracting test_f keeps the extra time. For example, with deltaTime 0.3, testc_ runs
        // 0.3, 0.6, 0.9, 1.2, and at 1.2 setLockTimeText runs and 0.2 carries over. The 180-second
        // check sits in the else branch, so on a frame where both thresholds are crossed the poll
        // waits one frame.
        if (this.testc_ >= this.test_f)
        {
            this.setLockTimeText();
            this.testc_ -= this.test_f;
        }
        else if (this.count_180_c >= this.count_180_f)
        {
            this.count_180_c -= this.count_180_f;
            if ("集計中" == this.status_class.ButtonTextstatusCheck())
            {
                this.EntryCheck();
            }
        }
        return;
    }

    /// <summary>
    /// Buttons 0 and 1 both close the dialog. Any other number leaves it open.
    /// </summary>
    private void Entry_(GameObject dialog, int buttonNo)
    {
        if (buttonNo == 1)
        {
            UnityEngine.Object.Destroy(dialog.gameObject);
        }
        else if (buttonNo == 0)
        {
            UnityEngine.Object.Destroy(dialog.gameObject);
        }
        return;
    }

    /// <summary>
    /// Builds four aligned text columns (placing, base points, arrow, boosted points), one row per
    /// entry in mPointNum, and shows them in a dialog titled with the race name. is_ratio is passed
    /// along to the dialog.
    /// </summary>
    public void OnClickPOINTRATIO(IUIObject obj)
    {
        int bonusPointType = GameStatic.instance.vsDataParam.mDatamatchSetting.mBonusPointType;
        int bonusPointRatio = GameStatic.instance.vsDataParam.mDatamatchSetting.mBonusPointRatio;
        // A ratio of 0 is replaced with 1, so type 1 still applies a 1% boost. For example, 100
        // points at ratio 100 shows 101.
        if (bonusPointRatio == 0)
        {
            bonusPointRatio = 1;
        }
        string message = string.Empty;
        string unusedLabel = "未使用";
        string usedLabel = "使用後";
        string basePointText = string.Empty;
        string rankText = string.Empty;
        string arrowText = string.Empty;
        string bonusPointText = string.Empty;
        message = message + this.superHITOSINumText + "\n";
        message = message + "       " + unusedLabel.ToString().PadRight(7) + " 　 " + usedLabel.ToString().PadRight(7) + "\n";
        float bonusPoint = 0f;
        float basePoint;
        for (int i = 0; i < this._vs_data_.mPointNum.Length; i++)
        {
            basePoint = Convert.ToInt32(this._vs_data_.mPointNum[i]);
            // Type 1 is multiplicative. For example, 100 points with mPointRatio 120 and bonus
            // ratio 10 gives base 120 and bonus 120 × 1.10 = 132. For any type other than 1 or 2,
            // base stays the raw points and bonus stays 0 for every row.
            if (bonusPointType == 1)
            {
                bonusPoint = (float)this._vs_data_.mPointNum[i] * ((float)this._vs_data_.mPointRatio / 100f) * (((float)bonusPointRatio + 100f) / 100f);
                basePoint = (float)this._vs_data_.mPointNum[i] * ((float)this._vs_data_.mPointRatio / 100f);
            }
            else if (bonusPointType == 2)
            {
                Debug.Log("固定値増加");
                // Type 2 adds a fixed amount. For example, 100 points with ratio 120 and
                // mBonusPointNum 50 gives base 120 and bonus 170.
                bonusPoint = (float)this._vs_data_.mPointNum[i] * ((float)this._vs_data_.mPointRatio / 100f) + (float)this._vs_data_.mBonusPointNum;
                basePoint = (float)this._vs_data_.mPointNum[i] * ((float)this._vs_data_.mPointRatio / 100f);
            }
            rankText = rankText + string.Concat(new object[]
            {
                string.Empty,
                (i + 1).ToString().PadLeft(3, ' '),
                "着",
                "\n"
            });
            // Each value is floored and left-padded to eight characters so the column lines up in
            // the dialog.
            basePointText = basePointText + Math.Floor((double)basePoint).ToString().PadLeft(8, ' ') + " " + "\n";
            arrowText += "⇒\n";
            bonusPointText = string.Concat(new object[]
            {
                bonusPointText,
                Math.Floor((double)bonusPoint).ToString().PadLeft(8, ' '),
                " PT ",
                "\n"
            });
        }
        CommonDialog.createInstance(this.distance_.Text, message, new CommonDialog.OnClickButton(this.Pountratio_Dialog), -28f, 0f, -10f, 500f, 600f, false, true, this.is_ratio, basePointText, rankText, arrowText, bonusPointText);
        return;
    }

    private void Pountratio_Dialog(GameObject dialog, int buttonNo)
    {
        UnityEngine.Object.Destroy(dialog.gameObject);
        return;
    }

    /// <summary>
    /// Handler for the off-state item button. It asks is_HITOSICheck with 0 and opens a result
    /// dialog for codes 3, 4, 0, 1, 5, -1 and 2. Only codes 0 and 1 change MUseItem; 0, 1 and 2
    /// refresh which item button is shown.
    /// </summary>
    public void OnClickHITOSIOFF(IUIObject obj)
    {
        Debug.Log("HITOSI +1");
        int checkResult = this.is_HITOSICheck(0);
        if (checkResult == 3)
        {
            CommonDialog.createInstance(this.superHITOSINumText, "\n\n仮受付のみ\n追加できます。 ", new CommonDialog.OnClickButton(this.Entry_), -28f, 0f, 0f, true, 378, 600);
        }
        else if (checkResult == 4)
        {
            CommonDialog.createInstance(this.superHITOSINumText, "\n\n利用回数をこえています。 ", new CommonDialog.OnClickButton(this.Entry_), -28f, 0f, 0f, true, 378, 600);
        }
        else if (checkResult == 0)
        {
            CommonDialog.createInstance(this.superHITOSINumText, "\n\n" + this.superHITOSINumText + "をオフにしました。 ", new CommonDialog.OnClickButton(this.Entry_), -28f, 0f, 0f, true, 378, 600);
            this.status_class.MUseItem = 0;
            this.HitosiOnOff();
        }
        else if (checkResult == 1)
        {
            CommonDialog.createInstance(this.superHITOSINumText, "\n\n" + this.superHITOSINumText + "をオンにしました。 ", new CommonDialog.OnClickButton(this.Entry_), -28f, 0f, 0f, true, 378, 600);
            this.status_class.MUseItem = 1;
            this.HitosiOnOff();
        }
        else if (checkResult == 5)
        {
            CommonDialog.createInstance(this.superHITOSINumText, "\n\nチケットが足りません。 ", new CommonDialog.OnClickButton(this.Entry_), -28f, 0f, 0f, true, 378, 600);
        }
        else if (checkResult == -1)
        {
            CommonDialog.createInstance(this.superHITOSINumText, "\n\n登録に失敗しました。 ", new CommonDialog.OnClickButton(this.Entry_), -28f, 0f, 0f, true, 378, 600);
        }
        else if (checkResult == 2)
        {
            CommonDialog.createInstance(this.superHITOSINumText, "\n\nすでに選択済みです。 ", new CommonDialog.OnClickButton(this.Entry_), -28f, 0f, 0f, true, 378, 600);
            this.HitosiOnOff();
        }
        return;
    }

    /// <summary>
    /// Keeps exactly one of the two item buttons active, based on whether MUseItem is nonzero.
    /// </summary>
    public void HitosiOnOff()
    {
        if (this.status_class.MUseItemCheck())
        {
            this.m_hitosi_bt.gameObject.SetActive(true);
            this.m_hitosi_bt_off.gameObject.SetActive(false);
        }
        else
        {
            this.m_hitosi_bt.gameObject.SetActive(false);
            this.m_hitosi_bt_off.gameObject.SetActive(true);
        }
        return;
    }

    /// <summary>
    /// Handler for the on-state item button. It is the same as OnClickHITOSIOFF except that it asks
    /// is_HITOSICheck with 1.
    /// </summary>
    public void OnClickHITOSI(IUIObject obj)
    {
        Debug.Log("HITOSI +1");
        int checkResult = this.is_HITOSICheck(1);
        if (checkResult == 3)
        {
            CommonDialog.createInstance(this.superHITOSINumText, "\n\n仮受付のみ\n追加できます。 ", new CommonDialog.OnClickButton(this.Entry_), -28f, 0f, 0f, true, 378, 600);
        }
        else if (checkResult == 4)
        {
            CommonDialog.createInstance(this.superHITOSINumText, "\n\n利用回数をこえています。 ", new CommonDialog.OnClickButton(this.Entry_), -28f, 0f, 0f, true, 378, 600);
        }
        else if (checkResult == 0)
        {
            CommonDialog.createInstance(this.superHITOSINumText, "\n\n" + this.superHITOSINumText + "をオフにしました。 ", new CommonDialog.OnClickButton(this.Entry_), -28f, 0f, 0f, true, 378, 600);
            this.status_class.MUseItem = 0;
            this.HitosiOnOff();
        }
        else if (checkResult == 1)
        {
            CommonDialog.createInstance(this.superHITOSINumText, "\n\n" + this.superHITOSINumText + "をオンにしまた。 ", new CommonDialog.OnClickButton(this.Entry_), -28f, 0f, 0f, true, 378, 600);
            this.status_class.MUseItem = 1;
            this.HitosiOnOff();
        }
        else if (checkResult == 5)
        {
            CommonDialog.createInstance(this.superHITOSINumText, "\n\nチケットが足りません。 ", new CommonDialog.OnClickButton(this.Entry_), -28f, 0f, 0f, true, 378, 600);
        }
        else if (checkResult == -1)
        {
            CommonDialog.createInstance(this.superHITOSINumText, "\n\n登録に失敗しました。 ", new CommonDialog.OnClickButton(this.Entry_), -28f, 0f, 0f, true, 378, 600);
        }
        else if (checkResult == 2)
        {
            CommonDialog.createInstance(this.superHITOSINumText, "\n\nすでに選択済みです。 ", new CommonDialog.OnClickButton(this.Entry_), -28f, 0f, 0f, true, 378, 600);
            this.HitosiOnOff();
        }
        return;
    }

    /// <summary>
    /// Returns 3 unless the ticket is in the provisional BUTTON_IF state, and -1 when no
    /// VS_RaceSelect object was found. Otherwise the code comes from the scene component's item
    /// handler.
    /// </summary>
    public int is_HITOSICheck(int hitosi)
    {
        if ("仮受付" != this.status_class.ButtonTextstatusCheck())
        {
            return 3;
        }
        if (this.vs_raceSelect != null)
        {
            return this.vs_raceSelect.GetComponent<Scene_RaseSelectVsData>().OnClickRaceSelect_hitosi(this._vs_data_, this, hitosi);
        }
        return -1;
    }

    /// <summary>
    /// A result deck (3) opens the VsData scene. Otherwise a click is forwarded only in phase 2
    /// (entry open), together with the current item flag.
    /// </summary>
    public void OnClick(IUIObject obj)
    {
        if (this.status_class.Is_Deck == 3)
        {
            GameContext.instance.ChangeScene(GameContext.Scene.VsData);
        }
        else if (this.status_class.statusCheck())
        {
            if (this.vs_raceSelect != null)
            {
                this.vs_raceSelect.GetComponent<Scene_RaseSelectVsData>().OnClickRaceSelect(this._vs_data_, this, this.status_class.MUseItem);
            }
        }
        return;
    }

    private void nilReplay_(GameObject dialog, int buttonNo)
    {
        UnityEngine.Object.Destroy(dialog.gameObject);
        return;
    }

    /// <summary>
    /// Button 1 starts the replay fetch only when the VS_RaceSelect object exists. Buttons 0 and 1
    /// close the dialog.
    /// </summary>
    public void OnClickReplay(GameObject dialog, int buttonNo)
    {
        if (buttonNo == 1)
        {
            if (this.vs_raceSelect != null)
            {
                this.OnClickVSDATAReplay(this.mRaceUnique);
                UnityEngine.Object.Destroy(dialog.gameObject);
            }
            UnityEngine.Object.Destroy(dialog.gameObject);
        }
        else if (buttonNo == 0)
        {
            UnityEngine.Object.Destroy(dialog.gameObject);
        }
        return;
    }

    /// <summary>
    /// Runs through Status_.HorceCheck_del with the horse ID. When the scene component returns
    /// true, the horse ID is cleared, which HorceCheck_del then reports as true.
    /// </summary>
    public void Status_send(uint value)
    {
        bool result = this.vs_raceSelect.GetComponent<Scene_RaseSelectVsData>().vs_ticket_RaceSelect(value, this._vs_data_, this);
        if (result)
        {
            this.status_class.Horce_id = 0U;
        }
        return;
    }

    public void test()
    {
        this.lockMask_.SetActive(true);
        return;
    }

    /// <summary>
    /// Applies a horse choice coming from outside. The label is set from the horse ID, then
    /// overridden by xxx (1 gives BUTTON_YES, 2 gives BUTTON_IF), then by BUTTON_END outside phase
    /// 2, and finally by BUTTON_ZUMI with a lock for decks 1, 2 and 7.
    /// </summary>
    public void HorseName(uint mDMatchBlockID, string horseData_name_now, ulong horseData_id_now, int xxx)
    {
        this.mDMatchBlockID = mDMatchBlockID;
        this.horceID = horseData_id_now;
        // SetHorceId returns true for ID 0, so no horse gives BUTTON_YES and any other ID gives
        // BUTTON_IF. Convert.ToUInt32 throws OverflowException for IDs above the uint range.
        this.button_text_.Text = (this.status_class.SetHorceId(Convert.ToUInt32(horseData_id_now)) ? "受付中" : "仮受付");
        if (xxx == 1)
        {
            this.button_text_.Text = "受付中";
        }
        else if (xxx == 2)
        {
            this.button_text_.Text = "仮受付";
        }
        if (!this.status_class.statusCheck())
        {
            this.button_text_.Text = "終了";
        }
        if (this.status_class.Is_DeckCheck())
        {
            this.button_text_.Text = "受付済";
            this.setLock();
        }
        Debug.Log(" horseData_name_now" + horseData_name_now);
        // A null name skips the name and reset steps; the label and lock changes above still
        // apply.
        if (horseData_name_now == null)
        {
            return;
        }
        this.horseData_name_now_.Text = horseData_name_now;
        // xxx = 1 also clears the shown name, both horse ID copies and the item flag, then resets
        // the item buttons to the off state.
        if (xxx == 1)
        {
            this.horseData_name_now_.Text = string.Empty;
            this.status_class.Horce_id = 0U;
            this.horceID = 0UL;
            this.status_class.MUseItem = 0;
            this.HitosiOnOff();
        }
        return;
    }

    /// <summary>
    /// An ID of 0 shows an error dialog. Otherwise the task is stored in task_ before the coroutine
    /// starts, because fetchRaceReplay_vs polls that field.
    /// </summary>
    private void OnClickVSDATAReplay(ulong raceID)
    {
        if (raceID == 0UL)
        {
            this.createErrorDialog("リプレイデータの取得に失敗しました。");
            return;
        }
        this.task_ = vs_ticket.createFetchReplayDataReqPacket(this.gameContext_.mUserData.mUserID, raceID);
        base.StartCoroutine(this.fetchRaceReplay_vs(raceID));
        return;
    }

    private void createErrorDialog(string msg)
    {
        CommonDialog.createInstance(false, true, false, string.Empty, msg, new CommonDialog.OnClickButton(this.OnClickDialog), null, null, true, -22f, true);
        return;
    }

    /// <summary>
    /// Wraps a replay request for the given user and race in a new network task. The caller owns
    /// the task.
    /// </summary>
    public static _NetTask.TaskBase createFetchReplayDataReqPacket(uint userID, ulong raceDataID)
    {
        _NetTask.FetchReplayVsDataReqPacket packet = new _NetTask.FetchReplayVsDataReqPacket
        {
            mUserID = userID,
            mReplayRaceID = raceDataID
        };
        return new _NetTask.TaskBase(packet);
    }

    /// <summary>
    /// Locks UI input, then steps task_ once per frame until it reports STAT_DONE. The reply is
    /// then handled, the task destroyed and input unlocked.
    /// </summary>
    private IEnumerator fetchRaceReplay_vs(ulong raceDataID)
    {
        UIManager.instance.LockInput();
        for (; ; )
        {
            this.task_.Proc();
            if (this.task_.GetStat() == _NetTask.TaskBase.TASK_STAT.STAT_DONE)
            {
                _NetTask.FetchReplayVsDataRepPacket fetchReplayDataRepPacket = (_NetTask.FetchReplayVsDataRepPacket)this.task_.GetResult();
                bool noReplay = false;
                // On OK the return scene is recorded as VsSelect before the data is applied. On
                // "race data not found" nothing further is done beyond the cleanup.
                switch (fetchReplayDataRepPacket.mServerResult.reply_code)
                {
                    case _NetTask.SERVER_RESULT.SERVER_RESULT_OK:
                        GameStatic.instance.vsDataParam.replay_scene = GameContext.Scene.VsSelect;
                        break;
                    case _NetTask.SERVER_RESULT.SERVER_RESULT_NG_RACEDATA_NOT_FOUND:
                        noReplay = true;
                        break;
                    // This case does its own cleanup and exits early. It destroys the task and
                    // unlocks input before yield break, because the shared cleanup after the
                    // switch is skipped.
                    case _NetTask.SERVER_RESULT.SERVER_RESULT_DATAMATCH_NOT_AVAILABLE:
                        {
                            string title = "お知らせ";
                            string msg = "只今リプレイ機能を停止しております。\nご迷惑をお掛けしております";
                            CommonDialog.createInstance(false, true, false, title, msg, new CommonDialog.OnClickButton(this.OnClickReplay), null, null, true, -29f, true);
                            ObjectUtil.destroyTask(ref this.task_);
                            UIManager.instance.UnlockInput();
                            yield break;
                        }
                    // Any other reply code discards the packet, so only the task is destroyed and
                    // input unlocked.
                    default:
                        fetchReplayDataRepPacket = null;
                        break;
                }
                ObjectUtil.destroyTask(ref this.task_);
                if (!noReplay && fetchReplayDataRepPacket != null)
                {
                    this.onResultFetchReplayData(fetchReplayDataRepPacket, raceDataID);
                }
                break;
            }
            yield return null;
        }
        UIManager.instance.UnlockInput();
    }

    /// <summary>
    /// Copies the replay reply into GameContext as both net and local race init data, flags a
    /// versus replay, and stores the replay ID. It then looks up the local race program by ID and
    /// switches to the RaceMain scene.
    /// </summary>
    private void onResultFetchReplayData(_NetTask.FetchReplayVsDataRepPacket result, ulong raceDataID)
    {
        GameContext instance = GameContext.instance;
        instance.mCurrRaceInfomation = result.mRaceProgram;
        instance.m_netRaceInitData = new _NetTask.FetchNetRaceInitDataRepPacket();
        instance.setVsDataRaceReplay(true);
        instance.m_netRaceInitData.mRaceDataID = raceDataID;
        instance.m_netRaceInitData.mRaceInitData = result.mRaceInitData;
        instance.mRaceReplayDataID = raceDataID;
        instance.m_raceInitData = new _NetTask.FetchRaceInitDataRepPacket();
        instance.m_raceInitData.mRaceInitData = result.mRaceInitData;
        instance.m_raceInitData.mRaceUserData = result.mRaceUserData;
        instance.mCurrRaceInfomation = result.mRaceProgram;
        DOCMParam.RaceProgram currRaceProgram;
        instance.mRaceParam.TryGetRaceProgram((uint)result.mRaceProgram.mRaceID, out currRaceProgram);
        instance.mCurrRaceProgram = currRaceProgram;
        instance.ChangeScene(GameContext.Scene.RaceMain);
        return;
    }

    /// <summary>
    /// Non-negative button numbers close the dialog; negative ones leave it open.
    /// </summary>
    private void OnClickDialog(GameObject dialog, int buttonNo)
    {
        if (0 <= buttonNo)
        {
            UnityEngine.Object.Destroy(dialog);
        }
        return;
    }

    /// <summary>
    /// Sends an entry-status request through the shared task_ field, which a running replay fetch
    /// also uses. An error yields once and ends the loop.
    /// </summary>
    private IEnumerator EntryCheck_vs(uint userID)
    {
        _NetTask.EntrystatusReqPacket packet = new _NetTask.EntrystatusReqPacket
        {
            mUserID = userID
        };
        this.task_ = new _NetTask.TaskBase(packet);
        bool loop = true;
        int packet_count_ = 0;
        do
        {
            this.task_.Proc();
            _NetTask.TaskBase.TASK_STAT stat = this.task_.GetStat();
            if (stat == _NetTask.TaskBase.TASK_STAT.STAT_DONE)
            {
                _NetTask.EntrystatusRepPacket result = (_NetTask.EntrystatusRepPacket)this.task_.GetResult();
                loop = false;
            }
            else if (stat == _NetTask.TaskBase.TASK_STAT.STAT_ERROR)
            {
                loop = false;
                yield return 0;
            }
            else
            {
                // The first 99 pending iterations retry within the same frame without yielding.
                // From the 100th on, every pending iteration yields one frame because the counter
                // is never reset.
                packet_count_++;
                if (packet_count_ >= 100)
                {
                    yield return 0;
                }
            }
        }
        while (loop);
        yield return null;
    }

    /// <summary>
    /// Polls a new local task once per frame until it is done or errors, then calls Term on it. The
    /// request's user ID is read from GameContext.instance; the userID argument is not used.
    /// </summary>
    private IEnumerator EntrystatusReqPacket(uint userID)
    {
        _NetTask.TaskBase testTask = new _NetTask.TaskBase(new _NetTask.EntrystatusReqPacket
        {
            mUserID = GameContext.instance.mUserData.mUserID
        });
        float count__ = 0f;
        while (testTask != null)
        {
            count__ += Time.deltaTime;
            testTask.Proc();
            _NetTask.TaskBase.TASK_STAT stat = testTask.GetStat();
            if (stat == _NetTask.TaskBase.TASK_STAT.STAT_DONE)
            {
                _NetTask.EntrystatusRepPacket entrystatusRepPacket = testTask.GetResult() as _NetTask.EntrystatusRepPacket;
                _NetTask.DMatchProgramStatus[] programStatus = entrystatusRepPacket.mProgramStatus;
                for (int i = 0; i < programStatus.Length; i++)
                {
                    // When this ticket's program is listed with mRaceStatus 1,
                    // ButtonTextstatusCheck(3) stores is_Deck 3 and shows BUTTON_REPlAY, and
                    // OnClick then opens the results scene.
                    if (this._vs_data_.mDMatchProgramID == programStatus[i].mDMatchProgramID && programStatus[i].mRaceStatus == 1)
                    {
                        this.button_text_.Text = this.status_class.ButtonTextstatusCheck(3);
                        break;
                    }
                }
                testTask.Term();
                testTask = null;
            }
            else if (stat == _NetTask.TaskBase.TASK_STAT.STAT_ERROR)
            {
                // On error the task is ended and the ticket is left unchanged.
                testTask.Term();
                testTask = null;
            }
            else
            {
                yield return null;
            }
        }
        yield return null;
    }

    /// <summary>
    /// Overwritten in Awake by the root lookup, so any value assigned in the inspector does not
    /// survive.
    /// </summary>
    public GameObject vs_raceSelect;

    private const float UpdateDuration = 1f;

    private GameContext gameContext_;

    public SpriteText aggregating_;

    public UIButton m_select_bt;

    public SpriteText button_text_;

    public SpriteText timeTitle_;

    public SpriteText time_;

    private const string ErrorGetRaceReplay = "リプレイデータの取得に失敗しました。";

    public SpriteText starttime_;

    public UIButton m_hitosi_bt;

    public UIButton m_hitosi_bt_off;

    public SpriteText hitosi_text_;

    /// <summary>
    /// Holds the current network task. OnClickVSDATAReplay and EntryCheck_vs both store a new task
    /// here, so starting one replaces the task the other coroutine is polling.
    /// </summary>
    private _NetTask.TaskBase task_;

    public GameObject HIOTSI_OK;

    /// <summary>
    /// Indexed by info.mCondition in setRaceName.
    /// </summary>
    private string[] condition_array = new string[]
    {
        "良",
        "やや重",
        "重",
        "不良"
    };

    private string[] weather_array = new string[]
    {
        "晴れ",
        "曇",
        "小雨",
        "雨",
        "雪"
    };

    /// <summary>
    /// Button labels. Status_ and the methods above return and compare the same texts as literals
    /// rather than through these constants, so changing a label means changing every matching
    /// literal as well.
    /// </summary>
    private const string BUTTON_YES = "受付中";

    private const string BUTTON_ZUMI = "受付済";

    private const string BUTTON_IF = "仮受付";

    private const string BUTTON_END = "終了";

    private const string BUTTON_DURING = "集計中";

    private const string BUTTON_REPlAY = "結果";

    private const string BUTTON_DELATE = "削除";

    private const string TimeLimitHead = "【開催期間】";

    private const string timeTitle_const = "受付終了時刻";

    private const string timeTitle_const_600 = "終了まで";

    public UIButton m_pointratio_bt;

    public GameObject PointRatio;

    public SpriteText textRaceName_;

    public SpriteText textRaceSub_;

    public static readonly Vector3 RecommendPosition = new Vector3(35f, -55f, -0.4f);

    public static readonly Vector3 HorseIconSize = new Vector3(0.58f, 0.58f, 1f);

    public static readonly Vector3 SRAIconPos = new Vector3(-79.48473f, 0.4999084f, -0.2f);

    public static readonly Vector3 SRAIconSize = new Vector3(0.96f, 0.96f, 1f);

    public static readonly Vector3 RarityIconPos = new Vector3(-99f, 21f, -0.4f);

    public static readonly Vector3 RarityIconScale = new Vector3(0.65f, 0.65f, 1f);

    public SpriteText textEP_;

    public SpriteText numEP_;

    public GameObject trophy_horse_;

    public UIStateToggleBtn courseBG_;

    public SpriteText distance_;

    public GameObject lockMask_;

    private float count_;

    private DateTime timeTo_;

    private DateTime timeFrom_;

    /// <summary>
    /// UTC-kind epoch shared by FromDateTime and FromUnixTime.
    /// </summary>
    private static readonly DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    private Scene_RaceSelect parent_;

    private Scene_RaseSelectVsData vs_parent_;

    protected _NetTask.RaceInformation data_;

    private GameObject recommend_;

    /// <summary>
    /// Bit values for regulationFlag_, set through setRegulationFlag.
    /// </summary>
    private const int RegulationLock = 1;

    private const int RegulationLockAllCleared = 2;

    private const int RegulationVisible = 4;

    private int regulationFlag_;

    public int numRegulations_;

    public string lockReasonText_;

    private const int EP_ALLRACE = 0;

    private const int EP_AUTORACE_ONLY = 1;

    private const int EP_NOMALRACE_ONLY = 2;

    /// <summary>
    /// 1 after vs_setup or setUnLock, 0 after setLock.
    /// </summary>
    private int vs_Flag_;

    public uint mDMatchBlockID;

    /// <summary>
    /// Full 64-bit horse ID. status_class keeps only a uint copy.
    /// </summary>
    public ulong horceID;

    private string horseData_name_now;

    public SpriteText horseData_name_now_;

    private _NetTask.DMatchProgram _vs_data_;

    private ulong mRaceUnique;

    /// <summary>
    /// Replaced in Awake by a new instance whose callback is Status_send. It holds the phase, deck,
    /// horse and item state that the ticket's methods read.
    /// </summary>
    public vs_ticket.Status_ status_class;

    /// <summary>
    /// True when mPointRatio is not 100. It is passed to the point-ratio dialog.
    /// </summary>
    private bool is_ratio;

    private uint testunixtimefrom = 1497929079U;

    private uint testunixtimeto = 1497938506U;

    /// <summary>
    /// Copied from the parent's SuperHITOSIText_ in vs_setup and used as the item dialogs' title
    /// and name. It stays empty until then.
    /// </summary>
    private string superHITOSINumText = string.Empty;

    private float testc_;

    /// <summary>
    /// Interval in seconds between setLockTimeText calls in Update.
    /// </summary>
    private float test_f = 1f;

    private int count___;

    private float count_180_c;

    /// <summary>
    /// Interval in seconds between entry-status polls while the label is BUTTON_DURING.
    /// </summary>
    private float count_180_f = 180f;

    /// <summary>
    /// Per-ticket state: the entry phase (status), the deck code (is_Deck), the horse ID, the item
    /// flag and the deadline in Unix seconds. It also stores a single callback that HorceCheck_del
    /// invokes.
    /// </summary>
    [global::System.Serializable]
    public class Status_
    {
        /// <summary>
        /// Stores the given deck code, then maps it to a label: 1 gives BUTTON_ZUMI, 2
        /// BUTTON_DURING, 3 BUTTON_REPlAY, and any other nonzero code BUTTON_IF. Code 7 therefore
        /// shows BUTTON_IF here, while the parameterless overload maps the stored 7 to
        /// BUTTON_DELATE.
        /// </summary>
        public string ButtonTextstatusCheck(int is_Deck)
        {
            this.is_Deck = is_Deck;
            if (is_Deck != 0)
            {
                if (is_Deck == 1)
                {
                    return "受付済";
                }
                if (is_Deck == 2)
                {
                    return "集計中";
                }
                if (is_Deck == 3)
                {
                    return "結果";
                }
                // For deck 0, a set horse gives BUTTON_IF. With no horse, it gives BUTTON_END
                // after the deadline and BUTTON_YES before it.
                return "仮受付";
            }
            else
            {
                if (!this.HorceCheck())
                {
                    return "仮受付";
                }
                if (Convert.ToUInt64(vs_ticket.FromDateTime(DOCMTimeUtil.getLocalNow())) > this.mEntryTwrd)
                {
                    return "終了";
                }
                return "受付中";
            }
        }

        /// <summary>
        /// Same mapping as the overload above, but it reads the stored is_Deck without changing it
        /// and also maps 7 to BUTTON_DELATE. The result for deck 0 depends on the current time, so
        /// calling it twice can give different labels.
        /// </summary>
        public string ButtonTextstatusCheck()
        {
            if (this.is_Deck != 0)
            {
                if (this.is_Deck == 1)
                {
                    return "受付済";
                }
                if (this.is_Deck == 2)
                {
                    return "集計中";
                }
                if (this.is_Deck == 3)
                {
                    return "結果";
                }
                if (this.is_Deck == 7)
                {
                    return "削除";
                }
                return "仮受付";
            }
            else
            {
                if (!this.HorceCheck())
                {
                    return "仮受付";
                }
                if (Convert.ToUInt64(vs_ticket.FromDateTime(DOCMTimeUtil.getLocalNow())) > this.mEntryTwrd)
                {
                    return "終了";
                }
                return "受付中";
            }
        }

        /// <summary>
        /// True when no horse is set (ID 0).
        /// </summary>
        public bool HorceCheck()
        {
            return this.horce_id == 0U;
        }

        /// <summary>
        /// Returns true straight away for decks 2, 3 and 7. Otherwise, if a horse is set, it calls
        /// the registered callback with the ID and reports whether the ID is now 0. Without a
        /// registered callback the call throws NullReferenceException.
        /// </summary>
        public bool HorceCheck_del()
        {
            if (this.is_Deck == 2 || this.is_Deck == 3 || this.is_Deck == 7)
            {
                return true;
            }
            if (this.horce_id != 0U)
            {
                this._status(this.horce_id);
            }
            return this.horce_id == 0U;
        }

        /// <summary>
        /// Stores the ID and returns true when it is 0.
        /// </summary>
        public bool SetHorceId(uint horce_id)
        {
            this.horce_id = horce_id;
            return this.horce_id == 0U;
        }

        public int Status
        {
            get
            {
                return this.status;
            }
            set
            {
                this.status = value;
            }
        }

        public int Is_Deck
        {
            get
            {
                return this.is_Deck;
            }
            set
            {
                this.is_Deck = value;
            }
        }

        public int MUseItem
        {
            get
            {
                return this.mUseItem;
            }
            set
            {
                this.mUseItem = value;
            }
        }

        /// <summary>
        /// Any nonzero value means the item is switched on.
        /// </summary>
        public bool MUseItemCheck()
        {
            return this.mUseItem != 0;
        }

        /// <summary>
        /// Decks 1, 2 and 7 count as submitted. vs_setup and HorseName lock for them, and
        /// setLockTimeText skips the unlock when the window opens.
        /// </summary>
        public bool Is_DeckCheck()
        {
            return this.is_Deck == 1 || this.is_Deck == 2 || this.is_Deck == 7;
        }

        /// <summary>
        /// Decks 2, 3 and 7 trigger the item-button depth change in vs_setup.
        /// </summary>
        public bool Is_DeckCheck_hitosi()
        {
            return this.is_Deck == 3 || this.is_Deck == 2 || this.is_Deck == 7;
        }

        public bool Is_DeckReplayCheck()
        {
            return this.is_Deck == 3;
        }

        public ulong MEntryTwrd
        {
            get
            {
                return this.mEntryTwrd;
            }
            set
            {
                this.mEntryTwrd = value;
            }
        }

        public uint Horce_id
        {
            get
            {
                return this.horce_id;
            }
            set
            {
                this.horce_id = value;
            }
        }

        public bool statusCheck(int status)
        {
            return this.status == status;
        }

        /// <summary>
        /// True only in phase 2, when the entry window is open.
        /// </summary>
        public bool statusCheck()
        {
            return this.status == 2;
        }

        /// <summary>
        /// Replaces the single stored callback. A null argument is ignored, so the previous
        /// callback stays.
        /// </summary>
        public void addstatusCallback(vs_ticket.Status_.Delegate_a _delegate_a)
        {
            if (_delegate_a != null)
            {
                this._status = _delegate_a;
            }
            return;
        }

        public void addstatusCallback(int status_int)
        {
        }

        private vs_ticket.Status_.Delegate_a _status;

        /// <summary>
        /// Entry deadline in Unix seconds, compared against FromDateTime of local now.
        /// </summary>
        private ulong mEntryTwrd;

        private uint horce_id;

        /// <summary>
        /// Entry phase written by setLockTimeText: 1 before opening, 2 while open, 3 after the
        /// deadline, and 0 until the first phase is set.
        /// </summary>
        private int status;

        /// <summary>
        /// Deck code: 0 means none yet; 1, 2, 3 and 7 map to the ZUMI, DURING, REPlAY and DELATE
        /// labels.
        /// </summary>
        private int is_Deck;

        private int mUseItem;

        public delegate void Delegate_a(uint value);
    }
}
