/*
 * Animates one summary bar after training. start sizes it to a source bar, hides that source, and
 * picks a level label and grade marker. Update then grows the bar back into place and fills the
 * effect bar from the old value to the new one with a repeating sound. It swaps the level label if
 * the level changed, then restores the source bar and calls the finish delegate once. A click
 * through the attached UIButton jumps straight to the final value, and the object stays hidden and
 * inert from Awake until start is called.
 */
using UnityEngine;


public class HorseTotal : MonoBehaviour 
{
	private const   float ReadyTime		= 0.25f;			//	レディーまでの時間.
	private const   float InvReadyTime	= 4.0f;				//	レディーまでの時間の逆数.
	private const	float WaitTime		= 0.8f;
	private const	float PostWaitTime	= 1.5f;
	private const   float InvMaxAbilityValue = 0.2f;		//	アビリティ数が5種類なので 1 / 5 を算出.
	private const	int SubBarResolution = 2;
	private const	float FloatSubBarResolution = (float)SubBarResolution;			//	バーを何分割して考えるか定数.
	private const	float InvSubBarResolution	= 0.5f;										//	バーを何分割して考えるか逆数の定数.
    private const   float SoundTime = 0.15f;
	/// <summary>
	/// Rise of the effect bar per second in updateOne; at 0.5 a gain from 0.2 to 0.7 takes one
	/// second.
	/// </summary>
	private const	float AnimUnit = InvSubBarResolution;
	
	private static readonly Vector3 InitBarPos = new Vector3(332.0f,-287.5f, -2.0f);
	private static readonly Vector3 AppropriateTextPos = new Vector3(0.0f,0.0f, -0.4f);
		
	/// <summary>
	/// States advance in declaration order; Init lasts until start, and End stays put after the
	/// delegate has fired.
	/// </summary>
	private enum State
	{
		Init,
		Ready,
		PreWait,
		Update,
		PostWait,
		End,
	}
	
	public	delegate void OnFinishDelegate( GameObject bar );

	public UIProgressBar	bar_;
	public UIProgressBar	effectBar_;	
	
	public GameObject		trainBarEffectPrefab_;
	public	GameObject[]	appropriateText_;
	public	SpriteText		horsePower_;
	public GameObject hoese_para_up_;   //!<  音声.
	public GameObject effect_;   //!<  解放エフェクト.
	public GameObject fireworkPrefab_;	// 花火PVエフェクト
	
	private float 				count_;
	private float				value_;
	private float				next_;
	private float				sub_;
	private State				state_;
	private GameObject			src_;
	private OnFinishDelegate	onFinishDelegate_;
	private UIAutoSprite		srcBar_;
	private Vector3				initAbilityPos_;				//	初期アビリティ座標.
	private Vector3				abilityScale_;					//	最終アビリティスケール.
	private AudioFadeEffect		audioFade_ = null;
    private float soundCount_;
	
