/*
 * Animates three gauges (latest result, previous result and facility maximum), each drawn by
 * cutting a SpriteRoot at a fraction from 0 to 1 with TruncateRight. Each gauge has a target
 * (value_, init_, facility_) and a displayed value (prevValue_, prevInit_, prevFacility_). Update
 * moves each displayed value toward its target at a per-second rate. init sets the targets and
 * displayed values together, so nothing moves. setCurrent and setInit change only the targets and
 * derive each rate from the remaining gap times the inverse animation time. Awake must run before
 * these calls because it fetches currentSprite_ and sets the default inverse time.
 */
using UnityEngine;

/// <summary>
/// 情報画面の調教プログレスバー.
/// </summary>
[RequireComponent(typeof(SpriteRoot))]
public class InfoTrainProgressBar : MonoBehaviour
{
    public const float DefaultTime = 0.5f;

    /// <summary>
    /// 前回の調教結果
    /// </summary>
    public SpriteRoot prevSprite_;

    /// <summary>
    /// 最新の調教結果
    /// </summary>
    private SpriteRoot currentSprite_;

    /// <summary>
    /// 設備レベルによる最大調教力
    /// </summary>
    public SpriteRoot facilitySprite_;

    /// <summary>
    /// 現在値
    /// </summary>
    private float value_;

    private float prevValue_;

    /// <summary>
    /// 設備値
    /// </summary>
    private float facility_;

    private float prevFacility_;

    private float init_;

    private float prevInit_;

    /// <summary>
    /// 現在値の単位時間の変化量
    /// </summary>
    private float unitCurrent_;

    /// <summary>
    /// 前回値の単位時間の変化量
    /// </summary>
    private float unitPrev_;

    /// <summary>
    /// 設備値の単位時間の変化量
    /// </summary>
    private float unitFacility_;

    /// <summary>
    /// Inverse of the animation length in seconds, used by setCurrent only; setInit takes its own
    /// inverse as a parameter.
    /// </summary>
    private float invAnimTime_;

    public void init(int facLevel, int boost)
    {
        // The percentage is scaled to a fraction for TruncateRight, so 40 becomes 0.4; with no
        // boost the previous-result gauge is empty.
        prevInit_ = init_ = (boost <= 0) ?
            0.0f : 0.01f * TrainingParam.GetTrainingPerfectChance(facLevel, boost);

        prevFacility_ = facility_ = 0.01f * TrainingParam.GetFacilityPerfectChance(facLevel, boost);

        prevValue_ = value_ = init_;

        prevSprite_.TruncateRight(prevValue_);
        currentSprite_.TruncateRight(value_);
        facilitySprite_.TruncateRight(facility_);

        // Targets already equal displayed values here, so zero rates leave every bar still.
        unitCurrent_ = 0.0f;
        unitPrev_ = 0.0f;
        unitFacility_ = 0.0f;
    }

    public void setCurrent(int facLevel, int boost)
    {
        value_ = 0.01f * TrainingParam.GetTrainingPerfectChance(facLevel, boost);

        facility_ = 0.01f * TrainingParam.GetFacilityPerfectChance(facLevel, boost);

        // The rate closes the gap in about the animation time: from 0.2 to 0.6 with an inverse
        // time of 2 gives 0.8 per second and arrives after 0.5 s. init_ and unitPrev_ are left as
        // they are.
        unitCurrent_ = (value_ - prevValue_) * invAnimTime_;

        unitFacility_ = (facility_ - prevFacility_) * invAnimTime_;
    }

    public void setInit(int facLevel, int boost, float invAnimTime)
    {
        init_ = 0.01f * TrainingParam.GetTrainingPerfectChance(facLevel, boost);

        value_ = init_;

        facility_ = 0.01f * TrainingParam.GetFacilityPerfectChance(facLevel, boost);

        unitCurrent_ = (value_ - prevValue_) * invAnimTime;

        // With boost zero or less this rate is zero, so the previous-result bar moves only if it
        // is already within 0.005 of init_, where it snaps.
        unitPrev_ = (boost <= 0) ?
            0.0f : (init_ - prevInit_) * invAnimTime;

        unitFacility_ = (facility_ - prevFacility_) * invAnimTime;
    }

    void Awake()
    {
        prevValue_ = value_ = 0.0f;
        prevInit_ = init_ = 0.0f;
        prevFacility_ = facility_ = 0.0f;

        unitCurrent_ = unitPrev_ = unitFacility_ = 0.0f;

        // RequireComponent guarantees this SpriteRoot exists on the same object.
        currentSprite_ = GetComponent<SpriteRoot>();
        prevSprite_.TruncateRight(0.0f);
        currentSprite_.TruncateRight(0.0f);
        facilitySprite_.TruncateRight(0.0f);

        unitCurrent_ = unitPrev_ = 0.0f;

        // 1 / DefaultTime (0.5 s) gives 2.0.
        invAnimTime_ = 2.0f;
    }

    void Update()
    {
        // 調教結果ゲージ描画
        update(ref prevValue_, value_, unitCurrent_, currentSprite_);

        // 厩舎結果ゲージ描画
        update(ref prevInit_, init_, unitPrev_, prevSprite_);

        // 設備ゲージ描画
        update(ref prevFacility_, facility_, unitFacility_, facilitySprite_);
    }

    /// <summary>
    /// Gaps under 0.005 snap straight to the target. Otherwise the displayed value steps by rate
    /// times frame time and is clamped so it cannot pass the target: rising values are clamped to
    /// [0, value] and falling ones to [value, 1]. If the rate's sign points away from the target,
    /// the clamp lands on the target at once. A zero rate leaves the value unchanged.
    /// </summary>
    private void update(ref float prevValue, float value, float unit, SpriteRoot sprite)
    {
        // ほぼ同じ場合は動かさない
        if (Mathf.Abs(prevValue - value) < 0.005f)
        {
            prevValue = value;
            sprite.TruncateRight(value);
        }
        else
        {
            if (unit > 0.0f)
            {
                prevValue = Mathf.Clamp(prevValue + unit * Time.deltaTime, 0.0f, value);
            }
            else if (unit < 0.0f)
            {
                prevValue = Mathf.Clamp(prevValue + unit * Time.deltaTime, value, 1.0f);
            }

            sprite.TruncateRight(prevValue);
        }
    }

    public void setAnimTime(float time)
    {
        // Stored inverted so setCurrent can multiply instead of divide.
        invAnimTime_ = 1.0f / time;
    }
}
