/*
 * Runs the training result screen. set stores a Result and uses its rank train_ to pick the sound,
 * the logo prefab and the logo duration. The caller then moves through the steps with changeStep
 * and polls isAbilityUpFinish, isLegTypeFinish, updateLegType and isFinish. Comment plays the
 * sound and a logo animation seen through its own camera. Result tears both down and spawns a
 * TrainingResultPanel, LegType starts the panel's leg-type animation, and Confirm shows the close
 * and feed buttons. A click during Confirm sets isFinish and the status that getResultStatus
 * returns.
 */
using UnityEngine;
using System;

public class	TrainingResult : MonoBehaviour {
	
		/// <summary>
		/// Holds each stat's change (after minus before) plus its before value; for example, a
		/// start of 10 before and 13 after gives start_ 3 and prevStart_ 10.
		/// </summary>
		public	struct	Result {
			public		int				start_;
			public		int				corner_;
			public		int				box_;
			public		int				compe_;
			public		int				tenac_;
			public		int				agility_;
			public		uint			train_;
			public		byte		legType_;

			public		int				prevStart_;
			public		int				prevCorner_;
			public		int				prevBox_;
			public		int				prevCompe_;
			public		int				prevTenac_;
			public		int				prevAgility_;
			public		byte		prevLegType_;

			public		void	set(_NetTask.HorseData horse, _NetTask.HorseTrainingRepPacket result)
			{
				start_		= result.mHorseData.mStart -	horse.mStart;
				corner_		= result.mHorseData.mCorner		-	horse.mCorner;
				box_			= result.mHorseData.mBox				-	horse.mBox;
				compe_		= result.mHorseData.mCompe	-	horse.mCompe;
				tenac_		= result.mHorseData.mTenac		-	horse.mTenac;
				agility_	= result.mHorseData.mAgility			-	horse.mAgility;
				// Ranks above 2 fold into 2, so 5 becomes 2 while 0, 1 and 2 stay the same.
				train_		= result.mTrainingResult >= 3 ?			2 : result.mTrainingResult;
				legType_	= result.mHorseData.mLegType;

				prevStart_		= horse.mStart;
				prevCorner_		= horse.mCorner;
				prevBox_			= horse.mBox;
				prevCompe_	= horse.mCompe;
				prevTenac_		= horse.mTenac;
				prevAgility_		= horse.mAgility;
				prevLegType_		= horse.mLegType;
	}
	
	/// <summary>
	/// Records only the before values; the change fields and train_ keep whatever they already
	/// held.
	/// </summary>
	public	void	set(_NetTask.HorseData horse)
	{
		prevStart_		= horse.mStart;
		prevCorner_	= horse.mCorner;
		prevBox_			= horse.mBox;
		prevCompe_	= horse.mCompe;
		prevTenac_		= horse.mTenac;
		prevAgility_		= horse.mAgility;
		prevLegType_		= horse.mLegType;
	}
	
	public	void	set(_NetTask.HorseData horse, _NetTask.HorseData result)
	{
		start_		= result.mStart -	horse.mStart;
		corner_		= result.mCorner		-	horse.mCorner;
		box_			= result.mBox				-	horse.mBox;
		compe_		= result.mCompe	-	horse.mCompe;
		tenac_		= result.mTenac		-	horse.mTenac;
		agility_	= result.mAgility			-	horse.mAgility;
		// Random.Range with int arguments excludes the upper bound, so the rank is 0, 1 or 2.
		train_		= (uint)UnityEngine.Random.Range(0, 3);
		legType_	= result.mLegType;
		
		prevStart_		= horse.mStart;
		prevCorner_	= horse.mCorner;
		prevBox_			= horse.mBox;
		prevCompe_	= horse.mCompe;
		prevTenac_		= horse.mTenac;
		prevAgility_		= horse.mAgility;
		prevLegType_		= horse.mLegType;
	}
	
	public	bool	isLegTypeChanged() { return !(prevLegType_ == legType_); }
}

/// <summary>
/// These are the screen's steps, which the caller passes to changeStep; XP has no entry work here.
/// </summary>
public	enum ResultStep
{
    XP = 0,
    Comment = 1,     // 特訓メッセージ表示＆SE再生.
    Result = 2,      // 結果パネル表示.
    LegType = 3,     // 脚質変化(なければスルー).
    Confirm = 4      // 決定処理.
}
    
    /// <summary>
    /// This is the highest rank index; GetResultText, GetResultTextColor and getResultPrefab clamp
    /// ranks to it.
    /// </summary>
    private const	int	MaxTrainResult = 2;
    public UIButton closeButton_;
    public UIButton feedButton_;

    public UnityEngine.Vector3 leftTop_;
    public GameObject [] resultLogoPrefabs_;
    public GameObject trainResultPanelPrefab_;
    public GameObject trainperfect_;
    public GameObject trainsogood_;
    public GameObject traingood_;

    public const int Result_Close = 0;
    public const int Result_Feed = 1;
    /// <summary>
    /// set sets this to Result_Close, and OnClose or OnFeed then sets it to the pressed button's
    /// value.
    /// </summary>
    private int resultStatus_;

