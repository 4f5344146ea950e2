/*
 * A selectable horse card in Scene_InfoTrain2 used to assign training boosts. A card is either
 * used, shown with the used icon and its limit time, or a candidate that can be toggled through
 * Use. Toggling checks with the parent whether one more may be chosen, moves the use icon and
 * texts forward or back in z, and reports to the parent through OnClickHorse. set builds the card
 * the first time; reset refills it for another entry and swaps the icon prefab only when the used
 * state flips. During the tutorial a click can only select a card, not deselect it.
 */
using UnityEngine;
using System;

public class InfoTrainItemHorse : HorseCardBase
{
    /// <summary>
    /// Indexed by item rarity minus 1 and clamped. The last two entries are the same text, and only
    /// the last index also shows effect2_.
    /// </summary>
    public static readonly string[] EffectString = new string[]
    {
        "効果 小",
        "効果 中",
        "効果 大",
        "効果 特大",
        "効果 超特大",
        "効果 超特大",
    };
    /// <summary>
    /// Hours threshold below which a used card's limit time is shown in red.
    /// </summary>
    private const double LimitHour = 2.0;
    /// <summary>
    /// Back z for the use icon and texts; ShowZOffset and ShowTextZOffset bring them in front of
    /// the card.
    /// </summary>
    public const float HideZOffset = 0.2f;
    public const float ShowZOffset = -0.8f;
    public const float ShowTextZOffset = -1.0f;
    protected static readonly Vector3 SRAIconPos = new Vector3(40.5f, -20.0f, -0.6f);
    protected static readonly Vector3 SRAIconScale = new Vector3(0.55f, 0.55f, 0.55f);

    public SpriteText category_;
    public GameObject useIconPrefab_;
    public GameObject usedIconPrefab_;

    public UIButton back_;
    public SpriteText status_;
    public SpriteText effect_;
    public SpriteText effect2_;
    public SpriteText time_;

    private bool use_ = false;
    private bool used_ = false;

    // 値変更インターフェース
    private Scene_InfoTrain2 parent_;

    public Scene_InfoTrain2.TmpEntry entry_;


    private GameObject useIcon_ = null;

    ////////////////////////////////////////////////////////////////////////////

    public bool Use
    {
        get
        {
            return this.use_;
        }

        // Used cards ignore every change. Selecting needs parent_.canOneMore(); if that fails,
        // nothing moves and the parent is not told. Deselecting is always allowed. The parent is
        // notified before use_ changes, so during OnClickHorse Use still returns the old value.
        set
        {
            if (this.used_) { return; }

            if (value)
            {
                if (this.parent_.canOneMore())
                {
                    this.setZOffset(ShowZOffset);
                    this.setTextZOffset(ShowTextZOffset);
                }
                else
                {
                    return;
                }
            }
            else
            {
                this.setZOffset(HideZOffset);
                this.setTextZOffset(HideZOffset);
            }

            this.parent_.OnClickHorse(this.horseData_, this.GetComponent<UIListItemContainer>(), value);
            this.use_ = value;
        }
    }

    public bool Used { get { return this.used_; } }

