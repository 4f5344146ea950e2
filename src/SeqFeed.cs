/*
 * Runs the result sequence after feeding a horse as a chain of timed states. Each state has
 * methods named after it, reached only through mode_. The small panel's ability bars are pulled
 * out of their parent and flown onto a newly created result panel while that panel grows and the
 * small one shrinks. The panel then plays its result, an optional leg type dialog and animation
 * follow, and the player confirms with the OK button. Confirming puts every bar back, copies the
 * ability values, optionally plays an experience gain sequence and hands control back to menu_.
 */
using UnityEngine;


public class SeqFeed : MonoBehaviour 
{

	//--------------------------------------------------------------------------------
	//	定数.
	//--------------------------------------------------------------------------------
	private static readonly Vector3 LegTypePos 		= new Vector3(  395.0f,   1.0f, 2.0f);
	private static readonly Vector3 AbilityPos		= new Vector3(  -80.0f,  10.0f, -1.0f);
	private static readonly Vector3 LegTypeScale	= new Vector3(	  1.0f,    1.0f, 1.0f );
	private static readonly Vector3 PanelPos		= new Vector3(  -80.0f,  10.0f,  0.0f);
	
	
	
	private enum State
	{
		Init,
		Ready,
		PreResult,
		Result,
		PreLegType,
		LegType,
		Confirm,
		SetParam,
		ResultXP,
		Finish,
	}


	
	private float	timeCount_ = 0.0f;
	private const	float ReadyTime		= 0.25f;
	private const	float InvReadyTime	= 4.0f;
	private const	float WaitTime		= 0.5f;
	private const	float PostLegTypeWait= 0.5f;
	private const	float SetParamWait	= 0.7f;

	public FeedMenu menu_;
	public GameObject	trainingResultPanelPrefab_ = null;
	public GameObject	seqXPPrefab_ = null;
	public uint			prevExp_ = 0;
	public uint			nextExp_ = 0;
	private GameObject	dialog_ = null;
	private TrainingResultPanel	trainingResultPanel_ = null;
	private Vector3[]	initAbilityPos_ = null;			//	初期アビリティ座標.
	private Vector3[]	abilityPos_ = null;				//	最終アビリティ座標.
	private Vector3		initLegTypePos_;				//	初期馬体座標.
	private Vector3		initLegTypeScale_;				//	初期馬体スケール.
	private Vector3		initAbilityScale_;				//	初期アビリティスケール.
	private Vector3		abilityScale_;					//	最終アビリティスケール.
	private Vector3		initPanelPos_;
	private Vector3		panelPos_;
	private AnimationCurve	animCurve_;

	
	/// <summary>
	/// Awake starts in Ready, so the sequence begins as soon as the object exists; Update advances
	/// whatever state is current.
	/// </summary>
	Util.Mode<SeqFeed, State> mode_ = null;
	
	void Awake()
	{
		mode_   = new Util.Mode<SeqFeed, State>(this);
		mode_.Set( (System.Enum)State.Ready );
	}
	
	void Update() 
	{
		mode_.Proc();
	}	
	
	//--------------------------------------------------------------------------------
	//	レディ.
	//--------------------------------------------------------------------------------
	private void Ready_Init()
	{
		menu_.toggleAbilityPanel( false );
		GameObject trainingResult = (GameObject)Instantiate(trainingResultPanelPrefab_);
		trainingResult.transform.parent        = transform;
		trainingResult.transform.localPosition = PanelPos;
		trainingResultPanel_ = trainingResult.GetComponent<TrainingResultPanel>();
		// Both arrays follow the small panel's bars, and abilityBars_ is read at the same index,
		// so the result panel needs at least as many bars.
		initAbilityPos_ = new Vector3[ menu_.abilityPanelSmall_.progressAbility_.Length ];
		abilityPos_		= new Vector3[ menu_.abilityPanelSmall_.progressAbility_.Length ];
		int	cnt = 0;
		foreach ( UIAutoSprite progressAbility in menu_.abilityPanelSmall_.progressAbility_ )
		{
			initAbilityPos_[ cnt ] = progressAbility.transform.position;
			abilityPos_[ cnt ] = trainingResultPanel_.abilityBars_[ cnt ].transform.position;
			// Detaching lets the bars move in world space while the small panel they came from is
			// scaled to zero; Confirm_OnClick reparents them.
			progressAbility.transform.parent = null;
			cnt++;
		}
		initAbilityScale_	= menu_.abilityPanelSmall_.progressAbility_[ 0 ].transform.localScale;
		// Computed from the first bars only and applied to every bar.
		float	abilityWidthScale	= trainingResultPanel_.abilityBars_[ 0 ].width  / menu_.abilityPanelSmall_.progressAbility_[ 0 ].width;
		float	abilityHeightScale	= trainingResultPanel_.abilityBars_[ 0 ].height / menu_.abilityPanelSmall_.progressAbility_[ 0 ].height;
		abilityScale_		= new Vector3( abilityWidthScale, abilityHeightScale, 0.0f);
		initLegTypePos_ = menu_.legType_.transform.localPosition;
		initLegTypeScale_ = menu_.legType_.transform.localScale;

		initPanelPos_ = menu_.abilityPanelSmall_.transform.position;
		panelPos_	  = trainingResultPanel_.transform.position;
		trainingResultPanel_.transform.position = initPanelPos_;
		trainingResultPanel_.transform.localScale = Vector3.zero;
		
		timeCount_ = 0.0f;
	}
	
