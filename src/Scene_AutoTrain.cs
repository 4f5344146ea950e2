/*
 * Runs a Unity scene where the player chooses feed items and item horses to fill a heart gauge for
 * the current horse, then sends a grow request that is either timed or finished at once by paying
 * CP. Start loads the horse and the level table, then either builds the sorted feed and horse
 * lists (when m_grow_center_used is true) or moves mode_ into a first-use or tutorial flow. Update
 * calls mode_.Proc every frame, and methods named after State values, such as WaitEffect_Init and
 * WaitEffect_Proc, hold the work for each state. total_ adds up the point value of every entry
 * passed to add, and setValue turns it into a heart level, a comment and a face. lock_ blocks most
 * input while a list is being built, a reset runs or a request is pending, and loadFlag_ records
 * which lists already exist. After a CP grow, horseParameterUp waits on finishGrowState_, which
 * the dialog and button callbacks move forward, to show stat gains before the scene returns to
 * Main.
 */
using System;
using System.Collections;
using System.Text;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 輸出自動育成シーン用スクリプト
/// </summary>
public class Scene_AutoTrain : MonoBehaviour
{
	/// <summary>
	/// ダイアログのＩＤ
	/// </summary>
	private enum DialogID
	{
		/// <summary>
		/// FinishGrow is used after a CP grow and StartGrow after a normal grow; createDialog gives
		/// each its own face texture and callback.
		/// </summary>
		FinishGrow = 0,
		StartGrow = 1,
	}

	/// <summary>
	/// リストの種類
	/// </summary>
	private enum Type
	{
		/// <summary>
		/// Picks the data array, scroll list and loadFlag_ bit (0x1 for Food, 0x2 for Horse) that
		/// changeState and update work on.
		/// </summary>
		Food = 0,
		Horse = 1,
	}

	/// <summary>
	/// 食材と馬そのもののエントリー
	/// </summary>
	public class Entry
	{
		/// <summary>
		/// The scene compares num_ with the owned count: it starts at food_.mNum for feeds and at 1
		/// for horses, and a feed with num_ below mNum, or a horse with num_ at 0 or less, counts
		/// as chosen.
		/// </summary>
		public uint num_;
		/// <summary>
		/// The create methods set exactly one of food_ and horse_; getValue checks food_ first.
		/// </summary>
		public _NetTask.ObjectData food_;
		public _NetTask.ItemHorseData horse_;
		/// <summary>
		/// Two-way link to the widget made in update; it stays null until that tab's list is built,
		/// which is why reset checks loadFlag_ before using it.
		/// </summary>
		public AutoTrainEntry entry_;
	}

	/// <summary>
	/// ハート演出の管理
	/// </summary>
	private class HeartAnim
	{
		/// <summary>
		/// Reciprocal of the fill time: once the delay has passed, flow reaches 1 after 0.1 seconds
		/// (0.1 × 10).
		/// </summary>
		private const float InvAnimTime = 10;
		//-------------------------------------------------
		public HeartAnim(float delay, SpriteRoot target)
		{
			this.target_ = target;
			this.delay_ = delay;
			this.time_ = 0;
			// Starts the sprite fully truncated so the heart stays hidden until its delay.
			// HeartPump passes null here and sets target_ itself, so this call is skipped for it.
			if (target_) target_.TruncateTop(0);
		}
		//-------------------------------------------------
		public virtual bool update()
		{
			// Returns true when finished so Update can drop it. Example: with delay 0.8, at time
			// 0.85 flow is 0.5 and half the sprite shows; after 0.9 it is set to 1 and the
			// animation ends.
			this.time_ += Time.deltaTime;
			if (this.time_ > this.delay_)
			{
				float flow = (this.time_ - this.delay_) * HeartAnim.InvAnimTime;
				if (flow > 1)
				{
					target_.TruncateTop(1);
					return true;
				}
				target_.TruncateTop(flow);
			}
			return false;
		}
		//-------------------------------------------------
		protected SpriteRoot target_;
		private float delay_;
		protected float time_;
	}

	/// <summary>
	/// ハート演出の管理
	/// </summary>
	private class HeartPump : HeartAnim
	{
		/// <summary>
		/// Time is counted from construction: after this wait, each frame sets a random scale from
		/// 1.3 to 1.7 for 0.3 seconds, and the animation ends with the scale set to 1.5.
		/// </summary>
		private const float AnimTime = 0.832f;
		//-------------------------------------------------
		public HeartPump(float delay, SpriteRoot target)
			: base(delay, null)
		{
			this.target_ = target;
		}
		//-------------------------------
		public override bool update()
		{
			this.time_ += Time.deltaTime;
			if (this.time_ > HeartPump.AnimTime)
			{
				float scale = UnityEngine.Random.Range(1.3f, 1.7f);
				this.target_.transform.localScale = new Vector3(scale, scale, 1f);
				float flow = (this.time_ - HeartPump.AnimTime);
				if (flow > 0.3f)
				{
					this.target_.transform.localScale = new Vector3(1.5f, 1.5f, 1.0f);
					return true;
				}
			}
			return false;
		}
		//-------------------------------------------------
	}

	/// <summary>
	/// ハートの最大数
	/// </summary>
	private uint MaxValue = 100;

	private const int NumHistories = 3;
	/// <summary>
	/// Items per row container; update adds a row to the scroll list every time this many items are
	/// placed, and addToRow puts them two to a column.
	/// </summary>
	private const int NumInBlock = 10;
	private const float ItemSize = 128;
	private const float HalfItemSize = ItemSize * 0.5f;
	/// <summary>
	/// Gap between hearts that light up in the same setHeart call; for example, the third new heart
	/// starts at 0.8 + 2 × 0.033 seconds.
	/// </summary>
	private const float HeartFillDelay = 0.033f;

	/// <summary>
	/// ハートのアニメーション
	/// </summary>
	private ArrayList heartAnims_ = new ArrayList();

	/// <summary>
	/// テキスト
	/// </summary>
	public SpriteText valueText_;

	/// <summary>
	/// ボタン
	/// </summary>
	public UIButton resetButton_;
	public UIButton autoTrainCPButton_;
	public UIButton closeButton_;

	/// <summary>
	/// RowでまとめたScrollList
	/// </summary>
	public UIScrollList foodScrollList_;
	public UIScrollList horseScrollList_;

	/// <summary>
	/// タブ
	/// </summary>
	public UIPanelTab tabFeed_;
	public UIPanelTab tabHorse_;
	/// <summary>
	/// ハートの親
	/// </summary>
	public GameObject[] heart_;

	/// <summary>
	/// バックボード上の解説文
	/// </summary>
	public SpriteText comment_;

	public inforHorse infoHorse_;

	/// <summary>
	/// カメラ
	/// </summary>
	public Camera mainCamera_;

	/// <summary>
	/// プレハブ
	/// </summary>
	public GameObject bgmPrefab_;
	public GameObject entryPrefab_;
	public GameObject heartPrefab_;
	public GameObject autoTrainDialogPrefab_;
	public GameObject trainingResultPanelPrefab_;
	public GameObject closeButtonPrefab_;
	public GameObject maskPrefab_;
	public GameObject statusPrefab_;

	public Texture2D umao_000_;  // 疲れているうまぞん
	public Texture2D umao_004_;  // 忙しいうまぞん
	public Texture2D umao_010_;  // 優しいうまぞん
	public Texture2D umao_013_;  // いじわるなうまぞん