	private	bool	down_;
	private	float	prevHorsePower_;
	private	float	nextHorsePower_;
	private	int		impSum_;
	private	byte	mEvoBonusBomb_ = 0; 
	
	
	/*
	 *	初期化.
	 */
	public	void	start( float prev, float next, float prevHorsePower, GameObject srcTotal, _NetTask.HorseData horse, OnFinishDelegate onFinishDelegate )
	{					
		value_				= prev; 
		next_				= next; 
		prevHorsePower_		= prevHorsePower; 
		impSum_				= horse.GetImpSum();
		mEvoBonusBomb_		= horse.mEvoBonusBomb;
		src_				= srcTotal;
		onFinishDelegate_	= onFinishDelegate;
		// Marks a drop in value; on skip a drop fills bar_ instead of effectBar_ and shows no bar
		// effect.
		down_				= next_ < value_;
		count_				= 0;
        soundCount_         = 0;
		
		nextHorsePower_		= DOCMParam.GetHorsePower( horse );
		string levelGlyph = DOCMParam.getHorseLevelGlyph( prevHorsePower, horse.GetImpSum(), mEvoBonusBomb_ );
        Debug.Log("levelGlyph:"+levelGlyph);
		// Level glyphs containing pow are shown as a prefab loaded from Resources under Rarity,
		// with the text label cleared so only the prefab shows.
		if ( levelGlyph.Contains("pow"))
		{
			string path = "Rarity/" + levelGlyph;
			GameObject obj = Instantiate(Resources.Load(path)) as GameObject;
			obj.transform.parent = transform;
			obj.transform.localPosition = new Vector3(-379.1382f, -26f, -0.2f);
			obj.transform.localScale = new Vector3(1.3f, 1.2f, 1f);
			horsePower_.Text = string.Empty;
		}
		else
		{
			horsePower_.Text	= levelGlyph;
		}
		
		//	get rare ability.
		if ( next_ >= 1.0f && value_ >= 1.0f )
		{
			//	little bit shift to the right side.
			float 	effectCorrectVal = bar_.width * 0.006f;
			Vector3	pos	= effectBar_.transform.localPosition;
			pos.x		+= effectCorrectVal;
			effectBar_.transform.localPosition = pos;

			Animation	anime = GetComponent<Animation>();
			if ( anime != null )
			{
				//	play get rare ability effect.
				anime.Play();
				effect_.GetComponent<ParticleSystem>().Play();
			}
		}
		
		effectBar_.Value	= 0.0f;				
		// Saved before the move to InitBarPos, since set eases from InitBarPos back to this
		// position.
		initAbilityPos_		= transform.position;
		
		// The source is either the Level object itself or its child named Level, so one of the two
		// must exist.
		srcBar_				= src_.name == "Level" ?  src_.GetComponent<UIAutoSprite>() : src_.transform.FindChild("Level").GetComponent<UIAutoSprite>();
		float	w			= srcBar_.width  / bar_.width;
		float	h			= srcBar_.height / bar_.height;
		
		// Ratio of source bar to this bar, so at this scale the bar matches the source bar's size;
		// z stays zero until set eases it to 1.
		abilityScale_		= new Vector3( w, h, 0.0f );
		transform.localScale= abilityScale_;
		transform.position = InitBarPos;
		
		AudioDB	audio	= GameContext.instance.mAudioDB;

		GetComponent<Collider>().enabled				= true;
		GetComponent<UIButton>().SetValueChangedDelegate( OnClick );
		
		for ( int i = 0; i < transform.childCount; i++ )
		{
			transform.GetChild( i ).gameObject.SetActive( true );
		}
		
		if(QuestMng.instance.isInvokeTutorial()){	//	チュートリアルなら相性は表示しない.
			foreach(GameObject obj in appropriateText_){
				obj.SetActive(false);
			}
		}
		else{
			
			//	get appropriated value.
			int	best = (int)DOCMParam.getAppropriateGrade( prevHorsePower, _NetTask.RACE_DIFFICULTY_TYPE.RACE_DIFFICULTY_NORMAL );
			// Grades above 4 show the last marker; lower grades shift down by one, so grade 3
			// shows marker 2 and grade 0 gives -1, which hides all five markers.
			if ( best > 4 )
			{//	SSは4. それ以降はなし.
				//	if grade is over SS, set to result.
				best = 4;
			}
			else
			{
				//	result index is shifted by -1, because normal is Cha should appear in 0th.
				best = Mathf.Clamp( best - 1, -1, 4 );
			}
			
			//	result text depend on current power's appropriate.
			for ( int i = 0; i <= 4; i++ )
			{
				if ( i != best )
				{// Result
					appropriateText_[i].SetActive( false );
				}
			}
		}
		
		src_.SetActive( false );
		state_				= State.Ready;
	}
	
	/*
	 *	初期設定.
	 */
	void Awake()
	{
		state_ = State.Init;
		GetComponent<Collider>().enabled = false;
		for ( int i = 0; i < transform.childCount; i++ )
		{
			transform.GetChild( i ).gameObject.SetActive( false );
		}
		
		//	lay out appropriate texts.
		float	barWidth	= bar_.width;
		for ( byte appropriateIndex = 0; appropriateIndex <= 4; appropriateIndex++ )
		{			
			// Maps a grade's power to x on a bar centred at zero; power 0.75 on a 400 wide bar
			// gives x 100.
			float	endX			= DOCMParam.GetHorsePower( DOCMParam.getAppropriatePower( (DOCMParam.GRADE)appropriateIndex ) ) - 0.5f; 
			Vector3	appropriatePos	= AppropriateTextPos;
			appropriatePos.x		= endX * barWidth ;
			
			appropriateText_[appropriateIndex].transform.localPosition = appropriatePos;
		}
	}
	
	public	bool	isFinish()
	{
		return  state_ == State.End; 
	}
	
	/*
	 *	ソースバーをリセットする.
	 */
	public	void	resetSrcBar()
	{
		src_.SetActive( true );
		srcBar_.TruncateRight( next_ );
	}
	
	
	/*
	 *	イージング値設定.
	 */
	private void set( float t )
	{
		Vector3	pos;
		// At t 0 the bar sits at InitBarPos with the source bar's scale; at t 1 it is back at its
		// own position with unit scale.
		Vector3	scale = Vector3.Lerp( abilityScale_, Vector3.one, t );
		pos = Vector3.Lerp( InitBarPos, initAbilityPos_, t );
		transform.position	= pos;
		transform.localScale= scale;
	}
	
