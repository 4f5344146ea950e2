/*
 * Reveals several acquired items one after another in a grid, each popping in with a grow-and-spin
 * animation. A subclass calls init with the item count. init picks one of three layouts by count,
 * wires the confirm button and makes the first createAnimObject call. While state_ is Proc, Update
 * calls createAnimObject again every PushAnimTime seconds, and updateAnim animates the four newest
 * objects. position_, pushAnim and updatePosition are the protected pieces a subclass has for
 * placing and queuing each new object.
 */
using UnityEngine;
using _NetTask;

/// <summary>
/// 複数獲得演出のベースクラス
/// </summary>
public abstract class ItemGetMultiBase : HorseListBase
{
    /// <summary>
    /// OnClickのデリゲート
    /// </summary>
    /// <param name="dialog">this</param>
    /// <param name="resultCode">終了(決定)</param>
    public delegate void OnClickButton(GameObject dialog, int resultCode);

    //固定値群
    private static readonly Vector3 InitPos18 = new Vector3(-380.0f, 110.0f, -0.4f);
    private static readonly Vector3 Offset18 = new Vector3(95.0f, 0.0f, 0.01f);

    private static readonly Vector3 InitPos16 = new Vector3(-380.0f, 110.0f, -0.4f);
    private static readonly Vector3 Offset16 = new Vector3(108.864f, 0.0f, 0.01f);

    private static readonly Vector3 InitPos10 = new Vector3(-345.59998f, 125.0f, -0.4f);
    private static readonly Vector3 Offset10 = new Vector3(172.79999f, 0.0f, 0.01f);

    // 定数
    public const int ReturnCode_OK       = 1; // 終了(決定)
    public const int ReturnCode_ToSellHose   = 2; // 売却画面へ
    public const int ReturnCode_ToMedal   = 3; // メダル獲得情報画面へ
    private const float AnimTime = 0.5f;
    /// <summary>
    /// 1 / 0.5 = 2, so multiplying remaining time by it gives a 0..1 progress fraction in
    /// updateAnim.
    /// </summary>
    private const float InvAnimTime = 1 / AnimTime;
    /// <summary>
    /// A new object is requested every 0.125 s, so up to four 0.5 s animations overlap, which
    /// matches MaxAnims.
    /// </summary>
    private const float PushAnimTime = AnimTime * 0.25f;
    private const int RowMax18 = 9;
    private const int RowMax16 = 8;
    private const int RowMax10 = 5;
    protected const int MaxAnims = 4;
    protected static readonly Vector3 ZeroScale = new Vector3(0.0f, 0.0f, 1.0f);


    public UnityEngine.GameObject shopGatchaItemPrefab_;
    public UnityEngine.GameObject shopGatchaSRAPrefab_;
    public SpriteText title_;
    public UIButton button_;
    public GameObject card_wipe_prisme;
    protected OnClickButton onClickDelegate_;
    protected enum State
    {
        None,
        Init,
        Proc
    }

    protected State state_;
    private float time_;

    private GameObject[] animObj_ = new GameObject[MaxAnims];
    private float[] animTime_ = new float[MaxAnims];
    protected int numAnimObjects_;

    private float[] scale_ = new float[MaxAnims];
    private float maxScale_;

    private Vector3 initPos_;
    protected Vector3 position_;
    private Vector3 offset_;
    private int rowMax_;
    private int count_;
    private int row_;
    /// <summary>
    /// Starts at one so its z stays 1; updateAnim only overwrites x and y.
    /// </summary>
    private Vector3 tmp_ = Vector3.one;

    protected void init(int total, OnClickButton onClick)
    {
        // For five or fewer items the single row is centred on x = 0. For example, total 3 gives x
        // = -0.5*3*172.8 + 0.5*172.8 = -172.8, so the items land at -172.8, 0 and 172.8.
        if (total <= 5) {
            initPos_ = InitPos10;
            initPos_.x = -0.5f * total * Offset10.x + 0.5f * Offset10.x;
            offset_ = Offset10;
            rowMax_ = RowMax10;
            maxScale_ = 1.0f;
        } else if (total <= 10) {
            initPos_ = InitPos10;
            offset_ = Offset10;
            rowMax_ = RowMax10;
            maxScale_ = 1.0f;
        } else if (total <= 16) {
            initPos_ = InitPos16;
            offset_ = Offset16;
            rowMax_ = RowMax16;
            maxScale_ = 0.7f;
        } else {
            initPos_ = InitPos18;
            offset_ = Offset18;
            rowMax_ = RowMax18;
            maxScale_ = 0.6f;
        }

        position_ = initPos_;
        // A layout that fits on one row is moved to y = 0, centring it vertically.
        if (total <= rowMax_) {
            position_.y = 0.0f;
        }

        onClickDelegate_ = onClick;
        button_.SetValueChangedDelegate(OnClick);

        AudioDB audioDB = GameContext.instance.mAudioDB;
        AudioSource audioSource = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);
        button_.soundOnClick = audioSource;