	/// <summary>
	/// うまぞんのテクスチャのトグル
	/// </summary>
	public UIStateToggleBtn umaoTextures_;

	/// <summary>
	/// 育成ヘルプボタン
	/// </summary>
	public UIButton breedingHelpButton_;

	/// <summary>
	/// エフェクトＳＥ
	/// </summary>
	public GameObject effectSE_;

	/// <summary>
	/// コンテキスト
	/// </summary>
	private GameContext context_;

	/// <summary>
	/// 現在の馬
	/// </summary>
	private _NetTask.HorseData currentHorse_;

	/// <summary>
	/// ＢＧＭ
	/// </summary>
	private AudioFadeEffect bgm_;

	/// <summary>
	/// 食材
	/// </summary>
	private int numFeeds_;
	private Entry[] feeds_;

	/// <summary>
	/// 馬そのもの
	/// </summary>
	private int numHorses_;
	private Entry[] horses_;

	/// <summary>
	/// Bit 0x1 means the feed list is built and bit 0x2 means the horse list is built; changeState
	/// starts a build only when the bit is clear.
	/// </summary>
	private int loadFlag_;
	/// <summary>
	/// Sum of the values of added entries; it can go above MaxValue, and the shown number is capped
	/// in setValue.
	/// </summary>
	private uint total_;
	/// <summary>
	/// Set while a list builds, a reset runs or a grow request is pending; add, reset, close, help
	/// and the train dialog all return early while it is set.
	/// </summary>
	private bool lock_;

	/// <summary>
	/// Count of used history_ slots; OnClickReturn takes from the top and OnClickReset sets it to
	/// zero.
	/// </summary>
	private int numHistroies_;
	private AutoTrainEntry[] history_;

	/// <summary>
	/// Seconds spent in the WaitEffect state.
	/// </summary>
	private float count_;
	/// <summary>
	/// Steps of the CP grow result: Wait until the finish dialog closes, Init while the result
	/// panel runs, LegType after the leg type dialog closes, and End after the panel's close button
	/// is pressed.
	/// </summary>
	private enum FinishGrowState
	{
		Wait = 0,
		Init,
		LegType,
		End,
	}
	private FinishGrowState finishGrowState_;

    /// <summary>
    /// モード
    /// </summary>
	private Util.Mode<Scene_AutoTrain, Scene_AutoTrain.State> mode_;
	/// <summary>
	/// Start sets Init, then First or TutorialInit when m_grow_center_used is false; First leads to
	/// FirstHeartUp, and the tutorial goes on through WaitEffect, WaitStart and End.
	/// </summary>
	private enum State
	{
		Init = 0,
		First,
		FirstConfirm,
		FirstHeartUp,
		TutorialInit,
		WaitEffect,
		WaitStart,
		End,
	}

	/// <summary>
	/// Non-null only when Start found the tutorial object; while it is set, several steps disable
	/// buttons or point at controls, and End_Init destroys it.
	/// </summary>
	private QUEST_NORMAL_106_2 questNormal106_;

    /// <summary>
    /// 更新
    /// </summary>
	private void Update()
	{
		// Runs the mode step first, then steps each heart animation. Finished ones are removed in
		// place, and i grows only when nothing was removed, so no element is skipped.
		this.mode_.Proc();
		int i = 0;
		while (i < this.heartAnims_.Count)
		{
			HeartAnim animObj = this.heartAnims_[i] as HeartAnim;
			if (animObj.update())
			{
				this.heartAnims_.RemoveAt(i);
			}
			else
			{
				i++;
			}
		}
	}

	/// <summary>
	/// ダイアログを作成する
	/// </summary>
	/// <param name="id"></param>
	private void createDialog(DialogID id)
	{
		// The defaults match StartGrow, so any id leaves a texture and callback set.
		var elemId = CommonDialog.ID.StartGrow;
		Texture2D elemTex = this.umao_013_;
		CommonDialog.OnClickButton callback = this.OnClickConfirm;
		CommonDialog.CommonDialogDB elemDB = this.context_.mCommonDialogDB;

		// create elements
		switch (id)
		{
		case DialogID.FinishGrow:
			elemId = CommonDialog.ID.FinishGrow;
			elemTex = this.umao_010_;
			callback = this.OnClickFinish;
			break;
		case DialogID.StartGrow:
			elemId = CommonDialog.ID.StartGrow;
			elemTex = this.umao_013_;
			callback = this.OnClickStartGrow;
			break;
		default:
			break;
		}

		// create an element
		elemDB.setTexture(
			elemTex,
			new Rect(0.0f, 0.0f, 1.0f, 1.0f),
			elemTex.width,
			elemTex.height,
			null);
		// setTexture, createDialog and clear run in this order on the shared dialog DB, so the
		// face texture is in place when the dialog is built.
		elemDB.createDialog(
			elemId,
			callback,
			true,
			-22.0f);
		elemDB.clear();
	}

	/// <summary>
	/// Containerを作成する
	/// </summary>
	/// <returns></returns>
	private UIListItemContainer createContainer()
	{
		// Each row is an empty object on the GUI layer with a UIListItemContainer, which the
		// scroll list takes as one item.
		var rowObject = new GameObject("row");
		rowObject.layer = GameStatic.GUILayer;
		return rowObject.AddComponent<UIListItemContainer>();
	}

	/// <summary>
	/// Containerに追加する
	/// </summary>
	/// <param name="row"></param>
	/// <param name="item"></param>
	/// <param name="count"></param>
	private void addToRow(UIListItemContainer row, GameObject item, int count)
	{
		// Two-row grid: odd counts go to the lower row and each pair shares a column. Examples:
		// count 0 gives (-576, 64), count 1 gives (-576, -64), and count 9 gives (-64, -64).
		float y = ((count & 1) == 1) ? -ItemSize : 0;
		y += HalfItemSize;
		float x = -4.5f * ItemSize + (count / 2) * ItemSize;
		item.transform.parent = row.transform;
		// Only x and y are set; z is lost through the Vector2 cast and becomes 0 when cast back to
		// Vector3.
		var p = (Vector2)(item.transform.localPosition);
		p.x = x;
		p.y = y;
		item.transform.localPosition = (Vector3)p;
	}

	/// <summary>
	/// つまみをロックする
	/// </summary>
	/// <param name="enable"></param>
	private void lockTab(bool enable)
	{
		// false locks both tabs, as changeState does before a build; update passes true when the
		// build finishes.
		this.tabFeed_.controlIsEnabled = enable;
		this.tabHorse_.controlIsEnabled = enable;
	}

	/// <summary>
	/// つまみがロックされているかチェックする
	/// </summary>
	/// <returns></returns>
	private bool isLockTab()
	{
		return (false == this.tabFeed_.controlIsEnabled
			|| false == this.tabFeed_.controlIsEnabled);
	}

	/// <summary>
	/// タブチェックを行う
	/// </summary>
	/// <param name="type"></param>
	private void changeState(Type type)
	{
		switch (type)
		{
		case Type.Food:
			// Builds the list only if its bit is clear; a tab that is already built does nothing
			// here.
			if (0 == (this.loadFlag_ & 0x1))
			{
				this.lockTab(false);
				this.lock_ = true;
				this.StartCoroutine(this.update(type));
			}
			break;

		case Type.Horse:
			if (0 == (this.loadFlag_ & 0x2))
			{
				this.lockTab(false);
				this.lock_ = true;
				this.StartCoroutine(this.update(type));
			}
			break;
		}
	}

