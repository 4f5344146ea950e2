/*
 * A draggable scroll-list row for Scene_InfoHorse that shows one horse's status texts, coat
 * textures, power level, growth lock icon and a confidence gauge. The parent calls set with the
 * horse data and textures, which fills the texts through the shared StatusStringSetter and then
 * builds the gauge. Dropping the row and clicking its icon are reported back to the parent.
 * changeMode switches between Move, where the cursor button is registered with setInputDelegate
 * and brought to z -1, and Retire, where it is unregistered and sent to z 1. Update fades a
 * spawned max-confidence animation on a repeating one-second cycle.
 */
using UnityEngine;


public class HorseListEntry : DraggableScrollListItem
{
	public enum Mode
	{
		Move,
		Retire,
	}
	
	private const float HideOffset = 1.0f;
	public SpriteText name_ = null;
	public SpriteText sex_ = null;
	public SpriteText fur_ = null;
	public SpriteText father_ = null;
	public SpriteText mother_ = null;
	public SpriteText textAptitude_ = null;
	public SpriteText style_ = null;
	public SpriteText career_ = null;
	public SpriteText prize_ = null;
	public SpriteText confidence_ = null;

	public GameObject lockIcon_ = null;
	public UIButton cursor_ = null;
	public GameObject info_ = null;
	public GameObject aptitude_ = null;//能力表示ポップアップ
	public SimpleSprite horseBaseTex_ = null;
	public SimpleSprite horseMarkTex_ = null;
	public UIButton iconButton_ = null;

	public SpriteText horsePower_ = null;
	public UIAutoSprite horseLevel_ = null;
	public SimpleSprite spriteConfidence_ = null;
	public Texture2D texConfidence0_ = null;
	public Texture2D texConfidence2_ = null;
	public GameObject confidenceAnimPrefab_ = null;
	public Scene_InfoHorse sceneParent_ = null;
	/// <summary>
	/// Not null only while the horse's halved reliance is at the halved maximum; setConfidence
	/// creates and destroys it, and Update fades it.
	/// </summary>
	private SimpleSprite confidenceAnim_ =null;
	private float confidenceAnimTime_ = 0.0f;
	private _NetTask.HorseData horse_ = null;

	////////////////////////////////////////////////////////////////////////////

	public _NetTask.HorseData Data { get { return this.horse_; } }

	/// <summary>
	/// Returns 0 when no horse has been set.
	/// </summary>
	public ulong getUniqueID()
	{
		if(this.horse_ ==null){
			return 0;
		}
		return this.horse_.mUniqueID;
	}

    ////////////////////////////////////////////////////////////////////////////
    //== Unity ==
    //==========================================================================
    void Awake()
	{
		this.confidenceAnim_ =null;
		this.confidenceAnimTime_ = 0.0f;

	}
    