        // Every slot starts with a full 0.5 s of animation time.
        for (int i = 0; i < MaxAnims; ++i) {
            animTime_[i] = AnimTime;
        }

        // The first object is created here, before Update's timer runs, so the reveal starts
        // without waiting PushAnimTime.
        createAnimObject();
        AudioSource source = card_wipe_prisme.GetComponent<AudioSource>();
        ObjectUtil.PlayOneShot(source);
    }
    
    protected override void Awake()
    {
        base.Awake();

        // カテゴリアイコン 
        categoryIconObject_ = gameObject;
    }

    /// <summary>
    /// Works as a fixed-length queue. The oldest entry is snapped to its final scale and upright
    /// rotation before it is dropped, so an object evicted mid-animation never stays half-grown.
    /// The new object goes in the last slot with its scale reduced by the layout's maxScale_.
    /// </summary>
    protected void pushAnim(GameObject obj, float scale)
    {
        scale *= maxScale_;

        if (null != animObj_[0]) {
            animObj_[0].transform.localScale = new Vector3(scale_[0], scale_[0], 1.0f);
            animObj_[0].transform.localRotation = Quaternion.identity;
        }

        for (int i = 1; i < MaxAnims; ++i) {
            animObj_[i - 1] = animObj_[i];
            animTime_[i - 1] = animTime_[i];
            scale_[i - 1] = scale_[i];
        }

        animObj_[MaxAnims - 1] = obj;
        animTime_[MaxAnims - 1] = AnimTime;
        scale_[MaxAnims - 1] = scale;
    }

    protected void updateAnim()
    {
        // Counts only slots that are still animating this frame.
        numAnimObjects_ = 0;

        for (int i = 0; i < MaxAnims; ++i) {
            if (animObj_[i] != null) {
                // Time may go below zero on the last pass. Clamping it to zero sets the exact
                // final scale and a full 360° turn, and the slot is skipped from then on.
                if (animTime_[i] >= 0.0f) {
                    animTime_[i] -= Time.deltaTime;
                    // At a remaining time of 0.25 s, per is 0.5, giving half scale and a 180°
                    // rotation. At 0.5 s the object is at zero scale; at 0 it is at full scale.
                    float per = Mathf.Max(animTime_[i], 0.0f) * InvAnimTime;

                    tmp_.x = tmp_.y = scale_[i];
                    animObj_[i].transform.localScale = Vector3.Lerp(tmp_, ZeroScale, per);
                    animObj_[i].transform.localRotation = Quaternion.Euler(0.0f, 0.0f, Mathf.Lerp(360.0f, 0.0f, per));

                    ++numAnimObjects_;
                }
            }
        }
    }

    protected void updatePosition()
    {
        // Each call advances one cell. After rowMax_ cells it returns to the row start and moves
        // down by twice initPos_.y. With initPos_.y = 125, row 1 sits at -125 and row 2 at -375.
        position_ += offset_;
        // Rowに置いたから折り返し
        if (++count_ >= rowMax_) {
            count_ = 0;
            ++row_;
            position_ = initPos_;
            position_.y = initPos_.y - (initPos_.y * 2 * (float)row_);
        }
    }

    /// <summary>
    /// 次へボタンを押したとき
    /// </summary>
    /// <param name="obj">this</param>
    private void OnClick(IUIObject obj)
    {
        if (onClickDelegate_ != null) {
            // This handler only ever reports ReturnCode_OK.
            onClickDelegate_(gameObject, ReturnCode_OK);
        }
    }

    private void Update()
    {
        switch (state_) {
            default:
                break;
            case State.Proc:
                updateAnim();

                time_ += Time.deltaTime;
                if (time_ > PushAnimTime) {
                    // When createAnimObject returns false, time_ is not reset, so the call is
                    // retried on every frame until it returns true.
                    if (createAnimObject()) {
                        time_ = 0.0f;

                        int numAnimObject = 0;
                        // After a successful creation, the reveal stops (state None) only if every
                        // queue slot is empty.
                        foreach (GameObject obj in animObj_) {
                            if (null != obj) {
                                ++numAnimObject;
                            }
                        }

                        if (0 < numAnimObject) {
                            state_ = State.Proc;
                        }
                        else {
                            state_ = State.None;
                        }
                    }
                }
                break;
        }
    }

    protected abstract bool createAnimObject();
}
