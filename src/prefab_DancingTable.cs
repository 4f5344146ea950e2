/*
 * Shows one entered horse's card. initialize(DMatchYellHorse) stores the record and writes names,
 * owner, popularity, formatted run time, sex, bomb, ground and leg type, coloring some from
 * GameStatic, then hands the power display to StatusStringSetter. Start binds the two horse-name
 * buttons to a detail popup. The popup is made once, parented here, and destroyed through its
 * close callback, and the next click makes a new one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;


/*
 * 舞台挨拶用のプレハブから
 * 表示系関数を抜き出したスクリプト
 */
public class prefab_DancingTable : MonoBehaviour{
	// ダイアログプレハブ
	[SerializeField]
	public GameObject horseInfo;

	// 馬詳細ダイアログ.
	private GameObject mHorseInfo_gameObject;

	// 馬名ボタン
	[SerializeField]
	private UIButton button_horceData;

	// 馬名ボタン
	[SerializeField]
	private UIButton button_horceData2;


	// 出走馬情報.
	[SerializeField]
	private _NetTask.DMatchYellHorse mHorseInfo;

	// 馬名テキスト
	[SerializeField]
	private SpriteText text_horce_name;

	// 馬親の情報: 父.
	[SerializeField]
	private SpriteText text_horce_name_oya_titi;

	// 馬親の情報: 母.
	[SerializeField]
	private SpriteText text_horce_name_oya_haha;

	// 馬体力テキスト
	[SerializeField]
	public SpriteText horsePower_;

	// テキスト設定: オーナーレベル.
	[SerializeField]
	public SpriteText text_owner_level;

	// テキスト設定: オーナー名.
	[SerializeField]
	public SpriteText text_owner_name;

	// テキスト設定: オーナー人気.
	[SerializeField]
	public SpriteText text_Ownerpopular;

	// テキスト設定: 走破タイム.
	[SerializeField]
	public SpriteText text_OwnerTime;

	// テキスト設定: 性別.
	[SerializeField]
	public SpriteText text_gender;

	// テキスト設定: 爆弾.
	[SerializeField]
	public SpriteText text_Bomb;

	// テキスト設定: 馬場種.
	[SerializeField]
	public SpriteText text_place;

	// テキスト設定: 脚質.
	[SerializeField]
	public SpriteText text_leg;


	/// <summary>
	/// runTime sets this to the ToArray method of its digit stack. Calling it returns that stack's
	/// digits, most significant first.
	/// </summary>
	private Func<int[]> count;

    /// <summary>
    /// Replacements run in order. For example, "I'M ARIA" becomes "_IM_AR_IA": the I's are
    /// prefixed, the apostrophe is dropped, and the space becomes an underscore. Each "ー" becomes
    /// "ｌ".
    /// </summary>
    public string Replacecharacter(string str){
        str = str.Replace("I","_I");
        str = str.Replace("ー","ｌ");
        str = str.Replace(" ","_");
        str = str.Replace("\'", string.Empty);
        return str;
    }

	public void initialize( _NetTask.DMatchYellHorse mHorseInfo ) {
		this.mHorseInfo = mHorseInfo;
		// With no deck name, the horse name on the passed record is overwritten with "○○" before
		// display.
		if (mHorseInfo.mDeckName == null){
			mHorseInfo.mHorseData.mName = "○○";
			Replacecharacter(mHorseInfo.mHorseData.mName);
		}
        text_horce_name.Text = Replacecharacter(mHorseInfo.mHorseData.mName);
		text_horce_name_oya_titi.Text = Replacecharacter( mHorseInfo.mHorseData.mSireName );
		text_horce_name_oya_haha.Text = Replacecharacter( mHorseInfo.mHorseData.mDamName);
		text_owner_name.Text = Replacecharacter( mHorseInfo.mUserName );
		// The prefix "オーナーLv" contains "ー" and also passes through Replacecharacter, so it is
		// shown with "ｌ" in place of each "ー".
		text_owner_level.Text = Replacecharacter( "オーナーLv" + Convert.ToString( mHorseInfo.mJockeyLevel ) );
		text_Ownerpopular.Text = mHorseInfo.mFavorite + "人気";
		// The goal time is cast to int. runTime returns an empty string for negative values and
		// for values under three digits.
		text_OwnerTime.Text = runTime((int) mHorseInfo.mSemifinalGoalTime);

		// 性別.
		text_gender.Text = ( mHorseInfo.mHorseData.mSexType == 1 ? "牡" : "牝" );
		// mSexType 1 is shown as male, and any other value as female.
		text_gender.Color = ( mHorseInfo.mHorseData.mSexType == 1 ? GameStatic.TextColorMale : GameStatic.TextColorFemale );
		// 爆弾.
		text_Bomb.Text = ( mHorseInfo.mHorseData.mEvoBonusBomb == 1 ? "爆" : string.Empty );

		// 馬場種.
		// 0 = 芝
		// 1 = ダート
		// 2 = 障害
		text_place.Text = ( mHorseInfo.mHorseData.mGroundType == 0 ? "芝" : "ダ" );
		// Only ground type 0 shows turf. Every other value, including 2 (obstacle), shows "ダ" in
		// the dirt color.
		text_place.Color = ( mHorseInfo.mHorseData.mGroundType == 0 ? GameStatic.TextColorGlass : GameStatic.TextColorDirt );
		// 脚質.
		// 0 = 逃げ
		// 1 = 先行
		// 2 = 差し
		// 3 = 追込
		// 4 = 全能
		string legText = string.Empty;

		// An unknown leg type leaves the text empty and keeps text_leg's previous color.
		switch ( mHorseInfo.mHorseData.mLegType )
		{
			case 0:
				legText = "逃";
				text_leg.Color = GameStatic.TextColorLegTypeFrontRunner;
				break;
			case 1:
				legText = "先";
				text_leg.Color = GameStatic.TextColorLegTypeStartDash;
				break;
			case 2:
				legText = "差";
				text_leg.Color = GameStatic.TextColorLegTypeLastSpurt;
				break;
			case 3:
				legText = "追";
				text_leg.Color = GameStatic.TextColorLegTypeStretchRunner;
				break;
			case 4:
				legText = "自";
				text_leg.Color = GameStatic.TextColorLegTypeAlmighty;
				break;
			default:
				legText = string.Empty;
				break;
		}

		text_leg.Text = legText;

		// 馬体力の設定.
		StatusStringSetter.setHorsePower
			(
				horsePower_,
				mHorseInfo.mHorseData,
				transform,
				new Vector3( 0.0f, 0.0f, -1.0f ),
				new Vector3( 1.1f,0.9f,1.0f )
			);
	}
	public void initialize() {
	}
	// Use this for initialization
	void Start () {
		// Buttons are bound in Start, so clicks before Start runs have no handler.
		buttonset();
	}