	void Start()
	{
		this.initialize();

		// Reads horse_, so set must have been called before Start runs.
		this.resetGrowLock();
		this.iconButton_.SetValueChangedDelegate(this.OnClickIcon);
		AudioDB audioDB = GameContext.instance.mAudioDB;
		AudioSource audioCommon = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);
	}

	void Update()
	{
		// The alpha falls by deltaTime each frame and wraps by +1 when it drops below 0. Example:
		// starting at 0, the first frame draws alpha 0 and the value becomes about 0.984, so the
		// sprite then fades from about 1 to 0 every second.
		if(confidenceAnim_!=null){
			confidenceAnim_.SetColor(new Color(1.0f, 1.0f, 1.0f, confidenceAnimTime_));
			confidenceAnimTime_ -= Time.deltaTime;
			if(confidenceAnimTime_<0.0f){
				confidenceAnimTime_ += 1.0f;
			}
		}
	}

	public void set(_NetTask.HorseData horseData, Texture2D texBase, Texture2D texMark, Scene_InfoHorse parent)
	{
		this.sceneParent_ = parent;

		this.horse_ = horseData;

		// Requires an InformationAbilityBar somewhere under aptitude_.
		aptitude_.GetComponentInChildren<InformationAbilityBar>().set(horseData);

		// The setter is shared, so all of this row's slots are assigned immediately before set
		// writes the horse's values into them.
		StatusStringSetter setter = GameStatic.instance.statusStringSetter_;
		setter[StatusStringSetter.Type.Name] = this.name_;
		setter[StatusStringSetter.Type.Sex] = this.sex_;
		setter[StatusStringSetter.Type.FurSimple] = this.fur_;
		setter[StatusStringSetter.Type.Father] = this.father_;
		setter[StatusStringSetter.Type.Mother] = this.mother_;
		setter[StatusStringSetter.Type.Career] = this.career_;
		setter[StatusStringSetter.Type.Prize] = this.prize_;
		setter[StatusStringSetter.Type.GroundType] = this.textAptitude_;
		setter[StatusStringSetter.Type.LegType] = this.style_;
		setter[StatusStringSetter.Type.Confidence] = this.confidence_;

		setter.set(horse_);

		ObjectUtil.setTextureToSprite(this.horseBaseTex_, texBase);
		ObjectUtil.setTextureToSprite(this.horseMarkTex_, texMark);

		// The fixed vectors give the position and scale used by setHorsePower for the level
		// display relative to this row.
		StatusStringSetter.setHorsePower(this.horsePower_, this.horseLevel_, this.horse_, this.transform,
			new Vector3(-275,-40,-1.0f),new Vector3(0.8f,0.65f,1.0f));
		
		// Called last, because it depends on horse_ set above.
		setConfidence();

	}

    //==========================================================================
    //== Event Handler ==
    //==========================================================================
    protected override void OnDropped()
	{
		this.sceneParent_.OnDropEntry();
	}

	public virtual void changeMode(bool manage)
	{
		// true selects Retire and false selects Move.
		if (manage)
		{
			this.setMode(Mode.Retire);
		}
		else
		{
			this.setMode(Mode.Move);
		}
	}
	
	public void OnClickRetire(IUIObject obj)
	{
	}
	
	public void OnClickIcon(IUIObject obj)
	{
		if (this.sceneParent_ != null && this.horse_ != null)
		{
			this.sceneParent_.showInfo(this.horse_);
		}
	}

	private void setMode(Mode mode)
	{
		switch (mode)
		{
		case Mode.Move:
			this.setInputDelegate(this.cursor_);
			
			Vector3 offsetZ = this.cursor_.transform.localPosition;
			offsetZ.z = -1;
			this.cursor_.transform.localPosition = offsetZ;
			
			break;
		case Mode.Retire:
			this.removeInputDelegate(this.cursor_);
			
			Vector3 offsetM = this.cursor_.transform.localPosition;
			offsetM.z = 1;
			this.cursor_.transform.localPosition = offsetM;
			
			break;
		}
	}

	public void resetGrowLock()
	{

		// A non-zero mGrowLock brings the lock icon forward to z -0.5; otherwise it goes back to z
		// 1.
		if( horse_.mGrowLock !=0 ){
			ObjectUtil.setLocalPosZ(lockIcon_, -0.5f);
		}else{
			ObjectUtil.setLocalPosZ(lockIcon_, +1.0f);
		}
	}

	private void setConfidence()
	{
		// Both the reliance and the maximum are halved by a right shift before comparing. Example:
		// mReliance 7 gives 3 and a maximum of 10 gives 5, so the partial branch shows
		// texConfidence2_. If the halved maximum is 0, even a reliance of 0 takes the max branch.
		int reliance = horse_.mReliance >> 1;
		int relianceMax = (OwnerRankExpTable.GetRelianceMax(
			GameContext.instance.mUserData)) >> 1;


		if( reliance >= relianceMax ){
			reliance = relianceMax;
		}

		if( reliance >= relianceMax ){
			//MAXアニメーション
			ObjectUtil.setTextureWidthSpriteSize(this.spriteConfidence_, this.texConfidence2_);
			// The animation is created only once and parented to the gauge at z -0.2, so repeated
			// set calls at max reuse it.
			if( confidenceAnim_ == null)
			{
				//アニメーション表示をプレハブから生成
				GameObject confidenceAnimObj_  = (GameObject)GameObject.Instantiate(this.confidenceAnimPrefab_);
				confidenceAnimObj_.transform.parent = this.spriteConfidence_.transform;
				Vector3 posOffset = Vector3.zero;
				posOffset.z -= 0.2f;
				confidenceAnimObj_.transform.localPosition = posOffset;
				confidenceAnim_ = confidenceAnimObj_.GetComponent<SimpleSprite>();
			}
			return;
		}else{
			// Dropping below max destroys any animation and clears the reference, so Update stops
			// touching it.
			if( confidenceAnim_ != null)
			{
				//アニメーション破棄
				GameObject.Destroy(confidenceAnim_.gameObject);
				confidenceAnim_ = null;;
			}
		}

		// Partial reliance uses the same texture as max, just without the animation. Only 0 or
		// less uses texConfidence0_.
		if(reliance > 0){
			ObjectUtil.setTextureWidthSpriteSize(this.spriteConfidence_, this.texConfidence2_);
		}else{
			//威厳なし
			ObjectUtil.setTextureWidthSpriteSize(this.spriteConfidence_, this.texConfidence0_);
		}
	}
}
