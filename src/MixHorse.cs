/*
 * Runs a two-sided horse merge screen from the recipe in GameContext.MixHorse. Start builds father
 * and mother scroll lists of material cards, plus parallel send lists whose mNum holds how many of
 * each entry are chosen. Plus, minus and all buttons change the snapped card's count, mirror it
 * onto same-type cards in the other list, and refresh the texts, gauges and full flags that Update
 * reads to enable the next button. Helper cards A to C raise the shown great-success rate. The
 * awaken button sends a request that getMixHorse polls, then updates user data and plays the
 * result sequence or shows an error dialog.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Scene component for the merge screen; every button delegate, list snap delegate and coroutine
/// used by the screen is registered from this class, most of them in Start.
/// </summary>
public class MixHorse : CategoryIconHolderSimple
{
	/// <summary>
	/// 馬のPrefab
	/// </summary>
	public GameObject cardHorse;

	/// <summary>
	/// カードのPrefab
	/// </summary>
	public GameObject cardItem;

	/// <summary>
	/// 馬リストのスクロール
	/// </summary>
	public UIScrollList motherList;

	/// <summary>
	/// カードリストのスクロール
	/// </summary>
	public UIScrollList fatherList;

	/// <summary>
	/// 成功時馬
	/// </summary>
	public DepotItem SuccessHorse;

	/// <summary>
	/// 失敗時馬
	/// </summary>
	public DepotItem FailureHorse;

	/// <summary>
	/// 成功時もらえるレース馬
	/// </summary>
	public DepotItem SuccessNextHorse;

	/// <summary>
	/// 失敗時もらえるレース馬
	/// </summary>
	public DepotItem FailureNextHorse;

	/// <summary>
	/// 結果で表示するレース馬
	/// </summary>
	public DepotItem resultHorse;

	/// <summary>
	/// 次へボタン
	/// </summary>
	public UIButton nextButon;

	#region + VR
	/// <summary>
	/// 父馬プラスボタン
	/// </summary>
	public UIButton fatherButtonPlus;
	/// <summary>
	/// 父馬マイナスボタン
	/// </summary>
	public UIButton fatherButtonMinus;
	/// <summary>
	/// 父馬すべてボタン
	/// </summary>
	public UIButton fatherButtonAll;
	/// <summary>
	/// 母馬プラスボタン
	/// </summary>
	public UIButton motherButtonPlus;
	/// <summary>
	/// 母馬マイナスボタン
	/// </summary>
	public UIButton motherButtonMinus;
	/// <summary>
	/// 母馬すべてボタン
	/// </summary>
	public UIButton motherButtonAll;
	#endregion

	/// <summary>
	/// 閉じるボタン
	/// </summary>
	public UIButton buttonClose_;

	/// <summary>
	/// Wired to onBack in Start, so it leaves for the selection scene and clears
	/// GameContext.MixHorse; it plays the cancel sound set in setAudio.
	/// </summary>
	public UIButton backButton;

	/// <summary>
	/// Given the cancel sound in setAudio and wired to onBackNext only after the next button is
	/// pressed; it is hidden as soon as the server reply arrives, so the reveal can no longer be
	/// undone.
	/// </summary>
	public UIButton backNextButton;

	/// <summary>
	/// Main_Camera
	/// </summary>
	public GameObject m_main_camera_obj;

	/// <summary>
	/// BGM
	/// </summary>
	public GameObject bgmPrefab_;

	/// <summary>
	/// 父馬リストのフレーム番号
	/// </summary>
	private const int FATHER_LIST = 0;

	/// <summary>
    /// 母馬リストのフレーム番号
	/// </summary>
	private const int MOTHER_LIST = 1;

	/// <summary>
	/// 父の種別
	/// </summary>
	private const int FATHER = 1;

	/// <summary>
	/// 母の種別
	/// </summary>
	private const int MOTHER = 2;

	private const float CHANGECARD_TIME = 2f;

	/// <summary>
	/// 父馬の必要個数のテキスト
	/// </summary>
	public SpriteText Ground0;

	/// <summary>
	/// 母馬の必要個数のテキスト
	/// </summary>
	public SpriteText Ground1;

	/// <summary>
	/// 大成功の確率を表示するテキスト
	/// </summary>
	public SpriteText successProbText;

	/// <summary>
	/// 失敗の確率を表示するテキスト
	/// </summary>
	public SpriteText failureProbText;

	/// <summary>
	/// 馬の（レア度）を表示するフォトリアル
	/// </summary>
	public GameObject rarityFlash;

	/// <summary>
	/// The inspector value is replaced in Start by the icon that
	/// IconTextureLoader.loadHorseRarityIcon builds for the original horse, then placed at
	/// rarityIconPos and rarityIconScale.
	/// </summary>
	public GameObject rarityIcon;

	/// <summary>
	/// Starts off screen at failureTextObjPos (x -700), slides to x -350 in changeNextState and
	/// back out to -700 when the result sequence begins.
	/// </summary>
	public GameObject failureTextObj;

	/// <summary>
	/// Mirror of failureTextObj on the right: x 700 off screen, x 350 while the two outcomes are
	/// shown.
	/// </summary>
	public GameObject successTextObj;

	/// <summary>
	/// Its ButtonFlush is invoked when the reveal starts and faded in over 1.5 s during the result
	/// sequence.
	/// </summary>
	public GameObject orijinalObjFlash;

	/// <summary>
	/// Parked at umaoPos (y -450) and slid up to y -255 by changeNextState; umaoText carries its
	/// message.
	/// </summary>
	public GameObject umao;

	/// <summary>
	/// Right-hand counterpart of umao, moved between umakoPos and y -255 on the same timing.
	/// </summary>
	public GameObject umako;

	/// <summary>
	/// Held at y scale 0 and grown to 1 over one second so the awaken button appears with the
	/// outcome panels.
	/// </summary>
	public GameObject kakuseiButtonObj;

	/// <summary>
	/// Deactivated before each scene change, and its "Value" and "Scale" iTweens are stopped
	/// partway through the result sequence.
	/// </summary>
	public GameObject kakuseiFlushObj;

	/// <summary>
	/// Shown by Update while both sides meet their required counts and hidden again once either
	/// side drops below.
	/// </summary>
	public GameObject gauge_vMax;

	/// <summary>
	/// Background flash activated when a successful reply arrives, faded out and in during the
	/// sequence, and deactivated one frame before input is unlocked.
	/// </summary>
	public GameObject flashBG;

	/// <summary>
	/// Father-side gauge; moveGauge receives the current selected total and fatherNeedNum after
	/// every count change, and setData hands it this component.
	/// </summary>
	public gaugeEffect gaugeLeft;

	/// <summary>
	/// Mother-side gauge, driven the same way with motherNeedNum.
	/// </summary>
	public gaugeEffect gaugeRigth;

	/// <summary>
	/// Hidden with its Animator speed set to 0 while the reveal runs; onBackNext shows it again and
	/// restores speed 1.
	/// </summary>
	public GameObject twoHorse;

	/// <summary>
	/// Text on umao, filled by changeNextState with mRatioAdjustment converted from hundredths to a
	/// whole percent.
	/// </summary>
	public SpriteText umaoText;

	/// <summary>
	/// Prefab cloned by paramUpSE each time that method is called.
	/// </summary>
	public GameObject hoese_para_up_;

	/// <summary>
	/// 馬パラメータが下がるSE用のPrefab
	/// </summary>
	public GameObject barDownSE_;

	/// <summary>
	/// Each call to itemSetOkSE adds a new AudioFadeEffect to this object and plays it.
	/// </summary>
	public GameObject itemSetSE_;

	/// <summary>
	/// 馬のポジション
	/// </summary>
	private Vector3 horseDefaultPos = new Vector3(0,-70,-10.2f);
	
	/// <summary>
	/// 馬の縮尺
	/// </summary>
	private Vector3 horseDefaultScale = new Vector3(0.8f,0.8f,1);
	
	/// <summary>
	/// 馬レア度のポジション
	/// </summary>
	private Vector3 rarityIconPos = new Vector3(0,117,-10.2f);
	
	/// <summary>
	/// 馬レア度の縮尺
	/// </summary>
	private Vector3 rarityIconScale = new Vector3(2,2,1);
	
	/// <summary>
	/// 成功確率のポジション
	/// </summary>
	private Vector3 successTextObjPos = new Vector3(700,-95,-11);
	
	/// <summary>
	/// 失敗率のポジション
	/// </summary>
	private Vector3 failureTextObjPos = new Vector3(-700,-95,-11);
	
	/// <summary>
	/// 成功した馬のポジション
	/// </summary>
	private Vector3 successHorsePos = new Vector3(700,30,-10.2f);
	
	/// <summary>
	/// 成功した馬の縮尺
	/// </summary>
	private Vector3 successHorseScale = new Vector3(1.4f,1.4f,1);
	
	/// <summary>
	/// 失敗した馬のポジション
	/// </summary>
	private Vector3 failureHorsePos = new Vector3(-700,30,-10.2f);
	
	/// <summary>
	/// 失敗した馬の縮尺
	/// </summary>
	private Vector3 failureHorseScale = new Vector3(1.4f,1.4f,1);
	
	/// <summary>
	/// Off-screen start for umao; changeNextState moves it to y -255 and the result sequence sends
	/// it back here.
	/// </summary>
	private Vector3 umaoPos = new Vector3(-335,-450,-11);
	
	/// <summary>
	/// Off-screen start for umako, mirrored on x.
	/// </summary>
	private Vector3 umakoPos = new Vector3(335,-450,-11);
	
	/// <summary>
	/// A y scale of 0 collapses both probability texts so iTween.ScaleTo to y 1 can grow them into
	/// view; onBackNext collapses them again.
	/// </summary>
	private Vector3 successProbTextScale = new Vector3(1,0,1);
	
	/// <summary>
	/// 馬レア度アニメーションのポジション
	/// </summary>
	private Vector3 rarityFlashPos = new Vector3(0,117,-0.1f);

	/// <summary>
	/// サーバーProtocol用.父馬のインベントリ
	/// </summary>
	private List<_NetTask.ObjectData> sendObjectFather = new List<_NetTask.ObjectData>();

	/// <summary>
	/// サーバーProtocol用.母馬のインベントリ
	/// </summary>
	private List<_NetTask.ObjectData> sendObjectMother = new List<_NetTask.ObjectData>();
	
	/// <summary>
	/// Serverから送られてくる父に必要なObjectType
	/// </summary>
	private List<ushort> fatherObjectType = new List<ushort>();
	
	/// <summary>
	/// Serverから送られてくる母に必要なObjectType
	/// </summary>
	private List<ushort> motherObjectType = new List<ushort>();

	/// <summary>
	/// Serverから送られてくる父に必要なHorseData
	/// </summary>
	private List<_NetTask.HorseData> fatherHorseData = new List<_NetTask.HorseData>();

	/// <summary>
	/// Serverから送られてくる母に必要なHorseData
	/// </summary>
	private List<_NetTask.HorseData> motherHorseData = new List<_NetTask.HorseData>();

	/// <summary>
	/// 父の必要個数
	/// </summary>
	private int fatherNeedNum = 0;
	
	/// <summary>
	/// 母の必要個数
	/// </summary>
	private int motherNeedNum = 0;

	/// <summary>
	/// 父のカードリストの現在のインデックス
	/// </summary>
	private int fatherCurrentIndex = 0;

	/// <summary>
    /// 母のカードリストの現在のインデックス
	/// </summary>
	private int motherCurrentIndex = 0;

	/// <summary>
	/// Card currently snapped in the father list; the father plus, minus and all buttons read and
	/// change its itemNum, so it must be set before any of them fire.
	/// </summary>
	private MixHorseCard fatherCurrentData = null;
	/// <summary>
	/// Mother-side counterpart of fatherCurrentData, used by the M button handlers.
	/// </summary>
	private MixHorseCard motherCurrentData = null;

	/// <summary>
	/// Cached in Start and used for the camera, the recipe, the user ID and clearing MixHorse on
	/// exit.
	/// </summary>
	private GameContext mGameCtx;

	/// <summary>
	/// 父の条件満たしている
	/// </summary>
	private bool sendOKFather = false;
	
	/// <summary>
	/// 母の条件満たしている
	/// </summary>
	private bool sendOKMother = false;

	/// <summary>
	/// True from the next button until onBackNext; cangeHorse reads it to choose between toggling
	/// the two outcome horses and showing both.
	/// </summary>
	private bool nextFlag = false;

	/// <summary>
	/// Cached in Start alongside mGameCtx.
	/// </summary>
	private GameStatic mGameStc;

	// サーバーから貰うデータを扱う構造体
	private _NetTask.MixHorseReceipe horseData;

	private AudioPackMixHorseSE AudioSE;

	private float onetimeCount;

	private bool onetimeDelta;

	private float changeHorseCount = 2f;

	/// <summary>
	/// 最初のフレームだけ呼ばれる
	/// </summary>
	void Start()
	{
		// Context lookups come first because the camera, audio, recipe and object tables below all
		// read from them.
		mGameCtx = GameContext.instance;
		mGameStc = GameStatic.instance;
		mGameCtx.setMainCamera(m_main_camera_obj.GetComponent<Camera>());
		
		// Runs before the buttons are wired so their click sounds are in place; it also starts the
		// BGM.
		setAudio();

		buttonClose_.SetValueChangedDelegate(OnClickClose);

		// Snap delegates keep fatherCurrentIndex/motherCurrentIndex and the current card in step
		// with whatever card the user scrolls to.
		fatherList.AddItemSnappedDelegate(fatherChangeItemList);
		motherList.AddItemSnappedDelegate(motherChangeItemList);
		
		// Must exist before listInit, which appends the frame object types to its father and
		// mother lists.
		itemCheck = new itemNumCheck();

		// Without a recipe only an error is logged; nothing is wired, but the wipe at the end
		// still runs.
		if(mGameCtx.MixHorse != null) {
			horseData = mGameCtx.MixHorse;

			// Each outcome horse is loaded twice: once for the centred preview and once for the
			// slot that slides in during the reveal.
			SuccessHorse.set(horseData.mSuccessHorse,horseData.mSuccessHorse.mUniqueID);
			SuccessNextHorse.set(horseData.mSuccessHorse,horseData.mSuccessHorse.mUniqueID);
			FailureHorse.set(horseData.mFailureHorse,horseData.mFailureHorse.mUniqueID);
			FailureNextHorse.set(horseData.mFailureHorse,horseData.mFailureHorse.mUniqueID);
			
			// listInit fills the object type lists and need counts that setNeedList then turns
			// into cards, so this order is required.
			listInit();
			setNeedList();
			
			// 先頭のカードを選択
			IUIListObject fatherObj = this.fatherList.GetItem(0);
			IUIListObject motherObj = this.motherList.GetItem(0);
			this.fatherList.ScrollToItem(0,0.01f);
			this.motherList.ScrollToItem(0,0.01f);
			fatherCurrentData = fatherObj.gameObject.GetComponent<MixHorseCard>();
			motherCurrentData = motherObj.gameObject.GetComponent<MixHorseCard>();

			// 最初のインデックスを取得
			this.fatherCurrentIndex = getIndexFather(this.fatherCurrentData.useitem.mObjectType);
			this.motherCurrentIndex = getIndexMother(this.motherCurrentData.useitem.mObjectType);

            Debug.Log("fatherCurrentIndex=" + this.fatherCurrentIndex.ToString() + " motherCurrentIndex=" + this.motherCurrentIndex.ToString());

			nextButon.SetValueChangedDelegate(OnClickNextButton);

			// VR +-All
		    fatherButtonPlus.SetValueChangedDelegate(onClickPlusButton);
            fatherButtonMinus.SetValueChangedDelegate(onClickMinusButton);
            fatherButtonAll.SetValueChangedDelegate(onClickAllButton);
            motherButtonPlus.SetValueChangedDelegate(onClickPlusButtonM);
            motherButtonMinus.SetValueChangedDelegate(onClickMinusButtonM);
            motherButtonAll.SetValueChangedDelegate(onClickAllButtonM);
			mixHorseCardResetButton.SetValueChangedDelegate(onClickMixHorseCardReset);
			mixHorseCardResetButton_present.SetValueChangedDelegate(onClickMixHorseCardReset_Present);
	        backButton.SetValueChangedDelegate(onBack);
		
	        // Rarity comes from the original horse in the recipe, not from either outcome horse.
	        rarityIcon = IconTextureLoader.loadHorseRarityIcon(mGameCtx.MixHorse.mOriginalHorse);
        	rarityIcon.transform.position = rarityIconPos;
        	rarityIcon.transform.localScale = rarityIconScale;

			// Both texts start as "父 0/N" and "母 0/N", because every send entry is created with
			// mNum 0.
			updateGroundText(FATHER);
			updateGroundText(MOTHER);
			
			// Gauges start empty; moveGauge receives the selected total and the required total.
			gaugeLeft.moveGauge(0,fatherNeedNum);
			gaugeRigth.moveGauge(0,motherNeedNum);
			gaugeLeft.setData(this);
			gaugeRigth.setData(this);

			// Rates are kept in hundredths of a percent: with mRatio 1500 and mRatioLimit 10000
			// the texts start at 15% success and 85% failure.
			textSuccessNum = (int)horseData.mRatio;
			textfailureNum = (int)(horseData.mRatioLimit - horseData.mRatio);
			
            Debug.Log("textSuccessNum="+ textSuccessNum.ToString());
            Debug.Log("textfailureNum" + textfailureNum.ToString());
				
			// Fills the three helper cards: slot 0 with ITEM_HORSE_1, slot 1 with ITEM_HORSE_2,
			// slot 2 with ITEM_HORSE_3. A slot is left as it was when TryGetObjectInfo fails for
			// its type.
			_NetTask.ObjectData itemdata;
			ObjectParam.ObjectInfo objectInfo;
			if(GameContext.instance.mObjectParam.TryGetObjectInfo(_NetTask.OBJECT_TYPE.ITEM_HORSE_1,out objectInfo)){
				Texture texture = IconTextureLoader.loadIcon(objectInfo);
				// getItemData copies the owned count from the inventory into a new ObjectData, so
				// later changes to the card's useitem do not touch the inventory.
				itemdata = getItemData((int)objectInfo.mObjectType);
				// getItemData already stamps the requested type, so this fallback only applies
				// when the type read back from objectInfo is 0; the type is then forced and the
				// count set to 0.
				if(itemdata.mObjectType == 0){
					itemdata.mObjectType = (ushort)_NetTask.OBJECT_TYPE.ITEM_HORSE_1;
					itemdata.mNum = 0;
				}
				// itemNum counts how many of this helper the user has committed; it starts at 0
				// and is capped by useitem.mNum in the A/B/C handlers.
				mixHorseCard[0].cardHorse.set(objectInfo,this);
				mixHorseCard[0].itemNum = 0;
				mixHorseCard[0].useitem = itemdata;
			}
			if(GameContext.instance.mObjectParam.TryGetObjectInfo(_NetTask.OBJECT_TYPE.ITEM_HORSE_2,out objectInfo)){
				Texture texture = IconTextureLoader.loadIcon(objectInfo);
				itemdata = getItemData((int)objectInfo.mObjectType);
				if(itemdata.mObjectType == 0){
					itemdata.mObjectType = (ushort)_NetTask.OBJECT_TYPE.ITEM_HORSE_2;
					itemdata.mNum = 0;
				}
				mixHorseCard[1].cardHorse.set(objectInfo,this);
				mixHorseCard[1].itemNum = 0;
				mixHorseCard[1].useitem = itemdata;
			}
			if(GameContext.instance.mObjectParam.TryGetObjectInfo(_NetTask.OBJECT_TYPE.ITEM_HORSE_3,out objectInfo)){
				Texture texture = IconTextureLoader.loadIcon(objectInfo);
				itemdata = getItemData((int)objectInfo.mObjectType);
				if(itemdata.mObjectType == 0){
					itemdata.mObjectType = (ushort)_NetTask.OBJECT_TYPE.ITEM_HORSE_3;
					itemdata.mNum = 0;
				}
				mixHorseCard[2].cardHorse.set(objectInfo,this);
				mixHorseCard[2].itemNum = 0;
				mixHorseCard[2].useitem = itemdata;
			}
			// Helper buttons A, B and C map to mixHorseCard[0], [1] and [2] respectively.
			mixHorseCardA.SetValueChangedDelegate(onClickMixHorseCardA);
			mixHorseCardB.SetValueChangedDelegate(onClickMixHorseCardB);
			mixHorseCardC.SetValueChangedDelegate(onClickMixHorseCardC);
			
		} else {
			Debug.Log("[error] mGameCtx.MixHorse == null");
		}
		
		// The wipe starts whether or not a recipe was present.
		LevelLoader.startWipeOut();
	}

	/// <summary>
	/// 音声セット
	/// </summary>
	private void setAudio(){
		AudioDB mPartsType = GameContext.instance.mAudioDB;
		// kettei is used for the next button and cancel for every back, close and reset button
		// below.
		AudioSource systemButton1 = mPartsType.get(AudioDB.Category.System, (int)AudioDB.System.kettei);
		AudioSource systemButton2 = mPartsType.get(AudioDB.Category.System, (int)AudioDB.System.cancel);
		
		// The inspector prefab is replaced by the GameObject of the AudioDB source, which
		// paramDownSE then clones.
		barDownSE_ = mPartsType.get(AudioDB.Category.System, (int)AudioDB.System.window_close_b).gameObject;

		backNextButton.soundOnClick = systemButton2;
		backButton.soundOnClick = systemButton2;
		buttonClose_.soundOnClick = systemButton2;
		mixHorseCardResetButton.soundOnClick = systemButton2;
		mixHorseCardResetButton_present.soundOnClick = systemButton2;
		nextButon.soundOnClick = systemButton1;
		playBGM();

		// Destroys any effect held in audioFade_ from an earlier sound so the field starts empty.
		if(null != audioFade_) {
			GameObject.Destroy(audioFade_.gameObject);
			audioFade_ = null;
		}
	}
	/// <summary>
	/// Holds only the most recent AudioFadeEffect created by the sound helpers; each new sound
	/// overwrites it.
	/// </summary>
	private AudioFadeEffect audioFade_;

	#region +VR ボタン
	/// <summary>
	/// Prefab cloned by nextBtnSE when the reveal starts.
	/// </summary>
	public GameObject nextBtnSE_;
	/// <summary>
	/// 決定SE発射
	/// </summary>
	private void nextBtnSE() {
		// The clone is parented to this object, so it goes away with the scene's root component.
		GameObject obj_ = GameObject.Instantiate(nextBtnSE_) as GameObject;
		obj_.transform.parent = transform;

		// Starts playback 0.11 s into the clip at a lowered pitch of 0.2.
		obj_.GetComponent<AudioSource>().time = 0.11f;
		obj_.GetComponent<AudioSource>().pitch = 0.2f;
		obj_.GetComponent<AudioSource>().volume = 1.2f;
		audioFade_ = obj_.AddComponent<AudioFadeEffect>();
		audioFade_.play(false);
	}

	/// <summary>
	/// 馬パラメータが上がるSE発射
	/// </summary>
	public void paramUpSE(){
		// Same pattern as nextBtnSE but plays at normal time and pitch.
		GameObject obj_ = GameObject.Instantiate(hoese_para_up_) as GameObject;
		obj_.transform.parent = transform;
		obj_.GetComponent<AudioSource>().volume = 1.2f;
		audioFade_ = obj_.AddComponent<AudioFadeEffect>();
		audioFade_.play(false);
	}
	
	/// <summary>
	/// 馬パラメータが下がるSE発射
	/// </summary>
	public void paramDownSE(){
		// Clones the window_close_b source assigned in setAudio and plays it from 0.11 s at pitch
		// 0.6.
		GameObject obj_ = GameObject.Instantiate(barDownSE_) as GameObject;
		obj_.transform.parent = transform;

		obj_.GetComponent<AudioSource>().time = 0.11f;
		obj_.GetComponent<AudioSource>().pitch = 0.6f;
		obj_.GetComponent<AudioSource>().volume = 1.2f;
		audioFade_ = obj_.AddComponent<AudioFadeEffect>();
		audioFade_.play(false);
	}

	/// <summary>
	/// Unlike the other helpers nothing is cloned: a new AudioFadeEffect is added to itemSetSE_
	/// itself on each call, and Update limits calls to once per time both sides become full.
	/// </summary>
	private void itemSetOkSE() {
		audioFade_ = itemSetSE_.AddComponent<AudioFadeEffect>();
		audioFade_.play(false);
	}
	
	/// <summary>
	/// Indexed by the AudioPackMixHorseSE values, so its entries must be in the same order as the
	/// enum.
	/// </summary>
	public List<GameObject> AudioPackMixHorse = new List<GameObject>();
	/// <summary>
	/// Order gives the list index: CARD_GOLD is 0, CARD_PRISME 1, through LASER5 at 6.
	/// </summary>
	private enum AudioPackMixHorseSE
	{
		CARD_GOLD,//金色のカード生成SE
		CARD_PRISME,//虹色のカード生成SE
		BEAM_GUN,
		BEAM_GUN_CHARG,
		BOMB,
		DECISION,
		LASER5,
	}
	
	/**
	 * @breif seを再生
	 */
	private void playSE(AudioPackMixHorseSE se){
		// Adds a fresh AudioFadeEffect to the pooled object on every call and plays it at volume
		// 0.8.
		audioFade_ = AudioPackMixHorse[(int)se].AddComponent<AudioFadeEffect>();
		audioFade_.GetComponent<AudioSource>().volume = 0.8f;
		audioFade_.play(false);
		return;
	}
	#endregion

	/// <summary>
	/// 重複を除いた選択できるカード達
	/// </summary>
	private void listInit(){
		// Frame number selects the side: FATHER_LIST (0) or MOTHER_LIST (1); frames with any other
		// number are ignored.
		foreach(_NetTask.MixHorseFrame need in horseData.mFrame){
			switch (need.mFrameNo) {//フレームNo = リストを表す
			case FATHER_LIST://父馬
				// Types and horses from several frames of the same side are appended, but the need
				// count is overwritten, so the last such frame decides it.
				fatherObjectType.AddRange(need.mObjectType);
				fatherHorseData.AddRange(need.mHorseType);
				
				itemCheck.fatherList.AddRange(need.mObjectType);
				fatherNeedNum = (int)need.mNeedNum;
				break;
			case MOTHER_LIST://母馬
				motherObjectType.AddRange(need.mObjectType);
				motherHorseData.AddRange(need.mHorseType);
				
				itemCheck.motherList.AddRange(need.mObjectType);
				motherNeedNum = (int)need.mNeedNum;
				break;
			}
		}
	}

	/// <summary>
	/// 必要素材のカードリストを作成する
	/// </summary>
	private void setNeedList(){

		//父のリスト
		for(int i=0;i<fatherObjectType.Count;i++){
			
			// A type of 0 marks an empty slot and yields no card.
			int objectID = fatherObjectType[i];
			if(objectID == 0)continue;
			_NetTask.ObjectData objectData = new _NetTask.ObjectData();
			objectData.mObjectType = (ushort)objectID;
			ObjectParam.ObjectInfo objectInfo;
			// Only types found in the object table and not in the ITEM_HORSE category become
			// material cards; ITEM_HORSE items are the helper cards handled in Start.
			if((GameContext.instance.mObjectParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)objectID,out objectInfo))  
			   && objectInfo.mObjectCategory != ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_ITEM_HORSE && objectID != 0){
				// The send entry is added before its card, so item entries sit first in the send
				// list in card order and horse entries follow.
				sendObjectFather.Add(objectData);

				GameObject fatherCard = (GameObject)Instantiate(cardItem);
				MixHorseCard itemCard = fatherCard.GetComponent<MixHorseCard>();
				itemCard.horseObject = false;
				itemCard.cardHorse.set(objectInfo,this);//これは、画像
				// useitem.mNum is the owned count that caps how many of this card can be chosen.
				itemCard.useitem = getItemData((int)objectInfo.mObjectType);
				itemCard.limitNum = fatherNeedNum;
				fatherList.AddItem(fatherCard);
				itemCheck.fatherList.Add(itemCard.useitem.mObjectType);
			}
		}
		
		// Horse materials come after item materials in both the list and the send list.
		for(int i=0;i<fatherHorseData.Count;i++){
			_NetTask.HorseData horseData = fatherHorseData[i];
			// An mItemHorseID of 0 marks an empty horse slot.
			if(horseData.mItemHorseID == 0)continue;
		
			GameObject itemFather = Instantiate(cardHorse) as GameObject;
			MixHorseCard itemCard = itemFather.GetComponent<MixHorseCard>();
			itemCard.horseObject = true;
			itemCard.cardHorse.set(horseData, horseData.mUniqueID);
			// getHorseData counts owned item horses with this ID, so mNum is how many can be
			// chosen.
			itemCard.useitem = getHorseData((int)horseData.mItemHorseID);
			itemCard.limitNum = fatherNeedNum;
			itemCheck.fatherList.Add(itemCard.useitem.mObjectType);

			fatherList.AddItem(itemFather);
			_NetTask.ObjectData objectFather = new _NetTask.ObjectData();
			// The send entry for a horse stores mUniqueID in mObjectType (cast to ushort), not the
			// item horse ID held by the card.
			objectFather.mObjectType = (ushort)horseData.mUniqueID;
			objectFather.mNum = 0;
			sendObjectFather.Add(objectFather);
		}
		
		/*母のリスト*/
		for(int i=0;i<motherObjectType.Count;i++){
			
			// Mother list is built exactly like the father list, using motherObjectType,
			// motherHorseData and motherNeedNum.
			int objectID = motherObjectType[i];
			if(objectID == 0)continue;
			_NetTask.ObjectData objectData = new _NetTask.ObjectData();
			objectData.mObjectType = (ushort)objectID;
			ObjectParam.ObjectInfo objectInfo;
			if((GameContext.instance.mObjectParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)objectID,out objectInfo))  
			   && objectInfo.mObjectCategory != ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_ITEM_HORSE && objectID != 0){
				sendObjectMother.Add(objectData);

				// Item-type material card for the mother side, limited by motherNeedNum.
				GameObject motherCard = (GameObject)Instantiate(cardItem);
				MixHorseCard itemCard = motherCard.GetComponent<MixHorseCard>();
				itemCard.horseObject = false;
				itemCard.cardHorse.set(objectInfo,this);//これは、画像
				itemCard.useitem = getItemData((int)objectInfo.mObjectType);
				itemCard.limitNum = motherNeedNum;
				motherList.AddItem(motherCard);
				itemCheck.motherList.Add(itemCard.useitem.mObjectType);
			}
		}
		
		for(int i=0;i<motherHorseData.Count;i++){
			_NetTask.HorseData horseData = motherHorseData[i];
			if(horseData.mItemHorseID == 0)continue;
			
			// Horse material card for the mother side; its send entry is keyed by mUniqueID like
			// the father horses.
			GameObject itemMother = Instantiate(cardHorse) as GameObject;
			MixHorseCard itemCard = itemMother.GetComponent<MixHorseCard>();
			itemCard.horseObject = true;
			itemCard.cardHorse.set(horseData,horseData.mUniqueID);
			itemCard.useitem = getHorseData((int)horseData.mItemHorseID);
			itemCard.limitNum = motherNeedNum;
			motherList.AddItem(itemMother);
			itemCheck.motherList.Add(itemCard.useitem.mObjectType);
			
			_NetTask.ObjectData objectMother = new _NetTask.ObjectData();
			objectMother.mObjectType = (ushort)horseData.mUniqueID;
			objectMother.mNum = 0;
			sendObjectMother.Add(objectMother);
		}
	}

	/// <summary>
	/// 父の送信リストからObjectTypeのインデックスを取得
	/// </summary>
	private int getIndexFather(ushort objecttype_id){
		// Linear search; the first matching entry wins, and 0 is returned when none matches, so an
		// unmatched card uses the first send entry.
		int index = 0;
		for(int i=0;i<sendObjectFather.Count;i++){
			if(objecttype_id == sendObjectFather[i].mObjectType){
				index = i;
				break;
			}
		}
		return index;
	}

	/// <summary>
	/// 父の送信リストから馬のインデックスを取得
	/// </summary>
	private int getIndexFatherHorse(ushort objecttype_id){
		int index = 0;
		for(int i=0;i<sendObjectFather.Count;i++){
			// Matches entries whose type equals the given type plus CARD_C_RATE: a card type of 12
			// matches an entry of 5012. Falls back to 0 like getIndexFather.
			if(objecttype_id + CARD_C_RATE == sendObjectFather[i].mObjectType){
				index = i;
				break;
			}
		}
		return index;
	}

	/// <summary>
	/// 母の送信リストからObjectTypeのインデックスを取得
	/// </summary>
	private int getIndexMother(ushort objecttype_id){
		int index = 0;
		for(int i=0;i<sendObjectMother.Count;i++){
			if(objecttype_id == sendObjectMother[i].mObjectType){
				index = i;
				break;
			}
		}
		return index;
	}

	/// <summary>
	/// 母の送信リストから馬のインデックスを取得
	/// </summary>
	private int getIndexMotherHorse(ushort objecttype_id){
		// Mother-side version of getIndexFatherHorse, with the same offset and 0 fallback.
		int index = 0;
		for(int i=0;i<sendObjectMother.Count;i++){
			if(objecttype_id + CARD_C_RATE == sendObjectMother[i].mObjectType){
				index = i;
				break;
			}
		}
		return index;
	}

	/// <summary>
	/// 父のリストがスナップしたときに選択中のカードを更新
	/// </summary>
	public void fatherChangeItemList(IUIObject obj){
		// Reads the list's SnappedItem directly and ignores the obj argument.
		IUIListObject listObj = fatherList.SnappedItem;
		MixHorseCard card = listObj.gameObject.GetComponent<MixHorseCard>();
		int index = 0;
		// Horse cards and item cards use different lookups into the same send list.
		if(card.horseObject){
			index = getIndexFatherHorse(card.useitem.mObjectType);
		} else {
			index = getIndexFather(card.useitem.mObjectType);
		}
		// The current card only changes when the index differs, so a newly snapped card that maps
		// to the current index leaves fatherCurrentData pointing at the previous card.
		if(fatherCurrentIndex != index){
			fatherCurrentIndex = index;
			fatherCurrentData = card;
			Debug.Log("変わった!fatherCurrentIndex=" + fatherCurrentIndex);
		} else {
			Debug.Log("変わってない");
		}
	}

	/// <summary>
	/// 母のリストがスナップしたときに選択中のカードを更新
	/// </summary>
	public void motherChangeItemList(IUIObject obj){
		// Mother-side snap handler; same lookup and same rule that the card changes only with the
		// index.
		IUIListObject listObj = motherList.SnappedItem;
		MixHorseCard card = listObj.gameObject.GetComponent<MixHorseCard>();
		int index = 0;
		if(card.horseObject){
			index = getIndexMotherHorse(card.useitem.mObjectType);
		} else {
			index = getIndexMother(card.useitem.mObjectType);
		}
		if(motherCurrentIndex != index){
			motherCurrentIndex = index;
			motherCurrentData = card;
		}
	}

	#region + VR
	/// <summary>
	/// プラスボタンを押したときの判定
	/// </summary>
	public void onClickPlusButton(IUIObject obj){
		// Adds one only while the father side is below its need and this card has more owned than
		// chosen; checkSendItem also refreshes sendOKFather.
		if(!checkSendItem(FATHER) && fatherCurrentData.itemNum < fatherCurrentData.useitem.mNum){
			fatherCurrentData.itemNum++;
			// The send entry at the current index carries the chosen count that getSendNum sums
			// and the request sends.
			sendObjectFather[fatherCurrentIndex].mNum = (uint)fatherCurrentData.itemNum;
			// Recomputed after the increment so Update sees the side become full on this click.
			checkSendItem(FATHER);
			// When itemCheck.checkEqual reports the type, each mother card of the same type loses
			// one from its owned count; with 3 owned and 1 chosen here, the mother card can then
			// take at most 2.
			if(itemCheck.checkEqual(fatherCurrentData.useitem.mObjectType) == true){
				for(int i=0;i<motherList.Count;i++){
					IUIListObject listObj = motherList.GetItem(i);
					MixHorseCard horsecard = listObj.gameObject.GetComponent<MixHorseCard>();
					if(fatherCurrentData.useitem.mObjectType == horsecard.useitem.mObjectType){
						horsecard.useitem.mNum--;
					}
				}
			}
		} else {
		}
		
		// Text and gauge are refreshed even when nothing changed.
		updateGroundText(FATHER);
				
		// ゲージ更新
		gaugeLeft.moveGauge(getSendNum(FATHER),fatherNeedNum);
	}
	
	/// <summary>
	/// マイナスボタンを押したときの判定
	/// </summary>
	public void onClickMinusButton(IUIObject obj){
		// Removal only needs a positive count; there is no need check, so it works even when the
		// side is full.
		if(fatherCurrentData.itemNum > 0){
			fatherCurrentData.itemNum--;
			sendObjectFather[fatherCurrentIndex].mNum = (uint)fatherCurrentData.itemNum;
			checkSendItem(FATHER);
			// Gives back one to each same-type mother card, undoing the decrement made by the plus
			// button.
			if(itemCheck.checkEqual(fatherCurrentData.useitem.mObjectType) == true){
				for(int i=0;i<motherList.Count;i++){
					IUIListObject listObj = motherList.GetItem(i);
					MixHorseCard horsecard = listObj.gameObject.GetComponent<MixHorseCard>();
					if(fatherCurrentData.useitem.mObjectType == horsecard.useitem.mObjectType){
						horsecard.useitem.mNum++;
					}
				}
			}
		} else {
		}
		
		updateGroundText(FATHER);
		
		// ゲージ更新
		gaugeLeft.moveGauge(getSendNum(FATHER),fatherNeedNum);
	}
	
	
	/// <summary>
	/// Fills the current card in one step, up to whichever runs out first: what the card still has
	/// or what the side still needs.
	/// </summary>
	public void onClickAllButton(IUIObject obj){
		if(!checkSendItem(FATHER) && fatherCurrentData.itemNum != fatherCurrentData.useitem.mNum){
			// Example: own 10, chosen 2 on this card, need 5 with 3 chosen overall: cardNum is 8
			// and needNum 2, so the first branch adds 2 and the side reaches 5.
			int cardNum = (int)fatherCurrentData.useitem.mNum - fatherCurrentData.itemNum;
			int needNum = fatherNeedNum - getSendNum(FATHER);
			if(cardNum > needNum){//素材の必要数を所持数が上回った場合
				fatherCurrentData.itemNum += needNum;
				
				if(itemCheck.checkEqual(fatherCurrentData.useitem.mObjectType) == true){
					for(int i=0;i<motherList.Count;i++){
						IUIListObject listObj = motherList.GetItem(i);
						MixHorseCard horsecard = listObj.gameObject.GetComponent<MixHorseCard>();
						if(fatherCurrentData.useitem.mObjectType == horsecard.useitem.mObjectType){
							horsecard.useitem.mNum -= (uint)needNum;
						}
					}
				}
			}
			else{//素材の必要数＝所持数の場合 or 素材の必要数＝所持数＋αの場合
				// When the card has no more than the side needs, every remaining owned one is
				// taken.
				fatherCurrentData.itemNum += cardNum;
				if(itemCheck.checkEqual(fatherCurrentData.useitem.mObjectType) == true){
					for(int i=0;i<motherList.Count;i++){
						IUIListObject listObj = motherList.GetItem(i);
						MixHorseCard horsecard = listObj.gameObject.GetComponent<MixHorseCard>();
						if(fatherCurrentData.useitem.mObjectType == horsecard.useitem.mObjectType){
							horsecard.useitem.mNum -= (uint)cardNum;
						}
					}
				}
			}
			// Written back only after itemNum is final, then the full flag is recomputed.
			sendObjectFather[fatherCurrentIndex].mNum = (uint)fatherCurrentData.itemNum;
			checkSendItem(FATHER);
		} else {
		}
		updateGroundText(FATHER);
		// ゲージ更新
		gaugeLeft.moveGauge(getSendNum(FATHER),fatherNeedNum);
	}

		/// <summary>
	/// プラスボタンを押したときの判定(M=母用
	/// </summary>
	public void onClickPlusButtonM(IUIObject obj){
		// Mother-side plus; same rules as onClickPlusButton, with same-type father cards reduced.
		if(!checkSendItem(MOTHER) && motherCurrentData.itemNum < motherCurrentData.useitem.mNum){
			motherCurrentData.itemNum++;
			sendObjectMother[motherCurrentIndex].mNum = (uint)motherCurrentData.itemNum;
			checkSendItem(MOTHER);
			if(itemCheck.checkEqual(motherCurrentData.useitem.mObjectType) == true){
				for(int i=0;i<fatherList.Count;i++){
					IUIListObject listObj = fatherList.GetItem(i);
					MixHorseCard horsecard = listObj.gameObject.GetComponent<MixHorseCard>();
					if(motherCurrentData.useitem.mObjectType == horsecard.useitem.mObjectType){
						horsecard.useitem.mNum--;
					}
				}
			}
		} else {
		}
		
		updateGroundText(MOTHER);
		
		// ゲージ更新
		gaugeRigth.moveGauge(getSendNum(MOTHER),motherNeedNum);

	}
	/// <summary>
	/// Created in Start; listInit and setNeedList fill its father and mother lists, and the count
	/// handlers query checkEqual on it.
	/// </summary>
	public itemNumCheck itemCheck;
	
	/// <summary>
	/// マイナスボタンを押したときの判定
	/// (M=母用
	/// </summary>
	public void onClickMinusButtonM(IUIObject obj){
		// Mother-side minus; gives back one to same-type father cards.
		if(motherCurrentData.itemNum > 0){
			motherCurrentData.itemNum--;
			sendObjectMother[motherCurrentIndex].mNum = (uint)motherCurrentData.itemNum;
			checkSendItem(MOTHER);
			if(itemCheck.checkEqual(motherCurrentData.useitem.mObjectType) == true){
				for(int i=0;i<fatherList.Count;i++){
					IUIListObject listObj = fatherList.GetItem(i);
					MixHorseCard horsecard = listObj.gameObject.GetComponent<MixHorseCard>();
					if(motherCurrentData.useitem.mObjectType == horsecard.useitem.mObjectType){
						horsecard.useitem.mNum++;
					}
				}
			}
		} else {
		}
		
		updateGroundText(MOTHER);
		
		// ゲージ更新
		gaugeRigth.moveGauge(getSendNum(MOTHER),motherNeedNum);
		
	}

	/// <summary>
	/// すべてボタンを押したときの判定
	/// (M=母用
	/// </summary>
	public void onClickAllButtonM(IUIObject obj){
		// Mother-side all; same arithmetic as onClickAllButton with motherNeedNum and the father
		// list mirrored.
		if(!checkSendItem(MOTHER) && motherCurrentData.itemNum != motherCurrentData.useitem.mNum){
			int cardNum = (int)motherCurrentData.useitem.mNum - motherCurrentData.itemNum;
			int needNum = motherNeedNum - getSendNum(MOTHER);
			if(cardNum > needNum){//素材の必要数を所持数が上回った場合
				motherCurrentData.itemNum += needNum;
				
				if(itemCheck.checkEqual(motherCurrentData.useitem.mObjectType) == true){
					for(int i=0;i<fatherList.Count;i++){
						IUIListObject listObj = fatherList.GetItem(i);
						MixHorseCard horsecard = listObj.gameObject.GetComponent<MixHorseCard>();
						if(motherCurrentData.useitem.mObjectType == horsecard.useitem.mObjectType){
							horsecard.useitem.mNum -= (uint)needNum;
						}
					}
				}
			}
			else{//素材の必要数＝所持数の場合 or 素材の必要数＝所持数＋αの場合
				motherCurrentData.itemNum += cardNum;
				if(itemCheck.checkEqual(motherCurrentData.useitem.mObjectType) == true){
					for(int i=0;i<fatherList.Count;i++){
						IUIListObject listObj = fatherList.GetItem(i);
						MixHorseCard horsecard = listObj.gameObject.GetComponent<MixHorseCard>();
						if(motherCurrentData.useitem.mObjectType == horsecard.useitem.mObjectType){
							horsecard.useitem.mNum -= (uint)cardNum;
						}
					}
				}
			}
			sendObjectMother[motherCurrentIndex].mNum = (uint)motherCurrentData.itemNum;
			checkSendItem(MOTHER);
		} else {
		}
		updateGroundText(MOTHER);
		// ゲージ更新
		gaugeRigth.moveGauge(getSendNum(MOTHER),motherNeedNum);
	}
	#endregion

	//A horse
	private const int CARD_A_RATE = 500;

	//B horse
	private const int CARD_B_RATE = 1000;

	//C horse
	private const int CARD_C_RATE = 5000;

	/// <summary>
	/// Helper cards for slots 0 to 2, filled in Start with ITEM_HORSE_1 to 3; their counts go to
	/// the server as mHelperItem, not as materials.
	/// </summary>
	public List<MixHorseCard> mixHorseCard = new List<MixHorseCard>(); 	//カードリスト
	public UIButton mixHorseCardA;											// horseAボタン
	public UIButton mixHorseCardB;											// horseBボタン
	public UIButton mixHorseCardC;											// horseCボタン
	public UIButton mixHorseCardResetButton;								// リセットボタン
	public UIButton mixHorseCardResetButton_present;						// リセットボタン2
	public GameObject cards;
	/// <summary>
	/// Both values are in hundredths of a percent (10000 = 100%) and are shown after integer
	/// division by 100.
	/// </summary>
	private int textSuccessNum;												// successProbTextに表示される数字
	private int textfailureNum;												// failureProbTextに表示される数字

	/// <summary>
    /// カードのボタン 大成功確率Aに 500/10000
	/// </summary>
	public void onClickMixHorseCardA(IUIObject obj){
		// Accepted only while an unused helper of this kind remains and the success rate is below
		// mRatioLimit; each press adds CARD_A_RATE (500, five points).
		if(mixHorseCard[0].useitem.mNum > mixHorseCard[0].itemNum && horseData.mRatioLimit > textSuccessNum) {
			mixHorseCard[0].itemNum++;
			textSuccessNum += CARD_A_RATE;
			textfailureNum -= CARD_A_RATE;
			// Clamps keep the texts within 0–100%: 9800 + 500 becomes 10000, and a failure of 200
			// − 500 becomes 0.
			if(textSuccessNum > 10000) {
				textSuccessNum = 10000;
			}
			if(textfailureNum < 0){
				textfailureNum = 0;
			}
			// Integer division drops fractions: 1550 is shown as "15%".
			successProbText.Text = (textSuccessNum/100).ToString() + "%";
			failureProbText.Text = (textfailureNum/100).ToString() + "%";
			
            Debug.Log("textSuccessNum="+ textSuccessNum.ToString());
            Debug.Log("textfailureNum=" + textfailureNum.ToString());
		}
	}
	
	/// <summary>
	/// カードのボタン 大成功確率Bに 1000/10000
	/// </summary>
	public void onClickMixHorseCardB(IUIObject obj){

		// Same rule as card A with CARD_B_RATE (1000, ten points).
		if(mixHorseCard[1].useitem.mNum > mixHorseCard[1].itemNum && horseData.mRatioLimit > textSuccessNum) {
            Debug.Log("textSuccessNum="+ textSuccessNum.ToString());
            Debug.Log("textfailureNum=" + textfailureNum.ToString());
			mixHorseCard[1].itemNum++;
			textSuccessNum += CARD_B_RATE;
			textfailureNum -= CARD_B_RATE;
			if(textSuccessNum > 10000) {
				textSuccessNum = 10000;
			}
			if(textfailureNum < 0){
				textfailureNum = 0;
			}
			successProbText.Text = (textSuccessNum/100).ToString() + "%";
			failureProbText.Text = (textfailureNum/100).ToString() + "%";
			
            Debug.Log("textSuccessNum="+ textSuccessNum.ToString());
            Debug.Log("textfailureNum=" + textfailureNum.ToString());
		}
	}
	
	/// <summary>
	/// カードのボタン 大成功確率Cに 5000/10000
	/// </summary>
	public void onClickMixHorseCardC(IUIObject obj){
		// Same rule with CARD_C_RATE (5000, fifty points): from 1500 one press gives 6500, shown
		// as "65%".
		if(mixHorseCard[2].useitem.mNum > mixHorseCard[2].itemNum && horseData.mRatioLimit > textSuccessNum) {
			mixHorseCard[2].itemNum++;
			textSuccessNum += CARD_C_RATE;
			textfailureNum -= CARD_C_RATE;
			if(textSuccessNum > 10000) {
				textSuccessNum = 10000;
			}
			if(textfailureNum < 0){
				textfailureNum = 0;
			}
			successProbText.Text = (textSuccessNum/100).ToString() + "%";
			failureProbText.Text = (textfailureNum/100).ToString() + "%";
			
            Debug.Log("textSuccessNum="+ textSuccessNum.ToString());
            Debug.Log("textfailureNum=" + textfailureNum.ToString());
		}
	}
	

	/// <summary>
	/// リセットボタンでカードを0枚に戻せる
	/// </summary>
	public void onClickMixHorseCardReset(IUIObject obj){
		// Zeroes every helper count and restores both rates from the recipe; material choices in
		// the father and mother lists are not touched.
		for(int i=0 ; i < mixHorseCard.Count ; i++){
			mixHorseCard[i].itemNum = 0;
		} 
		textSuccessNum = (int)horseData.mRatio;
		textfailureNum = (int)(horseData.mRatioLimit - horseData.mRatio);
		successProbText.Text = (textSuccessNum/100).ToString() + "%";
		failureProbText.Text = (textfailureNum/100).ToString() + "%";
	}

	/// <summary>
	/// リセットボタンで所持品にもどす
	/// </summary>
	public void onClickMixHorseCardReset_Present(IUIObject obj){
		// Leaves for the Box scene without clearing GameContext.MixHorse or stopping the BGM.
		GameContext.instance.ChangeScene(GameContext.Scene.Box);
		
	}


	#region + VR
	/// <summary>
	/// 必要数のチェック。必要数を満たしていたらフラッシュ
	/// </summary>
	private bool checkSendItem( int type ){
		// A side counts as full when its selected total is at least its need: need 5 with a total
		// of 5 is full, and a need of 0 is always full. Other type values return false and leave
		// both flags alone.
		bool check = false;
		if(type == FATHER){
			if(fatherNeedNum <= getSendNum(type)){
				sendOKFather = true;
				check = true;
			} 
			else {
				sendOKFather = false;
				check = false;
			}
		} 
		else if(type == MOTHER){
			if(motherNeedNum <= getSendNum(type)){
				sendOKMother = true;
				check = true;
			}
			else {
				sendOKMother = false;
				check = false;
			}
		}
		return check;
	}
	
	/// <summary>
	/// テキスト更新
	/// </summary>
	private void updateGroundText(int type){
		if(type == FATHER){
			// Shows the side's selected total over its need, e.g. "父 3/5".
			Ground0.Text = "父 " + getSendNum(FATHER).ToString()+"/"+fatherNeedNum.ToString();
		}
		else if(type == MOTHER){
			Ground1.Text = "母 " + getSendNum(MOTHER).ToString()+"/"+motherNeedNum.ToString();
		}
	}
	#endregion

	/// <summary>
	/// リストの現在の使用量
	/// </summary>
	private int getSendNum(int type){
		// Sums mNum over every send entry of the side, item and horse entries alike; an unknown
		// type gives 0.
		int total = 0;
		if(type == FATHER){
			foreach(_NetTask.ObjectData item in sendObjectFather){
				total += (int)item.mNum;
			}
		} else if (type == MOTHER) {
			foreach(_NetTask.ObjectData item in sendObjectMother){
				total += (int)item.mNum;
			}
		}
		return total;
	}

	/// <summary>
	/// nextボタンをおしたときの処理
	/// </summary>
	private void OnClickNextButton(IUIObject obj)
	{
		Debug.Log("nextButton!!");
		// Marks the reveal state read by cangeHorse and reset by onBackNext.
		nextFlag = true;
		nextBg.SetActive (true);
		// The reveal animation runs on its own and locks input until it ends.
		StartCoroutine (changeNextState());
		// The undo and awaken buttons are wired only here, so neither does anything before the
		// next button is used.
		backNextButton.SetValueChangedDelegate(onBackNext);
		kakuseiButton.SetValueChangedDelegate(OnClickKakusei);
		OrijinalHorse.set(horseData.mOriginalHorse,horseData.mOriginalHorse.mUniqueID);
	}
	/// <summary>
	/// Panel held at y scale 0 and grown in during the reveal, then collapsed again when the result
	/// sequence starts.
	/// </summary>
	public GameObject pasent;
	/// <summary>
	/// Loaded with the recipe's original horse when the next button is pressed; it is flown forward
	/// and hidden during the result sequence.
	/// </summary>
	public DepotItem OrijinalHorse;
	public UIButton kakuseiButton;
	/// <summary>
	/// Wired to onBack once a successful reply arrives.
	/// </summary>
	public UIButton backButton1;
	
	/// <summary>
	/// wordSucces and the success flashes are used when mMixHorseResult is 0; the great textures
	/// are used for any other value.
	/// </summary>
	public Texture wordSucces;
	public Texture wordGreatSucces;
	public Texture flashsuccess;
	public Texture flashgreat;
	public Texture flashresultsuccess;
	public Texture flashresultgreat;
	
	public GameObject wordTexture;
	public GameObject wordTexture2;
	public GameObject flashSuccessObj;
	public GameObject resultTextTexUnder;
	public GameObject resultGuruGuruFlash;
	public GameObject resultTextFlush;

	/// <summary>
	/// Shown for the shatter moment of the result sequence and hidden again once the result text
	/// appears.
	/// </summary>
	public GameObject arousal_card_shatter;
	
	/// <summary>
	/// 覚醒ボタンを押したら素材と補助アイテムをサーバーへ送信する
	/// </summary>
	private void OnClickKakusei(IUIObject obj){
		Debug.Log("KaKuSeI Push!!");
		
		// Father and mother choices are merged into one list, with unchosen (mNum 0) entries
		// dropped.
		List<_NetTask.ObjectData> data = new List<_NetTask.ObjectData>();
		data.AddRange(sendObjectFather);
		data.AddRange(sendObjectMother);
		data.RemoveAll(item => item.mNum == 0);
		data.RemoveAll(item => item.mNum == 0);
			
		_NetTask.ObjectData[] sendData = data.ToArray();
		//toArray配列へのコピー
		_NetTask.ObjectData[] mOb = new _NetTask.ObjectData[7];
		int num = mOb.Length - sendData.Length;
		for (int i = 0; i < mOb.Length; i++) {//0から6まで繰り返す
			_NetTask.ObjectData newOb = new _NetTask.ObjectData();
			mOb[i] = newOb;
		}

		for(int j = 0; j < sendData.Length ; j++){
			mOb[j] = sendData[j];
		}
		uint mMixHorseID = horseData.mMixHorseID;
		// Exactly three helper slots, read from mixHorseCard[0] to [2], carrying zero counts for
		// unused helpers.
		_NetTask.ObjectData[] mHelperItem = new _NetTask.ObjectData[3];
		for (int i = 0; i < mHelperItem.Length; i++) {
			mHelperItem[i] = new _NetTask.ObjectData();
			mHelperItem[i].mObjectType =  mixHorseCard[i].useitem.mObjectType;
			mHelperItem[i].mNum = (uint)mixHorseCard[i].itemNum;
		}

		StartCoroutine (getMixHorse(mOb,mMixHorseID,mHelperItem));
	}
	
	/// <summary>
	/// 演出をもろもろを行うコルーチン
	/// </summary>
	private IEnumerator changeNextState(){
		// Input stays locked for the whole reveal and is unlocked after the final wait.
		UIManager.instance.LockInput();
		
		twoHorse.gameObject.SetActive(false);
		twoHorse.GetComponent<Animator>().speed = 0 ;
		
		// for show cards animation
		pasent.transform.localScale = new Vector3(1,0,1);
		kakuseiButtonObj.transform.localScale = new Vector3(1,0,1);

		// for Horse
		successTextObj.transform.position = successTextObjPos;

		failureTextObj.transform.position = failureTextObjPos;

		umao.transform.position = umaoPos;
		// mRatioAdjustment is in hundredths of a percent, so 500 is shown as 5%.
		umaoText.Text = "成功でも次回\n大成功確率が\n" + (horseData.mRatioAdjustment/100).ToString() +"%あがるで！";

		umako.transform.position = umakoPos;
		
		// 初期の確率表示
		successProbText.Text = (textSuccessNum/100).ToString() + "%";
		failureProbText.Text = (textfailureNum/100).ToString() + "%";
		// for Text
		successProbText.gameObject.transform.localScale = successProbTextScale;
		failureProbText.gameObject.transform.localScale = successProbTextScale;
		GameObject successProb = successProbText.gameObject;
		GameObject failureProb = failureProbText.gameObject;
		
		// Waits one frame so the reset layout is applied before the flash and tweens start.
		yield return null;
		// for flush	
		orijinalObjFlash.GetComponent<ButtonFlush>().Invoke();
		// Timeline: flash, 0.8 s, panel grows over 1 s with the sound, 0.3 s, then two-second
		// slides; the closing 2.2 s wait covers those slides.
		yield return new WaitForSeconds(0.8f);

		iTween.ScaleTo(pasent.gameObject,iTween.Hash("y",1,"time",1));
		nextBtnSE();
		yield return new WaitForSeconds(0.3f);
		
		// umao and umako rise from y -450 to -255 while the outcome horses and texts move from
		// ±700 to ±350.
		iTween.MoveTo(umao.gameObject,new Vector3(-335,-255,-11),2);
		iTween.MoveTo(umako.gameObject,new Vector3(335,-255,-11),2);

		// for cards
		iTween.MoveTo(cards.gameObject,new Vector3(0,0,-10),2);

		// for successHorse and successTextObj
		iTween.MoveTo(SuccessNextHorse.gameObject, new Vector3(350,30,-10.2f),2);
		iTween.MoveTo(successTextObj.gameObject,iTween.Hash("x",350,"time",2.0f));
		
		// for failureHorse & failureTextObj
		iTween.MoveTo(FailureNextHorse.gameObject, new Vector3(-350,30,-10.2f),2);
		iTween.MoveTo(failureTextObj.gameObject,iTween.Hash("x",-350,"time",2.0f));
		iTween.ScaleTo(kakuseiButtonObj.gameObject,iTween.Hash("y",1,"time",1));
		iTween.ScaleTo(successProb,iTween.Hash("y",1,"time",1));
		iTween.ScaleTo(failureProb,iTween.Hash("y",1,"time",1));
		
		yield return new WaitForSeconds(2.2f);
		UIManager.instance.UnlockInput();
	}

	private void onBack(IUIObject obj){
		// Clearing the recipe before leaving means this screen's Start will not run with stale
		// data if it is opened again without a new one.
		mGameCtx.MixHorse = null;
		kakuseiFlushObj.SetActive(false);
		GameContext.instance.ChangeScene(GameContext.Scene.MixHorseSelect);
	}

	/// <summary>
	/// 変数を初期化
	/// </summary>
	private void onBackNext(IUIObject obj){
		// Puts every object moved or scaled by changeNextState back to its pre-reveal layout so
		// the user can adjust choices and press next again.
		nextFlag = false;
		twoHorse.gameObject.SetActive(true);
		SuccessHorse.gameObject.transform.position = horseDefaultPos;
		FailureHorse.gameObject.transform.position = horseDefaultPos;
		SuccessHorse.gameObject.transform.localScale = horseDefaultScale;
		FailureHorse.gameObject.transform.localScale = horseDefaultScale;
		SuccessNextHorse.gameObject.transform.position = successHorsePos;
		FailureNextHorse.gameObject.transform.position = failureHorsePos;
		// Cards return to y -155; changeNextState slides them to y 0.
		cards.gameObject.transform.position = new Vector3(0,-155,0);
		rarityFlash.gameObject.transform.position = rarityFlashPos;
		rarityFlash.gameObject.transform.localScale = new Vector3(1,1,1);


		// These literals match horseDefaultPos, horseDefaultScale and the y and z of
		// rarityIconPos.
		OrijinalHorse.gameObject.transform.position =  new Vector3(0,-70,-10.2f);
		OrijinalHorse.gameObject.transform.localScale = new Vector3(0.8f,0.8f,1);
		rarityIcon.gameObject.transform.position = new Vector3(0,117,-10.2f);

		// for animation
		pasent.transform.localScale = new Vector3(1,0,1);
		kakuseiButtonObj.transform.localScale = new Vector3(1,0,1);
		
		successTextObj.transform.position = successTextObjPos;
		failureTextObj.transform.position = failureTextObjPos;
		umao.transform.position = umaoPos;
		umako.transform.position = umakoPos;

		// for text
		successProbText.gameObject.transform.localScale = successProbTextScale;
		failureProbText.gameObject.transform.localScale = successProbTextScale;

		// for resultHorse
		resultHorse.gameObject.SetActive(false);
		resultHorse.gameObject.transform.localScale = new Vector3(1.8f,1.8f,1);
		OrijinalHorse.gameObject.SetActive(true);
		nextBg.SetActive(false);
		wordTexture.gameObject.SetActive(false);
		twoHorse.GetComponent<Animator>().speed = 1 ;
		DebuginitPos();
	}
	/// <summary>
	/// 遷移戻すときの一行除去ようめんどうなので、、、、
	/// </summary>
	private void DebuginitPos(){
		// resultTextTexUnder goes back to y -375; the result sequence moves it to y -235.
		resultTextTexUnder.transform.position = new Vector3(0,-375,-20);
	}

	/// <summary>
	/// クリック時 状態
	/// </summary>
	private void OnClickClose(IUIObject obj)
	{
		// LevelLoaderが動いていれば閉じる処理をしない
		if (LevelLoader.exist()) {
			return;
		}

		stopBGM();
		// The delegate is removed so further clicks during the scene change do not run this again.
		buttonClose_.RemoveValueChangedDelegate(OnClickClose);
		kakuseiFlushObj.SetActive(false);
		mGameCtx.MixHorse = null;
		GameContext.instance.ChangeScene(GameContext.Scene.Main);
	}
	
	/// <summary>
	/// ItemType から _NetTask.ObjectData を見つける
	/// </summary>
	public _NetTask.ObjectData getItemData(int ObjectId){
		// Always returns a new ObjectData with the requested type; mNum comes from the first
		// matching inventory entry, or stays at its default when none matches.
		_NetTask.ObjectData itemData = new _NetTask.ObjectData();
		itemData.mObjectType = (ushort)ObjectId;
		foreach(_NetTask.ObjectData data in GameContext.instance.mUserData.mInventories){
			if(ObjectId == data.mObjectType){
				itemData.mNum = data.mNum;
				break;
			}
		}
		return itemData;
	}

	/// <summary>
	/// 馬のIDから馬の数を取ってくる
	/// </summary>
	/// <returns>The horse data.</returns>
	/// <param name="ObjectId">Object identifier.</param>
	public _NetTask.ObjectData getHorseData(int ObjectId){
		// Counts owned item horses with the given ID: three horses with ID 7 give mNum 3, none
		// gives 0.
		_NetTask.ObjectData horseCount = new _NetTask.ObjectData();
		horseCount.mObjectType = (ushort)ObjectId;
		foreach(_NetTask.ItemHorseData data in GameContext.instance.mUserData.mItemHorse){
			if(data.mItemHorseID == ObjectId){
				horseCount.mNum++;
			}
		}
		return horseCount;
	}

	/// <summary>
	/// BGMをプレイする
	/// </summary>
	public void playBGM()
	{
		// Creates the BGM only once; later calls do nothing while bgm_ is set.
		if(null == bgm_) {
			GameObject obj_ = GameObject.Instantiate(bgmPrefab_) as GameObject;
			obj_.transform.parent = transform;
			bgm_ = obj_.GetComponent<AudioFadeEffect>();
			bgm_.play();
		}
	}

	/// <summary>
	/// BGMを止める
	/// </summary>
	public void stopBGM()
	{
		// Clears bgm_ after stopping so playBGM can start a new one.
		if(bgm_ != null) {
			bgm_.stopOverScene();
			bgm_ = null;
		}
	}
	private AudioFadeEffect bgm_;


	/// <summary>
	/// 演出を元の馬に戻す
	/// </summary>
	private void cangeHorse(){
		// Before the reveal each call swaps which outcome horse is shown; during it both are
		// forced visible.
		if(nextFlag == false){
			Debug.Log("cangeHorseCard");
			if(SuccessHorse.gameObject.activeSelf == true){
				SuccessHorse.gameObject.SetActive(false);
				FailureHorse.gameObject.SetActive(true);
			}
			else{
				SuccessHorse.gameObject.SetActive(true);
				FailureHorse.gameObject.SetActive(false);
			}
		} else if(nextFlag == true){
			if(SuccessHorse.gameObject.activeSelf == false || FailureHorse.gameObject.activeSelf == false){
				SuccessHorse.gameObject.SetActive(true);
				FailureHorse.gameObject.SetActive(true);
			}
		}
	}






	/// <summary>
	/// 使った桃を持ち物に反映させる
	/// </summary>
	private void useItem( _NetTask.ObjectData[] HelperItem){
		// Subtracts each used count from the first inventory entry with the same type, in place;
		// blank slots carry mNum 0 and subtract nothing.
		if(GameContext.instance != null){
			_NetTask.ObjectData[] objectdata = GameContext.instance.mUserData.mInventories;
			foreach(_NetTask.ObjectData used in HelperItem){
				foreach(_NetTask.ObjectData set in objectdata){
					if(set.mObjectType == used.mObjectType){
						set.mNum = set.mNum - used.mNum;
						break;
					}
				}
			}
			// Writes the same array back to the user data.
			GameContext.instance.mUserData.mInventories = objectdata;
		}
	}
	
	/// <summary>
	/// 使った用の馬を消す
	/// </summary>
	private void useHorse(_NetTask.ItemHorseData[] mItemHorse){
		// Works on a copy of the owned horses; each consumed horse removes at most one entry
		// matching both mUniqueID and mItemHorseID, searching from the end.
		_NetTask.ItemHorseData[] objdata = GameContext.instance.mUserData.mItemHorse;
		List<_NetTask.ItemHorseData> data = new List<_NetTask.ItemHorseData>();
		data.AddRange(objdata);
		foreach(_NetTask.ItemHorseData used in mItemHorse){
			for(int i = data.Count - 1; i >= 0; i--){
				_NetTask.ItemHorseData set = data[i];
				if(set.mUniqueID == used.mUniqueID && used.mItemHorseID == set.mItemHorseID){
					data.Remove(data[i]);
					break;
				}
			}
		}
		// Replaces the user's horse array with the trimmed copy.
		GameContext.instance.mUserData.mItemHorse = data.ToArray();
	}

	public GameObject nextBg;
	/// <summary>
	/// Needs at least two prefabs, because makeKirakira alternates between index 0 and 1.
	/// </summary>
	public GameObject[] kirakira;
	int kirakiraId;
	
	/// <summary>
	/// キラキラ切り替えメソッド
	/// </summary>
	private void makeKirakira(){
		// XOR with 1 flips the index between 0 and 1; from the initial 0 the first call uses
		// kirakira[1].
		kirakiraId = kirakiraId ^ 1;
		GameObject kirakira_ = UnityEngine.Object.Instantiate(kirakira[kirakiraId]) as GameObject;
		kirakira_.transform.parent = resultHorse.gameObject.transform;
	}
	/// <summary>
	/// Same alternation as makeKirakira, but parented to the given object.
	/// </summary>
	private void debugkirakira(GameObject gobj){
		kirakiraId = kirakiraId ^ 1;
		GameObject kirakira_ = UnityEngine.Object.Instantiate(kirakira[kirakiraId]) as GameObject;
		kirakira_.transform.parent = gobj.gameObject.transform;
	}
	
	private IEnumerator getMixHorse(_NetTask.ObjectData[] mOb, uint mMixHorseID,_NetTask.ObjectData[] mHelperItem){
		for(int i=0; i < mHelperItem.Length; i++){
			Debug.Log("mHelperItem["+i.ToString()+"].type="+ mHelperItem[i].mObjectType.ToString()+":mNum="+mHelperItem[i].mNum.ToString());
		}
		for(int i=0; i < mOb.Length; i++){
			Debug.Log("mOb.ID="+ mOb[i].mObjectType.ToString()+":mNum="+mOb[i].mNum.ToString());
		}
		Debug.Log("MixHorseRepPacket send!!");			
		// Request carries the user ID, the recipe's mMixHorseID, the seven material slots and the
		// three helper slots.
		var task = new _NetTask.TaskBase(new _NetTask.MixHorseReqPacket{mUserID = mGameCtx.mUserData.mUserID,mMixHorseID = mMixHorseID,mObj = mOb,mHelperItem = mHelperItem});
		
		// Input is locked for the whole exchange; the success path unlocks it at the end of the
		// sequence.
		UIManager.instance.LockInput();
		// Polls the task once per frame; only STAT_DONE is handled, any other status just yields
		// and polls again.
		while(task != null) {
			task.Proc();
			switch(task.GetStat()) {
			case _NetTask.TaskBase.TASK_STAT.STAT_DONE:
				var result = task.GetResult() as _NetTask.MixHorseRepPacket;
				Debug.Log("MixHorseRepPacket mServerResult: " +result.mServerResult.reply_code);
				// Local ownership is updated only after the server accepts: helpers, then the
				// horses the server lists as consumed, then the materials.
				if(result.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK) {
					//使用した物を所持品から消す
					useItem(mHelperItem);//アイテム
					useHorse(result.mHorseID);//馬
					useItem(mOb);//馬用マージ素材
					
					Debug.Log("result.mMixHorseResult=" +result.mMixHorseResult
						+"mResultObject type="
							+result.mResultObject.mObjectType
							+":mNum="
							+result.mResultObject.mNum
					);
					
					foreach(_NetTask.ItemHorseData data in result.mHorseID){
						Debug.Log("消費した馬 uniqueId="+data.mUniqueID.ToString()+":mItemHorseID="+data.mItemHorseID.ToString());
					}

					NoahUnity.Noah.Instance.Commit(NoahHandler.action_id_02, null);

					#region + shinka/success/result

					// 成功か失敗か
					Texture resultTex;
					// A result of 0 shows the failure horse with the plain word texture; any other
					// value shows the success horse with the great word texture.
					if(result.mMixHorseResult == 0){// 失敗
						resultHorse.set(horseData.mFailureHorse,horseData.mFailureHorse.mUniqueID);
						resultTex = wordSucces;
						Debug.Log("排出演出id=" + horseData.mFailureHorse.mUniqueID.ToString());

						_NetTask.ObjectData resultObjdata = new _NetTask.ObjectData();
						// The looked-up result object is only logged.
						resultObjdata = getHorseData(result.mResultObject.mObjectType);
						Debug.Log("mResultObject nomal =" + resultObjdata.mObjectType.ToString());

					} else {//大成功以上
						resultHorse.set(horseData.mSuccessHorse,horseData.mSuccessHorse.mUniqueID);
						resultTex = wordGreatSucces;
						Debug.Log("排出演出id=" + horseData.mSuccessHorse.mUniqueID.ToString());

						_NetTask.ObjectData resultObjdata = new _NetTask.ObjectData();
						resultObjdata = getHorseData(result.mResultObject.mObjectType);
						Debug.Log("mResultObject greate =" + resultObjdata.mObjectType.ToString());
						
					}
					wordTexture.GetComponent <Renderer>().material.mainTexture = resultTex;
					// Hidden so the reveal cannot be undone once the server has committed the
					// merge.
					backNextButton.gameObject.SetActive(false);
					
					// 強化が始まる
					flashBG.SetActive(true);
					backButton1.SetValueChangedDelegate(onBack);
					yield return null;

					// canvasFlash & move rarityIcon,OrijinalHorse Position and Angle
					playSE(AudioPackMixHorseSE.DECISION);
					flashBG.GetComponent<ButtonFlush>().FadeOut();
					
					yield return new WaitForSeconds(0.5f);
					playSE(AudioPackMixHorseSE.BEAM_GUN_CHARG);
					
					iTween.MoveTo(rarityIcon.gameObject,iTween.Hash("y",0,"z",-20.5f,"time",2.0f));
					
					iTween.MoveTo(rarityFlash.gameObject,iTween.Hash("y",0,"z",-10,"time",2.0f));
					iTween.ScaleTo(rarityFlash.gameObject,iTween.Hash("x",2.5f,"y",2.5f,"time",2.0f));
						
					iTween.MoveTo(OrijinalHorse.gameObject.gameObject,
						            iTween.Hash("z",-25,"time",2.0f));
					
					// After 0.1 s the outcome horses and texts slide back to ±700 and the panels,
					// awaken button and rate texts collapse.
					yield return new WaitForSeconds(0.1f);
					// success
					iTween.MoveTo(SuccessNextHorse.gameObject, new Vector3(700,30,-10.2f),2.0f);
					iTween.MoveTo(successTextObj.gameObject,iTween.Hash("x",350,"time",2.0f));
					
					// failure
					iTween.MoveTo(FailureNextHorse.gameObject, new Vector3(-700,30,-10.2f),2.0f);
					iTween.MoveTo(failureTextObj.gameObject,iTween.Hash("x",-350,"time",2.0f));
					iTween.ScaleTo(kakuseiButtonObj.gameObject,iTween.Hash("y",0,"time",1));
					iTween.ScaleTo(pasent.gameObject,iTween.Hash("y",0,"time",1));

					// for Horse
					iTween.MoveTo(OrijinalHorse.gameObject.gameObject,
						iTween.Hash("y",0,"z",-25,"time",2.0f));
					iTween.ScaleTo(OrijinalHorse.gameObject.gameObject,
						            iTween.Hash("x",1.4f,"y",1.4f,"time",1.5f));
						
					iTween.MoveTo(successTextObj.gameObject,new Vector3(700,-95,-11),2);
					iTween.MoveTo(failureTextObj.gameObject,new Vector3(-700,-95,-11),2);
					iTween.MoveTo(umao.gameObject,new Vector3(-335,-450,-11),2);
					iTween.MoveTo(umako.gameObject,new Vector3(335,-450,-11),2);
					iTween.ScaleTo(successProbText.gameObject,iTween.Hash("y",0,"time",1));
					iTween.ScaleTo(failureProbText.gameObject,iTween.Hash("y",0,"time",1));
						
					// After 0.5 s the original-horse flash fades in and the rarity icon is hidden.
					yield return new WaitForSeconds(0.5f);
					// orijinalとUIオブジェクトTime差でFlash
					// for cards disappear
						
					orijinalObjFlash.transform.localScale = new Vector3(1,1,1);
					orijinalObjFlash.GetComponent<ButtonFlush>().FadeIn(1.5f);
					iTween.Stop(kakuseiFlushObj,"Value");
					iTween.Stop(kakuseiFlushObj,"Scale");
					/*rarity shatter*/
					rarityIcon.gameObject.SetActive(false);
						
					//success nomal or great success demo
					flashSuccessObj.SetActive(true);
					// GreatSuccessFlush random
					float rand = Random.Range(0.0f,10.0f);
					Debug.Log("rand="+rand.ToString());
					if(result.mMixHorseResult == 0){// 失敗
						flashSuccessObj.GetComponent<Renderer>().material.mainTexture = flashsuccess;
					}else if(rand > 5){
						flashSuccessObj.GetComponent<Renderer>().material.mainTexture = flashgreat;
					} else {
						flashSuccessObj.GetComponent<Renderer>().material.mainTexture = flashsuccess;
					}
					iTween.ScaleTo(flashSuccessObj.gameObject,
						               iTween.Hash("x",4.5f,"y",
					                           4.5f,"delay",0.0f,"time",5.0f));
						
					iTween.ScaleTo(rarityFlash.gameObject,
						               iTween.Hash("x",0.0f,"y",
					                           0.0f,"delay",2.0f,"time",5.0f));
						
					// 1.5 s, then the shatter effect, the original horse hidden and the background
					// flash fading in over two seconds.
					yield return new WaitForSeconds(1.5f);
					arousal_card_shatter.SetActive(true);

					OrijinalHorse.gameObject.SetActive(false);
						
					flashBG.GetComponent<ButtonFlush>().FadeIn(2);
						
					yield return new WaitForSeconds(1.4f);

					// Explosion sound 1.4 s after the flash, then 0.6 s before the flashes are
					// stopped and hidden.
					playSE(AudioPackMixHorseSE.BOMB);
					yield return new WaitForSeconds(0.6f);

					flashBG.GetComponent<ButtonFlush>().FadeOut(0.5f);
					rarityFlash.GetComponent <RarityFlash> ().stop();

					OrijinalHorse.gameObject.SetActive(false);
					flashSuccessObj.GetComponent <RarityFlash> ().stop();
					flashSuccessObj.SetActive(false);
					
					rarityFlash.SetActive(false);
					// result demo
					resultGuruGuruFlash.SetActive(true);
					resultGuruGuruFlash.transform.localScale = new Vector3(1.8f,1.8f,1);
					if(result.mMixHorseResult == 0){//失敗
						resultGuruGuruFlash.GetComponent<Renderer>().material.mainTexture = flashresultsuccess;
						wordTexture.GetComponent<Renderer>().material.mainTexture = wordSucces;
						wordTexture2.GetComponent<Renderer>().material.mainTexture = wordSucces;
						resultTextFlush.GetComponent<Renderer>().material.mainTexture = wordSucces;
						playSE(AudioPackMixHorseSE.CARD_GOLD);
					} else {
						resultGuruGuruFlash.GetComponent<Renderer>().material.mainTexture = flashresultgreat;
						wordTexture.GetComponent<Renderer>().material.mainTexture = wordGreatSucces;
						wordTexture2.GetComponent<Renderer>().material.mainTexture = wordGreatSucces;
						resultTextFlush.GetComponent<Renderer>().material.mainTexture = wordGreatSucces;
						playSE(AudioPackMixHorseSE.CARD_PRISME);
						// A great result adds 100 sparkle clones under the result horse,
						// alternating between the two prefabs.
						for(int a=0; a < 100; a++){
							makeKirakira();
						}
					}
					
					resultGuruGuruFlash.GetComponent<RarityFlash2>().rotateFlash(3);
					resultHorse.gameObject.SetActive(true);
					wordTexture.gameObject.SetActive(true);
						
					iTween.MoveTo(wordTexture.gameObject,iTween.Hash("x",0,"y",-140,"z",-25,"delay",0.5f,"time",1.5f));
					iTween.MoveTo(wordTexture2.gameObject,iTween.Hash("x",0,"y",-140,"z",-25,"delay",0.5f,"time",1.5f));
						
					//move result horse
					iTween.MoveTo(resultHorse.gameObject,new Vector3(0f,-20f,-23f),2.0f);
						
					iTween.ScaleTo(resultHorse.gameObject,
					              iTween.Hash("x",1.3f,
					            		  "y",1.3f,"time",2.0f));
					yield return new WaitForSeconds(2.0f);
					//moveText
					resultTextFlush.SetActive(true);
					resultTextFlush.GetComponent<ButtonFlush>().FadeOut();
					resultTextTexUnder.SetActive(true);
					iTween.MoveTo(resultTextTexUnder.gameObject,new Vector3(0f,-235f,-20f),1.5f);
					
					arousal_card_shatter.SetActive(false);

					yield return null;
					// The background flash is turned off one frame after the last tween starts,
					// then input is unlocked.
					flashBG.SetActive(false);
						
					UIManager.instance.UnlockInput();
					#endregion
						
					// Setting task to null ends the polling loop once this frame's yield returns.
					task.Term();
					task = null;
				} else {
					// On any non-OK reply the task is terminated, the effects are hidden and a
					// dialog is shown; Dialog_ then handles the scene change, and the coroutine
					// ends with yield break.
					task.Term();
					switch(result.mServerResult.reply_code){
					case _NetTask.SERVER_RESULT.SERVER_ERROR_DB_DATA_NOT_FOUND:
						backNextButton.gameObject.SetActive(false);

						rarityIcon.gameObject.SetActive(false);
						flashSuccessObj.SetActive(false);
						OrijinalHorse.gameObject.SetActive(false);
						flashSuccessObj.SetActive(false);
						rarityFlash.SetActive(false);
						resultGuruGuruFlash.SetActive(false);
						resultHorse.gameObject.SetActive(false);
						wordTexture.gameObject.SetActive(false);
						
                        CommonDialog.createInstance ("競馬の殿堂", "\n\n　エラー\u300097 \n\n 殿堂馬選択画面に移動します　", 
					                             Dialog_, -28f, 0, 0, true, 378, 600);
						yield break;
					case _NetTask.SERVER_RESULT.SERVER_RESULT_NG_INVENTORY_NOT_ENOUGH:
						backNextButton.gameObject.SetActive(false);
						rarityIcon.gameObject.SetActive(false);
						flashSuccessObj.SetActive(false);
						OrijinalHorse.gameObject.SetActive(false);
						flashSuccessObj.SetActive(false);
						rarityFlash.SetActive(false);
						resultGuruGuruFlash.SetActive(false);
						resultHorse.gameObject.SetActive(false);
						wordTexture.gameObject.SetActive(false);
						CommonDialog.createInstance ("競馬の殿堂", "\n\n　エラー\u300013 \n 持ち物が足りません。\n 殿堂馬選択画面に移動します", 
					             Dialog_, -28f, 0, 0, true, 378, 600);
						yield break;
						
					case _NetTask.SERVER_RESULT.SERVER_RESULT_NG_EX_AP_FULL:
						backNextButton.gameObject.SetActive(false);
						rarityIcon.gameObject.SetActive(false);
						flashSuccessObj.SetActive(false);
						OrijinalHorse.gameObject.SetActive(false);
						flashSuccessObj.SetActive(false);
						rarityFlash.SetActive(false);
						resultGuruGuruFlash.SetActive(true);
						resultHorse.gameObject.SetActive(false);
						wordTexture.gameObject.SetActive(false);
						CommonDialog.createInstance ("競馬の殿堂", "\n\n　エラー\u300039 \n APが一杯です。\n 殿堂馬選択画面に移動します", 
					                             Dialog_, -28f, 0, 0, true, 378, 600);
						yield break;
						
					default:
						backNextButton.gameObject.SetActive(false);
						rarityIcon.gameObject.SetActive(false);
						flashSuccessObj.SetActive(false);
						OrijinalHorse.gameObject.SetActive(false);
						flashSuccessObj.SetActive(false);
						rarityFlash.SetActive(false);
						resultGuruGuruFlash.SetActive(true);
						resultHorse.gameObject.SetActive(false);
						wordTexture.gameObject.SetActive(false);
						// In this case input is unlocked before the dialog is created.
						UIManager.instance.UnlockInput();

						CommonDialog.createInstance ("競馬の殿堂", "\n\n　その他エラー\u300000 \n\n 殿堂馬選択画面に移動します", 
				                             Dialog_, -28f, 0, 0, true, 378, 600);
						yield break;
					}
				}
				break;
			}
			yield return null;
		}
	}

	void Update(){
		// While both sides are full, the set sound plays once per transition to full, and the next
		// button, rarity flash and vMax marker are enabled.
		if(sendOKFather && sendOKMother){ 
			if (seOnceFlag == false) {
				itemSetOkSE();
				seOnceFlag = true;
			}
			nextButon.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			rarityFlash.SetActive(true);
			gauge_vMax.SetActive(true);
			
		}else if(nextButon.controlState == UIButton.CONTROL_STATE.NORMAL) {
			nextButon.SetControlState(UIButton.CONTROL_STATE.DISABLED);
			if (seOnceFlag == true) {
				seOnceFlag = false;
			}
		} else if(rarityFlash.activeSelf == true){
			if (seOnceFlag == true) {
				seOnceFlag = false;
			}
			rarityFlash.SetActive(false);
			gauge_vMax.SetActive(false);
		}
	}
	/// <summary>
	/// Set when the set sound has played for the current full state; cleared when either side stops
	/// being full, so the sound can play again.
	/// </summary>
	private bool seOnceFlag = false;
	
	/// <summary>
	/// ダイアログから値を受けとって次の動作を決める
	/// </summary>
	private void Dialog_(GameObject dialog, int buttonNo){
		Debug.Log("test");
		//buttonNo = 1が遷移
		if(buttonNo == 1){
			mGameCtx.MixHorse = null;
			kakuseiFlushObj.SetActive(false);
			GameContext.instance.ChangeScene(GameContext.Scene.MixHorseSelect);
			Destroy(dialog.gameObject);
		} else if(buttonNo == 0){
			mGameCtx.MixHorse = null;
			kakuseiFlushObj.SetActive(false);
			GameContext.instance.ChangeScene(GameContext.Scene.MixHorseSelect);
			Destroy(dialog.gameObject);
		}
	}
}