	/*
	 *	アップデート.
	 *	アビリティ値を送る.
	 */
	void Update()
	{
		switch ( state_ )
		{
		// アビリティー譜面更新前のアニメーション開始.
		case State.Ready:
			count_ += Time.deltaTime;
			// count_ times 4 maps the 0.25 second ready time onto 0 to 1, so 0.1 seconds gives
			// 0.4; the last frame snaps to 1.
			if ( count_ >= ReadyTime )
			{
				count_		= 0;
				bar_.Value	= value_;
				state_		= State.PreWait;
				set( 1.0f );
			}
			else
			{
				set( count_ * 4 );
			}
			break;
			
		case State.PreWait:
			count_ += Time.deltaTime;
			if ( count_ >= WaitTime )
			{
				count_ = 0;
				state_ = State.Update;
			}
			break;
					
		//------------------------
		// アビリティ譜面更新
		//------------------------
		case State.Update:
			// Ends once the value is within 0.0001 of the target, then shows the bar effect only
			// for a rise and turns off clicks.
			float	diff = Mathf.Abs( next_ - value_ );
			// 数値の差が０になったらコリジョンを送る
			if ( diff < 0.0001f )
			{
				effectBar_.Value= value_;
				if ( !down_ )
				{
					createBarEffect();
				}
				
				GetComponent<Collider>().enabled = false;
				setHorsePowerGlyph();
				state_ = State.PostWait;
			}
			else
			{
				updateOne();
			}
			break;
			
		//------------------------
		//	アニメーション終了を捕まえて終了.
		//------------------------
		case State.PostWait:
			count_ += Time.deltaTime;
			if ( count_ >= PostWaitTime )
			{
				count_ = 0;
				state_ = State.End;
			}
			break;
			
		//------------------------
		// ソースバーを送る
		//------------------------
		case State.End:			
			// Clearing the delegate after the call makes the source bar reset and the callback
			// happen only once.
			if ( onFinishDelegate_ != null )
			{
				resetSrcBar();
				onFinishDelegate_( gameObject );
				onFinishDelegate_ = null;
			}
			break;
			
		default:
			break;
		}
	}
	
	private void createBarEffect()
	{						
		// w is the filled width and posX left-aligns it: a 200 wide bar at 0.5 gives w 100 and
		// posX -50, spanning -100 to 0.
		float	barRate		= effectBar_.Value;
		float	w			= barRate * effectBar_.width;
		float	h			= effectBar_.height;
		GameObject barEffect= (GameObject)Instantiate( trainBarEffectPrefab_ );
		barEffect.transform.parent = effectBar_.transform;
		TrainAbilityBarEffect tRainAbilityEffect	= barEffect.GetComponent<TrainAbilityBarEffect>();
		tRainAbilityEffect.width_				= w;
		tRainAbilityEffect.height_				= h;
		float	posX= ( -effectBar_.width + w ) * 0.5f;
		barEffect.transform.localPosition			= new Vector3( posX, 0.0f, -0.2f );
	}
	
	
	/*
	 *	ひとつ分の更新.
	 */
	private void updateOne()
	{
		float	animVal =  AnimUnit * Time.deltaTime;
		// The clamp's upper bound is next_, so for a drop the value lands on next_ in a single
		// frame.
		float	newValue = Mathf.Clamp( value_ + animVal, 0.0f, next_ );
		animVal  = newValue - value_;
		value_   = newValue;
		effectBar_.Value = value_; 						
	
        // soundCount_ starts at 0, so the first frame plays at once; after that, every 0.15
        // seconds the previous sound is stopped and a fresh child sound object is spawned.
        soundCount_ -= Time.deltaTime;

        if (soundCount_ <= 0.0f)
        {
            soundCount_ += SoundTime;

            stopSE();

            playSE();
        }
	}

    private void playSE()
    {
        GameObject obj	= (GameObject)GameObject.Instantiate( hoese_para_up_ );
		
		obj.transform.parent = transform;
        audioFade_ = obj.AddComponent<AudioFadeEffect>();
        audioFade_.play(false);
    }

    private void stopSE()
    {
        if (audioFade_ != null)
        {
            audioFade_.stopOverScene();

            audioFade_ = null;
        }
    }

	/// <summary>
	/// Forces the value to next_, then does what the end of the Update state does and restarts the
	/// PostWait timer.
	/// </summary>
	private	void	skip()
	{
		skipOne();
		
		GetComponent<Collider>().enabled	= false;
		setHorsePowerGlyph();
		state_		= State.PostWait;
		count_		= 0;
	}
	
	private	void	skipOne()
	{
		if ( down_ )
		{
			value_			= next_;
			bar_.Value		= value_;
		}
		else
		{
			value_			= next_;
			effectBar_.Value= value_;
			createBarEffect();
		}		
	}

	private void setHorsePowerGlyph()
	{
		// The label changes only when old and new power fall on different levels.
		int	prevLevel = DOCMParam.getHorseLevel( prevHorsePower_, impSum_, mEvoBonusBomb_ );
		int nextLevel = DOCMParam.getHorseLevel( nextHorsePower_, impSum_, mEvoBonusBomb_ );
		if ( prevLevel != nextLevel )
		{
			horsePower_.Text	= DOCMParam.getHorseLevelGlyph( nextHorsePower_, impSum_, mEvoBonusBomb_ );
		}
	}
	
	private void OnClick( IUIObject obj )
	{
		// Clicks during Ready are ignored; in PreWait or Update they skip to the final value.
		if ( state_ != State.Ready )
		{
			skip();
		}
	}	
	
}