	//------------------------
	//レディプロック
	//------------------------
	private void Ready_Proc()
	{
		timeCount_ += Time.deltaTime;
		if ( timeCount_ >= ReadyTime )
		{
			// Clamping to ReadyTime makes the last frame land exactly at periodScale 1, even
			// though the state change has already been requested.
			timeCount_ = ReadyTime;
			mode_.Set( (System.Enum)State.PreResult );
		}
		// InvReadyTime is 1 over ReadyTime, so 0.1 seconds gives 0.4.
		float periodScale = timeCount_ * InvReadyTime;
		
		//	アビリティバー.
		Vector3	pos;
		Vector3	scale = Vector3.Lerp( initAbilityScale_, abilityScale_, periodScale );
		for ( int i = 0; i < trainingResultPanel_.abilityBars_.Length; i++ )
		{
			pos		= Vector3.Lerp( initAbilityPos_[ i ], abilityPos_[ i ], periodScale );
			// Bars keep the fixed z of AbilityPos while x and y move.
			pos.z	= AbilityPos.z;
			menu_.abilityPanelSmall_.progressAbility_[ i ].transform.position		= pos;
			menu_.abilityPanelSmall_.progressAbility_[ i ].transform.localScale	= scale;
		}
		
		//	パネル.
		scale.Set( periodScale, periodScale, periodScale );
		// Both panels share one path: the result panel grows from 0 as the small panel shrinks to
		// 0.
		pos = Vector3.Lerp( initPanelPos_, panelPos_, periodScale );
		trainingResultPanel_.transform.position		= pos;
		trainingResultPanel_.transform.localScale	= scale;
		float	revScale = 1.0f - periodScale;
		scale.Set( revScale, revScale, revScale );
		menu_.abilityPanelSmall_.transform.position		= pos;
		menu_.abilityPanelSmall_.transform.localScale	= scale;
		
		//	馬体.
		pos = Vector3.Lerp( initLegTypePos_, LegTypePos, periodScale );
		pos.z = LegTypePos.z;
		menu_.legType_.transform.localPosition = pos;
		scale = Vector3.Lerp( initLegTypeScale_, LegTypeScale, periodScale );
		menu_.legType_.transform.localScale = scale;
	}
	
	private void Ready_Term()
	{
		//	アビリティバー.
		foreach ( UIAutoSprite progressAbility in menu_.abilityPanelSmall_.progressAbility_ )
		{
			Vector3	pos;
			progressAbility.transform.localScale	= initAbilityScale_;
			pos = progressAbility.transform.position;
			// Bars stay at their result positions with their original scale, pushed to z 1.
			pos.z = 1.0f;
			progressAbility.transform.position = pos;
		}
		
		//	馬体.
		menu_.legType_.transform.localScale = initLegTypeScale_;
		menu_.legType_.transform.localPosition = LegTypePos;
	}
	
	
	/*
	 *	結果入りを開始
	 */
	private void	PreResult_Init()
	{	
		timeCount_ = 0.0f;
		TrainingResult.Result result = menu_.getResult(); 
		trainingResultPanel_.set( ref result );
		// Drops any leftover dialog before the result plays.
		ObjectUtil.destroyGameObject( ref dialog_ );
	}
	
	private void	PreResult_Proc()
	{
		timeCount_ += Time.deltaTime;
		if ( timeCount_ >= WaitTime )
		{
			mode_.Set( (System.Enum)State.Result );	
		}
	}
	
	//------------------------
	//結果表示、何かあればダイアログ.
	//------------------------
	private void Result_Init()
	{
		timeCount_ = 0.0f;
		trainingResultPanel_.start();
	}
	
	private void Result_Proc()
	{
		// While the leg type dialog is open nothing advances; only OnClickLegTypeChange moves on.
		if ( dialog_ != null )
		{
			return;
		}

		//	結果入りが終わるの馬体ダイアログを読む.
		if ( trainingResultPanel_.isFinish() )
		{
			timeCount_ += Time.deltaTime;
			if ( timeCount_ >= WaitTime )
			{
				// Runs after the result panel has finished plus 0.5 seconds; once the dialog
				// exists, the early return stops further checks.
				if ( menu_.getResult().isLegTypeChanged() )
				{
					CommonDialog.CommonDialogDB cmnDialogDB	= GameContext.instance.mCommonDialogDB;
					cmnDialogDB.setParam( menu_.CurrentHorse );
					dialog_	= cmnDialogDB.createDialog( CommonDialog.ID.LegType, OnClickLegTypeChange, true, -22.0f );					
				}
				else
				{
					mode_.Set( (System.Enum)State.Confirm );	
				}
			}

		}
	}

	
	private void OnClickLegTypeChange( GameObject dialog, int buttonNo )
	{
		// A negative button number leaves the dialog open and the state unchanged.
		if ( buttonNo >= 0 )
		{
			ObjectUtil.destroyGameObject( ref dialog_ );
			mode_.Set( (System.Enum)State.PreLegType );	
		}
	}
	