	// ボタンセット
	private void buttonset(){
		// ボタン押下された際の関数
		if(button_horceData != null) { button_horceData.SetValueChangedDelegate(OnClickbutton_horceData); }
		if(button_horceData2 != null) { button_horceData2.SetValueChangedDelegate(OnClickbutton_horceData); }
		// サウンドセット
		AudioDB mAudioDB = GameContext.instance.mAudioDB;
		AudioSource audiod =  mAudioDB.get( AudioDB.Category.System,(int)AudioDB.System.ok );
		if(button_horceData != null) { button_horceData.soundOnClick = audiod; }
		if(button_horceData2 != null) { button_horceData2.soundOnClick = audiod; }
	}
	// ボタン押下時のイベント
	private void OnClickbutton_horceData ( IUIObject obj ) {
		createHorseStatusDialog();
	}

	// Update is called once per frame
	void Update () {
		
	}
	
	/// <summary>
	/// 馬詳細ダイアログ表示.
	/// </summary>
	private void createHorseStatusDialog()
	{
		// One popup is kept per card and reused while it exists. set is called again on every
		// click.
		if( null == mHorseInfo_gameObject )
		{
			mHorseInfo_gameObject = Instantiate( horseInfo ) as GameObject;
            mHorseInfo_gameObject.transform.parent = transform;
		}

		mHorseInfo_gameObject.GetComponent< OuenHorseInfoPopup > ().set (mHorseInfo,mHorseInfo.mHorseData,false,true, false);
		// The close delegate is replaced on each click rather than added, so only this one
		// callback is attached.
		mHorseInfo_gameObject.GetComponent<OuenHorseInfoPopup>().closeDelegate_ = new OuenHorseInfoPopup.OnCloseDelegate(OnHoseInfoClose);
	}
	
	// コールバック: 馬情報ダイアログ閉じた
	private void OnHoseInfoClose()
	{
		// The field is passed by ref so the helper can clear it. createHorseStatusDialog makes a
		// new popup whenever the field is null.
		ObjectUtil.destroyGameObject( ref mHorseInfo_gameObject );
	}
    // 走行時間を計算して表示
	private string runTime(int runtime){
		// Negative times return empty. Zero pushes no digits, and the parse in the try block then
		// fails, so it also returns empty.
		if(runtime<0){
			return string.Empty;
		}
		// Digits are pushed least significant first. Enumerating the stack from the top yields
		// them most significant first.
		Stack< int > stack = new Stack< int >();
		// taskResultから１桁づつ整数を取得  0,2,2 8分22秒0になる
		for( ; runtime > 0; runtime /= 10 )
		{
			// 桁をstackに入れる  0,2,2,8
			stack.Push( runtime % 10 );
		}
		// stackに入った値をカウント  0,2,2,8
		count = stack.ToArray;

		//文字を入れる箱を用意
		int _num = 0;
		string _min = string.Empty;
		string _sec = string.Empty;

		// int型の配列を用意
		// 桁の位置を記憶するため
		int[] digits = new int[stack.Count];
		foreach (var item in stack)
		{    // stackを１つづつ配列に入れる
			digits[_num] = item;

			// All digits except the last two go to _min, and the last two go to _sec.
			if (stack.Count - 2 > _num)
			{   // 右から３つ以上の時は秒でなく分なので0,2,2になる
				_min = _min + digits[_num];
			}
			else
			{   // 0,2,2
				_sec = _sec + digits[_num];
			}

			_num++;
		}
		// Worked example: 8220 gives digits 8,2,2,0 and _min "82". 82 % 60 = 22 and 82 / 60 = 1,
		// so the result is 1'22"20, where the final two characters are the last two digits.
		try{
			//秒を  例⇒0,2,2 を整数に直してから 60 で計算
			int sec = Convert.ToInt32(_min )%60;
			// 000に分をかけて
			int min = Convert.ToInt32(_min )/60;
			// 秒の文字を足して出力　画面上にはこの文字列が出力される
			return min + "'" + Convert.ToString(sec).PadLeft(2, '0') + "\"" + digits[stack.Count - 2] + digits[stack.Count - 1];
		}catch (Exception e){
			// Fewer than three digits leaves _min empty, and Convert.ToInt32 throws on an empty
			// string, so such times show nothing.
			return string.Empty;
		}
	}
}