    private bool isFinish_;
    private ResultStep step_;
    private	GameObject	resultSESource_;
	
	private GameObject	logoAnimPrefab_;
	private GameObject	logoCamera_;	// ロゴアニメ用カメラ.
	private GameObject	logoAnim_;
	
	public	static	readonly	Vector3		LogoAnimPos		=	new Vector3(	0,	0,		0);
	public	static	readonly	Vector3		LogoAnimScale	=	new Vector3(25,25,25);
	public	static	readonly	Quaternion	LogoAnimRot		=	Quaternion.Euler(0,	180,	0);
	/// <summary>
	/// set overwrites this with GetResultSEWaitTime, and playLogoAnim hands it to the logo
	/// animation.
	/// </summary>
	private	float						logoAnimTime_		=	1.0f;
	
		private TrainingResultPanel	trainResultPanel_;
		private	Result	result_;

		public void Awake()
		{
			// 表示前に親を自身に変える.(UIManager.instance.uiCameras[0].cameraのChild)
			SceneRoot.addChild(gameObject);
			
			// This only records Comment; nothing plays until changeStep is called.
			isFinish_	=	false;
			step_		=	ResultStep.Comment;
		}
    // Use this for initialization
    void Start () {
        // The buttons stay hidden until the Confirm step reactivates them.
        setForFeeding();
		{
			AudioDB	audioDB	= GameContext.instance.mAudioDB;
			feedButton_.soundOnClick	= audioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);
			closeButton_.soundOnClick	= audioDB.get(AudioDB.Category.System, (int)AudioDB.System.window_close_a);
		}
	}
	
		/// <summary>
		/// Finds a child named "Click" and, if it has a UIButton, routes its value change to the
		/// given delegate; otherwise it does nothing.
		/// </summary>
		public	void	setClickDelegate(EZValueChangedDelegate valueChanged)
        {
			Transform click	=	transform.FindChild("Click");
			if (null!=click)
            {
				UIButton	button	=	click.gameObject.GetComponent<UIButton>();
				if ( null != button) {
					button.SetValueChangedDelegate(valueChanged);
				}
			}
		}

        /// <summary>
        /// Ranks 0, 1 and 2 each get their own label; larger ranks, such as 7, use rank 2's label.
        /// </summary>
        static public string GetResultText(uint result)
        {
            result = (result > MaxTrainResult) ? MaxTrainResult : result;

            string[] format = { "完璧", "大成功", "成功", "成功" };
            return format[result];
        }
        /// <summary>
        /// Uses the same clamp as GetResultText, so rank 2 and above share the success color.
        /// </summary>
        static public Color GetResultTextColor(uint result)
        {
            result = (result > MaxTrainResult) ? MaxTrainResult : result;

            Color[] format = { 
                                                GameStatic.TrainResultColorPerfect, 
                                                GameStatic.TrainResultColorExcellent, 
                                                GameStatic.TrainResultColorSuccess,
                                                GameStatic.TrainResultColorSuccess};
            return format[result];
        }
        public GameObject getResultPrefab(uint result)
        {
            result = (result > MaxTrainResult) ? MaxTrainResult : result;

            return resultLogoPrefabs_[result];
        }

    /// <summary>
    /// Instantiates a new copy of one of three sound objects, with every rank above 1 using
    /// traingood_. endLogoAnim later stops and destroys the copy.
    /// </summary>
    public GameObject GetResultSE(uint result) {
        AudioDB audioDB = GameContext.instance.mAudioDB;
        AudioSource prefab;
        switch (result)
        {
            case 0: prefab = trainperfect_.GetComponent<AudioSource>(); break;
            case 1: prefab = trainsogood_.GetComponent<AudioSource>(); break;
            default: prefab = traingood_.GetComponent<AudioSource>(); break;
        }
		return	Instantiate( prefab.gameObject);
    }

    /// <summary>
    /// Rank 0 gives about 4.3 s, rank 1 gives 3.9 s and any other rank gives 3.3 s.
    /// </summary>
    static public float GetResultSEWaitTime(uint result)
    {
        float time = 3.3f;
        switch (result)
        {
        case 0: time = 4.2999997f; break;
        case 1: time = 3.9f; break;
        default: break;
        }

        return time;
    }
	
	/// <summary>
	/// Call this before changeStep(Comment), because that step plays the sound and logo chosen
	/// here.
	/// </summary>
	public	void	set( Result result, string name, string facility)
	{
		result_				= result;
		resultSESource_		= GetResultSE( result.train_);
		logoAnimPrefab_		= getResultPrefab( result.train_);
		logoAnimTime_		= GetResultSEWaitTime( result.train_);
		
		isFinish_		=	false;
			resultStatus_	=	Result_Close;
	}

    public void setForFeeding()
    {
        closeButton_.gameObject.SetActive(false);
        feedButton_.gameObject.SetActive(false);
    }

    private void playResultCommentSE()
    {
        // This plays the instance created in set; if set was never called, the field is null and
        // nothing plays.
        if ( null!=resultSESource_) {
            resultSESource_.GetComponent<AudioSource>().Play();
        }
    }

		private void playLogoAnim() {
				if ( null != logoAnimPrefab_) {
					logoAnim_	=	UnityEngine.Object.Instantiate(logoAnimPrefab_) as GameObject;
					logoAnim_.transform.parent			=	transform;
					logoAnim_.transform.localPosition	=	LogoAnimPos;
					logoAnim_.transform.localScale		=	LogoAnimScale;
					logoAnim_.transform.localRotation	=	LogoAnimRot;

					logoAnim_.GetComponent<TrainResultAnimLogo>().animTime_	=	logoAnimTime_;
					
					// LogoAmim専用カメラ.
					UnityEngine.Camera	mainCamera	=	UIManager.instance.uiCameras[0].camera;
				
				
					// Adds an extra camera that draws only layer 10 on top of the UI, clearing
					// depth but not color. It copies the UI camera's orthographic size and far
					// plane so the logo lines up with the screen.
					logoCamera_	=	new GameObject("TrainCamera");
					logoCamera_.transform.parent		=	transform;
					logoCamera_.transform.position		=	new Vector3( 0, 0, -400 );
					Camera	camera	=	logoCamera_.AddComponent<Camera>();
					camera.cullingMask			=	1 << 10;
					camera.clearFlags			=	CameraClearFlags.Depth;
					camera.orthographic			=	true;	//	Ortho Graphic.
					camera.orthographicSize		=	mainCamera.orthographicSize;
					camera.nearClipPlane		=	0.1f;
					camera.farClipPlane			=	mainCamera.farClipPlane;
					camera.depth				=	1.0f;
				}
		}

    /// <summary>
    /// Expects the Comment step to have run with a logo prefab, because logoCamera_ is only created
    /// there. The sound is muted and stopped before it is destroyed, and the field is cleared so a
    /// second call skips it.
    /// </summary>
    private void endLogoAnim()
    {
		ObjectUtil.destroyGameObject(ref logoAnim_);
		logoCamera_.SetActive(false);
		if ( null != resultSESource_) {
			resultSESource_.GetComponent<AudioSource>().volume	=	0.0f;
			resultSESource_.GetComponent<AudioSource>().Stop();
			UnityEngine.Object.Destroy( resultSESource_);
			resultSESource_	=	null;
		}
	}
	
	/// <summary>
	/// Stores the step, then runs that step's entry work; every call repeats the work, so each
	/// change to Result spawns a new panel.
	/// </summary>
	public	void	changeStep( ResultStep nextStep )
	{
		step_	=	nextStep;
		
		switch ( step_) {
		case ResultStep.XP: {
			break;
		}
		case ResultStep.Comment: {
			playResultCommentSE();
			playLogoAnim();
			break;
		}
		case ResultStep.Result: {
			endLogoAnim();
			// The panel receives result_ by reference and starts the stat animation, which
			// isAbilityUpFinish then polls.
			GameObject obj= Instantiate(trainResultPanelPrefab_) as GameObject;
            obj.transform.parent = transform;
            obj.transform.localPosition = TrainingResultPanel.LocalPosition;
            trainResultPanel_ = obj.GetComponent<TrainingResultPanel>();
            trainResultPanel_.set( ref result_);
            trainResultPanel_.start();
            break;
        }
		case ResultStep.LegType: {
			trainResultPanel_.startLegType();
			break;
		}
        case ResultStep.Confirm:
            closeButton_.gameObject.SetActive(true);
            feedButton_.gameObject.SetActive(true);
			// The handlers are attached only now, and both also check step_, so clicks count only
			// during Confirm.
			closeButton_.SetValueChangedDelegate( new EZValueChangedDelegate(OnClose) );
			feedButton_.SetValueChangedDelegate( new EZValueChangedDelegate(OnFeed) );
			break;
		}
	}
	
    /// <summary>
    /// This method and the leg-type methods below forward to trainResultPanel_, so the Result step
    /// must have run first.
    /// </summary>
    public bool isAbilityUpFinish()
    {
        return trainResultPanel_.isFinish();
    }

    public bool isLegTypeFinish()
    {
        return trainResultPanel_.isLegTypeFinish();
    }

    public bool isFinish()
    {
        return isFinish_;
    }

    public void updateLegType()
    {
        trainResultPanel_.updateLegType();
    }

    public ResultStep getStep()
    {
        return step_;
    }

    public int getResultStatus()
    {
        return resultStatus_;
    }

    /// <summary>
    /// Ignored outside Confirm; a later click on the other button overwrites resultStatus_.
    /// </summary>
    public void OnClose(IUIObject obj)
    {
        if (step_ == ResultStep.Confirm)
        {
            isFinish_ = true;
            resultStatus_ = Result_Close;
        }
    }

    public void OnFeed(IUIObject obj)
    {
        if (step_ == ResultStep.Confirm)
        {
            isFinish_ = true;
            resultStatus_ = Result_Feed;
        }
    }

    private void setLocalZ(Transform trans, float z)
    {
        Vector3 pos = trans.localPosition;
        pos.z = z;
        trans.localPosition = pos;
    }
}