	/// <summary>
	/// ハートをセットする
	/// </summary>
	/// <param name="level"></param>
	private void setHeart(int level)
	{
		// The train button is enabled only from level 8 up.
		if (8 > level)
		{
			ObjectUtil.enableButton(false, this.autoTrainCPButton_);
		} else {
			ObjectUtil.enableButton(true, this.autoTrainCPButton_);
		}

		// テキストの切り替えとうまぞんの表情の切り替え
		int commentLevel = 0;
		int umaoFace = 0;
		if (8 <= level)
		{
			// Example: level 8 gives commentLevel 1 and face 1, level 12 gives 5 and face 2, and
			// level 16 gives 9 and face 3; below 8 both stay 0.
			commentLevel = level - 8 + 1; // Lv8以上でAuto1の設定なので
			if (9 <= commentLevel)
			{
				umaoFace = 3;
			}
			else if (5 <= commentLevel)
			{
				umaoFace = 2;
			}
			else
			{
				umaoFace = 1;
			}
		}

		// 新生自動育成の解説文
		var builder = GameStatic.getTempStrBuilder();
		// The lookup key is "Auto" plus commentLevel clamped to the heart count, read from the
		// common text table.
		builder.AppendFormat("Auto{0}", Mathf.Clamp(commentLevel, 0, this.heart_.Length));
		var table = GameStatic.instance.getTable(GameStatic.TableID.CommonText);
		string text = table.get(builder.ToString());
		comment_.Text = text;
		umaoTextures_.SetState(umaoFace);

		// 点灯のチェック開始位置
		int indexBegin = this.heart_.Length;
		for (int i = 0; i < this.heart_.Length; ++i)
		{
			if (false == this.heart_[i].transform.GetChild(0).gameObject.activeInHierarchy)
			{
				indexBegin = i;
				break;
			}
		}

		// 減った時はアニメーションをクリアする
		if (indexBegin > level)
		{
			this.heartAnims_.Clear();
		}

		// 新たに増えた分だけアニメーション追加
		float delay = 0.8f;
		// Only hearts not yet active are turned on and animated, starting at 0.8 s and each 0.033
		// s after the one before. level must not exceed heart_.Length.
		for (int i = 0; i < level; ++i)
		{
			var heart = this.heart_[i].transform.GetChild(0).gameObject;
			if (false == heart.activeInHierarchy)
			{
				heart.SetActive(true);
				this.heartAnims_.Add(
					new HeartAnim(delay, heart.GetComponent<SimpleSprite>()));
				delay += HeartFillDelay;
			}
		}
		// 減った分は消去
		for (int i = level; i < this.heart_.Length; ++i)
		{
			this.heart_[i].transform.GetChild(0).gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// レベルを計算する
	/// </summary>
	/// <param name="value"></param>
	/// <returns></returns>
	private int calcLevel(uint value)
	{
		// Level is one more than the highest index whose threshold is at most value. With {10, 30,
		// 60}, 35 gives 2 and 5 gives 0; for an ascending table this is the number of thresholds
		// reached.
		var growParam = this.context_.mUserData.mGrowParam;
		int level = 0;
		for (int i = 0; i < growParam.mLevelTbl.Length; ++i)
		{
			if (growParam.mLevelTbl[i] <= value)
			{
				level = i + 1;
			}
		}
		//
		return level;
	}

	/// <summary>
	/// ゲージの設定
	/// </summary>
	/// <param name="value"></param>
	private void setValue(uint value)
	{
		// The level uses the raw value, but the text caps it, so 120 with a cap of 100 shows
		// 100/100.
		int level = this.calcLevel(value);

		this.setHeart(level);

		value = (this.MaxValue < value) ? this.MaxValue : value;

		this.valueText_.Text = string.Format("{0}/{1} level {2}",
			value, this.MaxValue, level);
	}

	/// <summary>
	/// リターンボタンの設定
	/// </summary>
	private void setReturnButton()
	{
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <returns></returns>
	private IEnumerator Start()
	{
		// If no current horse is set, Start goes back to Main before touching anything else.
		context_ = GameContext.instance;
		currentHorse_ = context_.mCurrHorseData;
		if (null == currentHorse_)
		{
			// おかしい
			context_.ChangeScene(GameContext.Scene.Main);
			yield break;
		}

		// 育成馬情報
		this.infoHorse_.set(currentHorse_, new Vector3(-178f, -15f, -1.1f), new Vector3(1.15f, 1f, 1f));

		// MaxValue 先にSV側の値で色々する。
		var growParam = this.context_.mUserData.mGrowParam;
		// The gauge cap becomes the last level threshold, so a full gauge equals the top level;
		// the table must not be empty.
		this.MaxValue = growParam.mLevelTbl[growParam.mLevelTbl.Length - 1];

		//
		this.closeButton_.SetValueChangedDelegate(this.OnClickClose);

		// ＳＥをセット
		AudioDB auDB = context_.mAudioDB;
		var ok = auDB.get(AudioDB.Category.System, (int)AudioDB.System.kettei);
		this.resetButton_.soundOnClick = ok;
		this.autoTrainCPButton_.soundOnClick = ok;
		this.tabFeed_.soundToPlay = ok;
		this.tabHorse_.soundToPlay = ok;
		var cancel = auDB.get(AudioDB.Category.System, (int)AudioDB.System.cancel);
		this.closeButton_.soundOnClick = cancel;

		// 状態変数
		this.mode_ = new Util.Mode<Scene_AutoTrain, Scene_AutoTrain.State>(this);
		this.mode_.Set(State.Init);

		this.playBGM();

		LevelLoader.startWipeOut();

		// total_ is 0 here, so this draws the empty gauge and sets the level 0 comment and face.
		this.setValue(this.total_);

		// On a normal visit, feeds and then horses are built on separate frames and the feed tab
		// is shown; otherwise no lists are built and the first-use or tutorial mode is chosen.
		if (context_.m_grow_center_used) {

			// 食材をセットしてリストに追加する
			yield return 0;
			this.createFoodEntries();

			// 馬をセットしてリストに追加する
			yield return 0;
			this.createHorseEntries();

			// 切り替えする
			this.changeState(Scene_AutoTrain.Type.Food);

			// 解放
			this.lock_ = false;

			//
			yield return 0;
		}
		else
		{
			//

			yield return 0;

			//チュートリアルのチェックもかねて
			var questNormal106 = QUEST_NORMAL_106_2.find();

			// If the tutorial object is found, the tutorial flow runs; otherwise the first-use
			// explanation runs.
			if (null != questNormal106) {
				questNormal106_ = questNormal106.GetComponent <QUEST_NORMAL_106_2>();
				mode_.Set(State.TutorialInit);
			} else {
				this.mode_.Set(State.First);
			}
		}

		//

		this.context_.setMainCamera(this.mainCamera_);

		//

		this.resetButton_.SetValueChangedDelegate(this.OnClickReset);
		// Apart from close, hooked earlier, handlers are attached only after setup, so clicks
		// during the frames above are not handled.
		this.autoTrainCPButton_.SetValueChangedDelegate(this.OnClickTrainSelect);
		this.tabFeed_.SetValueChangedDelegate(this.OnClickTab);
		this.tabHorse_.SetValueChangedDelegate(this.OnClickTab);
		this.breedingHelpButton_.SetValueChangedDelegate(this.OnClickBreedingHelp);

		// リターンボタン設定
		this.setReturnButton();
	}

	/// <summary>
	/// ＢＧＭを再生する
	/// </summary>
	public void playBGM()
	{
		// Creates the BGM object once, as a child of this scene; stopBGM clears bgm_, so a later
		// call creates a new one.
		if (null == this.bgm_)
		{
			var m = Instantiate(this.bgmPrefab_) as GameObject;
			m.transform.parent = this.transform;
			this.bgm_ = m.GetComponent<AudioFadeEffect>();
			this.bgm_.play();
		}
	}

	/// <summary>
	/// ＢＧＭを停止する
	/// </summary>
	private void stopBGM()
	{
		if (null != this.bgm_)
		{
			this.bgm_.stopOverScene();
			this.bgm_ = null;
		}
	}

	/// <summary>
	/// ダイアログを表示して育成状態戻る
	/// </summary>
	/// <param name="obj"></param>
	private void OnClickClose(IUIObject obj)
	{
		// Other code calls this with null to leave the scene; it does nothing while lock_ is set.
		if (this.lock_) return;

		//
		this.stopBGM();

		//
		GameContext.GC();

		// メインに戻る
		this.context_.ChangeScene(GameContext.Scene.Main);
	}

	/// <summary>
	/// 育成ヘルプを開く
	/// </summary>
	/// <param name="obj"></param>
	private void OnClickBreedingHelp(IUIObject obj)
	{
		if (this.lock_) return;
		//
		WebView.openWebView(GameContext.createGenerationHelpURL(), false, false, null, null);
	}

	/// <summary>
	/// 比較関数
	/// </summary>
	/// <param name="v0"></param>
	/// <param name="v1"></param>
	/// <returns></returns>
	private static bool CompFoodRarity(Entry v0, Entry v1)
	{
		// Compares by mObjectType; Sort.introsort uses it as a less-than test.
		return v0.food_.mObjectType < v1.food_.mObjectType;
	}

	/// <summary>
	/// 食材のエントリーを作成する
	/// </summary>
	private void createFoodEntries()
	{
		// 入ってる可能性を含めて確保(最大数)
		this.feeds_ = new Entry[this.context_.mUserData.mInventories.Length];
		this.numFeeds_ = 0;
		foreach (var food in this.context_.mUserData.mInventories)
		{
			// Skips objects that are not feed, and empty stacks.
			if (!ObjectUtil.isFeed(food.mObjectType)
				|| 0 >= food.mNum)
			{
				continue;
			}

			this.feeds_[this.numFeeds_] = new Entry();
			this.feeds_[this.numFeeds_].num_ = food.mNum;
			this.feeds_[this.numFeeds_].food_ = food;
			this.feeds_[this.numFeeds_].horse_ = null;
			++this.numFeeds_;
		}

		// ソートして実際に使われている分への切り替え
		Sort.introsort<Entry>(this.feeds_, this.numFeeds_, Scene_AutoTrain.CompFoodRarity);
	}

	/// <summary>
	/// 比較関数
	/// </summary>
	/// <param name="v0"></param>
	/// <param name="v1"></param>
	/// <returns></returns>
	static bool CompHorseRarity(Entry v0, Entry v1)
	{
	    // Horses with mRetired 0 sort before retired ones; within the same group a lower
	    // mItemRarity comes first, and ties go by ascending item horse ID.
	    var dataParam = GameContext.instance.mItemHorseDataParam;

	    _NetTask.HorseData v0Data;
	    dataParam.TryGetItemHorseData(v0.horse_.mItemHorseID, out v0Data);
	    _NetTask.HorseData v1Data;
	    dataParam.TryGetItemHorseData(v1.horse_.mItemHorseID, out v1Data);

	    if (v0Data.mRetired != v1Data.mRetired)
	    {
	        if (0 == v0Data.mRetired)
	        {
	            return true;
	        }
	        else {
	            return false;
	        }
	    } 
	    
	    if (v0Data.mItemRarity == v1Data.mItemRarity)
	    {
	        return v0Data.mItemHorseID < v1Data.mItemHorseID;
	    }

	    return v0Data.mItemRarity < v1Data.mItemRarity;
	}

	/// <summary>
	/// 馬そのもののエントリーを作成する
	/// </summary>
	private void createHorseEntries()
	{
		var itemHorseParam = this.context_.mItemHorseDataParam;

		// 先に総数を確保
		this.horses_ = new Entry[this.context_.mUserData.mItemHorse.Length];

		// List作る方向で
		this.numHorses_ = 0;
		foreach (var h in this.context_.mUserData.mItemHorse)
		{
			// Skips zero IDs, one listed object type, horses with no data and horses for which
			// isLongEffectTimeActiveItemHorse is true.
			if (0 >= h.mItemHorseID
				|| 0 >= h.mUniqueID
				|| ObjectUtil.itemHorseIDToItemID(h.mItemHorseID) == _NetTask.OBJECT_TYPE.OBJECT_T6438)
			{
				continue;
			}

			//
			_NetTask.HorseData itemHorse;
			if (!itemHorseParam.TryGetItemHorseData(h.mItemHorseID, out itemHorse))
			{
				continue;
			}

			//
			if (ObjectUtil.isLongEffectTimeActiveItemHorse(itemHorse))
			{
				continue;
			}

			//
			this.horses_[this.numHorses_] = new Entry();
			// num_ 1 means not chosen; checkHorse and horseGrow treat 0 or less as chosen.
			this.horses_[this.numHorses_].num_ = 1;
			this.horses_[this.numHorses_].food_ = null;
			this.horses_[this.numHorses_].horse_ = h;
			++this.numHorses_;
		}

		// 総数から使われている総数分に切り替える
		Sort.introsort<Entry>(this.horses_, this.numHorses_, Scene_AutoTrain.CompHorseRarity);
	}

	/// <summary>
	/// リストを作成して状態更新
	/// </summary>
	/// <param name="type"></param>
	/// <returns></returns>
	private IEnumerator update(Type type)
	{
		//
		var entries = (Type.Food == type) ? this.feeds_ : this.horses_;
		// Each entry gets a widget from entryPrefab_, linked both ways, and widgets are grouped
		// ten to a row container.
		var scroll = (Type.Food == type) ? this.foodScrollList_ : this.horseScrollList_;
		var slider = scroll.gameObject.GetComponent<CustomSlider>();
		int length = (Type.Food == type) ? this.numFeeds_ : this.numHorses_;

		// 作成
		UIListItemContainer container = null;
		int count = 0;
		// Example with 23 entries: rows are added at the 10th and 20th items, each followed by a
		// one-frame wait, and the last 3 are added after the loop, making 3 rows.
		for (int i = 0; i < length; ++i)
		{
			// プレハブから作成して各要素設定
			var obj = Instantiate(this.entryPrefab_) as GameObject;
			var entry = obj.GetComponent<AutoTrainEntry>();
			entry.set(entries[i], this);
			entries[i].entry_ = entry; // 双方向参照する

			// 10を一単位にスクロールバー登録
			if (NumInBlock <= ++count)
			{
				//
				this.addToRow(container, obj, count - 1);
				container.ScanChildren();
				scroll.AddItem(container);
				count = 0;

				// reset
				container = null;

				// スクロールバーの上限を再設定
				slider.setSliderSize();

				//
				yield return 0;
			}
			else
			{
				// 新しく作る
				if (null == container)
				{
					container = this.createContainer();
					var pos = container.transform.position;
					// New row containers are placed at world z 100 before items go in.
					pos.z = 100.0f;
					container.transform.position = pos;
				}

				// 各要素位置設定
				this.addToRow(container, obj, count - 1);
			}
		}

		// 10の余りの分登録
		if (null != container)
		{
			container.ScanChildren();
			scroll.AddItem(container);
		}

		// スクロールバーの上限を再設定
		slider.setSliderSize();

		// 完了登録
		if (Type.Food == type) {
			this.loadFlag_ |= 0x1;
		} else if (Type.Horse == type) {
			this.loadFlag_ |= 0x2;
		}
		this.lock_ = false;
		this.lockTab(true);
	}

	/// <summary>
	/// ボタンの検出
	/// </summary>
	/// <param name="obj"></param>
	private void OnClickTab(IUIObject obj)
	{
		// Only a tab that turns on (Value true) calls changeState.
		if (this.isLockTab()) return;

		// どっちのボタンか判定
		var tab = obj as UIPanelTab;
		if (tab == this.tabFeed_)
		{
			if (this.tabFeed_.Value)
			{
				this.changeState(Type.Food);
			}
		}
		else if (tab == this.tabHorse_)
		{
			if (this.tabHorse_.Value)
			{
				this.changeState(Type.Horse);
			}
		}
	}

	/// <summary>
	/// リセットボタンの検出
	/// </summary>
	/// <param name="obj"></param>
	private void OnClickReset(IUIObject obj)
	{
		// When not locked, it locks and starts reset, which clears the lock when it ends.
		if (!this.lock_)
		{
			this.lock_ = true;
			this.numHistroies_ = 0;
			this.setReturnButton();
			this.StartCoroutine(this.reset());
		}
	}

	/// <summary>
	/// リセットする
	/// </summary>
	/// <returns></returns>
	private IEnumerator reset()
	{
		// The gauge goes to zero first; on later frames each built list's widgets are reset, and
		// lists whose loadFlag_ bit is clear are skipped.
		this.total_ = 0;
		this.setValue(this.total_);

		yield return 0;

		if (0 != (this.loadFlag_ & 0x1))
		{
			for (int i = 0; i < this.numFeeds_; ++i)
			{
				this.feeds_[i].entry_.reset();
			}
		}

		yield return 0;

		if (0 != (this.loadFlag_ & 0x2))
		{
			for (int i = 0; i < this.numHorses_; ++i)
			{
				this.horses_[i].entry_.reset();
			}
		}

		this.lock_ = false;
	}

	/// <summary>
	/// 育成実行ダイアログを表示
	/// </summary>
	/// <param name="obj"></param>
	private void OnClickTrainSelect(IUIObject obj)
	{
		if (!this.lock_)
		{
			var dialog = GameObject.Instantiate(this.autoTrainDialogPrefab_) as GameObject;
			dialog.transform.parent = this.transform;

			// ボタンを取得
			var button = dialog.transform.FindChild("Button").GetComponent<UIButton>();
			var buttonCP = dialog.transform.FindChild("ButtonCP").GetComponent<UIButton>();
			var buttonClose = dialog.transform.FindChild("Close").GetComponent<UIButton>();

			// 取得金額を配置
			SpriteText buttonCPValueText = buttonCP.transform.FindChild("text").GetComponent<SpriteText>();
			SpriteText buttonTimeText = button.transform.FindChild("text_time").GetComponent<SpriteText>();

			// ＳＥを再設定
			AudioDB auDB = context_.mAudioDB;
			var ok = auDB.get(AudioDB.Category.System, (int)AudioDB.System.kettei);
			button.soundOnClick = ok;
			buttonCP.soundOnClick = ok;
			var cancel = auDB.get(AudioDB.Category.System, (int)AudioDB.System.window_close_a);
			buttonClose.soundOnClick = cancel;

			//
			var userData = GameContext.instance.mUserData;
			StringBuilder builder = GameStatic.getTempStrBuilder();
			// Integer division truncates, so 5400 shows 1.
			builder.AppendFormat("(所要時間:{0}時間)", userData.mGrowParam.mCompleteCount / 3600);
			buttonTimeText.Text = builder.ToString();

			// When m_grow_center_used is false, the normal button is disabled and its label made
			// transparent, and the CP button shows 0.
			if (this.context_.m_grow_center_used) {
				buttonCPValueText.Text = userData.mGrowParam.mFinishCostCP.ToString();
			} else {
				ObjectUtil.enableButton(false, button);
				button.transform.Find("text").GetComponent<SpriteText>().color.a = 0;
				buttonCPValueText.Text = "0";
			}

			//
			if (null != this.questNormal106_) {
				ObjectUtil.enableButton(false, buttonClose);
				this.questNormal106_.setPoint (buttonCP.gameObject);
			}

			//
			button.SetValueChangedDelegate(this.OnClickTrainButton);
			buttonCP.SetValueChangedDelegate(this.OnClickTrainButtonCP);
			buttonClose.SetValueChangedDelegate(this.OnClickTrainClose);

			//
			if ( this.currentHorse_.mRaceCount >= 23 ) {

				//
				var label = dialog.transform.FindChild("text").GetComponent<SpriteText>();
				label.Text = GameStatic.instance.getTable(GameStatic.TableID.CommonText).@get("WarnGrow");

				//
				var umao = dialog.transform.FindChild("umao").GetComponent<SimpleSprite>();
				ObjectUtil.setTextureToSprite( umao, umao_004_ );	// 忙しいうまぞん
			}
		}
	}

	/// <summary>
	/// 通常育成を開始
	/// </summary>
	/// <param name="obj"></param>
	private void OnClickTrainButton(IUIObject obj)
	{
		// Both train buttons pass the dialog (the button's parent) and button number 1, reusing
		// the handlers that dialogs also call.
		this.OnClickConfirm(obj.transform.parent.gameObject, 1);
	}

	/// <summary>
	/// CP育成を開始
	/// </summary>
	/// <param name="obj"></param>
	private void OnClickTrainButtonCP(IUIObject obj)
	{
		this.OnClickConfirmCP(obj.transform.parent.gameObject, 1);
	}

	/// <summary>
	/// 育成実行ダイアログを閉じる
	/// </summary>
	/// <param name="obj"></param>
	private void OnClickTrainClose(IUIObject obj)
	{
		GameObject.Destroy(obj.transform.parent.gameObject);
	}

	/// <summary>
	/// 状態を作成する
	/// </summary>
	/// <returns></returns>
	private GameObject createStatus()
	{
		// paramはメッセージ受け取り側で取得することに

		// 所持金とか
		return GameObject.Instantiate(this.statusPrefab_) as GameObject;
	}

	/// <summary>
	/// ダイアログのCheckMessageで使われる
	/// </summary>
	/// <param name="dialog"></param>
	/// <param name="buttonNo"></param>
	private void OnCheckClickCP(GameObject dialog, int buttonNo)
	{
		// Any button number 0 or above closes the dialog; button 1 stops BGM, sends Param0 = 3 and
		// a new status object to the context, and loads the shop scene additively.
		if (buttonNo >= 0)
		{
			GameObject.Destroy(dialog);
			if (buttonNo == 1)
			{
				// コイン不足なのでショップに行く
				// ここから Shopにメッセージで何見るか指定
				this.stopBGM();
				this.context_.sendMessage(GameContext.MessageID.Param0, 3);
				var param = this.createStatus();
				this.context_.sendMessage(GameContext.MessageID.VisitingData, param);
				GameContext.loadSceneAdditive(GameContext.Scene.Shop);
			}
		}
	}

	/// <summary>
	/// 食材チェック
	/// </summary>
	/// <param name="type"></param>
	/// <returns></returns>
	public bool checkFeed(ushort type)
	{
		// Other feed types that are partly chosen are counted, skipping the type being checked; at
		// 40 it returns false, otherwise it allows adding only while total_ is below MaxValue.
		int n = 0;
		for (int i = 0; i < this.numFeeds_; ++i)
		{
			if (this.feeds_[i].food_.mObjectType == type)
			{
				continue;
			}
			if (this.feeds_[i].num_ < this.feeds_[i].food_.mNum)
			{
				if (++n >= 40)
				{
					return false;
				}
			}
		}
		return (this.total_ < this.MaxValue);
	}

	/// <summary>
	/// 馬のチェック
	/// </summary>
	/// <returns></returns>
	public bool checkHorse()
	{
		// Counts chosen horses and returns false at 150; otherwise the same MaxValue rule as
		// checkFeed applies.
		int n = 0;
		for (int i = 0; i < this.numHorses_; ++i)
		{
			if (this.horses_[i].num_ <= 0)
			{
				if (++n >= 150)
				{
					return false;
				}
			}
		}
		return (this.total_ < this.MaxValue);
	}

	/// <summary>
	/// エフェクトを生成する
	/// </summary>
	/// <param name="origin"></param>
	/// <param name="count"></param>
	/// <param name="l"></param>
	/// <param name="r"></param>
	/// <param name="targetObject">キラキラの生成位置にするオブジェクト</param>
	private void createEffect(Transform origin, int count, int l, int r, GameObject[] targetObject)
	{
		// Each particle flies toward a random target heart, and that heart gets a HeartPump; one
		// sound plays for the whole batch.
		for (int i = 0; i < count; ++i)
		{
			var m = Instantiate(this.heartPrefab_) as GameObject;
			m.transform.parent = this.transform;

			//
			GrowHeartEffect s = m.AddComponent<GrowHeartEffect>();

			// ランダムで対象のハートを選ぶ
			int heartIndex = UnityEngine.Random.Range(l, r);
			Vector3 heartPos = targetObject[heartIndex].transform.position;
			heartPos.z += -1.2f;

			// 軌道の制御点
			s.points_ = new Vector3[5];
			// Points 0 and 1 are the start and a random offset of 30 to 40 units that sets dir_;
			// points 2 and 4 are built without adding the origin, and point 3 is the target heart
			// moved 1.2 along -z like the start.
			s.points_[0] = origin.position;
			s.points_[0].z += -1.2f;
			float angle = UnityEngine.Random.Range(0f, Mathf.PI*2f );
			float range = UnityEngine.Random.Range(30f, 40f);
			var p = s.points_[0];
			p.x += Mathf.Cos(angle) * range;
			p.y += Mathf.Sin(angle) * range;
			s.points_[1] = p;
			s.dir_ = (s.points_[1] - s.points_[0]).normalized;
			s.points_[2] = s.dir_ * UnityEngine.Random.Range(200f, 400f);
			s.points_[3] = heartPos;
			s.points_[4] = (Vector3)(UnityEngine.Random.insideUnitCircle * 100f);
			this.heartAnims_.Add(
				new HeartPump(0, targetObject[heartIndex].GetComponent<SpriteRoot>()));
		}
		// サウンドを鳴らす
		ObjectUtil.PlayOneShot(this.effectSE_.GetComponent<AudioSource>());
	}

	/// <summary>
	/// エントリーを追加する
	/// </summary>
	/// <param name="entry"></param>
	/// <returns></returns>
	public bool add(Entry entry)
	{
		// Returns false while locked, so callers can tell the entry was not added.
		if (this.lock_)
		{
			return false;
		}

		//
		uint value = this.getValue(entry);
		// Levels before and after use total_ capped at MaxValue, so levelB never goes past the top
		// level.
		int levelA = this.calcLevel((this.MaxValue < this.total_)
			? this.MaxValue
			: this.total_);

		//
		this.total_ += value;

		//
		int levelB = this.calcLevel((this.MaxValue < this.total_)
			? this.MaxValue
			: this.total_);

		// 実際にハートが増えるところを演出
		if (levelA < this.context_.mUserData.mGrowParam.mLevelTbl.Length)
		{
			// 上昇量
			uint[] EffectBorder = { 50, 100, 200, 400, 600, 800, 1000, 2000, };
			// Effects play only if the gauge was below the top level. The first border above the
			// value sets the count to (index + 1) × 4: 150 is below 200 at index 2, giving 12, and
			// 2000 or more gives 32.
			int count = EffectBorder.Length * 4; // 最高発生量
			for (int i = 0; i < EffectBorder.Length; ++i)
			{
				if (value < EffectBorder[i])
				{
					count = ((i + 1) * 4);
					break;
				}
			}
			this.createEffect(entry.entry_.transform, count, levelA, levelB, this.heart_);
		}

		//
		this.setValue(this.total_);

		//
		return true;
	}
	/// <summary>
	/// CP払って育成するのを確認して育成開始
	/// </summary>
	/// <param name="dialog"></param>
	/// <param name="buttonNo"></param>
	private void OnClickConfirmCP(GameObject dialog, int buttonNo)
	{
		// With button 1, CP is checked only when m_grow_center_used is true; too little CP shows
		// NotEnoughCP, handled by OnCheckClickCP, and no grow starts.
		if (buttonNo >= 0)
		{
			GameObject.Destroy(dialog);
			if (buttonNo == 1)
			{
				if (this.context_.m_grow_center_used)
				{
					if (this.context_.mUserData.mGamePoint.mCP < this.context_.mUserData.mGrowParam.mFinishCostCP) {

						// GameCPが足りない場合はダイアログを出力して確認を挟む
						var db = this.context_.mCommonDialogDB;
						db.createDialog (
							CommonDialog.ID.NotEnoughCP,
							this.OnCheckClickCP,
							true,
							-22.0f);
						return;
					}
				}

				if (null != this.questNormal106_) {
					this.questNormal106_.resetPoint();
				}

				this.lock_ = true;
				this.StartCoroutine(this.horseGrow(true));
			}
		}
	}

	/// <summary>
	/// 馬を育成する
	/// </summary>
	/// <param name="payCP"></param>
	/// <returns></returns>
	private IEnumerator horseGrow(bool payCP)
	{
		// CP入力経由なのでボタンを止めておく
		this.autoTrainCPButton_.controlIsEnabled = false;

		//
		var packet = new _NetTask.HorseGrowReqPacket();
		// The request carries the user, the horse, and whether to finish now with CP.
		packet.mUserID = context_.mUserData.mUserID;
		packet.mHorseID = currentHorse_.mUniqueID;
		packet.mFinishNow = (uint)((payCP) ? 1 : 0);
		if (context_.m_grow_center_used) {
			packet.mIsFirstTime = 0;
			// A feed is sent as mNum - num_, so 5 owned with num_ 2 sends 3; each loop stops when
			// its packet array is full.
			int n = 0;
			for (int i = 0; i < this.numFeeds_; ++i)
			{
				if ( this.feeds_[i].num_ < this.feeds_[i].food_.mNum)
				{
					packet.mPayObject[n].mNum = this.feeds_[i].food_.mNum - this.feeds_[i].num_;
					packet.mPayObject[n].mObjectType = this.feeds_[i].food_.mObjectType;
					if (++n >= packet.mPayObject.Length)
					{
						break;
					}
				}
			}
			n = 0;
			for (int i = 0; i < this.numHorses_; ++i)
			{
				// 選んだ分
				if (this.horses_[i].num_ <= 0)
				{
					packet.mItemHorse[n].mItemHorseID = this.horses_[i].horse_.mItemHorseID;
					packet.mItemHorse[n].mUniqueID = this.horses_[i].horse_.mUniqueID;
					if (++n >= packet.mItemHorse.Length)
					{
						break;
					}
				}
			}
		} else {
			// A first-time request sends no feeds or horses.
			packet.mIsFirstTime = 1;
		}

		var task = new _NetTask.TaskBase(packet);
		// Polls once per frame until the task ends, calling Proc after each wait.
		while (!task.End())
		{
			// 通信待ち
			yield return null;

			// 一応
			task.Proc();
		}


		// 結果を確認する
		var result = task.GetResult() as _NetTask.HorseGrowRepPacket;

		//
		this.lock_ = false;

		//
		if (result.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK)
		{
			//
			this.context_.m_grow_center_used = true;

			// On success m_grow_center_used becomes true. A CP grow starts horseParameterUp, which
			// waits for OnClickFinish, and then shows the finish dialog; a normal grow syncs data,
			// ends the task and shows the start dialog, whose OK leaves the scene.
			if (payCP)
			{
				// CPで高速育成通常
				this.finishGrowState_ = FinishGrowState.Wait;
				this.StartCoroutine(this.horseParameterUp(task));

				this.createDialog(DialogID.FinishGrow);
			}
			else
			{
				// パラメ同期
				new _NetTask.DataSyncHelper(context_.mUserData)
					.Update(packet, result);
				task.Term();

				// 育成開始しました表示
				this.createDialog(DialogID.StartGrow);
			}
		}
	}

	/// <summary>
	/// 育成完了ダイアログ
	/// OKで進む
	/// </summary>
	/// <param name="dialog"></param>
	/// <param name="buttonNo"></param>
	private void OnClickFinish(GameObject dialog, int buttonNo)
	{
		if (buttonNo >= 0)
		{
			//
			GameObject.Destroy(dialog);
			// Setting Init lets horseParameterUp leave its first wait loop.
			this.finishGrowState_ = FinishGrowState.Init;
		}
	}

	/// <summary>
	/// 育成開始ダイアログ
	/// OKで戻る
	/// </summary>
	/// <param name="dialog"></param>
	/// <param name="buttonNo"></param>
	private void OnClickStartGrow(GameObject dialog, int buttonNo)
	{
		if (buttonNo >= 0)
		{
			//
			GameObject.Destroy(dialog);
			// lock_ is already clear here, so OnClickClose leaves for Main.
			this.OnClickClose(null);
		}
	}

	/// <summary>
	/// 育成開始
	/// </summary>
	/// <param name="dialog"></param>
	/// <param name="buttonNo"></param>
	private void OnClickConfirm(GameObject dialog, int buttonNo)
	{
		if (buttonNo >= 0)
		{
			GameObject.Destroy(dialog);
			if (buttonNo == 1)
			{
				this.lock_ = true;
				this.StartCoroutine(this.horseGrow(false));
			}
		}
	}

	/// <summary>
	/// 値を取得する
	/// </summary>
	/// <param name="entry"></param>
	/// <returns></returns>
	private uint getValue(Entry entry)
	{
		var growParam = this.context_.mUserData.mGrowParam;
		// k scales table points by mMagRate in thousandths; mMagRate 1500 and a table value of 40
		// give 60, and the cast drops any fraction.
		var k = 0.001f * (float)growParam.mMagRate;
		if (null != entry.food_)
		{
			ObjectParam.ObjectInfo food;
			// Unknown feed types or horses are worth 0.
			if (!this.context_.mObjectParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)entry.food_.mObjectType, out food))
			{
				return 0;
			}
			return (uint)(k * growParam.mFoodPointTbl[food.mRarity]);
		}
		else if (null != entry.horse_)
		{
			var dataParam = this.context_.mItemHorseDataParam;

			_NetTask.HorseData horse;
			if (!dataParam.TryGetItemHorseData(entry.horse_.mItemHorseID, out horse))
			{
				return 0;
			}
			// Retired horses use the breeding table; others use the long training table when
			// mTrainingEffTime is 28800 and the short one otherwise.
			if (horse.mRetired != 0) {
				return (uint)(k * growParam.mBreedingHorsePointTbl[horse.mItemRarity]);
			} else if(horse.mTrainingEffTime == 28800) {
				return (uint)(k * growParam.mTrainingHorseLongPointTbl[horse.mItemRarity]);
			} else {
				return (uint)(k * growParam.mTrainingHorseShortPointTbl[horse.mItemRarity]);
			}
		}
		else
		{
			return 0;
		}
	}

	/// <summary>
	/// 履歴から復旧する
	/// </summary>
	/// <param name="obj"></param>
	private void OnClickReturn(IUIObject obj)
	{
		if (this.lock_)
		{
			return;
		}

		//
		if (0 < this.numHistroies_)
		{
			// Takes the newest history entry and subtracts its value from total_.
			--this.numHistroies_;
			this.total_ -= this.getValue(this.history_[this.numHistroies_].entry_);
			this.setValue(this.total_);
			this.history_[this.numHistroies_].returnOne(); // 演出変更
			this.setReturnButton();
		}
	}

	/// <summary>
	/// 育成のパラメータをアップする
	/// </summary>
	/// <param name="task"></param>
	/// <returns></returns>
	private IEnumerator horseParameterUp(_NetTask.TaskBase task)
	{
		//
		var context = GameContext.instance;
		// Stats are read from currentHorse_ before and after DataSyncHelper applies the reply, and
		// the differences are the gains; leg type is stored as the new value, not a difference.
		var request = task.GetRequest() as _NetTask.HorseGrowReqPacket;
		var result = task.GetResult() as _NetTask.HorseGrowRepPacket;

		//
		TrainingResult.Result trainingResult = new TrainingResult.Result();
		trainingResult.prevStart_ = currentHorse_.mStart;
		trainingResult.prevCorner_ = currentHorse_.mCorner;
		trainingResult.prevBox_ = currentHorse_.mBox;
		trainingResult.prevCompe_ = currentHorse_.mCompe;
		trainingResult.prevTenac_ = currentHorse_.mTenac;
		trainingResult.prevAgility_ = currentHorse_.mAgility;
		trainingResult.prevLegType_ = currentHorse_.mLegType;
		new _NetTask.DataSyncHelper(context.mUserData).Update(request, result);
		trainingResult.start_ = currentHorse_.mStart - trainingResult.prevStart_;
		trainingResult.corner_ = currentHorse_.mCorner - trainingResult.prevCorner_;
		trainingResult.box_ = currentHorse_.mBox - trainingResult.prevBox_;
		trainingResult.compe_ = currentHorse_.mCompe - trainingResult.prevCompe_;
		trainingResult.tenac_ = currentHorse_.mTenac - trainingResult.prevTenac_;
		trainingResult.agility_ = currentHorse_.mAgility - trainingResult.prevAgility_;
		trainingResult.legType_ = currentHorse_.mLegType;
		task.Term();

		// ステートの設定
		while (this.finishGrowState_ < FinishGrowState.Init)
		{
			// 完了ダイアログが閉じられるまで待つ
			yield return 0;
		}

		//
		var mask = GameObject.Instantiate(this.maskPrefab_) as GameObject;
		// The mask and result panel are created only after the finish dialog has closed.
		mask.transform.parent = this.transform;
		mask.transform.position = new Vector3(0f, 0f, -15f);

		//
		var resultPanel = GameObject.Instantiate(this.trainingResultPanelPrefab_) as GameObject;
		SceneRoot.addChild(resultPanel);
		resultPanel.transform.localPosition = new Vector3(-80f, 60f, -20f);
		var resultCtrl = resultPanel.GetComponent<TrainingResultPanel>();
		resultCtrl.set(ref trainingResult);

		// ステートの設定
		this.finishGrowState_ = FinishGrowState.Init;

		//
		resultCtrl.start();
		// Waits for the panel to finish, then half a second more.
		while (!resultCtrl.isFinish())
		{
			yield return 0;
		}

		yield return new WaitForSeconds(0.5f);

		// If the leg type changed, its animation starts only after OnClickLegTypeChange sets
		// LegType, and updateLegType is called here once per frame.
		if (trainingResult.isLegTypeChanged())
		{
			// 色変わったとき
			var db = context.mCommonDialogDB;
			db.setParam(this.currentHorse_);
			db.createDialog(
				CommonDialog.ID.LegType,
				this.OnClickLegTypeChange,
				true,
				-22.0f);
			while (this.finishGrowState_ != FinishGrowState.LegType)
			{
				yield return 0;
			}
			resultCtrl.startLegType();
			while (!resultCtrl.isLegTypeFinish())
			{
				resultCtrl.updateLegType();
				yield return 0;
			}
		}

		//
		var close = GameObject.Instantiate(this.closeButtonPrefab_) as GameObject;
		// The panel's close button sets End, which lets the panel and mask be destroyed below.
		close.transform.parent = resultPanel.transform;
		close.transform.localPosition = new Vector3(500f, 214f, -0.2f);
		close.GetComponent<UIButton>().SetValueChangedDelegate(this.OnClickParamUpClose);

		if (null != this.questNormal106_) {
			this.questNormal106_.setPointLeftBottom (close);
		}

		// ステートの設定
		while (this.finishGrowState_ != FinishGrowState.End)
		{
			yield return 0;
		}

		//
		GameObject.Destroy(resultPanel);
		GameObject.Destroy(mask);

		//
		if (null != this.questNormal106_) {

			// ComentState4に遷移
			this.questNormal106_.set(QUEST_NORMAL_106_2.State.Comment4);

		} else {
			// Outside the tutorial the scene returns to Main; in the tutorial the tutorial object
			// is moved on and the scene stays.
			GameContext.GC();
			this.OnClickClose(null);
		}
	}

	/// <summary>
	/// OKのボタンでのダイアログメッセージ
	/// </summary>
	/// <param name="dialog"></param>
	/// <param name="buttonNo"></param>
	private void OnClickLegTypeChange(GameObject dialog, int buttonNo)
	{
		if (buttonNo >= 0)
		{
			//
			ObjectUtil.destroyGameObject(ref dialog);
			this.finishGrowState_ = FinishGrowState.LegType;
		}
	}

	/// <summary>
	/// 閉じる時の処理
	/// </summary>
	/// <param name="obj"></param>
	private void OnClickParamUpClose(IUIObject obj)
	{
		this.finishGrowState_ = FinishGrowState.End;
	}

	/// <summary>
	/// 初回育成説明
	/// </summary>
	private void First_Init()
	{
		//
		this.tabFeed_.controlIsEnabled = false;
		// First use: tabs and reset are disabled and the explanation dialog opens; closing it
		// moves mode_ to FirstHeartUp.
		this.tabHorse_.controlIsEnabled = false;
		ObjectUtil.enableButton(false, this.resetButton_);

		//
		var db = context_.mCommonDialogDB;
		db.createDialog(
			CommonDialog.ID.GrowHorseFirstUse,
			this.onClickFirstDialog,
			true,
			-22.0f);
	}

	private void onClickFirstDialog(GameObject dialog, int buttonNo)
	{
		if (0 <= buttonNo)
		{
			ObjectUtil.destroyGameObject(ref dialog);
			this.mode_.Set(State.FirstHeartUp);
		}
	}

	private void FirstHeartUp_Init()
	{
		// Lights 16 hearts directly, without changing total_ or the gauge text; since 16 is 8 or
		// more, this also enables the train button.
		this.setHeart(16);
	}

	private void TutorialInit_Init() {
		// Tells the tutorial it is in this scene, and disables the tabs, close and reset.
		this.questNormal106_.set(QUEST_NORMAL_106_2.State.InAutoTrain);

		this.tabFeed_.controlIsEnabled = false;
		this.tabHorse_.controlIsEnabled = false;
		ObjectUtil.enableButton(false, this.closeButton_);
		ObjectUtil.enableButton(false, this.resetButton_);
		//
	}

	/// <summary>
	/// Polls each frame until the tutorial reports WaitResult.
	/// </summary>
	private void TutorialInit_Proc() {

		//
		if (this.questNormal106_.get() == QUEST_NORMAL_106_2.State.WaitResult) {
			this.mode_.Set (State.WaitEffect);
		}
	}

	// 1秒待ってから
	private void WaitEffect_Init() {

		// Input is locked here and unlocked in WaitEffect_Term, covering the second while the 16
		// hearts fill.
		UIManager.instance.LockInput();

		this.setHeart(16);

		this.count_ = 0;
	}

	private void WaitEffect_Proc() {
		this.count_ += Time.deltaTime;

		// Moves on once more than one second has passed.
		if (1.0f < this.count_) {
			this.mode_.Set(State.WaitStart);
		}
	}

	private void WaitEffect_Term() {
		UIManager.instance.UnlockInput ();
	}

	/// <summary>
	/// The tutorial points at the train button, and WaitStart_Proc waits until it reports EndGrow.
	/// </summary>
	private void WaitStart_Init() {
		//
		this.questNormal106_.setPoint (this.autoTrainCPButton_.gameObject);
	}

	private void WaitStart_Proc() {
		if (this.questNormal106_.get () == QUEST_NORMAL_106_2.State.EndGrow) {
			this.mode_.Set (State.End);
		}
	}

	/// <summary>
	/// Destroys the tutorial object and clears the reference, then runs GameContext.GC and leaves
	/// through OnClickClose.
	/// </summary>
	private void End_Init() {

		//
		GameObject.Destroy (this.questNormal106_.gameObject);
		this.questNormal106_ = null;

		//
		GameContext.GC();
		this.OnClickClose(null);
	}
}
