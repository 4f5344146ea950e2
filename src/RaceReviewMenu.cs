/*
 * Fills a horse review panel from horse data and drives its level bar, horse-power text or rarity
 * prefab, and next/return buttons, most of which come from the base class. Awake clears both click
 * callbacks and hides the return button, and Start keeps both buttons disabled. setButton later
 * enables the buttons with the ok sound and routes clicks to the local handlers, which call the
 * assigned delegate only when one is set. Delegates must be assigned after Awake, or they are
 * cleared.
 */
using UnityEngine;
using System;
public class RaceReviewMenu : StableMenuBase
{
	#region Unity Members

	#region Unity Members - Editable

	public SpriteText character_;
	
	#endregion

	#endregion
	#region Members

	#region Members - Delegates

	public ObjectUtil.OnFinishDelegate onClickNextDelegate_;
	public ObjectUtil.OnFinishDelegate onClickReturnDelegate_;

	#endregion
	#region Members - Private

	#endregion

	#endregion //メンバー変数
	public GameObject horseTotalPrefab_;
	// RaceReviewの中から呼ばれる。
	public void startHorseTotalUp(float prev, float next, float prevHorsePower, _NetTask.HorseData horse, HorseTotal.OnFinishDelegate onFinishDelegate)
	{
		// The bar has no parent yet, so this position is in world space; HorseTotal.start receives
		// the level bar's parent as its root.
		GameObject totalBar = Instantiate(horseTotalPrefab_);
		totalBar.transform.localPosition = new Vector3(0,0,-2);
		// 具体的に使うのは、level_ TruncateRight
		GameObject parentRoot = level_.transform.parent.gameObject;

		totalBar.GetComponent<HorseTotal>().start (prev,next, prevHorsePower,parentRoot,horse, onFinishDelegate);
	}


	#region Methods - Unity Messages

	// Unityからコールされる奴ら。

	protected override void Awake()
	{
		base.Awake();
		// Callback
		onClickNextDelegate_	= null;
		onClickReturnDelegate_	= null;

		showReturnButton(false);
	}

	protected override void Start()
	{
		// ボタンの初期化
		nextButton_.controlIsEnabled	= false;
		returnButton_.controlIsEnabled	= false;
		RenderSettings.ambientLight = new Vector4(0.8f, 0.8f, 0.8f, 1.0f);
	}

	
	#endregion

	#region Methods - Public

	public void	set( _NetTask.HorseData horseData )
	{
		// 馬ステータスをセットしてもらう
		setHorseStatus( horseData );

		character_.Text = DOCMStringUtil.getCharacter( horseData.mCharacter );


		// The level bar starts empty here; the horse-power setters fill it from the horse power.
		level_.TruncateRight( 0.0f );

		abilityPanelSmall_.setAbility (horseData);

	}

	public void setButton()
	{
		AudioDB adb = GameContext.instance.mAudioDB;
		nextButton_.soundOnClick = adb.get(AudioDB.Category.System,(int)AudioDB.System.ok);
		returnButton_.soundOnClick = adb.get(AudioDB.Category.System,(int)AudioDB.System.ok);
    	
		nextButton_.controlIsEnabled	= true;
		returnButton_.controlIsEnabled	= true;
		nextButton_.SetValueChangedDelegate(this.OnClickNextLocal);
		returnButton_.SetValueChangedDelegate(this.OnClickReturnLocal);
	}

	public void setPrevHorsePower(uint horsePower, int impSum, byte mEvoBonusBomb_) {
		float horsePowerFloat = (float)horsePower;
		level_.TruncateRight( DOCMParam.calcHorsePower01( horsePowerFloat ) );
		string glyph = DOCMParam.getHorseLevelGlyph( horsePowerFloat, impSum, mEvoBonusBomb_ );
		// A glyph containing "pow" names a prefab under Rarity/ that is created, parented to the
		// root of the horse-power text and left inactive, and the text is cleared; any other glyph
		// is shown as the text. Each such call creates a new object.
		if (glyph.Contains("pow")) {
			string filePath = "Rarity/"+glyph;
			GameObject obj = (GameObject)Instantiate(Resources.Load( filePath ));

        	obj.transform.parent = horsePower_.transform.root;
        	obj.transform.localPosition = new Vector3(259, -296, -1);
        	obj.transform.localScale = new Vector3(0.95f, 0.75f, 1);
			obj.SetActive(false);
			horsePower_.Text = "";
		}else{
			horsePower_.Text = glyph;
		}
	}

	/// <summary>
	/// Same steps as setPrevHorsePower, but takes a float and uses a 0.75 instead of 0.95 x scale
	/// for the rarity object.
	/// </summary>
	public void setHorsePower( float horsePower, int impSum, byte mEvoBonusBomb_ )
	{
		level_.TruncateRight( DOCMParam.calcHorsePower01( horsePower ) );
		string glyph = DOCMParam.getHorseLevelGlyph( horsePower, impSum, mEvoBonusBomb_ );

		string filePath = "Rarity/"+glyph;
		if (glyph.Contains("pow")) {
			GameObject obj = (GameObject)Instantiate(Resources.Load( filePath ));
			
			obj.transform.parent = horsePower_.transform.root;
			obj.transform.localPosition = new Vector3(259, -296, -1);
			obj.transform.localScale = new Vector3(0.75f, 0.75f, 1);
			obj.SetActive(false);
			horsePower_.Text = "";
		}else{
			horsePower_.Text = glyph;
		}	
	}
	#endregion //Methods - Public

	void OnFinishHorseTotal(GameObject bar)
	{
		GameObject.Destroy (bar);
	}

	
	#region Methods - Private

	private void OnClickNextLocal(IUIObject obj)
	{
		// A click with no delegate assigned does nothing.
		if (onClickNextDelegate_ != null)
		{
			onClickNextDelegate_();
		}
	}

	
	private void OnClickReturnLocal(IUIObject obj)
	{
		if (onClickReturnDelegate_ != null)
		{
			onClickReturnDelegate_();
		}
	}
	#endregion //Methods - Private
}