	private	void destroyTrainingResultPanel()
	{
		if ( trainingResultPanel_ != null )
		{
			Destroy( trainingResultPanel_.gameObject );
			trainingResultPanel_ = null;
		}
	}

	//------------------------
	//馬体変化関連開始.
	//------------------------
	private void	PreLegType_Init()
	{
		timeCount_ = 0.0f;
	}
		
	private void	PreLegType_Proc()
	{
		timeCount_ += Time.deltaTime;
		if ( timeCount_ >= WaitTime )
		{
			// The leg type animation starts after the 0.5 second pause, and LegType_Proc drives it
			// each frame.
			trainingResultPanel_.startLegType();
			mode_.Set( (System.Enum)State.LegType );				
		}
	}
		
	//------------------------
	//馬体変化アニメ.
	//------------------------
	private void	LegType_Init()
	{
		timeCount_ = 0.0f;		
	}
	
	private void	LegType_Proc()
	{
		trainingResultPanel_.updateLegType();
		if ( trainingResultPanel_.isLegTypeFinish() )
		{
			timeCount_ += Time.deltaTime;
			if ( timeCount_ >= PostLegTypeWait )
			{				
				// The new leg type is written to the horse ability only after the animation plus
				// another 0.5 seconds.
				menu_.getHorseAbility().setLegType( menu_.getResult().legType_ );
				mode_.Set( (System.Enum)State.Confirm );
			}
		}
	}

	private void	Confirm_Init()
	{
		// OK now calls Confirm_OnClick, which clears this delegate again, so the button acts once.
		menu_.onClickNextDelegate_ = Confirm_OnClick;
		menu_.showOKButton(true);		
	}
	
	private void	Confirm_OnClick()
	{
		// Undoes Ready_Init: the result panel is destroyed, the small panel returns to full size
		// and position, and each bar is reparented to its saved position.
		destroyTrainingResultPanel();
		menu_.abilityPanelSmall_.transform.localScale = Vector3.one;
		menu_.abilityPanelSmall_.transform.position = initPanelPos_;
		int	cnt = 0;
		foreach ( UIAutoSprite progressAbility in menu_.abilityPanelSmall_.progressAbility_ )
		{
			progressAbility.transform.parent = menu_.abilityPanelSmall_.transform;
			progressAbility.transform.position = initAbilityPos_[ cnt ];
			cnt++;			
		}
		menu_.legType_.transform.localPosition = initLegTypePos_;
		menu_.toggleAbilityPanel( false );
		menu_.onClickNextDelegate_ = null;
		menu_.showOKButton(false);		
		//	パラメータをコピー.
		mode_.Set( (System.Enum)State.SetParam );
	}

	private void	SetParam_Init()
	{
		timeCount_ = 0.0f;
		// Ability values are copied first, then 0.7 seconds pass before the experience step.
		menu_.copyAbility();
	}
	
	private void	SetParam_Proc()
	{
		timeCount_ += Time.deltaTime;

		if ( timeCount_ >= SetParamWait )
	    {					
			mode_.Set( (System.Enum)State.ResultXP );
		}	
	}
	
	private void	ResultXP_Init()
	{
		// With no gain, including nextExp_ below prevExp_, the experience step is skipped.
		if ( nextExp_ <= prevExp_ )
		{
			mode_.Set( (System.Enum)State.Finish );
			return;
		}
		
		GameObject xp = (GameObject)Instantiate( seqXPPrefab_ );
		xp.transform.parent = transform; 
		SeqXPUp seqXP = xp.GetComponent<SeqXPUp>();
		// The experience object is destroyed in OnFinishSeqXP, which is what moves on to Finish.
		seqXP.start( prevExp_, nextExp_, OnFinishSeqXP, null, null);
	}
	
	private void OnFinishSeqXP( GameObject obj )
	{
		Destroy( obj );
		mode_.Set( (System.Enum)State.Finish );
	}
	
	/*
	 *	終了.
	 */	
	private void Finish_Init()
	{
		menu_.endResult();
	}
	
	
	
	/*
	 *	破棄.
	 */
	void OnDestroy()
	{
		// Removes a dialog still open when this object goes away.
		ObjectUtil.destroyGameObject( ref dialog_ );
	}
}