    void Start()
    {
        this.back_.SetValueChangedDelegate(this.OnClick);

        AudioDB audioDB = GameContext.instance.mAudioDB;
        AudioSource audioForClick = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);
        this.back_.soundOnClick = audioForClick;
    }


    public void set(Scene_InfoTrain2.TmpEntry entry, bool used, Scene_InfoTrain2 parent)
    {
        this.entry_ = entry;
        this.horseData_ = entry.horseData_;
        this.parent_ = parent;
        this.used_ = used;

        // With null horse data the texts and icons are skipped, but the use icon is still created
        // below.
        if (this.horseData_ != null)
        {
            // For a used card, setText reads entry.boostData_, so used entries need boost data.
            this.setText(used, entry.boostData_);

            this.name_.Text = this.horseData_.mName;

            this.setHorseIcon();
            this.setHorseSubText(this.category_);

            this.setRarityIcon();

            GameObject sraObj = this.setSRAIcon(InfoTrainItemHorse.SRAIconPos);
            // The SRA icon is created only here, not in reset, and scaled after placement.
            sraObj.transform.localScale = InfoTrainItemHorse.SRAIconScale;
        }

        if (this.used_)
        {
            this.useIcon_ = GameObject.Instantiate(this.usedIconPrefab_) as GameObject;
            this.useIcon_.transform.parent = this.transform;

            this.setZOffset(ShowZOffset);
            this.setTextZOffset(ShowTextZOffset);
        }
        else
        {
            this.useIcon_ = GameObject.Instantiate(this.useIconPrefab_) as GameObject;
            this.useIcon_.transform.parent = this.transform;

            this.setZOffset(HideZOffset);
            this.setTextZOffset(HideZOffset);
        }
    }

    private void setText(bool used, _NetTask.TrainingBoostData boostData)
    {
        // Example: rarity 0 clamps to index 0, rarity 3 gives index 2, and rarity 7 clamps to 5.
        // effect2_ is shown only at index 5, which means rarity 6 or above.
        int index = Mathf.Clamp(this.horseData_.mItemRarity - 1, 0, InfoTrainItemHorse.EffectString.Length - 1);
        this.effect_.Text = InfoTrainItemHorse.EffectString[index];
        if (index < InfoTrainItemHorse.EffectString.Length - 1)
        {
            this.effect2_.gameObject.SetActive(false);
        }
        else
        {
            this.effect2_.gameObject.SetActive(true);
        }

        if (used)
        {
            this.status_.Text = "配備中";

            DateTime limitTime = DOCMTimeUtil.fromUTC(boostData.mLimitTime);
            // The check is at most 2 hours from now, including limits already past. time_ is only
            // turned red here, never back.
            if ((limitTime - DOCMTimeUtil.getLocalNow()).TotalHours <= InfoTrainItemHorse.LimitHour)
            {
                this.time_.SetColor(Color.red);
            }

            this.time_.Text = DOCMStringUtil.getTrainTimeString(limitTime);
        }
        else
        {
            this.status_.Text = "候補";

            TimeSpan span = TimeSpan.FromSeconds(this.horseData_.mTrainingEffTime);
            this.time_.Text = DOCMStringUtil.getTrainTimeSpanString(span);
        }

    }

    /// <summary>
    /// Unlike set, reset keeps the parent and adds no SRA icon. use_ is cleared directly rather
    /// than through Use, so the parent is not notified of the deselection.
    /// </summary>
    public void reset(Scene_InfoTrain2.TmpEntry entry, bool used)
    {
        bool wasUsed = this.used_;
        this.entry_ = entry;
        this.horseData_ = entry.horseData_;
        this.used_ = used;
        this.use_ = false;

        if (this.horseData_ != null)
        {
            this.setText(used, entry.boostData_);

            this.name_.Text = this.horseData_.mName;

            this.setHorseIcon();
            this.setHorseSubText(this.category_);

            this.setRarityIcon();
        }

        // The icon is rebuilt only when the used state flips. Otherwise the existing icon is kept
        // and only its z is reset below.
        if (wasUsed != this.used_)
        {
            GameObject.Destroy(this.useIcon_);
            this.useIcon_ = GameObject.Instantiate(this.used_ ? this.usedIconPrefab_ : this.useIconPrefab_) as GameObject;
            this.useIcon_.transform.parent = this.transform;
        }

        if (this.used_)
        {
            this.setZOffset(ShowZOffset);
            this.setTextZOffset(ShowTextZOffset);
        }
        else
        {
            this.setZOffset(HideZOffset);
            this.setTextZOffset(HideZOffset);
        }
    }

    private void setZOffset(float z)
    {
        // Moves only the use icon; the texts are moved by setTextZOffset.
        Vector3 offset = this.useIcon_.transform.localPosition;
        offset.z = z;
        this.useIcon_.transform.localPosition = offset;
    }

    private void setTextZOffset(float z)
    {
        Vector3 offset = this.status_.transform.localPosition;
        offset.z = z;
        this.status_.transform.localPosition = offset;

        offset = this.effect_.transform.localPosition;
        offset.z = z;
        this.effect_.transform.localPosition = offset;

        offset = this.effect2_.transform.localPosition;
        offset.z = z;
        this.effect2_.transform.localPosition = offset;

        offset = this.time_.transform.localPosition;
        offset.z = z;
        this.time_.transform.localPosition = offset;
    }

    private void OnClick(IUIObject obj)
    {
        // チュートリアル動作：未使用状態からのクリック以外は無視
        if (this.parent_.isInTutorial_)
        {
            if (!this.use_)
            {
                this.Use = !this.use_;
            }
        }
        else
        {
            // Toggles through the Use setter, so the canOneMore check and the parent notification
            // both apply.
            this.Use = !this.use_;
        }
    }
}
