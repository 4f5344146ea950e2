/*
 * Plays a staged reveal of drawn horses over a scaled UI canvas and a 3D race scene, then returns
 * the shown horse and the last draw result through two callbacks. DoIt, or the inspector debug
 * toggle, loads index-aligned horse and draw-info lists, precomputes ball colours and background
 * sprites, and starts DoAnimCoroutine. That coroutine runs steps one to five in order and then
 * waits for taps. Each allowed tap runs DoOpen for m_openingIndex, which advances the index and
 * then either prepares the next reveal or ends in DoStop. Most steps wait on DOTween sequences
 * through a local flag set in OnComplete.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

/// <summary>
/// Keeps all reveal state on one component. m_horses and m_drawInfos are read by the same index,
/// m_openingIndex walks through them, and m_isCanOpen lets only one DoOpen run at a time.
/// </summary>
public class BAP_GachaEffectManager : MonoBehaviour
{
    #region CONSTANTS
    /// <summary>
    /// Invoked once by DoStop after the reveal UI is hidden and before the 3D view is restored. It
    /// receives m_horse and m_finalDraw.
    /// </summary>
    public delegate void OnFinishDelegate(
        _NetTask.HorseData horse,
        _NetTask.KAKUHEN_DRAW_INFO finalDraw
        );

    /// <summary>
    /// Invoked at the very end of DoStop, after input is unlocked and just before this GameObject
    /// is destroyed. It receives the same arguments as the finish callback.
    /// </summary>
    public delegate void OnCloseDelegate(
        _NetTask.HorseData horse,
        _NetTask.KAKUHEN_DRAW_INFO finalDraw
        );

    #endregion

    #region DEBUG_VALUES
    
    /// <summary>
    /// DoIt sets this from the headline horse's mItemRarity. DoStep4Anim then passes it to
    /// SetHorseRarity to choose the jockey material and the rarity particles. DebugDoIt leaves the
    /// inspector value in place.
    /// </summary>
    [SerializeField]
    [Header("Debug")]
    Rarity m_atari;

    [SerializeField]
    Rarity[] m_high;

    /// <summary>
    /// The horse currently being revealed. DoIt seeds it, DoStep4Anim and DoOpen overwrite it with
    /// m_horses[m_openingIndex], and both callbacks receive its latest value.
    /// </summary>
    [SerializeField]
    _NetTask.HorseData m_horse;

    /// <summary>
    /// Fetched with GetComponent on each run. DoIt copies the incoming lists into it, so a later
    /// DebugDoIt replays the same draw.
    /// </summary>
    [SerializeField]
    DebugHorsesData m_debugHorsesData;

    /// <summary>
    /// Defines both the order in which balls are spawned and the order in which horses are opened.
    /// A horse's position in this list is the key used in m_horsesMap and in m_drawInfos.
    /// </summary>
    [SerializeField]
    List<_NetTask.HorseData> m_horses = new List<_NetTask.HorseData>();

    /// <summary>
    /// Draw result per horse, read by the same index as m_horses. It needs at least m_horses.Count
    /// entries, because it is indexed by m_openingIndex and by m_horses.Count - 1.
    /// </summary>
    [SerializeField]
    List<_NetTask.KAKUHEN_DRAW_INFO> m_drawInfos = new List<_NetTask.KAKUHEN_DRAW_INFO>();

    /// <summary>
    /// Goal objects that scroll behind the race. DoOpen shows only the one with the smallest x
    /// position, and the cut-in pauses every one of them.
    /// </summary>
    [SerializeField]
    List<BAP_GoalObject> m_goalObjs = new List<BAP_GoalObject>();

    /// <summary>
    /// Inspector trigger: Update clears it on the next frame and runs DebugDoIt once.
    /// </summary>
    [SerializeField]
    bool m_doIt;

    #endregion

    #region UI_VARIABLES

    /// <summary>
    /// Its worldCamera supplies the pixel size for UpdateCanvas and the depth that DoStop puts the
    /// horse camera above. SetUI assigns the first UIManager camera to it.
    /// </summary>
    [SerializeField]
    [Header("UI")]
    Canvas m_canvas;

    /// <summary>
    /// Its RectTransform sizeDelta is the design size that UpdateCanvas compares against the
    /// screen. DoStop hides it to clear the whole reveal UI at once.
    /// </summary>
    [SerializeField]
    GameObject m_containerUI;

    [SerializeField]
    Text m_gachaName;

    #endregion

    #region CAMERA_VARIABLES

    /// <summary>
    /// Shows the 3D race. Its BAP_GachaCamera plays intro, expand, collapse and outro moves, and
    /// DoStop slides its viewport off screen before deactivating it.
    /// </summary>
    [SerializeField]
    [Header("Camera")]
    Camera m_horseCamera;

    /// <summary>
    /// The drawn horse in the race scene. BuildTextures gives it number 11 and a random skin, and
    /// its BAP_HorseFakeMove plays the win or lose run in DoOpen.
    /// </summary>
    [SerializeField]
    GameObject m_gotchaHorse;

    /// <summary>
    /// The rival horse in the race scene, with number 2. It always plays the opposite result to
    /// m_gotchaHorse.
    /// </summary>
    [SerializeField]
    GameObject m_otherHorse;
    
    [SerializeField]
    GameObject m_otherHorses;

    #endregion

    #region SCREEN_BUTTONS

    /// <summary>
    /// Its onClick is wired to OnClickOpen in DoAnimCoroutine. Its SlideNode2D node 1 is rewound in
    /// SetUI.
    /// </summary>
    [SerializeField]
    [Header("Buttons")]
    Button m_openButton;    // タップして次へボタン

    /// <summary>
    /// Clicking it only sets the local goClicked flag in DoAnimCoroutine, which releases the wait
    /// between step 3 and step 4.
    /// </summary>
    [SerializeField]
    Button m_goButton;      // レースへGoボタン

    /// <summary>
    /// Wired to OnClickSkip. SetUI makes it non-interactable, and DoStep3Anim re-enables it once
    /// the outro sequence has completed.
    /// </summary>
    [SerializeField]
    Button m_skipButton;    // スキップボタン

    /// <summary>
    /// Both flashes play on every open click, even when m_isCanOpen blocks the open itself.
    /// </summary>
    [SerializeField]
    ObjectPunchColor m_openFlash1;

    [SerializeField]
    ObjectPunchColor m_openFlash2;

    #endregion

    #region SCREEN_IMAGES

    /// <summary>
    /// DoBGUpdate assigns these five images one of three sprite sets, all chosen together from the
    /// same colour.
    /// </summary>
    [SerializeField]
    [Header("Images")]
    Image m_slideLeftImage;

    [SerializeField]
    Image m_slideRightImage;

    [SerializeField]
    Image m_slideTopImage;

    [SerializeField]
    Image m_fixedLeftImage;

    [SerializeField]
    Image m_fixedRightImage;

    #endregion

    #region SCENE_1_2
    /// <summary>
    /// SetUI initialises this sequence, rewinds it and hides it. DoStep1Anim rewinds it again,
    /// shows it and plays it.
    /// </summary>
    [SerializeField]
    [Header("Step1")]
    SequenceNode m_introSeq;

    [SerializeField]
    GameObject m_introUI;

    [SerializeField]
    [Header("Step2")]
    GameObject m_topIntroText;

    [SerializeField]
    GameObject m_bottomIntroText;
    
    /// <summary>
    /// Each spawned instance needs BAP_GachaBall and BallFirstJump components, because DoStep2Anim
    /// reads both without a null check.
    /// </summary>
    [SerializeField]
    GameObject m_ballPrefab;

    [SerializeField]
    Transform m_ballRoot;

    /// <summary>
    /// Local positions of the first ball's jump start and landing. Every later ball is offset left
    /// from these by m_ballDistanceX per index.
    /// </summary>
    [SerializeField]
    Transform m_startPos;

    [SerializeField]
    Transform m_stopPos;

	/// <summary>
	/// Horizontal spacing between balls. Spawning offsets each ball left by this much per index,
	/// and each DoPrepareToNextOpen slides every ball right by exactly one spacing.
	/// </summary>
	[SerializeField]
	float m_ballDistanceX = 128f;

    /// <summary>
    /// Pause between spawned balls, used only when there are more than two horses. With one or two
    /// horses each ball waits a full second instead.
    /// </summary>
    [SerializeField]
    float m_ballDelayTimer = 0.1f;

    /// <summary>
    /// Maps a horse index to its ball colour, filled by DoBallColor. An index with no entry gets a
    /// default BallConfig in DoStep2Anim.
    /// </summary>
    Dictionary<int, BallConfig> m_horsesMap = new Dictionary<int, BallConfig>();

    /// <summary>
    /// Jump components of every spawned ball, in spawn order. DoPrepareToNextOpen moves all of them
    /// together.
    /// </summary>
    List<BallFirstJump> m_balls = new List<BallFirstJump>();

    #endregion

    #region SCENE_3
    /// <summary>
    /// Played in DoStep3Anim. The skip button only becomes usable after it completes.
    /// </summary>
    [SerializeField]
    [Header("Step3")]
    SequenceNode m_outroSeq;

    [SerializeField]
    GameObject m_outroObject;

    [SerializeField]
    GameObject m_introHorseObject;

    [SerializeField]
    GameObject m_virtualEnviromentObject;

    #endregion

    #region SCENE_4
    /// <summary>
    /// Played after m_fixedUIButtonSeq in DoStep4Anim, with the CUTAIN_OPEN sound started just
    /// before it.
    /// </summary>
    [SerializeField]
    [Header("Step4")]
    SequenceNode m_fixedUIInSeq;

    /// <summary>
    /// Closes the fixed UI in DoStep4Anim. The intro UI, the outro object and the glow are hidden
    /// only after it completes.
    /// </summary>
    [SerializeField]
    SequenceNode m_fixedUIOutSeq;

    [SerializeField]
    SequenceNode m_fixedUIButtonSeq;

    /// <summary>
    /// Its ObjectPunchColor starts in DoStep3Anim and keeps running until DoStep4Anim stops it,
    /// which spans the wait for the Go button.
    /// </summary>
    [SerializeField]
    GameObject m_fixedButtonFlash;

    /// <summary>
    /// Shown and then hidden around m_fixedUIOutSeq. Its x scale is reset to 0 both times, so each
    /// showing starts from the same collapsed width.
    /// </summary>
    [SerializeField]
    GameObject m_fixedGlow;

    /// <summary>
    /// Activated together with m_openUIObject in step 4 and hidden again once m_openUIInSeq
    /// completes in step 5.
    /// </summary>
    [SerializeField]
    GameObject m_bgGlow;

    // オーナー名をセット
    [SerializeField]
    Text m_userNameText;

    #endregion

    #region SCENE_5
    /// <summary>
    /// Played to completion in DoStep5Anim before the background glow is hidden.
    /// </summary>
    [SerializeField]
    [Header("Step5")]
    SequenceNode m_openUIInSeq;

    /// <summary>
    /// Started in DoStep5Anim without being awaited. Its OnComplete hides m_openLabel after
    /// DoStep5Anim has already returned.
    /// </summary>
    [SerializeField]
    SequenceNode m_openUIOutSeq;

    [SerializeField]
    GameObject m_openUIObject;

    [SerializeField]
    GameObject m_openLabel;

    #endregion

    #region SCENE_6
    [SerializeField]
    [Header("Step6")]
    SequenceNode m_tutTextInSeq;

    /// <summary>
    /// Fades the instruction text out at the start of each DoOpen, before the card appears.
    /// </summary>
    [SerializeField]
    SequenceNode m_tutTextOutSeq;

    [SerializeField]
    GameObject m_tutObject;

    #endregion

    #region SCENE_7
    /// <summary>
    /// Reparented under this object and reset at the start of each DoOpen. It must carry
    /// BAP_GachaItemPopup and BAP_GachaItemAnimtion components.
    /// </summary>
    [SerializeField]
    [Header("Step7")]
    GameObject m_itemPopup;

    [SerializeField]
    GameObject m_cardGlowWhite;

    [SerializeField]
    GameObject m_cardGlowRed;

    // 確変時
    [SerializeField]
    GameObject m_specialObjUI;

    // 引継時
    [SerializeField]
    GameObject m_continueObjUI;

    /// <summary>
    /// Card entrance, rewound by ResetToOpen and played inside the card sequence of DoOpen.
    /// </summary>
    [SerializeField]
    [Header("Step7 Seqs")]
    SequenceNode m_cardSeqIn;

    /// <summary>
    /// Card exit, always the first element of the out sequence in DoOpen.
    /// </summary>
    [SerializeField]
    SequenceNode m_cardSeqOut;

    /// <summary>
    /// Joined at the start of the final DoOpen sequence, so it runs for every draw result.
    /// </summary>
    [SerializeField]
    SequenceNode m_whiteGlowSeq;

    /// <summary>
    /// Played only for ENTER draws, starting at the same moment as the sound.
    /// </summary>
    [SerializeField]
    SequenceNode m_redGlowSeq;

    // 確変は
    [SerializeField]
    SequenceNode m_specialSeq1;

    // 外がどんどん大きくなって
    [SerializeField]
    SequenceNode m_specialSeq2;

    // ざんねんでした
    [SerializeField]
    SequenceNode m_specialSeq3;

    // （→ 確変確定）
    [SerializeField]
    SequenceNode m_specialSeqOut;

    // 引継
    [SerializeField]
    SequenceNode m_continueSeqIn;

    /// <summary>
    /// Joined with the card exit only when the draw is EXIT or KAKUHEN, matching the draws for
    /// which the continue UI was shown.
    /// </summary>
    [SerializeField]
    SequenceNode m_continueSeqOut;

    /// <summary>
    /// Rewound by ResetToOpen and again when a reveal reaches its goal. For ENTER draws it is
    /// rewound once more after the special sequences.
    /// </summary>
    [SerializeField]
    SequenceNode m_specialGlowReset;

    /// <summary>
    /// Joined into the card exit only when the last horse is being opened.
    /// </summary>
    [SerializeField]
    [Header("Stop Seq")]
    SequenceNode m_openUIFinalOutSeq;
    #endregion

    #region CUTTING
    /// <summary>
    /// Its ObjectPunchColor plays at the start of the cut-in's second stage.
    /// </summary>
    [SerializeField]
    [Header("CutIn")]
    GameObject m_cutInGlow;

    /// <summary>
    /// The cut-in sequences run with SetUpdate(true), so they move at normal speed while DoOpen has
    /// Time.timeScale slowed to 0.075.
    /// </summary>
    [SerializeField]
    SequenceNode m_cutInSeqIn;

    [SerializeField]
    SequenceNode m_cutInSeqOut;

    [SerializeField]
    SequenceNode m_cutInSeqWait;

    /// <summary>
    /// The split text is shown for the entrance and swapped for the full text once the entrance
    /// completes. The full text stays until the cut-in ends.
    /// </summary>
    [SerializeField]
    GameObject m_splitTextObj;

    [SerializeField]
    GameObject m_fullTextObj;
    
    [SerializeField]
    GameObject m_cutInObj;

    [SerializeField]
    GameObject m_moveTextObj;

    /// <summary>
    /// SetUI turns off playOnAwake and stops it. The cut-in plays it, and an EXIT draw stops it
    /// when the goal backgrounds fade out.
    /// </summary>
    [SerializeField]
    ParticleSystem m_fireEffectObj;
    #endregion

    #region Effect Settings
    /// <summary>
    /// SetUIMask writes the effect mask into the first UI camera while the reveal runs, then writes
    /// the UI mask when DoStop restores the view.
    /// </summary>
    [SerializeField]
    [Header("CullingMask")]
    LayerMask m_CullingMaskEffect;
    [SerializeField]
	LayerMask m_CullingMaskUI;

    [SerializeField]
    [Header("Effect Horse")]
    GameObject m_horseObj; 

    /// <summary>
    /// Its SkinnedMeshRenderer material is replaced from m_mat according to the drawn rarity.
    /// </summary>
    [SerializeField]
    GameObject m_jockeyObj;

    /// <summary>
    /// Rarity particles. SetMaterialMyHorse sets playOnAwake and plays the one matching the drawn
    /// rarity; SLEplus plays its own effect and the LEplus one together.
    /// </summary>
    [SerializeField]
    GameObject m_effectLE;

    [SerializeField]
    GameObject m_effectLEplus;

    [SerializeField]
    GameObject m_effectSLE;

    [SerializeField]
    GameObject m_effectSLEPlus;

    /// <summary>
    /// Textured once per run by DoBGUpdate with skin 7 and number 11. Only the jockey colours are
    /// random.
    /// </summary>
    [SerializeField]
    [Header("Paddock Horse")]
    GameObject m_paddockHorseObj;

    /// <summary>
    /// Shown only when at least seven draws are ENTER or KAKUHEN.
    /// </summary>
    [SerializeField]
    GameObject m_fixedHorseHat;

    /// <summary>
    /// Indexed by the Rarity value minus 3. It needs an entry for every rarity that can reach
    /// SetMaterialMyHorse, or the lookup throws.
    /// </summary>
    [SerializeField]
    [Header("Effect MAT")]
    Material[] m_mat;

    [SerializeField]
    [Header("NotUsed")]
    GameObject m_rivalHorseObj2;

    [SerializeField]
    GameObject m_rivalJockeyObj2;

    /// <summary>
    /// Ball sprites chosen per ball from its BallConfig colour. Blue is also the fallback for any
    /// other colour value.
    /// </summary>
    [SerializeField]
    [Header("Sprites")]
    Sprite m_blueBall;

    [SerializeField]
    Sprite m_redBall;

    [SerializeField]
    Sprite m_rainbowBall;

    /// <summary>
    /// Three background colour sets, each made of left, right, top and fixed sprites. DoBGUpdate
    /// applies all sprites of a single set together.
    /// </summary>
    [SerializeField]
    Sprite m_slideRightRainbow;

    [SerializeField]
    Sprite m_slideLetfRainbow;

    [SerializeField]
    Sprite m_slideRightRed;

    [SerializeField]
    Sprite m_slideLetfRed;

    [SerializeField]
    Sprite m_slideRightBlue;

    [SerializeField]
    Sprite m_slideLetfBlue;

    [SerializeField]
    Sprite m_slideTopRainbow;

    [SerializeField]
    Sprite m_slideTopRed;

    [SerializeField]
    Sprite m_slideTopBlue;

    [SerializeField]
    Sprite m_fixedRainbow;

    [SerializeField]
    Sprite m_fixedRed;

    [SerializeField]
    Sprite m_fixedBlue;


    #endregion

    #region OnDelegates
    /// <summary>
    /// Set by DoIt and invoked by DoStop. DebugDoIt leaves both null, so a debug run ends without
    /// calling back.
    /// </summary>
    OnFinishDelegate m_onFinishCallback = null;
    OnCloseDelegate	m_onCloseCallback = null;

    #endregion

    #region GachaCommentInfo
    /// <summary>
    /// Source of the displayed gacha name: DoUpdateInfo parses the NAME field out of its mComment.
    /// </summary>
    _NetTask.GatchaInfo m_gatchaInfo;
    #endregion

    //内部プロパティ
    float m_timeScale;

    //base.camera 見えているか
    bool m_mainCameraVisible;

    //ゲッチャのインデックス
    int m_openingIndex = -1;

    /// <summary>
    /// Becomes true only when DoPrepareToNextOpen finishes. OnClickOpen clears it before starting
    /// DoOpen, so repeated taps cannot start two reveals.
    /// </summary>
    bool m_isCanOpen = false;
    /// <summary>
    /// Draw result of the last horse in the list, passed to both callbacks whichever horse is on
    /// screen.
    /// </summary>
    _NetTask.KAKUHEN_DRAW_INFO m_finalDraw;

    /// <summary>
    /// The ordinals index both audioclips and AudioPackKakuhen, so the order of these members must
    /// match the order of both inspector arrays.
    /// </summary>
    enum AudioPackKakuhenSE
    {
        MUTI,               //ムチ音
        KAKUHEN_UP,         //確変確定
        KAKUHEN_DOWN,       //確定失敗
        GATE_OPEN,          //Go in
        CUTAIN_OPEN,        //カード空け
        GATCHA_PON_HIGH,    //次の玉押し 高レア
        PAKAPAKA,           //玉捲り
        G1_BGM,             //バックのBGM
        GATCHA_PON_NOMAL,   //次の玉押し ノマル
        KANSEI,             //見極め 敵馬BGM
        CUTIN,              //カットイン
    };

	/// <summary>
	/// Prefabs, each carrying an AudioSource, that playBGM and playBGMTEST instantiate for looping
	/// background music.
	/// </summary>
	public GameObject[] AudioPackKakuhen;
    /// <summary>
    /// Added by SetUI. playSE uses it, so any sound effect before SetUI runs would throw.
    /// </summary>
    AudioSource audioSource = null;
    /// <summary>
    /// Fade controller for the latest playBGM instance. Each call overwrites it, so stopBGM only
    /// stops the most recent one.
    /// </summary>
    AudioFadeEffect audioFade_ = null;
    /// <summary>
    /// One-shot clips, indexed by the enum ordinal.
    /// </summary>
    public AudioClip[] audioclips;

    AudioPackKakuhenSE AudioSE;
    AudioSource bgm = null;
    /// <summary>
    /// Fade controller for the music started by playBGMTEST. DoOpen stops it through stopBGMChees
    /// when the reveal's card sequence begins.
    /// </summary>
    AudioFadeEffect audioFadeCheesTest_ = null;

    //ボタンで判定
    bool stop = false;
    
    /// <summary>
    /// Sets the volume on the single shared source and then fires a one-shot clip, so several
    /// effects can overlap on the same source.
    /// </summary>
    void playSE(AudioPackKakuhenSE se, float vol)
    {
        audioSource.volume = vol;
        audioSource.PlayOneShot(audioclips[(int)se]);
    }

    /// <summary>
    /// Spawns a music prefab and attaches a new AudioFadeEffect to it. The false passed to play is
    /// the only difference from playBGMTEST besides the volume.
    /// </summary>
    void playBGM(AudioPackKakuhenSE se)
    {
        GameObject temp = Instantiate(AudioPackKakuhen[(int)se]);
        audioFade_ = temp.AddComponent<AudioFadeEffect>();
        audioFade_.play(false);
    }

    /// <summary>
    /// Like playBGM, but sets the spawned source to volume 0.8, passes true to play, and keeps the
    /// handle in separate fields so it can be stopped independently.
    /// </summary>
    void playBGMTEST(AudioPackKakuhenSE se)
    {
        GameObject temp = Instantiate(AudioPackKakuhen[(int)se]);
        bgm = temp.GetComponent<AudioSource>();
        bgm.GetComponent<AudioSource>().volume = 0.8f;
        audioFadeCheesTest_ = temp.AddComponent<AudioFadeEffect>();
        audioFadeCheesTest_.play(true);
    }

    /// <summary>
    /// Fades out the music started by playBGMTEST. It does nothing if that music was never started.
    /// </summary>
    void stopBGMChees()
    {
        if (audioFadeCheesTest_ != null)
        {
            audioFadeCheesTest_.stop(true);
        }
    }

    /// <summary>
    /// Fades out the latest playBGM instance, if any. DoOpen and OnClickSkip call it before their
    /// own audio changes.
    /// </summary>
    void stopBGM()
    {
        if (audioFade_ != null)
        {
            audioFade_.stop(true);
        }
    }

    /// <summary>
    /// Runs every frame so the debug trigger is picked up and the layout follows resolution
    /// changes.
    /// </summary>
    void Update()
    {
        //開発用情報
        if (m_doIt)
        {
            m_doIt = false;
            DebugDoIt();
        }

        UpdateCanvas();
    }

    /// <summary>
    /// Shrinks this object uniformly when the screen is narrower than the design aspect, and never
    /// enlarges it. Example: a 1024x768 camera gives 1.333; a 1136x640 container gives 1.775; the
    /// scale is 1.333 / 1.775, about 0.75. A 1920x1080 screen gives a ratio above 1, so the scale
    /// stays 1.
    /// </summary>
    void UpdateCanvas()
    {
        if (m_canvas && m_canvas.worldCamera)
        {
            float screenWidth = m_canvas.worldCamera.pixelWidth;
            float screenHeight = m_canvas.worldCamera.pixelHeight;

            float width = m_containerUI.GetComponent<RectTransform>().sizeDelta.x;
            float height = m_containerUI.GetComponent<RectTransform>().sizeDelta.y;

            float aspectRate = (screenWidth / screenHeight);
            float desireRate = (width / height);
            // Clamping to 1 keeps wider screens at design size rather than scaling the UI up.
            float percent = (aspectRate / desireRate) < 1.0f ? (aspectRate / desireRate) : 1.0f;

            Vector3 scale = new Vector3(percent, percent, percent);
            transform.localScale = scale;
        }
    }

    /// <summary>
    /// Puts every step's objects back to their starting visibility before the animation runs. It
    /// also binds the canvas to the UI camera and locks UI input; DoStop unlocks it.
    /// DoAnimCoroutine calls it first, because it creates the audio source that playSE needs.
    /// </summary>
    void SetUI()
    {
        if (m_canvas)
        {
            UIManager uiManager = UIManager.instance;

            if (uiManager != null)
            {
                // The canvas renders through the first UI camera. SetUIMask later changes the
                // culling mask of that same camera.
                m_canvas.worldCamera = uiManager.uiCameras[0].camera;
                uiManager.LockInput();
            }

            UpdateCanvas();
        }

        // Step1
        if (m_introSeq)
        {
            m_introSeq.Init();
            m_introSeq.ResetToStart();
            // The intro is rewound and then hidden, so DoStep1Anim can reveal it from a known
            // state.
            m_introSeq.ResetToHide();
        }
        if (m_introUI)
        {
            m_introUI.SetActive(true);
        }
        if (m_bottomIntroText)
        {
            m_bottomIntroText.AnimNode<TextUIColorNode>(1).ResetToStart();
        }
        if (m_skipButton)
        {
            // Skip stays disabled through steps 1 and 2 and is re-enabled at the end of step 3.
            m_skipButton.interactable = false;
        }
        if (m_outroObject)
        {
            m_outroObject.SetActive(false);
        }

        // Step2
        if (m_introHorseObject)
        {
            m_introHorseObject.SetActive(false);
        }
        if (m_gotchaHorse)
        {
            m_gotchaHorse.SetActive(false);
        }
        if (m_otherHorse)
        {
            m_otherHorse.SetActive(false);
        }
        if (m_virtualEnviromentObject)
        {
            m_virtualEnviromentObject.SetActive(false);
        }
        if (m_openUIObject)
        {
            m_openUIObject.SetActive(false);
        }
        if (m_bgGlow)
        {
            m_bgGlow.SetActive(false);
        }

        // Step4
        if (m_fixedGlow)
        {
            m_fixedGlow.SetActive(false);
        }

        // Step5
        if (m_openLabel)
        {
            m_openLabel.SetActive(false);
        }
        if (m_openButton)
        {
            m_openButton.AnimNode<SlideNode2D>(1).ResetToStart();
        }
        
        if (m_tutTextInSeq) {
            m_tutTextInSeq.ResetToStart();
        }

        //Effect
        if (m_fireEffectObj)
        {
            m_fireEffectObj.playOnAwake = false;
            m_fireEffectObj.Stop();
        }

        if (m_moveTextObj) {
            m_moveTextObj.SetActive(false);
        }

        // Destroys any music object that is still alive from an earlier playBGM, so it cannot keep
        // playing into this run.
        if (audioFade_ != null) {
            Destroy(audioFade_.gameObject);
            audioFade_ = null;
        }
        // A new AudioSource is added on every SetUI call. playSE always uses the most recently
        // added one.
        audioSource = gameObject.AddComponent<AudioSource>();
        playSE(AudioPackKakuhenSE.CUTAIN_OPEN, 0.8f);

        // Reset to init state
        ResetToOpen();
    }

    /// <summary>
    /// Returns the card area to its pre-reveal state: glows and result UIs are hidden, every goal
    /// object is hidden, and the card, glow and special sequences are rewound. It runs at the end
    /// of SetUI and after every DoOpen, so each reveal starts the same way.
    /// </summary>
    void ResetToOpen()
    {
        if (m_tutObject) {
            m_tutObject.SetActive(false);
        }

        if (m_cardGlowWhite) {
            m_cardGlowWhite.SetActive(false);
        }

        if (m_cardGlowRed) {
            m_cardGlowRed.SetActive(false);
        }

        if (m_specialObjUI)
        {
            m_specialObjUI.SetActive(false);
        }

        if (m_continueObjUI)
        {
            m_continueObjUI.SetActive(false);
        }

        for (int i = 0; i < m_goalObjs.Count; i++)
        {
            BAP_GoalObject goalObject = m_goalObjs[i];
            goalObject.SetVisible(false);
        }

        if (m_specialSeq1)
        {
            m_specialSeq1.ResetToStart();
        }

        if (m_specialGlowReset)
        {
            m_specialGlowReset.ResetToStart();
        }

        if (m_continueSeqIn)
        {
            m_continueSeqIn.ResetToStart();
        }

        if (m_cardSeqIn)
        {
            m_cardSeqIn.ResetToStart();
        }

        if (m_whiteGlowSeq)
        {
            m_whiteGlowSeq.ResetToStart();
        }

        if (m_redGlowSeq)
        {
            m_redGlowSeq.ResetToStart();
        }
    }

    /// <summary>
    /// Plays the intro sequence and resumes only when its OnComplete sets the local flag. The same
    /// wait pattern is used by every step below.
    /// </summary>
    IEnumerator DoStep1Anim()
    {
        // 見極め出てくる


        // STEP-01
        bool finished = false;

        m_introSeq.ResetToStart();
        m_introSeq.ResetToShow();
        Sequence sequence = m_introSeq.DoSequence();
        sequence.SetTarget(this);
        // SetUpdate(false) runs the sequence on scaled time. Any change to Time.timeScale
        // therefore speeds it up or slows it down.
        sequence.SetUpdate(false);
        sequence.OnComplete(() =>
        {
            finished = true;
        });
        while (finished == false) yield return null;
    }


    /// <summary>
    /// Runs in three phases: it colours the lower intro text, spawns one ball per horse along a
    /// staggered row, and then colours the upper text.
    /// </summary>
    IEnumerator DoStep2Anim()
    {

        // 見極め来てから色替え
        // ボール移動
        // 色帰る

        // ボタンが出てくる

        // STEP-02 Header
        {
            bool finished = false;

            Sequence sequence = DOTween.Sequence();
            sequence.SetTarget(this);
            sequence.SetUpdate(false);
            sequence.AppendCallback(() =>
            {
                m_bottomIntroText.AnimNode<TextUIColorNode>(1).DoAnim();
            });
            sequence.AppendInterval(0.2f);
            sequence.OnComplete(() =>
            {
                finished = true;
            });
            while (finished == false) yield return null;
        }

        // STEP-02 Balls
        {
            bool finished = false;

            // 玉のディレイ

            int triggerIndex = m_horses.Count > 2 ? (m_horses.Count - 2) : 0;

            // 玉の取得～表示
            for (int index = 0; index < m_horses.Count; index++)
            {
                _NetTask.HorseData horse = m_horses[index];
                Vector3 startPos = m_startPos.localPosition;
                Vector3 stopPos = m_stopPos.localPosition;
				// With a spacing of 128, ball 0 starts at offset 0 and lands at -64, while ball 2
				// starts at -256 and lands at -320. Each landing is half a spacing left of its
				// start.
				startPos.x += -m_ballDistanceX * index;
				stopPos.x += -m_ballDistanceX * index - m_ballDistanceX * 0.5f;

                GameObject inst = Instantiate(m_ballPrefab);
                inst.transform.SetParent(m_ballRoot, false);
                inst.transform.localPosition = startPos;
                inst.SetActive(true);

                // Keys are horse indexes, which match ball indexes because balls are spawned in
                // horse order.
                BallConfig config =
                    m_horsesMap.ContainsKey(index) ? m_horsesMap[index] : new BallConfig();

                Sprite sprite = m_blueBall;
                switch (config.Color)
                {
                    case BallColor.RainBow:
                        sprite = m_rainbowBall;
                        break;
                    case BallColor.Blue:
                        sprite = m_blueBall;
                        break;
                    case BallColor.Red:
                        sprite = m_redBall;
                        break;
                }
                // The same high-pitched pop plays for every ball, whatever its colour.
                playSE(AudioPackKakuhenSE.GATCHA_PON_HIGH, 0.6f);

                BAP_GachaBall ball = inst.GetComponent<BAP_GachaBall>();
                ball.UpdateConfig(config);
                ball.UpdateSprite(sprite);

                BallFirstJump jump = inst.GetComponent<BallFirstJump>();
                jump.Start = startPos;
                jump.Stop = stopPos;
                // Setting Playing after Start and Stop lets the jump run between the positions
                // just assigned.
                jump.Playing = true;

                m_balls.Add(jump);

                // With two or fewer horses every ball waits a full second; otherwise each waits
                // m_ballDelayTimer.
                if (triggerIndex == 0)
                {
                    yield return new WaitForSeconds(1.0f);
                }
                else
                {
                    yield return new WaitForSeconds(m_ballDelayTimer);
                }

                if (index == triggerIndex)
                {
                    finished = true;
                }
            }

            yield return new WaitUntil(() =>
            {
                return finished;
            });
        }

        // STEP-02 Hader
        {
            bool finished = false;

            Sequence sequence = DOTween.Sequence();
            sequence.SetTarget(this);
            sequence.SetUpdate(false);
            sequence.AppendCallback(() =>
            {
                m_topIntroText.AnimNode<TextUIColorNode>(2).DoAnim();
            });
            sequence.OnComplete(() =>
            {
                finished = true;
            });
            while (finished == false) yield return null;
        }
    }

    /// <summary>
    /// Shows the outro layer and the intro horse, starts the looping button flash, plays the outro
    /// sequence, and only then enables skip.
    /// </summary>
    IEnumerator DoStep3Anim()
    {
        if (m_outroObject)
        {
            m_outroObject.SetActive(true);
        }

        // 別表示
        if (m_introHorseObject)
        {
            m_introHorseObject.SetActive(true);
        }

        if (m_fixedButtonFlash)
        {
            m_fixedButtonFlash.GetComponent<ObjectPunchColor>().Play();
        }

        // 馬飛ばす
        {
            bool finished = false;

            Sequence sequence = m_outroSeq.DoSequence();
            sequence.SetTarget(this);
            sequence.SetUpdate(false);
            sequence.OnComplete(() =>
            {
                finished = true;
            });
            while (finished == false) yield return null;
        }

        if (m_skipButton)
        {
            m_skipButton.interactable = true;
        }
    }

    /// <summary>
    /// Runs after the Go tap. It stops the flash and plays the fixed UI in and out, and in the
    /// middle it switches to the 3D race scene for the first horse.
    /// </summary>
    IEnumerator DoStep4Anim()
    {
        if (m_fixedButtonFlash)
        {
            m_fixedButtonFlash.GetComponent<ObjectPunchColor>().Stop();
        }

        // 飛ばしとめる
        // GO現れOUT
        {
            bool finished = false;

            Sequence sequence = m_fixedUIButtonSeq.DoSequence();
            sequence.SetTarget(this);
            sequence.SetUpdate(false);
            sequence.OnComplete(() =>
            {
                finished = true;
            });
            while (finished == false) yield return null;
        }

        {
            playSE(AudioPackKakuhenSE.CUTAIN_OPEN, 0.8f);
            bool finished = false;

            Sequence sequence = m_fixedUIInSeq.DoSequence();
            sequence.SetTarget(this);
            sequence.SetUpdate(false);
            sequence.OnComplete(() =>
            {
                finished = true;
            });
            while (finished == false) yield return null;
        }

        playSE(AudioPackKakuhenSE.GATE_OPEN, 0.9f);

        if (m_openUIObject)
        {
            m_openUIObject.SetActive(true);
        }

        if (m_bgGlow)
        {
            m_bgGlow.SetActive(true);
        }

        if (m_introHorseObject)
        {
            m_introHorseObject.SetActive(false);
        }

        // ステップ4は途中で仮想空間にカメライン
        if (m_virtualEnviromentObject)
        {
            // The race horses get their textures and the drawn rarity's look only when the virtual
            // environment object is assigned. They are activated in the same block.
            BuildTextures();
            SetHorseRarity(m_atari);

            m_virtualEnviromentObject.SetActive(true);
            m_otherHorse.SetActive(true);
            m_gotchaHorse.SetActive(true);
        }

        // Keeps the index inside 0 to Count - 1. At this point it is normally 0, as set by DoIt or
        // DebugDoIt.
        m_openingIndex = Mathf.Clamp(m_openingIndex, 0, m_horses.Count - 1);
        m_horse = m_horses[m_openingIndex];

        _NetTask.KAKUHEN_DRAW_INFO draw = m_drawInfos[m_openingIndex];
        bool isEnter = (draw == _NetTask.KAKUHEN_DRAW_INFO.KAKUHEN_DRAW_INFO_ENTER);
        bool isKakuhen = (draw == _NetTask.KAKUHEN_DRAW_INFO.KAKUHEN_DRAW_INFO_KAKUHEN);
        bool isExist = (draw == _NetTask.KAKUHEN_DRAW_INFO.KAKUHEN_DRAW_INFO_EXIT);

        // 飛ばすほど大きくなるよー
        if (isKakuhen || isExist)
        {
            if (m_moveTextObj) {
                m_moveTextObj.SetActive(true);
            }

            for (int i = 0; i < m_goalObjs.Count; i++) {
                BAP_MoveBGObject goalObject = m_goalObjs[i].GetComponent<BAP_MoveBGObject>();
                goalObject.FadeInEffectBG();
            }
        }

        // 高速化++
        if (m_fixedGlow)
        {
            m_fixedGlow.SetActive(true);
            Vector3 temp = m_fixedGlow.transform.localScale;
            temp.x = 0;
            m_fixedGlow.transform.localScale = temp;
        }

        {
            bool finished = false;

            Sequence sequence = m_fixedUIOutSeq.DoSequence();
            sequence.SetTarget(this);
            sequence.SetUpdate(false);
            sequence.OnComplete(() =>
            {
                finished = true;
            });
            while (finished == false) yield return null;
        }

        if (m_introUI)
        {
            m_introUI.SetActive(false);
        }

        if (m_outroObject)
        {
            m_outroObject.SetActive(false);
        }

        if (m_fixedGlow)
        {
            m_fixedGlow.SetActive(false);
            Vector3 temp = m_fixedGlow.transform.localScale;
            temp.x = 0;
            m_fixedGlow.transform.localScale = temp;
        }

        // The race camera intro starts only after the fixed UI has closed and the 2D intro objects
        // are hidden.
        if (m_horseCamera && m_horseCamera.GetComponent<BAP_GachaCamera>())
        {
            m_horseCamera.GetComponent<BAP_GachaCamera>().PlayIntro();
        }
    }

    /// <summary>
    /// Shows the open label and plays its in sequence to completion. After 0.55 seconds it starts
    /// the out sequence and returns without waiting for it.
    /// </summary>
    IEnumerator DoStep5Anim()
    {
        if (m_openLabel)
        {
            m_openLabel.SetActive(true);
        }

        // ゲートオープン　背景演出　＋　テキストメッセージ
        bool finished = false;

        Sequence sequence = m_openUIInSeq.DoSequence();
        sequence.SetTarget(this);
        sequence.SetUpdate(false);
        sequence.OnComplete(() =>
        {
            finished = true;
        });
        while (finished == false) yield return null;

        if (m_bgGlow)
        {
            m_bgGlow.SetActive(false);
        }

        yield return new WaitForSeconds(0.55f);

        {
            Sequence sequenceB = m_openUIOutSeq.DoSequence();
            sequenceB.SetTarget(this);
            sequenceB.SetUpdate(false);
            sequenceB.OnComplete(() =>
            {
                if (m_openLabel) {
                    m_openLabel.SetActive(false);
                }
            });
        }
    }

    /// <summary>
    /// Slides every ball one spacing to the right and shows the instruction text, then allows the
    /// next open. With no horses it returns at once, so m_isCanOpen stays false.
    /// </summary>
    IEnumerator DoPrepareToNextOpen(bool isFirst = true)
    {
        bool finished = false;

        if (m_horses.Count <= 0) {
            yield break;
        }

        // STEP-04 Button
        Sequence sequence = DOTween.Sequence();
        sequence.SetTarget(this);
        sequence.SetUpdate(false);

        // The first ball's move is appended and every later one is joined at the same start, so
        // all balls move together over 0.45 seconds. Example: a ball at -320 ends at -192 with a
        // spacing of 128.
        for (int i = 0; i < m_balls.Count; i++)
        {
            BallFirstJump jump = m_balls[i];

            float srtX = jump.transform.localPosition.x;
            float dstX = srtX + m_ballDistanceX;

            if (i == 0)
            {
                sequence.Append(jump.transform.DOLocalMoveX(dstX, 0.45f));
            }
            else
            {
                sequence.Join(jump.transform.DOLocalMoveX(dstX, 0.45f));
            }
        }

        sequence.OnComplete(() =>
        {
            finished = true;
        });

        // The slide is not awaited. Only a fixed pause runs before the text appears: 0.25 seconds
        // when isFirst is true, which both callers in this class pass.
        if (isFirst)
        {
            yield return new WaitForSeconds(0.25f);
        }
        else
        {
            yield return new WaitForSeconds(0.1f);
        }

        {
			if (m_tutObject) {
					
				m_tutObject.SetActive(true);
			}

            bool finished1 = false;
            Sequence sequence1 = m_tutTextInSeq.DoSequence();
            sequence1.SetTarget(this);
            sequence1.SetUpdate(false);            
			
			sequence1.OnComplete(() =>
            {
                finished1 = true;
            });
            while (finished1 == false) yield return null;

        }

        // Opening is allowed only after the instruction text has fully faded in. Taps made before
        // that only trigger the flashes.
        m_isCanOpen = true;
    }

    /// <summary>
    /// Plays a three-stage cut-in while DoOpen has time slowed. All stages and the pause use
    /// unscaled time, so the cut-in runs at normal speed.
    /// </summary>
    IEnumerator CutInEffect()
    {
        playSE(AudioPackKakuhenSE.CUTIN, 1.0f);
        if (m_cutInSeqIn) {
            m_cutInSeqIn.ResetToStart();
        }

        if (m_cutInSeqWait) {
            m_cutInSeqWait.ResetToStart();
        }

        if (m_fullTextObj) {
            m_fullTextObj.SetActive(false);
        }

        if (m_splitTextObj) {
            // The followers are refreshed before the split text is activated, so they start at
            // their current targets.
            UIFollower[] followers =  m_splitTextObj.GetComponentsInChildren<UIFollower>();
            foreach (UIFollower follower in followers) {
                follower.UpdateFollower();
            }

            m_splitTextObj.SetActive(true);
        }
        
        if (m_cutInObj) {
            m_cutInObj.SetActive(true);
        }
        


        // カットイン Step 1
        {
            bool finished = false;
            Sequence sequence = m_cutInSeqIn.DoSequence();
            sequence.SetTarget(this);
            sequence.SetUpdate(true);
            sequence.OnComplete(() =>
            {
                finished = true;
            });

            while (finished == false) yield return null;
        }
        
        // Goal movers are paused from the end of the entrance until after the hold, which freezes
        // the background during the full text.
        for (int i = 0; i < m_goalObjs.Count; i++) {
            BAP_MoveBGObject goalObject = m_goalObjs[i].GetComponent<BAP_MoveBGObject>();
            goalObject.IsPause = true;
        }

        if (m_cutInSeqOut) {
            m_cutInSeqOut.ResetToStart();
        }
        
        if (m_fullTextObj) {
            m_fullTextObj.SetActive(true);
        }
        
        if (m_splitTextObj) {
            m_splitTextObj.SetActive(false);
        }

        

        // カットイン Step 2
        {
            if (m_cutInGlow) {
                m_cutInGlow.GetComponent<ObjectPunchColor>().Play();
            }
            
            if (m_fireEffectObj) {
                m_fireEffectObj.Play();
            }

            bool finished = false;
            Sequence sequence = m_cutInSeqWait.DoSequence();
            sequence.SetTarget(this);
            sequence.SetUpdate(true);
            sequence.OnComplete(() =>
            {
                finished = true;
            });

            while (finished == false) yield return null;
        }
        // WaitForSecondsRealtime keeps this 1.5-second hold at full length even though
        // Time.timeScale is at 0.075.
        yield return new WaitForSecondsRealtime(1.5f);
        
        // The goal movers resume before the exit stage, so the goal can still reach its callback.
        for (int i = 0; i < m_goalObjs.Count; i++) {
            BAP_MoveBGObject goalObject = m_goalObjs[i].GetComponent<BAP_MoveBGObject>();
            goalObject.IsPause = false;
        }

        // カットイン Step 3
        {
            bool finished = false;
            Sequence sequence = m_cutInSeqOut.DoSequence();
            sequence.SetTarget(this);
            sequence.SetUpdate(true);
            sequence.OnComplete(() =>
            {
                finished = true;
            });

            while (finished == false) yield return null;
        }

        
        if (m_fullTextObj) {
            m_fullTextObj.SetActive(false);
        }

        if (m_cutInObj) {
            m_cutInObj.SetActive(false);
        }
    }

    /// <summary>
    /// Reveals the horse at m_openingIndex. It fades the hint, shows the card, races the two horses
    /// to the goal with possible slow motion, a cut-in or a zoom, plays result effects for the draw
    /// type, and then opens the next horse or stops. The flags map draws like this: ENTER is
    /// definite only; KAKUHEN is definite and continue; EXIT is continue only; NORMAL is neither.
    /// </summary>
    IEnumerator DoOpen()
    {
        // Fades out the PAKAPAKA music started before this open.
        stopBGM();
        if (m_openingIndex < m_horses.Count) {
            m_horse = m_horses[m_openingIndex];
            _NetTask.KAKUHEN_DRAW_INFO draw = m_drawInfos[m_openingIndex];
            Rarity rarity = (Rarity)m_horse.mItemRarity;

            bool isEnter = (draw == _NetTask.KAKUHEN_DRAW_INFO.KAKUHEN_DRAW_INFO_ENTER);
            bool isKakuhen = (draw == _NetTask.KAKUHEN_DRAW_INFO.KAKUHEN_DRAW_INFO_KAKUHEN);
            bool isExist = (draw == _NetTask.KAKUHEN_DRAW_INFO.KAKUHEN_DRAW_INFO_EXIT);

            bool isDefinite = isEnter || isKakuhen;
            bool isContinue = isExist || isKakuhen;
            bool isNomal = (draw == _NetTask.KAKUHEN_DRAW_INFO.KAKUHEN_DRAW_INFO_NORMAL);

            //次の玉を見る（説明文字が消える）
            {
                bool finished = false;
                Sequence sequence = m_tutTextOutSeq.DoSequence();
                sequence.SetTarget(this);
                sequence.SetUpdate(false);
                sequence.OnComplete(() =>
                {
                    finished = true;
                });
                while (finished == false) yield return null;
            }

            BAP_GachaItemAnimtion gachaItem = null;
            if (m_itemPopup)
            {
                // Assigning parent keeps the world pose, so the local position and rotation are
                // zeroed right after to centre the popup on this object.
                m_itemPopup.transform.parent = this.transform;
                m_itemPopup.transform.localPosition = Vector3.zero;
                m_itemPopup.transform.localEulerAngles = Vector3.zero;

                BAP_GachaItemPopup gachaItemPopup = m_itemPopup.GetComponent<BAP_GachaItemPopup>();
                gachaItem = m_itemPopup.GetComponent<BAP_GachaItemAnimtion>();
                gachaItem.SetStart();
                gachaItem.CardObj.transform.localPosition = Vector3.zero;
                gachaItem.CardObj.transform.localEulerAngles = Vector3.zero;
                gachaItem.CardObj.SetActive(true);

                m_itemPopup.SetActive(true);
                gachaItemPopup.SetHorse(m_horse,BAP_GachaItemPopup.BackType.Normal);
                // The popup state receives true only for EXIT draws.
                gachaItemPopup.SetGachaState(isExist);

                if (m_cardSeqIn) {
                    m_cardSeqIn.ResetToStart();
                }
            }

            bool chanceSlowAndZoom;

            // rivalHorse Scale Up
            {
                bool startTimeScale = false;
                bool endTimeScale = false;
                BAP_GoalObject goalObject = null;
                // The goal with the smallest x is chosen and every goal is hidden first. Example:
                // goals at x = -50 and x = 20 leave only the -50 one visible.
                if (m_goalObjs.Count > 0) {
                    goalObject = m_goalObjs[0];

                    for (int i = 0; i < m_goalObjs.Count; i++) {
                        BAP_GoalObject other = m_goalObjs[i];

                        if ((other.Pos().x) < (goalObject.Pos().x)) {
                            goalObject = other;
                        }

                        other.SetVisible(false);
                    }

                    goalObject.UpdateSprite(m_openingIndex);
                    goalObject.SetVisible(true);

                    BAP_MoveBGObject goalMover = goalObject.GetComponent<BAP_MoveBGObject>();
                    // The race only moves on through these callbacks: ScaleCallback starts the
                    // slow-motion phase and GoalCallback ends it. Both flags are set nowhere else.
                    goalMover.ResetCallback = () =>
                        {
                            goalObject.SetVisible(false);
                        };
                    goalMover.GoalCallback = () =>
                        {
                            endTimeScale = true;
                        };
                    goalMover.ScaleCallback = () =>
                        {
                            startTimeScale = true;
                        };
                }

                yield return new WaitUntil(() => { return startTimeScale; });
                // This music loops from the scaling moment until stopBGMChees runs at the start of
                // the card sequence.
                playBGMTEST(AudioPackKakuhenSE.KANSEI);

                // Positions follow the outcome, not the horse. The winner always runs to x1 (the
                // drawn horse's start) and the loser to x2.
                float x1 = m_gotchaHorse.GetComponent<BAP_HorseFakeMove>().StartPos.x;
                float x2 = m_otherHorse.GetComponent<BAP_HorseFakeMove>().StartPos.x;
                if (isEnter || isKakuhen)
                {
                    m_gotchaHorse.GetComponent<BAP_HorseFakeMove>().PlayWin(x1, 1.5f);
                    m_otherHorse.GetComponent<BAP_HorseFakeMove>().PlayLose(x2, 1.5f);
                }
                else
                {
                    m_gotchaHorse.GetComponent<BAP_HorseFakeMove>().PlayLose(x2, 1.5f);
                    m_otherHorse.GetComponent<BAP_HorseFakeMove>().PlayWin(x1, 1.5f);
                }

                chanceSlowAndZoom = false;
                bool chanceCutIn = false;
                // For definite draws a cut-in happens about 10% of the time, and half of the
                // remaining 90% get slow motion with zoom: about 45% zoom and 45% neither. Other
                // draws never get a cut-in and zoom about 20% of the time.
                if (isDefinite)
                {
                    float value = UnityEngine.Random.Range(0f, 1f);
                    chanceCutIn = value <= 0.1f ? true : false;
                }

                if (isDefinite)
                {
                    if (chanceCutIn == false)
                    {
                        float value = UnityEngine.Random.Range(0f, 1f);
                        chanceSlowAndZoom = value <= 0.5f ? true : false;
                    }
                }
                else
                {
                    float value = UnityEngine.Random.Range(0f, 1f);
                    chanceSlowAndZoom = value <= 0.2f ? true : false;
                }

                {
                    bool finished = false;
                    // Ramps Time.timeScale down from 1 to 0.075 over 0.15 seconds when a cut-in
                    // follows, otherwise to 0.15 over 0.25 seconds. SetUpdate(true) keeps the ramp
                    // itself on real time, so it is not slowed by the value it sets.
                    DOVirtual.Float(1f, chanceCutIn ? (0.075f) : (0.15f), chanceCutIn ? 0.15f : 0.25f, (float value) =>
                    {
                        Time.timeScale = value;
                    }).SetUpdate(true).OnComplete(() =>
                    {
                        finished = true;
                    });

                    while (finished == false) yield return null;
                }

                if (chanceCutIn)
                {
                    // Nesting the cut-in coroutine keeps this reveal paused until all three cut-in
                    // stages have finished.
                    yield return CutInEffect();
                }
                else if (chanceSlowAndZoom && m_horseCamera && m_horseCamera.GetComponent<BAP_GachaCamera>())
                {
                    // The zoom holds for 1.5 real seconds. The matching collapse runs after the
                    // goal, once the time scale is restored.
                    m_horseCamera.GetComponent<BAP_GachaCamera>().PlayExpand();
                    yield return new WaitForSecondsRealtime(1.5f);
                }


                while (endTimeScale == false) yield return null;
            }

            //馬に達するようになるの
            Time.timeScale = m_timeScale;
            // Collapses only if the zoom branch ran. The same three conditions that chose the zoom
            // are checked again.
            if (chanceSlowAndZoom && m_horseCamera && m_horseCamera.GetComponent<BAP_GachaCamera>()) {
                m_horseCamera.GetComponent<BAP_GachaCamera>().PlayCollapse();
            }

            // 到達時
            if (m_specialObjUI) {
                // On reaching the goal, the special UI and both card glows are shown for every
                // draw type, with their sequences rewound first.
                m_specialObjUI.SetActive(true);
            }
            if (m_specialSeq1) {
                m_specialSeq1.ResetToStart();
            }
            
            if (m_specialGlowReset) {
                m_specialGlowReset.ResetToStart();
            }

            if (m_whiteGlowSeq) {
                m_whiteGlowSeq.ResetToStart();
            }

            if (m_redGlowSeq) {
                m_redGlowSeq.ResetToStart();
            }

            if (m_cardGlowWhite) {
                m_cardGlowWhite.SetActive(true);
            }

            if (m_cardGlowRed) {
                m_cardGlowRed.SetActive(true);
            }

            // The continue UI is prepared only for EXIT and KAKUHEN draws. Its sequences are
            // joined later in the card and exit phases.
            if (isContinue) {
                if (m_continueSeqIn) {
                    m_continueSeqIn.ResetToStart();
                }

                if (m_continueObjUI) {
                    m_continueObjUI.SetActive(true);
                }
            }
            
            // For ENTER draws, Join places each tween at the start of the 0.1-second interval, so
            // all of them start at time 0. The red glow starts at once, the moving text and goal
            // backgrounds appear at 0.15 seconds, and the two special sequences run back to back
            // from 0.45 seconds.
            if (isEnter)
            {
                playSE(AudioPackKakuhenSE.KAKUHEN_UP, 0.8f);

                bool finished = false;
                Sequence sequence = DOTween.Sequence();
                sequence.SetTarget(this);
                sequence.SetUpdate(false);
                sequence.AppendInterval(0.1f);
                sequence.Join(m_redGlowSeq.DoSequence());

                sequence.Join(
                    DOTween.Sequence()
                        .AppendInterval(0.15f).AppendCallback(() => {
                            if (m_moveTextObj) {
                                m_moveTextObj.SetActive(true);
                            }

                            for (int i = 0; i < m_goalObjs.Count; i++) {
                                BAP_MoveBGObject goalObject = m_goalObjs[i].GetComponent<BAP_MoveBGObject>();
                                goalObject.FadeInEffectBG();
                            }
                        })
                    );
                
                sequence.Join(
                    DOTween.Sequence()
                        .AppendInterval(0.45f)
                        .Append(m_specialSeq1.DoSequence())
                        .Append(m_specialSeq2.DoSequence())
                    );
                
                sequence.OnComplete(() =>
                {
                    finished = true;
                });

                while (finished == false) yield return null;

                // The special glow is rewound again after the ENTER effects finish, ready for the
                // result phase.
                if (m_specialGlowReset) {
                    m_specialGlowReset.ResetToStart();
                }
            } else if (isKakuhen) {
                // KAKUHEN draws only bring in the moving text and goal backgrounds here. Their
                // rising sound plays later, when the card appears.
                bool finished = false;
                Sequence sequence = DOTween.Sequence();
                sequence.SetTarget(this);
                sequence.SetUpdate(false);
                sequence.AppendInterval(0.1f);

                sequence.Join(
                    DOTween.Sequence()
                        .AppendInterval(0.15f).AppendCallback(() => {
                            if (m_moveTextObj) {
                                m_moveTextObj.SetActive(true);
                            }

                            for (int i = 0; i < m_goalObjs.Count; i++) {
                                BAP_MoveBGObject goalObject = m_goalObjs[i].GetComponent<BAP_MoveBGObject>();
                                goalObject.FadeInEffectBG();
                            }
                        })
                    );
                
                sequence.OnComplete(() =>
                {
                    finished = true;
                });

                while (finished == false) yield return null;
            }

            // GlowImageはこっちのタイミングでfadeout
            {
                // The race music from playBGMTEST stops as soon as the result phase begins.
                stopBGMChees();
                bool finished = false;
                Sequence sequence = DOTween.Sequence();
                sequence.SetTarget(this);
                sequence.SetUpdate(false);
                // The 0.65-second interval sets the minimum length of this phase. The white glow
                // is joined at time 0 alongside it.
                sequence.AppendInterval(0.65f);
                sequence.Join(m_whiteGlowSeq.DoSequence());

                Sequence cardSequence = DOTween.Sequence();
                cardSequence.Append(m_cardSeqIn.DoSequence());

                if (isContinue) {
                    if (isKakuhen) {
                        // Only KAKUHEN gets the rising sound at this point; ENTER already played
                        // it earlier at volume 0.8.
                        playSE(AudioPackKakuhenSE.KAKUHEN_UP, 1.0f);
                    }
                    // 当たり
                    cardSequence.Join(m_continueSeqIn.DoSequence());
                }

                // 不成功
                if (isNomal) {
                    // NORMAL and EXIT draws both play the falling sound, but only EXIT also runs
                    // the fade-out callback below.
                    playSE(AudioPackKakuhenSE.KAKUHEN_DOWN, 1.0f);
                }
                // 落胆
                if (isExist)
                {
                    playSE(AudioPackKakuhenSE.KAKUHEN_DOWN, 1.0f);

                    // Runs after the card has entered. Only the first text's fade-out hides the
                    // moving-text container, so the container is hidden once, after that fade
                    // completes.
                    cardSequence.AppendCallback(() =>
                    {
                        if (m_moveTextObj) {
                            BAP_MoveBGText[] texts = m_moveTextObj.GetComponentsInChildren<BAP_MoveBGText>(true);
                            for (int i = 0; i < texts.Length; i++) {
                                BAP_MoveBGText text = texts[i];
                                if (i == 0) {
                                    text.FadeOutEffectBG(()=>{m_moveTextObj.SetActive(false);});
                                } else {
                                    text.FadeOutEffectBG(null);
                                }
                                
                            }
                        }

                        for (int i = 0; i < m_goalObjs.Count; i++) {
                            BAP_MoveBGObject goalObject = m_goalObjs[i].GetComponent<BAP_MoveBGObject>();
                            goalObject.FadeOutEffectBG();
                        }

                        if (m_fireEffectObj) {
                            m_fireEffectObj.Stop();
                        }
                    });
                }

                // The sparkle starts after the card entrance and any EXIT fade-out have run.
                cardSequence.AppendCallback(()=>{ gachaItem.SetKirakira(); });
                sequence.Join(cardSequence);

                // For ENTER draws, the third special sequence starts 0.15 seconds into the phase,
                // and the special exit is appended after everything joined so far.
                if (isEnter)
                {
                    sequence.Join(
                        DOTween.Sequence()
                            .AppendInterval(0.15f)
                            .Append(m_specialSeq3.DoSequence())
                        );

                    sequence.Append(m_specialSeqOut.DoSequence());
                }

                sequence.AppendInterval(0.7f);

                // The exit is appended after a 0.7-second hold. It removes the card, the continue
                // UI for continue draws, and the open UI on the last horse only.
                Sequence outSequence = DOTween.Sequence();
                outSequence.Append(m_cardSeqOut.DoSequence());
                if (isContinue) {
                    outSequence.Join(m_continueSeqOut.DoSequence());
                }
                // Example: with 3 horses, only m_openingIndex 2 matches Count - 1 = 2.
                if (m_openingIndex == m_horses.Count - 1) {
                    outSequence.Join(m_openUIFinalOutSeq.DoSequence());
                }
                outSequence.AppendCallback(()=>{
                    gachaItem.CardObj.SetActive(false);
                });
                sequence.Append(outSequence);

                sequence.AppendInterval(0.5f);
                sequence.OnComplete(() =>
                {
                    finished = true;
                });

                while (finished == false) yield return null;
            }
            
            // Clears the glows and result UI before the index moves on.
            ResetToOpen();

            // 次を開ける
            m_openingIndex++;
            // If horses remain, the music restarts and the next open is prepared. After the last
            // horse, DoStop runs from inside this coroutine.
            if (m_openingIndex < m_horses.Count) {
                playBGM(AudioPackKakuhenSE.PAKAPAKA);
                yield return DoPrepareToNextOpen(true);
            } else {
                yield return DoStop();
            }
        }
    }

    /// <summary>
    /// The flashes always play. The open starts only when allowed, and the gate is cleared before
    /// the coroutine starts so that a second tap in the same window is ignored.
    /// </summary>
    void OnClickOpen() {
        if (m_openFlash1) {
            m_openFlash1.Play();
        }

        if (m_openFlash2) {
            m_openFlash2.Play();
        }

        if (m_isCanOpen == true) {
            m_isCanOpen = false;
            playSE(AudioPackKakuhenSE.MUTI, 0.8f);
            StartCoroutine(DoOpen());
        }
    }

    /// <summary>
    /// The stop flag lets repeated skip taps start DoStop only once.
    /// </summary>
    void OnClickSkip()
    {
        if (!stop)
        {
            stop = true;
            stopBGM();
            StartCoroutine(DoStop());
        }
    }

    /// <summary>
    /// Builds m_horsesMap by grouping horse indexes by rarity. The four top rarities are split into
    /// rainbow, red and blue by fixed weights; SR, R, UC and C are always blue. A horse with any
    /// other rarity gets no entry and falls back to blue when its ball is spawned.
    /// </summary>
    void DoBallColor()
    {
        m_horsesMap.Clear();

        Dictionary<Rarity, List<int>> raritysToIndex = new Dictionary<Rarity, List<int>>();

        for (int index = 0; index < m_horses.Count; index++)
        {
            _NetTask.HorseData horse = m_horses[index];
            Rarity rarity = (Rarity)(horse.mItemRarity);

            List<int> indexes = null;
            if (raritysToIndex.ContainsKey(rarity))
            {
                indexes = raritysToIndex[rarity];
            }
            else
            {
                indexes = new List<int>();
                raritysToIndex[rarity] = indexes;
            }

            indexes.Add(index);
        }

        //超激レア+
        Rarity key = Rarity.SLEplus;

        List<int> sleplus = raritysToIndex.ContainsKey(key) ? raritysToIndex[key] : new List<int>();

        int sleplusCount = sleplus.Count;
        int sleplusBlueRate = 5;
        int sleplusRedRate = 45;
        int sleplusRainbowRate = 50;
        // The weights sum to 100, so the shares of rainbow, red and blue here are 50%, 45% and 5%.
        int sleplusRateMax = sleplusRainbowRate + sleplusRedRate + sleplusBlueRate;
        if (sleplusCount > 0)
        {
            int rc = 0;
            int rr = 0;
            int rb = 0;

            // Each count is rounded with floor(x + 0.5), and red and blue are computed only while
            // horses remain. Example with 3 horses: rainbow = floor(1.5 + 0.5) = 2; red =
            // floor(1.35 + 0.5) = 1; blue is skipped. With 1 horse, rainbow = 1.
            rc = Mathf.FloorToInt((float)sleplusCount * ((float)sleplusRainbowRate / (float)sleplusRateMax) + 0.5f);
            if (sleplusCount - rc > 0)
            {
                rr = Mathf.FloorToInt((float)sleplusCount * ((float)sleplusRedRate / (float)sleplusRateMax) + 0.5f);
            }
            if (sleplusCount - rc - rr > 0)
            {
                rb = Mathf.FloorToInt((float)sleplusCount * ((float)sleplusBlueRate / (float)sleplusRateMax) + 0.5f);
            }

            for (int i = 0; i < rc; i++)
            {
                // Picks a random index from the remaining list. Remove deletes that horse by
                // value, so no horse is assigned twice.
                int randomIndex = UnityEngine.Random.Range(0, sleplus.Count);
                int horseIndex = sleplus[randomIndex];

                BallConfig config = new BallConfig();
                config.HorseIndex = horseIndex;
                config.Rarity = key;
                config.Color = BallColor.RainBow;

                m_horsesMap[horseIndex] = config;

                sleplus.Remove(horseIndex);
            }

            for (int i = 0; i < rr; i++)
            {
                int randomIndex = UnityEngine.Random.Range(0, sleplus.Count);
                int horseIndex = sleplus[randomIndex];

                BallConfig config = new BallConfig();
                config.HorseIndex = horseIndex;
                config.Rarity = key;
                config.Color = BallColor.Red;

                m_horsesMap[horseIndex] = config;

                sleplus.Remove(horseIndex);
            }

            for (int i = 0; i < rb; i++)
            {
                int randomIndex = UnityEngine.Random.Range(0, sleplus.Count);
                int horseIndex = sleplus[randomIndex];

                BallConfig config = new BallConfig();
                config.HorseIndex = horseIndex;
                config.Rarity = key;
                config.Color = BallColor.Blue;

                m_horsesMap[horseIndex] = config;

                sleplus.Remove(horseIndex);
            }
        }

        // 超激レア
        Rarity key1 = Rarity.SLE;

        List<int> sle = raritysToIndex.ContainsKey(key1) ? raritysToIndex[key1] : new List<int>();

        int sleCount = sle.Count;
        int sleBlueRate = 10;
        int sleRedRate = 80;
        int sleRainbowRate = 0;
        // This tier has no rainbow share; of a total of 90, red has 80 and blue has 10. Example
        // with 5 horses: red = floor(4.44 + 0.5) = 4 and blue = floor(0.56 + 0.5) = 1.
        int sleRateMax = sleRainbowRate + sleRedRate + sleBlueRate;
        if (sleCount > 0)
        {
            int rc = 0;
            int rr = 0;
            int rb = 0;

            rc = Mathf.FloorToInt((float)sleCount * ((float)sleRainbowRate / (float)sleRateMax) + 0.5f);
            if (sleCount - rc > 0)
            {
                rr = Mathf.FloorToInt((float)sleCount * ((float)sleRedRate / (float)sleRateMax) + 0.5f);
            }
            if (sleCount - rc - rr > 0)
            {
                rb = Mathf.FloorToInt((float)sleCount * ((float)sleBlueRate / (float)sleRateMax) + 0.5f);
            }

            // Logs the computed split for this tier to the Unity console.
            Debug.LogFormat("Rarity = {0} - rainbow = {1} - red = {2} - blue = {3}", key1, rc, rr, rb);

            for (int i = 0; i < rc; i++)
            {
                int randomIndex = UnityEngine.Random.Range(0, sle.Count);
                int horseIndex = sle[randomIndex];

                BallConfig config = new BallConfig();
                config.HorseIndex = horseIndex;
                config.Rarity = key1;
                config.Color = BallColor.RainBow;

                m_horsesMap[horseIndex] = config;

                sle.Remove(horseIndex);
            }

            for (int i = 0; i < rr; i++)
            {
                int randomIndex = UnityEngine.Random.Range(0, sle.Count);
                int horseIndex = sle[randomIndex];

                BallConfig config = new BallConfig();
                config.HorseIndex = horseIndex;
                config.Rarity = key1;
                config.Color = BallColor.Red;

                m_horsesMap[horseIndex] = config;

                sle.Remove(horseIndex);
            }

            for (int i = 0; i < rb; i++)
            {
                int randomIndex = UnityEngine.Random.Range(0, sle.Count);
                int horseIndex = sle[randomIndex];

                BallConfig config = new BallConfig();
                config.HorseIndex = horseIndex;
                config.Rarity = key1;
                config.Color = BallColor.Blue;

                m_horsesMap[horseIndex] = config;

                sle.Remove(horseIndex);
            }
        }

        // 激レア+
        Rarity key2 = Rarity.LEplus;

        List<int> leplus = raritysToIndex.ContainsKey(key2) ? raritysToIndex[key2] : new List<int>();
        int leplusCount = leplus.Count;
        int leplusBlueRate = 15;
        int leplusRedRate = 85;
        int leplusRainbowRate = 0;
        int leplusRateMax = leplusRainbowRate + leplusRedRate + leplusBlueRate;
        if (leplusCount > 0)
        {
            int rc = 0;
            int rr = 0;
            int rb = 0;

            rc = Mathf.FloorToInt((float)leplusCount * ((float)leplusRainbowRate / (float)leplusRateMax) + 0.5f);
            if (leplusCount - rc > 0)
            {
                rr = Mathf.FloorToInt((float)leplusCount * ((float)leplusRedRate / (float)leplusRateMax) + 0.5f);
            }
            if (leplusCount - rc - rr > 0)
            {
                // Blue is capped by the number of horses still unassigned in this tier. Example
                // with 5 horses: red = floor(4.25 + 0.5) = 4, and blue = min(1, 1) = 1.
                rb = Mathf.Min(Mathf.FloorToInt((float)leplusCount * ((float)leplusBlueRate / (float)leplusRateMax) + 0.5f), leplusCount - rc - rr);
            }

            for (int i = 0; i < rc; i++)
            {
                int randomIndex = UnityEngine.Random.Range(0, leplus.Count);
                int horseIndex = leplus[randomIndex];

                BallConfig config = new BallConfig();
                config.HorseIndex = horseIndex;
                config.Rarity = key2;
                config.Color = BallColor.RainBow;

                m_horsesMap[horseIndex] = config;

                leplus.Remove(horseIndex);
            }

            for (int i = 0; i < rr; i++)
            {
                int randomIndex = UnityEngine.Random.Range(0, leplus.Count);
                int horseIndex = leplus[randomIndex];

                BallConfig config = new BallConfig();
                config.HorseIndex = horseIndex;
                config.Rarity = key2;
                config.Color = BallColor.Red;

                m_horsesMap[horseIndex] = config;

                leplus.Remove(horseIndex);
            }

            for (int i = 0; i < rb; i++)
            {
                int randomIndex = UnityEngine.Random.Range(0, leplus.Count);
                int horseIndex = leplus[randomIndex];

                BallConfig config = new BallConfig();
                config.HorseIndex = horseIndex;
                config.Rarity = key2;
                config.Color = BallColor.Blue;

                m_horsesMap[horseIndex] = config;

                leplus.Remove(horseIndex);
            }
        }

        // 激レア
        Rarity key3 = Rarity.LE;

        List<int> le = raritysToIndex.ContainsKey(key3) ? raritysToIndex[key3] : new List<int>();

        int leCount = le.Count;
        int leBlueRate = 80;
        int leRedRate = 20;
        int leRainbowRate = 0;
        // Mostly blue: 20% red and 80% blue. Example with 3 horses: red = floor(0.6 + 0.5) = 1 and
        // blue = floor(2.4 + 0.5) = 2.
        int leRateMax = leRainbowRate + leRedRate + leBlueRate;
        if (leCount > 0)
        {
            int rc = 0;
            int rr = 0;
            int rb = 0;

            rc = Mathf.FloorToInt((float)leCount * ((float)leRainbowRate / (float)leRateMax) + 0.5f);
            if (leCount - rc > 0)
            {
                rr = Mathf.FloorToInt((float)leCount * ((float)leRedRate / (float)leRateMax) + 0.5f);
            }
            if (leCount - rc - rr > 0)
            {
                rb = Mathf.FloorToInt((float)leCount * ((float)leBlueRate / (float)leRateMax) + 0.5f);
            }

            for (int i = 0; i < rc; i++)
            {
                int randomIndex = UnityEngine.Random.Range(0, le.Count);
                int horseIndex = le[randomIndex];

                BallConfig config = new BallConfig();
                config.HorseIndex = horseIndex;
                config.Rarity = key3;
                config.Color = BallColor.RainBow;

                m_horsesMap[horseIndex] = config;

                le.Remove(horseIndex);
            }

            for (int i = 0; i < rr; i++)
            {
                int randomIndex = UnityEngine.Random.Range(0, le.Count);
                int horseIndex = le[randomIndex];

                BallConfig config = new BallConfig();
                config.HorseIndex = horseIndex;
                config.Rarity = key3;
                config.Color = BallColor.Red;

                m_horsesMap[horseIndex] = config;

                le.Remove(horseIndex);
            }

            for (int i = 0; i < rb; i++)
            {
                int randomIndex = UnityEngine.Random.Range(0, le.Count);
                int horseIndex = le[randomIndex];

                BallConfig config = new BallConfig();
                config.HorseIndex = horseIndex;
                config.Rarity = key3;
                config.Color = BallColor.Blue;

                m_horsesMap[horseIndex] = config;

                le.Remove(horseIndex);
            }
        }


        // SR
        Rarity key4 = Rarity.SR;

        // The lower tiers skip random selection: every horse in the tier is mapped to blue in list
        // order.
        List<int> sr = raritysToIndex.ContainsKey(key4) ? raritysToIndex[key4] : new List<int>();

        int srCount = sr.Count;
        for (int i = 0; i < srCount; i++)
        {
            int horseIndex = sr[i];

            BallConfig config = new BallConfig();
            config.HorseIndex = horseIndex;
            config.Rarity = key4;
            config.Color = BallColor.Blue;

            m_horsesMap[horseIndex] = config;
        }


        // R
        Rarity key5 = Rarity.R;

        List<int> r = raritysToIndex.ContainsKey(key5) ? raritysToIndex[key5] : new List<int>();

        int rCount = r.Count;
        for (int i = 0; i < rCount; i++)
        {
            int horseIndex = r[i];

            BallConfig config = new BallConfig();
            config.HorseIndex = horseIndex;
            config.Rarity = key5;
            config.Color = BallColor.Blue;

            m_horsesMap[horseIndex] = config;
        }


        // UC
        Rarity key6 = Rarity.UC;

        List<int> uc = raritysToIndex.ContainsKey(key6) ? raritysToIndex[key6] : new List<int>();

        int ucCount = uc.Count;
        for (int i = 0; i < ucCount; i++)
        {
            int horseIndex = uc[i];

            BallConfig config = new BallConfig();
            config.HorseIndex = horseIndex;
            config.Rarity = key6;
            config.Color = BallColor.Blue;

            m_horsesMap[horseIndex] = config;
        }


        // C
        Rarity key7 = Rarity.C;

        List<int> c = raritysToIndex.ContainsKey(key7) ? raritysToIndex[key7] : new List<int>();

        int cCount = c.Count;
        for (int i = 0; i < cCount; i++)
        {
            int horseIndex = c[i];

            BallConfig config = new BallConfig();
            config.HorseIndex = horseIndex;
            config.Rarity = key7;
            config.Color = BallColor.Blue;

            m_horsesMap[horseIndex] = config;
        }
    }

	/// <summary>
	/// 実際に色変える場所
	/// </summary>
    void DoBGUpdate()
    {
        // Counts ENTER and KAKUHEN draws across the whole list. The count sets the background
        // colour, the hat, and nothing else here.
        int kakuhenCount = 0;
        BallColor kakuhenColor = BallColor.Blue;

        for (int i = 0; i < m_drawInfos.Count; i++)
        {
            _NetTask.KAKUHEN_DRAW_INFO info = m_drawInfos[i];
            if (info == _NetTask.KAKUHEN_DRAW_INFO.KAKUHEN_DRAW_INFO_ENTER || info == _NetTask.KAKUHEN_DRAW_INFO.KAKUHEN_DRAW_INFO_KAKUHEN)
            {
                kakuhenCount += 1;
            }
        }

        Debug.LogFormat("Kakuhen Count = [{0}]", kakuhenCount);

        // With five or more such draws the result is rainbow about 20% of the time and red
        // otherwise. With one to four it is red about 20% of the time and blue otherwise. With
        // none it is always blue.
        if (kakuhenCount >= 5)
        {
            float result = UnityEngine.Random.Range(0f, 1f);
            kakuhenColor = result > 0.8f ? BallColor.RainBow : BallColor.Red;
        }
        else if (kakuhenCount > 0)
        {
            // 20 - 80 
            float result = UnityEngine.Random.Range(0f, 1f);
            kakuhenColor = result > 0.8f ? BallColor.Red : BallColor.Blue;
        }
        else
        {
            // Blue
            kakuhenColor = BallColor.Blue;
        }

        switch (kakuhenColor)
        {
            case BallColor.RainBow:
                m_slideTopImage.sprite = m_slideTopRainbow;
                m_slideLeftImage.sprite = m_slideLetfRainbow;
                m_slideRightImage.sprite = m_slideRightRainbow;
                m_fixedLeftImage.sprite = m_fixedRainbow;
                m_fixedRightImage.sprite = m_fixedRainbow;
                break;
            case BallColor.Red:
                m_slideTopImage.sprite = m_slideTopRed;
                m_slideLeftImage.sprite = m_slideLetfRed;
                m_slideRightImage.sprite = m_slideRightRed;
                m_fixedLeftImage.sprite = m_fixedRed;
                m_fixedRightImage.sprite = m_fixedRed;
                break;
            case BallColor.Blue:
                m_slideTopImage.sprite = m_slideTopBlue;
                m_slideLeftImage.sprite = m_slideLetfBlue;
                m_slideRightImage.sprite = m_slideRightBlue;
                m_fixedLeftImage.sprite = m_fixedBlue;
                m_fixedRightImage.sprite = m_fixedBlue;
                break;
        }
        if(m_fixedHorseHat)
        {
            // The hat is shown only when at least seven draws are ENTER or KAKUHEN.
            m_fixedHorseHat.SetActive(kakuhenCount >= 7);
        }
        if (m_paddockHorseObj)
        {
            BuildTexturesCoreFixedSkin(m_paddockHorseObj, 10, 7);
        }

        GameContext context = GameContext.instance;
        if (context && (context.mUserData != null) && m_userNameText)
        {
            // Shows the owner name only when a GameContext instance with user data exists and the
            // text field is assigned.
            string text = string.Format("オーナー：{0}", context.mUserData.mUserName);
            m_userNameText.text = text;
        }
    }

	/// <summary>
	/// ガチャのコメント表示
	/// </summary>
    void DoUpdateInfo()
    {
 		// The name is empty when there is no gacha info or its comment is empty; otherwise it is
 		// the NAME field that MsgParser reads from the comment.
 		string comment = m_gatchaInfo != null ? m_gatchaInfo.mComment : string.Empty;
        string name = !string.IsNullOrEmpty(comment) ? MsgParser.getString(comment, "NAME") : string.Empty;

        if (m_gachaName)
        {
            m_gachaName.text = name;
        }
    }

    /// <summary>
    /// Replays a run from a DebugHorsesData component on this object, if one exists; otherwise it
    /// uses the current inspector lists. Unlike DoIt, it leaves the callbacks, m_atari and the
    /// gacha name unchanged.
    /// </summary>
    void DebugDoIt()
    {
        m_debugHorsesData = GetComponent<DebugHorsesData>();

        if (m_debugHorsesData)
        {
            m_horses.Clear();
            m_horses.AddRange(m_debugHorsesData.Horses);

            m_drawInfos.Clear();
            m_drawInfos.AddRange(m_debugHorsesData.DrawInfos);
        }

        // DUMP
        try
        {
            // Joins the draw infos into a comma-separated string in order.
            string dump = string.Empty;

            for (int i = 0; i < m_drawInfos.Count; i++)
            {
                _NetTask.KAKUHEN_DRAW_INFO info = m_drawInfos[i];

                dump += info;
                if (i < m_drawInfos.Count - 1)
                {
                    dump += ",";
                }
            }
        }
        catch (System.Exception)
        {
        }

        // Falls back to the existing m_horse when the list is empty.
        m_horse = m_horses.Count > 0 ? m_horses[0] : m_horse;
        m_openingIndex = 0;
        if (m_horses.Count > 0)
        {
            // The final draw is taken at index Count - 1 of the horse list, so m_drawInfos must be
            // at least as long as m_horses.
            m_finalDraw = m_drawInfos[m_horses.Count - 1];
        }

        DoBallColor();
        DoBGUpdate();

        StartCoroutine(DoAnimCoroutine());
    }

    /// <summary>
    /// Public entry point. It copies the lists, stores the headline horse, its rarity, the gacha
    /// info and the callbacks, computes ball colours, background and name, and starts the
    /// animation. The ball map and the background must be set before the coroutine, because steps 1
    /// and 2 read them.
    /// </summary>
    public void DoIt(
				 	List<_NetTask.HorseData> horses,
				 	_NetTask.HorseData horse,
                 	Rarity[] high,
                 	_NetTask.KAKUHEN_DRAW_INFO[] drawInfos,
                 	_NetTask.GatchaInfo gatchaInfo,
                 	OnFinishDelegate onFinish,
                 	OnCloseDelegate onClose)
    {
        m_horses.Clear();
        m_horses.AddRange(horses);

        m_drawInfos.Clear();
        m_drawInfos.AddRange(drawInfos);

        // DUMP
        m_debugHorsesData = GetComponent<DebugHorsesData>();
        // Mirrors the incoming lists into the debug component, so the inspector toggle can replay
        // this exact draw later.
        if (m_debugHorsesData)
        {
            m_debugHorsesData.Horses.Clear();
            m_debugHorsesData.Horses.AddRange(horses);

            m_debugHorsesData.DrawInfos.Clear();
            m_debugHorsesData.DrawInfos.AddRange(drawInfos);
        }
        try
        {
            string dump = string.Empty;

            for (int i = 0; i < m_drawInfos.Count; i++)
            {
                _NetTask.KAKUHEN_DRAW_INFO info = m_drawInfos[i];

                dump += info;
                if (i < m_drawInfos.Count - 1)
                {
                    dump += ",";
                }
            }
        }
        catch (System.Exception)
        {
        }
        m_gatchaInfo = gatchaInfo;
        m_horse = horse;
        // The headline horse's rarity, not that of the horse being opened, sets the race jockey's
        // look in step 4.
        m_atari = (Rarity)(horse.mItemRarity);
        m_high = high;
        m_openingIndex = 0;
        m_onFinishCallback = onFinish;
        m_onCloseCallback = onClose;
        if (m_horses.Count > 0)
        {
            m_finalDraw = m_drawInfos[m_horses.Count - 1];
        }

        DoBallColor();
        DoBGUpdate();
        DoUpdateInfo();

        StartCoroutine(DoAnimCoroutine());
    }

    /// <summary>
    /// Drives the whole sequence. It resets the UI, saves the time scale and the 3D visibility,
    /// mutes other music, applies the effect culling mask, wires the buttons, runs steps 1 to 3,
    /// waits for Go, runs steps 4 and 5, and prepares the first open.
    /// </summary>
    IEnumerator DoAnimCoroutine()
    {
        m_isCanOpen = false;
        // SetUI must come first, because it creates the AudioSource that every later playSE uses.
        SetUI();

        // Saved before any slow motion, so DoOpen and DoStop restore the value the caller had.
        m_timeScale = Time.timeScale;

        SetOtherBGM(false);

        m_mainCameraVisible = MainMenuCamera.isVisible3D();

        SetUIMask(true);
        MainMenuCamera.Visible3D(false);

        this.GetComponent<AudioSource>().Play();

        // Local flag captured by the Go listener. The listener stays registered, but the flag is
        // only read by the wait below.
        bool goClicked = false;

        // ボタンのアサイン
        if (m_skipButton)
        {
            m_skipButton.onClick.AddListener(OnClickSkip);
        }
        if (m_openButton)
        {
            m_openButton.onClick.AddListener(OnClickOpen);
        }
        if (m_goButton)
        {
            m_goButton.onClick.AddListener(() =>
            {
                goClicked = true;
            });
        }

        yield return DoStep1Anim();
        yield return DoStep2Anim();
        yield return DoStep3Anim();

        // Wait Go Button
        yield return new WaitUntil(() =>
        {
            return goClicked;
        });
        playSE(AudioPackKakuhenSE.MUTI, 0.9f);

        yield return DoStep4Anim();


        // Stops this object's intro audio before the looping race music starts.
        this.GetComponent<AudioSource>().Stop();
        playBGM(AudioPackKakuhenSE.PAKAPAKA);

        yield return DoStep5Anim();
        yield return DoPrepareToNextOpen(true);
    }

    /// <summary>
    /// Tears down the reveal, from either skip or the end of the last open. KillAll kills every
    /// DOTween tween without firing OnComplete, so a step coroutine still polling its flag stays
    /// suspended until this object is destroyed at the end.
    /// </summary>
    IEnumerator DoStop()
    {
        DOTween.KillAll();   
        // Restoring the time scale first makes the scaled WaitForSeconds pauses below run at
        // normal speed, even if skip was pressed during slow motion.
        Time.timeScale = m_timeScale;

        if (m_containerUI)
        {
            m_containerUI.SetActive(false);
        }
        if (m_itemPopup)
        {
            m_itemPopup.SetActive(false);
        }
        if (m_introHorseObject)
        {
            m_introHorseObject.SetActive(false);
        }

        // Puts the horse camera one depth above the canvas camera, so the race view draws over the
        // UI while it is closing.
        float depth = m_canvas != null ? m_canvas.worldCamera.depth : 0f;
        if (m_horseCamera)
        {
            m_horseCamera.depth = depth + 1f;
        }

        yield return new WaitForSeconds(0.1f);

        if (m_onFinishCallback != null)
        {
            m_onFinishCallback(m_horse, m_finalDraw);
        }

        yield return new WaitForSeconds(0.1f);

        // The 3D menu visibility and the UI culling mask are restored after the finish callback
        // has run.
        MainMenuCamera.Visible3D(m_mainCameraVisible);
        SetUIMask(false);

        if (m_horseCamera.GetComponent<BAP_GachaCamera>())
        {
            m_horseCamera.GetComponent<BAP_GachaCamera>().PlayOutro();
        }

        yield return new WaitForSeconds(0.5f);

        if (m_horseCamera)
        {
            Rect rect = m_horseCamera.rect;
            // Slides the camera viewport left over 1.5 seconds to x = -0.99 and deactivates the
            // camera when the slide completes.
            rect.x = -0.99f;

            m_horseCamera.DORect(rect, 1.5f).OnComplete(() =>
            {
                m_horseCamera.gameObject.SetActive(false);
            });
        }
        
        yield return new WaitForSeconds(1.5f);

        // Deactivates the camera again after the same 1.5 seconds, in case the slide's completion
        // has not run by then.
        if (m_horseCamera)
        {
            m_horseCamera.gameObject.SetActive(false);
        }

        SetOtherBGM(true);

        // Releases the input lock taken in SetUI before the close callback runs.
        UIManager.instance.UnlockInput();

        if (m_onCloseCallback != null)
        {
            m_onCloseCallback(m_horse, m_finalDraw);
        }

        DestroyObject(this.gameObject);
    }

    /// <summary>
    /// Switches the culling mask of the first UI camera: the effect mask while the reveal runs, the
    /// UI mask once DoStop restores it.
    /// </summary>
    void SetUIMask(bool effect)
    {
        UIManager uiManager = UIManager.instance;
        if (uiManager)
        {
            uiManager.uiCameras[0].camera.cullingMask = effect ? m_CullingMaskEffect.value : m_CullingMaskUI.value;
        }
    }
    /// <summary>
    /// Finds the main menu and gacha scene roots by absolute path. Disabling zeroes and stops the
    /// menu ambient music and stops the gacha music. Enabling sets the menu volume back to 1 and
    /// calls playBGM on the gacha scene.
    /// </summary>
    void SetOtherBGM(bool enable)
    {
        GameObject go;

       // メインメニューBGMのミュート
        go = GameObject.Find("/MainMenu");
        if (null != go)
        {
            Scene_MainMenu m = go.GetComponent<Scene_MainMenu>();
            if (null != m)
            {
                AudioSource bgm = m.Ambient.GetComponent<AudioSource>();
                if (enable)
                {
                    bgm.volume = 1.0f;
                }
                else
                {
                    bgm.volume = 0f;
                    bgm.Stop();
                }
            }
        }
        
        // ガチャ画面BGMのミュート
        go = GameObject.Find("/Scene_GatchaPrefab");
        if (null != go)
        {
            Scene_Gatcha m = go.GetComponent<Scene_Gatcha>();
            if (null != m)
            {
                if (enable)
                {
                    m.playBGM();
                }
                else
                {
                    m.stopBGM();
                }
            }
        }
    }

    /// <summary>
    /// Randomises one race horse: a skin from 0 to 5 shared by its texture and accessory, race
    /// number i + 1, and jockey cap, pattern and colour indexes from 0 to 7 and from 0 to 30. Parts
    /// whose named child or component is missing are skipped.
    /// </summary>
    void BuildTexturesCore(GameObject child, int i)
    {
        int skin = Random.Range(0, 6);

        Transform horseRoot = child.transform.FindChild("horse_123");
        HorseTextureChange2 textureChange =
            horseRoot != null ? horseRoot.GetComponent<HorseTextureChange2>() : null;

        if (textureChange)
        {
            textureChange.m_skinIndex = skin;
            textureChange.m_zekkenIndex = (i + 1);
            textureChange.callStart();
        }

        HorseAccessary3 horseAccessary =
            horseRoot != null ? horseRoot.GetComponent<HorseAccessary3>() : null;

        if (horseAccessary)
        {
            horseAccessary.callStart(skin);
        }

        Transform jockeyRoot = child.transform.FindChild("jockey_123");
        JockeyTextureChange2 jockeyChange =
            jockeyRoot != null ? jockeyRoot.GetComponent<JockeyTextureChange2>() : null;

        if (jockeyChange)
        {
            jockeyChange.m_capIndex = Random.Range(0, 8);
            jockeyChange.m_bodyPatternIndex = Random.Range(0, 31);
            jockeyChange.m_bodyColorIndexA = Random.Range(0, 31);
            jockeyChange.m_bodyColorIndexB = Random.Range(0, 31);

            jockeyChange.m_sleevePatternIndex = Random.Range(0, 31);
            jockeyChange.m_sleeveColorIndexA = Random.Range(0, 31);
            jockeyChange.m_sleeveColorIndexB = Random.Range(0, 31);

            jockeyChange.callStart();
        }
    }

    /// <summary>
    /// Same as BuildTexturesCore, except that the horse skin and accessory use the given skin index
    /// instead of a random one. Only the jockey stays random.
    /// </summary>
    void BuildTexturesCoreFixedSkin(GameObject child, int i, int fixHorseSkin)
    {
        Transform horseRoot = child.transform.FindChild("horse_123");
        HorseTextureChange2 textureChange =
            horseRoot != null ? horseRoot.GetComponent<HorseTextureChange2>() : null;

        if (textureChange)
        {
            textureChange.m_skinIndex = fixHorseSkin;
            textureChange.m_zekkenIndex = (i + 1);
            textureChange.callStart();
        }

        HorseAccessary3 horseAccessary =
            horseRoot != null ? horseRoot.GetComponent<HorseAccessary3>() : null;

        if (horseAccessary)
        {
            horseAccessary.callStart(fixHorseSkin);
        }

        Transform jockeyRoot = child.transform.FindChild("jockey_123");
        JockeyTextureChange2 jockeyChange =
            jockeyRoot != null ? jockeyRoot.GetComponent<JockeyTextureChange2>() : null;

        if (jockeyChange)
        {
            jockeyChange.m_capIndex = Random.Range(0, 8);
            jockeyChange.m_bodyPatternIndex = Random.Range(0, 31);
            jockeyChange.m_bodyColorIndexA = Random.Range(0, 31);
            jockeyChange.m_bodyColorIndexB = Random.Range(0, 31);

            jockeyChange.m_sleevePatternIndex = Random.Range(0, 31);
            jockeyChange.m_sleeveColorIndexA = Random.Range(0, 31);
            jockeyChange.m_sleeveColorIndexB = Random.Range(0, 31);

            jockeyChange.callStart();
        }
    }

    /// <summary>
    /// The drawn horse gets number 11 and the rival gets number 2.
    /// </summary>
    void BuildTextures()
    {
        BuildTexturesCore(m_gotchaHorse, 10);
        BuildTexturesCore(m_otherHorse, 1);
    }

    /// <summary>
    /// Applies the drawn rarity's look to the race scene by delegating to SetMaterialMyHorse.
    /// </summary>
    void SetHorseRarity(Rarity myRarity)
    {
        SetMaterialMyHorse(myRarity);
    }

    /// <summary>
    /// Picks the jockey material at the rarity's value minus 3 in m_mat, then plays the particle
    /// effect for LE, LEplus, SLE or SLEplus. SLEplus also plays the LEplus effect. Setting
    /// playOnAwake makes the effect start again whenever its object is re-enabled.
    /// </summary>
    void SetMaterialMyHorse(Rarity val)
    {
		m_jockeyObj.GetComponent<SkinnedMeshRenderer>().material = m_mat[(int)(val - 3)];

        if (val == Rarity.LE)
        {
            m_effectLE.GetComponent<ParticleSystem>().playOnAwake = true;
            m_effectLE.GetComponent<ParticleSystem>().Play();
        }

        if (val == Rarity.LEplus)
        {
            m_effectLEplus.GetComponent<ParticleSystem>().playOnAwake = true;
            m_effectLEplus.GetComponent<ParticleSystem>().Play();
        }

        if (val == Rarity.SLE)
        {
            m_effectSLE.GetComponent<ParticleSystem>().playOnAwake = true;
            m_effectSLE.GetComponent<ParticleSystem>().Play();
        }

        if (val == Rarity.SLEplus)
        {
            m_effectSLEPlus.GetComponent<ParticleSystem>().playOnAwake = true;
            m_effectSLEPlus.GetComponent<ParticleSystem>().Play();

            m_effectLEplus.GetComponent<ParticleSystem>().playOnAwake = true;
            m_effectLEplus.GetComponent<ParticleSystem>().Play();
        }
    }
}
