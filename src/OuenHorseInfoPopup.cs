/*
 * Shows a popup with one horse's details from a match entry. It covers the owner icon, name and
 * level, the status texts, the ability gauges, the potential horseshoe rows, a race-rights bar,
 * limit-level markers, arousal badges and a 3D horse model the user can drag to rotate. Awake
 * prepares the confidence slots and empties the gauges, Start wires the buttons and help
 * callbacks, and set() fills every widget from a DMatchYellHorse and a HorseData. While a
 * growth-lock request created by onClickLock is pending, Update does nothing but pump it; once it
 * finishes OK, Update syncs user data and resets lock flags on other open screens. Open and close
 * sounds depend on whether parent_ or closeDelegate_ is assigned.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class OuenHorseInfoPopup : MonoBehaviour
{
	public delegate void OnChange(_NetTask.HorseData horeData);
	public SimpleSprite icon_;

	[SerializeField]
	private _NetTask.DMatchYellHorse mHorseInfo;

	/// <summary>
	/// Local position of the first confidence icon; initHeart moves each later icon right by
	/// ConfidenceIconWidth, so the third one sits at x = -234 + 2 * 34 = -166.
	/// </summary>
	public static readonly Vector3 HeartPos =
		new Vector3(-234.0f, -154.0f, -0.2f);
	/// <summary>
	/// Scale given to the half shoe that setPotential shows for an odd potential value.
	/// </summary>
	private static readonly Vector3 HorseShoeScale =
		new Vector3(0.7f, 0.7f, 1.0f);
	private const float ConfidenceIconWidth = 34.0f;	// 信頼度表示幅

	public UIButton buttonClose;

	public SpriteText ownerName_;
	public SpriteText ownerLevel_;
	public SpriteText name_;
	public SpriteText sex_;
	public SpriteText horsePower_;
	public UIAutoSprite horseLevel_;
	public SpriteText color_;
	public SpriteText aptitude_;
	public SpriteText style_;
	public SpriteText fatherName_;
	public SpriteText motherName_;
	public SpriteText career_;
	public SpriteText character_;
	public SpriteText tooth_;
	public SpriteText heredity_;
	public GameObject heredityLabel_;
	public SpriteText prize_;
	public SpriteText careerTurf_;
	public SpriteText careerDirt_;
	public SpriteText careerShort_;
	public SpriteText careerMiddle_;
	public SpriteText careerLong_;
	public GameObject abilityPanel_;
	public MainMenuRaceList raceListPanel_;
	public UIButton mask_;
	public GameObject horse_;
	public GameObject horse_head_;
	public GameObject camera_;
	public GameObject confidencePrefab_;
	public Texture2D texConfidence_;
	public Texture2D texConfidenceGray_;
	public Texture2D texConfidenceFlash_;
	public SimpleSprite raceRights_;
	/// <summary>
	/// set fills these in a fixed order: 0 start, 1 corner, 2 box, 3 compe, 4 tenac, 5 agility, so
	/// the array needs at least six entries.
	/// </summary>
	public UIAutoSprite[] abilities_;	// 能力値ゲージスプライト群
	public UIButton[] abilityHelps_;
	public UIButton[] potentialHelps_;
	/// <summary>
	/// setPotential indexes each row from 0 upward, and its spawned-effect buffer has four slots,
	/// so a row is sized for up to four shoes.
	/// </summary>
	public GameObject[] speedShoes_;		// ポテンシャル表示：スピード
	public GameObject[] staminaShoes_;		// ポテンシャル表示：スタミナ
	public GameObject[] sharpShoes_;		// ポテンシャル表示：切れ味
	public GameObject[] gutShoes_;		// ポテンシャル表示：根性
	public UIButton buttonHorse_;
	public GameObject historyPrefab_;
	public Scene_CommonMenu parent_;
	public OnChange onChangeDelegate_;
	private bool showAlibity_ = false;
	/// <summary>
	/// Allocated with 32 slots in Awake; initHeart fills only the first MaxConfidence of them.
	/// </summary>
	private GameObject[] confidences_ = null;
	/// <summary>
	/// Created once in initHeart and moved by setConfidence over the half-filled icon, or hidden
	/// when there is none.
	/// </summary>
	private GameObject grayBaseConfidence_ = null;	// Alpha=0.5f のグレー
	/// <summary>
	/// May be null after set(data: null); set then skips all horse-specific widgets, and
	/// onClickLock needs it to be non-null.
	/// </summary>
	private _NetTask.HorseData horseData_ = null;
	public delegate void OnCloseDelegate();
	/// <summary>
	/// When assigned, close() calls it instead of destroying the object, Update enables tap-outside
	/// closing, and Start plays the standalone open sound.
	/// </summary>
	public OnCloseDelegate closeDelegate_ = null;
	private HorseAbilityHelp horseAbilityHelp_;
	/// <summary>
	/// Non-null while a growth-lock request is in flight: Update pumps it every frame, onClickLock
	/// refuses to start a second one, and OnDisable discards it.
	/// </summary>
	private _NetTask.TaskBase task_ = null;
	public GameObject Arousal01_=null;
	public GameObject Arousal02_=null;
	public Material arousalMaterial=null;
	public Material arousalMaterial2=null;
	public Texture[] arousal=null ;
	/// <summary>
	/// set picks entries 0, 1, 3 and 4 for the four evolution bonuses and entry 2 for the bomb
	/// bonus, so five entries are needed whenever those bonuses occur.
	/// </summary>
	public Material[] arousal_material=null ;

	[SerializeField] public SpriteText text_gender=null;
	[SerializeField] public SpriteText text_Bomb=null;
	[SerializeField] public SpriteText text_place=null;
	[SerializeField] public SpriteText text_leg=null;

	[SerializeField] public SpriteText text_prize=null;
	[SerializeField] public SpriteText text_career=null;

	public _NetTask.HorseData Data { get { return horseData_; } }
	
	public GameObject background = null ;

	/// <summary>
	/// Indexed by the gate number minus one, so gate 1 uses element 0 and mGateNo must be at least
	/// 1.
	/// </summary>
	public Material[] statusBackground = null;

	/// <summary>
	/// setLimitLv lights these cumulatively: level 2 shows the first two.
	/// </summary>
	public GameObject limit_lv1 = null;
	public GameObject limit_lv2 = null;
	public GameObject limit_lv3 = null;

	// 保有出来る信頼度上限
	private byte MaxConfidence
	{
		// Each icon holds two points, so the limit is halved: a reliance maximum of 10 gives 5
		// icons. The result must stay within the 32 slots made in Awake.
		get
		{
			// 数値はサーバと同じ
			return (byte)(OwnerRankExpTable.GetRelianceMax(GameContext.instance.mUserData) >> 1);
		}
	}

	////////////////////////////////////////////////////////////////
	// MonoBehaviour

	void OnEnable()
	{
		// Only an embedded popup with a parent plays the b open sound here; the standalone case is
		// handled in Start.
		if (parent_ != null)
		{
			// 表示音
			AudioSource audio = GameContext.instance.mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.window_open_b);
			if (null != audio)
			{
				ObjectUtil.PlayOneShot(audio);
			}
		}
	}
	void OnDisable()
	{
		// Both embedded and standalone popups play the close sound, including when onClickHistory
		// deactivates the popup.
		if (parent_ != null || closeDelegate_ != null)
		{
			// 表示音
			AudioSource audio = GameContext.instance.mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.window_close_b);
			if (null != audio)
			{
				ObjectUtil.PlayOneShot(audio);
			}
		}

		// Any pending lock request is dropped when the popup is hidden, so Update won't finish it
		// later.
		ObjectUtil.destroyTask(ref task_);
	}
	void Awake()
	{
		// A fixed capacity; initHeart writes indices 0 to MaxConfidence - 1, so that maximum must
		// not exceed 32.
		confidences_ = new GameObject[32];
		for (byte i = 0; i < 32; i++)
		{
			confidences_[i] = null;
		}

		// ゲージを右揃えにする
		foreach (UIAutoSprite ability in abilities_)
		{
			// Starts every gauge empty until set supplies the real fractions.
			ability.TruncateRight(0.0f);
		}

		// Start uses this without a null check, so a HorseAbilityHelp must exist among the
		// children.
		horseAbilityHelp_ = GetComponentInChildren<HorseAbilityHelp>();
	}

	// Use this for initialization
	void Start()
	{
		buttonset();
		// 表示音
		if (closeDelegate_ != null && null == parent_)
		{
			AudioSource audio = GameContext.instance.mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.window_open_a);
			if (null != audio)
			{
				ObjectUtil.PlayOneShot(audio);
			}
		}

		// 決定音
		AudioDB audioDB = GameContext.instance.mAudioDB;
		AudioSource touchSe = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);

		// The two callbacks hide the 3D horse while a help dialog is open and show it again
		// afterwards.
		horseAbilityHelp_.setup(
			abilityHelps_,
			potentialHelps_,
			onStartHelpDialog,
			onFinishHelpDialog
		);
		// Drag events on the horse button rotate the model through inputDelegate.
		buttonHorse_.AddInputDelegate(inputDelegate);

	}
	void buttonset() {
		// The close button is optional; without it the popup is closed only by close() or by
		// destroying it.
		if(buttonClose != null) {
		buttonClose.SetValueChangedDelegate(OnClickButtonClose);
		}
	}
	/// <summary>
	/// Creates a confidence icon for each empty slot up to MaxConfidence and also creates the gray
	/// overlay. It must run before setConfidence, which reads every slot and grayBaseConfidence_
	/// without null checks.
	/// </summary>
	private void initHeart()
	{
		Vector3 pos = HeartPos;
		GameObject go = null;

		for (byte i = 0, n = MaxConfidence; i < n; i++)
		{	// 数値はサーバと同じ
			// Slots that already hold an icon are kept, so calling this again doesn't duplicate
			// icons.
			if (null == confidences_[i])
			{
				go = Instantiate(confidencePrefab_) as GameObject;
				go.transform.parent = transform;
				go.transform.localPosition = pos;
				confidences_[i] = go;
			}
			// The position advances for kept icons too, so a newly created icon still lands in its
			// own column.
			pos.x += ConfidenceIconWidth;
		}

		if (null == grayBaseConfidence_)
		{	// デフォルトで使うグレー設定 インスタンス化しておく
			grayBaseConfidence_ = Instantiate(confidencePrefab_) as GameObject;
			grayBaseConfidence_.transform.parent = transform;
			SimpleSprite ss = grayBaseConfidence_.GetComponent<SimpleSprite>();
			ss.SetTexture(texConfidenceGray_);
			ss.UpdateUVs();
			// The overlay stays hidden until setConfidence finds an odd confidence value.
			grayBaseConfidence_.SetActive(false);
		}
	}


	// Update is called once per frame
	void Update()
	{
		// While a request is pending, Update only pumps it and returns, so tap-outside closing is
		// suspended.
		if (task_ != null)
		{
			task_.Proc();

			_NetTask.TaskBase.TASK_STAT stat = task_.GetStat();
			// Any state other than done just waits for the next frame.
			if(stat == _NetTask.TaskBase.TASK_STAT.STAT_DONE) {
				// 完了
				_NetTask.HorseMemoRepPacket packet = task_.GetResult() as _NetTask.HorseMemoRepPacket;
				// A reply that isn't OK falls through to destroying the task, leaving all data
				// unchanged.
				if (packet.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK)
				{	// 正常終了
					GameContext context_gc = GameContext.instance;

					var request = task_.GetRequest() as _NetTask.HorseMemoReqPacket;
					// Applies the request and the server reply to the shared user data.
					var helper = new _NetTask.DataSyncHelper(context_gc.mUserData);
					helper.Update(request, packet);

					// メニュー画面に戻ったとき用にフラグ更新
					Scene_CommonMenu menu = Scene_CommonMenu.findInstance();
					if(menu) {
						menu.resetHorseGrowLock(horseData_.mUniqueID);
					}

					// 戦績画面に戻ったとき用にフラグ更新
					GameObject infohorse = GameObject.Find("/InfoHorse");
					if (null != infohorse)
					{
						infohorse.GetComponent<Scene_InfoHorse>().resetHorseGrowLock(horseData_.mUniqueID);
					}

					// 調教中の馬、ところどころで必要
					Transform t2 = SceneRoot.getInstance().transform.FindChild("MapUnitTrainingPrefab(Clone)");
					if (null != t2)
					{
						t2.GetComponent<MapUnitTrainingScript>().resetGrowLock();
					}

					// ポップアップ表示
					if (horseData_.mGrowLock != 0) {
						GameObject dialog = context_gc.mCommonDialogDB.createDialog(CommonDialog.ID.EnableLockHorse, onClickDialog, true, -22.0f);
						CommonDialog.setDialogMask(dialog);
						horse_.SetActive(false);
					}
				}
				ObjectUtil.destroyTask(ref task_);
			}
			return;
		}


		// A hit on anything not tagged GUI closes the popup, and so does a press that hits
		// nothing.
		if (null != closeDelegate_)
		{
			RaycastHit hit;
			bool isDown;
			if (MainMenuPopupUtil.HitGUI(out hit, out isDown))
			{
				GameObject hitGo = hit.collider.gameObject;
				if (hitGo.tag != "GUI")
				{
					close();
				}
			}
			else if (isDown)
			{
				close();
			}
		}
	}

	private void onClickDialog(GameObject dialog, int buttonNo)
	{
		// Any non-negative button index closes the dialog; a negative index leaves it open.
		if (0 <= buttonNo)
		{
			Destroy(dialog);
			horse_.SetActive(true);
		}
	}

	/// <summary>
	/// Splits the value into full icons (confidence / 2) and one possible half icon (the
	/// remainder). With confidence 7 and pieceMax 5, icons 0 to 2 are full, icon 3 is the small
	/// half icon with the gray overlay, and icon 4 is gray. With confidence 12, a = 6 reaches the
	/// cap, so all five use the flash texture and there is no half.
	/// </summary>
	public void setConfidence(uint confidence)
	{
		uint a = confidence / 2;		// 整数部
		uint b = confidence - a * 2;	// 小数部
		Texture2D tex = texConfidence_;
		uint pieceMax = (uint)OwnerRankExpTable.GetRelianceMax(GameContext.instance.mUserData) >> 1;
		// At or above the cap, the half is dropped so the loops never index past pieceMax.
		if(a >= pieceMax) {
			a = pieceMax;
			b = 0;
			tex = texConfidenceFlash_;
		}

		byte i = 0;
		for (i = 0; i < a; ++i)
		{	// 認定済み or 通常
			confidences_[i].transform.localScale = Vector3.one;
			SimpleSprite ss = confidences_[i].GetComponent<SimpleSprite>();
			ss.SetTexture(tex);
			ss.UpdateUVs();
		}

		// b = 1 only when a < pieceMax, so index i is still a valid slot here.
		if (1 == b)
		{	// ちょっと小さくて薄い
			confidences_[i].transform.localScale = new Vector3(0.7f, 0.7f, 1.0f);
			SimpleSprite ss = confidences_[i].GetComponent<SimpleSprite>();
			ss.SetTexture(texConfidence_);
			ss.UpdateUVs();

			// 引き算部分を別画像にして、重ねる
			grayBaseConfidence_.SetActive(true);
			// The overlay takes the half icon's x and y, with its own z of -0.1.
			Vector3 tmp = confidences_[i].transform.localPosition;
			tmp.z = -0.1f;
			grayBaseConfidence_.transform.localPosition = tmp;

			++i;
		}
		else
		{	// グレーのデフォルト画像を隠す
			grayBaseConfidence_.SetActive(false);
		}

		// Also resets the scale of icons that were half-sized by an earlier call.
		for (; i < pieceMax; ++i)
		{	// 信頼度がまだたまってない分
			confidences_[i].transform.localScale = Vector3.one;
			SimpleSprite ss = confidences_[i].GetComponent<SimpleSprite>();
			ss.SetTexture(texConfidenceGray_);
			ss.UpdateUVs();
		}
	}
	/// <summary>
	/// Shows the bar filled by (20 - spRaceCount) / 20, so a count of 5 gives 0.75. A count of 20
	/// or more hides the bar.
	/// </summary>
	private void setRaceRights(uint spRaceCount)
	{
		if (null == raceRights_)
		{
			return;
		}

		if (20 <= spRaceCount)
		{
			raceRights_.gameObject.SetActive(false);
			return;
		}
		uint v = 20 - spRaceCount;

		raceRights_.gameObject.SetActive(true);
		float rights = Mathf.Clamp01((float)v / 20.0f);
		raceRights_.TruncateRight(rights);
	}

	/// <summary>
	/// value is counted in half shoes: value &gt;&gt; 1 full shoes plus one half shoe if it is odd.
	/// mutation decides whether every shoe is swapped for an effect prefab; val, compared against
	/// per-index thresholds, decides which prefab. For example, value 5, val 140 and no mutation
	/// give two full shoes, both replaced by rainbow_crow (140 exceeds 120 and 132 but is not below
	/// 139), then a plain half-scale shoe at index 2, because 140 does not exceed 167.
	/// </summary>
	public static void setPotential(int value, GameObject[] shoes, bool mutation,int val)
	{
		int on = value >> 1;
		// Holds the spawned effect instances for this call only; it has four slots.
		GameObject [] go = new GameObject[4];
		for (int i = 0; i < on; ++i)
		{
			shoes[i].SetActive(true);
			shoes[i].transform.localScale = Vector3.one;
			// With mutation the plain shoe is always hidden and replaced by a rainbow or gold
			// prefab; without it, the shoe stays visible unless its index's threshold is passed.
			if(mutation) {
				shoes[i].SetActive(false);
				if((val > 187 && i == 3) ||
				   (val > 167 && i == 2) ||
				   (val > 132 && i == 1) ||
				   (val > 120 && i == 0))
				{
					if(val < 128 && i == 0)
					{
						go[i] = Instantiate(Resources.Load("Rarity/rainbow_crow_hg")) as GameObject;					
					}
					else if(val < 139 && i == 1)
					{
						go[i] = Instantiate(Resources.Load("Rarity/rainbow_crow_hg")) as GameObject;					
					}
					else
					{
						go[i] = Instantiate(Resources.Load("Rarity/rainbow_crow")) as GameObject;					
					}
					// The effect copies the shoe's parent, position and scale so it sits exactly
					// where the hidden shoe was.
					go[i].transform.parent = shoes[i].transform.parent;
					go[i].transform.localPosition = shoes[i].transform.localPosition;
					go[i].transform.localScale = shoes[i].transform.localScale;
				}
				else
				{
					go[i] = Instantiate(Resources.Load("Rarity/gold_crow")) as GameObject;					
					go[i].transform.parent = shoes[i].transform.parent;
					go[i].transform.localPosition = shoes[i].transform.localPosition;
					go[i].transform.localScale = shoes[i].transform.localScale;
				}
			} else {
				if((val > 187 && i == 3) ||
				   (val > 167 && i == 2) ||
				   (val > 132 && i == 1) ||
				   (val > 120 && i == 0))
				{
					shoes[i].SetActive(false);			
					if(val < 128 && i == 0)
					{
						go[i] = Instantiate(Resources.Load("Rarity/rainbow_crow_hs")) as GameObject;					
					}
					else if(val < 139 && i == 1)
					{
						go[i] = Instantiate(Resources.Load("Rarity/rainbow_crow_hs")) as GameObject;					
					}
					else
					{
						go[i] = Instantiate(Resources.Load("Rarity/rainbow_crow")) as GameObject;					
					}
					go[i].transform.parent = shoes[i].transform.parent;
					go[i].transform.localPosition = shoes[i].transform.localPosition;
					go[i].transform.localScale = shoes[i].transform.localScale;
				}
			}
		}
		// Hides every shoe past the full count, clearing shoes left on by an earlier call, before
		// the half shoe is reconsidered.
		for (int i = on; i < shoes.Length; ++i)
		{
			shoes[i].SetActive(false);
		}

		// 半足が速度と差が出た場合に、残りの一つの点灯
		int n = (value & 1) + on;
		// n is one more than on only for an odd value, and n <= shoes.Length keeps the half shoe's
		// index in range.
		if (on != n && n <= shoes.Length)
		{
			// After the decrement n equals on, the first slot after the full shoes.
			--n;	// 残り一つの半足を測定するので
			shoes[n].SetActive(true);
			shoes[n].transform.localScale = HorseShoeScale;
			if(mutation) {
				shoes[n].SetActive(false);
				// The half shoe's thresholds are keyed by on, its own index.
				if((val > 187 && on == 3) ||
				   (val > 167 && on == 2) ||
				   (val > 132 && on == 1) ||
				   (val > 127 && on == 0))
				{
					go[n] = Instantiate(Resources.Load("Rarity/rainbow_crow")) as GameObject;
					go[n].transform.parent = shoes[n].transform.parent;
					go[n].transform.localPosition = shoes[n].transform.localPosition;
					go[n].transform.localScale = shoes[n].transform.localScale;
				}
				else
				{
					go[n] = Instantiate(Resources.Load("Rarity/gold_crow")) as GameObject;
					go[n].transform.parent = shoes[n].transform.parent;
					go[n].transform.localPosition = shoes[n].transform.localPosition;
					go[n].transform.localScale = shoes[n].transform.localScale;
				}
			} else {
				if((val > 187 && on == 3) ||
				   (val > 167 && on == 2) ||
				   (val > 132 && on == 1) ||
				   (val > 120 && on == 0))
				{
					shoes[n].SetActive(false);
					go[n] = Instantiate(Resources.Load("Rarity/rainbow_crow")) as GameObject;
					go[n].transform.parent = shoes[n].transform.parent;
					go[n].transform.localPosition = shoes[n].transform.localPosition;
					go[n].transform.localScale = shoes[n].transform.localScale;
				}
			}
		}
	}

	/// <summary>
	/// Does nothing unless all three markers are assigned; any level other than 1, 2 or 3 hides all
	/// three.
	/// </summary>
	private void setLimitLv (byte limit_Lv) {
		if (limit_lv1 != null && limit_lv2 != null && limit_lv3 != null){
			switch(limit_Lv){
				case 1:
					limit_lv1.SetActive(true); limit_lv2.SetActive(false); limit_lv3.SetActive(false);
				break;
				case 2:
					limit_lv1.SetActive(true); limit_lv2.SetActive(true); limit_lv3.SetActive(false);
				break;
				case 3:
					limit_lv1.SetActive(true); limit_lv2.SetActive(true); limit_lv3.SetActive(true);
				break;
				default:
					limit_lv1.SetActive(false); limit_lv2.SetActive(false); limit_lv3.SetActive(false);
				break;
			}
		}
	}

	/// <summary>
	/// Main entry point. A cached owner icon is applied at once; if none is cached, getIcon fetches
	/// it and applies it later. The StatusStringSetter targets are registered first and then filled
	/// together by ss.set. Nothing below the owner fields runs when data is null.
	/// </summary>
	public void set(_NetTask.DMatchYellHorse mHorseInfo, _NetTask.HorseData data, bool isHistory, bool isActive, bool callFromShop)
	{
		//アイコン表示
	 	Texture2D texture = IconCaches.instance.find(mHorseInfo.mUserID);
		if (texture == null)
		{
		        StartCoroutine( getIcon(mHorseInfo.mUserName) );
		}
		ObjectUtil.setTextureToSprite(icon_, texture);

		ownerName_.Text = mHorseInfo.mUserName + "オーナー";

		// Throws if mGateNo is 0 or larger than statusBackground.Length.
		background.gameObject.GetComponent<Renderer>().material = statusBackground[mHorseInfo.mGateNo - 1];


		horseData_ = data;
		if (null != horseData_)
		{
			StatusStringSetter ss = GameStatic.instance.statusStringSetter_;
			int frame	= DOCMParam.GetHorseRarity(data) + 1;
			ss[StatusStringSetter.Type.Name		]		= name_;
			ss[StatusStringSetter.Type.FurFull	]		= color_;
			ss[StatusStringSetter.Type.Father	]		= fatherName_;
			ss[StatusStringSetter.Type.Mother	]		= motherName_;
			
			ss[StatusStringSetter.Type.LegTypeShort] 	= text_leg;
			ss[StatusStringSetter.Type.GroundTypeShort]	= text_place;
			// The bomb and gender texts read mHorseInfo.mHorseData, not the data argument.
			text_Bomb.Text = (mHorseInfo.mHorseData.mEvoBonusBomb == 1 ? "爆" : string.Empty);
			text_gender.Text = (mHorseInfo.mHorseData.mSexType == 1 ? "牡" : "牝");
			// mSexType 1 picks the first glyph and any other value the second; only 2 also gets
			// the female text colour.
			if (mHorseInfo.mHorseData.mSexType == 2)
				text_gender.SetColor(GameStatic.TextColorFemale);

			// Boss戦以外
			if (mHorseInfo.mIsCpu == 0)
			{
				ownerLevel_.Text = "Lv." + mHorseInfo.mJockeyLevel.ToString();
				ss[StatusStringSetter.Type.Career	]		= career_;
				ss[StatusStringSetter.Type.Prize	]		= prize_;
			}
			// Boss戦
			else
			{
				ownerLevel_.Text = " ";
				text_prize.Text = " ";
				text_career.Text = " ";
			}
				ss[StatusStringSetter.Type.Character	]	= character_;

			// When mEvoFuncFlag is 0, the limit markers keep whatever state they already had.
			if (horseData_.mEvoFuncFlag != 0)
			{
				Debug.Log("horseData_.mLimitLv = " + horseData_.mLimitLv);
				setLimitLv(horseData_.mLimitLv);
			}

			// The heredity target is registered only when shown, so ss.set never writes to the
			// hidden text.
			if (horseData_.mHeredityType == 0)
			{
				heredityLabel_.SetActive(false);
				heredity_.gameObject.SetActive(false);
			}
			else
			{
				heredityLabel_.SetActive(true);
				heredity_.gameObject.SetActive(true);
				ss[StatusStringSetter.Type.Heredity	]	= heredity_;
			}

			ss.set(horseData_);

			bool forceHiddenTable = false;
			// Gatcha race horses opened from the shop hide character and tooth and force the race
			// table hidden.
			if (horseData_.IsGatchaRaceHorse())
			{
				if (callFromShop)
				{
					forceHiddenTable = true;
					character_.gameObject.SetActive(false);
					tooth_.gameObject.SetActive(false);
				}
			}

			raceListPanel_.set(horseData_, forceHiddenTable);
			StatusStringSetter.setHorsePower(horsePower_, horseLevel_, horseData_, transform, new Vector3(250.0f, +55.0f, -1.0f), new Vector3(1.1f, 0.9f, 1.0f));

			// 能力値ゲージ
			abilities_[0].TruncateRight(DOCMParam.InvMaxAbility * horseData_.mStart);
			abilities_[1].TruncateRight(DOCMParam.InvMaxAbility * horseData_.mCorner);
			abilities_[2].TruncateRight(DOCMParam.InvMaxAbility * horseData_.mBox);
			abilities_[3].TruncateRight(DOCMParam.InvMaxAbility * horseData_.mCompe);
			abilities_[4].TruncateRight(DOCMParam.InvMaxAbility * horseData_.mTenac);
			abilities_[5].TruncateRight(DOCMParam.InvMaxAbility * horseData_.mAgility);

			// レース権利を設定
			setRaceRights(horseData_.mSpRaceCount);

			// ポテンシャル表示
			bool speedBoost = DOCMParam.IsPotentialBoosted(horseData_, DOCMParam.POTENTIAL_BOOST.POTENTIAL_BOOST_SPEED);
			bool staminaBoost = DOCMParam.IsPotentialBoosted(horseData_, DOCMParam.POTENTIAL_BOOST.POTENTIAL_BOOST_STAMINA);
			bool sharpBoost = DOCMParam.IsPotentialBoosted(horseData_, DOCMParam.POTENTIAL_BOOST.POTENTIAL_BOOST_SHARPNESS);
			bool gutBoost = DOCMParam.IsPotentialBoosted(horseData_, DOCMParam.POTENTIAL_BOOST.POTENTIAL_BOOST_GUTS);
			// Rows 0 to 3 each receive the half-shoe count, the boost flag as the mutation switch,
			// and the raw value that selects the prefabs.
			setPotential(DOCMParam.GetPotentialDigital(horseData_, 0), speedShoes_, speedBoost, DOCMParam.GetPotentialval(horseData_, 0));
			setPotential(DOCMParam.GetPotentialDigital(horseData_, 1), staminaShoes_, staminaBoost, DOCMParam.GetPotentialval(horseData_, 1));
			setPotential(DOCMParam.GetPotentialDigital(horseData_, 2), sharpShoes_, sharpBoost, DOCMParam.GetPotentialval(horseData_, 2));
			setPotential(DOCMParam.GetPotentialDigital(horseData_, 3), gutShoes_, gutBoost, DOCMParam.GetPotentialval(horseData_, 3));

			// 馬モデルの設定
			if (null != horse_head_)
			{
				// Destroys every child of horse_head_ before the model is dressed again.
				foreach (Transform child in horse_head_.transform)
				{
					Destroy(child.gameObject);
				}
			}
			// An adult model carries HorseTextureChange2 and HorseAccessary2; any other model is
			// treated as a foal using FoalTexAcce.
			HorseTextureChange2 texChange = horse_.GetComponent<HorseTextureChange2>();
			if (texChange)
			{
				texChange.m_skinIndex = horseData_.mFurColor;
				HorseAccessary2 accessary = horse_.GetComponent<HorseAccessary2>();
				accessary.set(horseData_);
				// Harness slot 1 is cleared after accessary.set and before callStart applies the
				// accessories.
				accessary.m_harness_prefab[1] = null;
				texChange.callStart();
				accessary.callStart(horseData_.mFurColor);
			}
			else
			{
				FoalTexAcce foal = horse_.GetComponent<FoalTexAcce>();
				foal.m_skinIndex = horseData_.mFurColor;
				foal.m_facemarkIndex = horseData_.mFaceMarking;
			}

			// 横長の画面ではカメラ表示位置をずらす
			Camera cam = camera_.GetComponent<Camera>();
			float aspect = (float)Screen.width / (float)Screen.height;
			// Screens wider than 3:2 move the viewport right by (aspect - 1.5) * 0.108; at 16:9
			// (about 1.778) that is about 0.030.
			if (aspect - 1.5f > 0.0f)
			{
				cam.rect = new Rect((aspect - 1.5f) * 0.108f, 0.33f, 0.5f, 0.5f);
			}
		}

		// 能力表示
		showAlibity_ = true;
		// The ability panel is shown even when data is null.
		abilityPanel_.SetActive(true);

		// Collects up to two badge indices in the order At (0), Cp (1), Medal (3), Niboshi (4).
		// The first one found goes to Arousal01_, and later ones overwrite the second, so At, Cp
		// and Medal together show 0 and 3.
		int arousal_first = -1;
		int arousal_second = -1;

		if (null != horseData_ && horseData_.mEvoBonusAt > 0)
		{
			arousal_first = 0;
		}
		if (null != horseData_ && horseData_.mEvoBonusCp > 0)
		{
			if (arousal_first == -1)
				arousal_first = 1;
			else
				arousal_second = 1;
		}
		if (null != horseData_ && horseData_.mEvoBonusMedal > 0)
		{
			if (arousal_first == -1)
				arousal_first = 3;
			else
				arousal_second = 3;
		}
		if (null != horseData_ && horseData_.mEvoBonusNiboshi > 0)
		{
			if (arousal_first == -1)
				arousal_first = 4;
			else
				arousal_second = 4;
		}

		// Both badges are hidden first so none from a previous set call linger.
		Arousal01_.SetActive(false);
		Arousal02_.SetActive(false);

		if (null != horseData_ && horseData_.mEvoBonusBomb > 0)
		{
			Arousal02_.SetActive(true);
			Arousal02_.gameObject.GetComponent<Renderer>().material = arousal_material[2];
		}
		if (arousal_first > -1)
		{
			Arousal01_.SetActive(true);
			Arousal01_.gameObject.GetComponent<Renderer>().material = arousal_material[arousal_first]; 
		}
		// A second bonus replaces the bomb material that was just put on Arousal02_.
		if (arousal_second > -1)
		{
			Arousal02_.SetActive(true);
			Arousal02_.gameObject.GetComponent<Renderer>().material = arousal_material[arousal_second];
		}

	}

	private void close()
	{
		// With a delegate the owner decides what closing means; otherwise the popup destroys
		// itself.
		if (null != closeDelegate_)
		{
			closeDelegate_();
		}
		else
		{
			Destroy(gameObject);
		}
	}
	
	public bool equal(GameObject obj)
	{
		return obj.tag == "GUI";
	}

	private void onStartHelpDialog()
	{
		if (null != horse_)
		{
			horse_.SetActive(false);
		}
	}
	private void onFinishHelpDialog()
	{
		if (null != horse_)
		{
			horse_.SetActive(true);
		}
	}

	private void onClickHistory(IUIObject obj)
	{	// レース成績ボタン
		Transform t = SceneRoot.getInstance().transform.FindChild("HorseHistory");
		// Only one HorseHistory may exist under SceneRoot, found by name; a second click while it
		// is open does nothing.
		if (null != t)
		{	// すでにいる モーダレスで開かないようにする
			return;
		}

		GameObject go = Instantiate(historyPrefab_) as GameObject;
		go.name = "HorseHistory";
		SceneRoot.addChild(go);
		go.transform.localPosition = new Vector3(0.0f, -320.0f, -15.0f);
		HorseHistory hh = go.GetComponent<HorseHistory>();
		hh.initialize(horseData_, onFinishHistory);
		// Deactivating triggers OnDisable, which plays the close sound and drops any pending lock
		// request; onFinishHistory reactivates the popup.
		gameObject.SetActive(false);
	}
	private void onFinishHistory()
	{
		gameObject.SetActive(true);
	}


	private void onClickLock(IUIObject obj)
	{
		if (task_ != null)
		{	// 作業中が、完了してない
			return;
		}

		// Toggles the lock: 0 requests 1, and any non-zero value requests 0.
		byte lock_t = (byte)(horseData_.mGrowLock == 0 ? 1 : 0);

		_NetTask.HorseMemoReqPacket packet = new _NetTask.HorseMemoReqPacket();
		packet.mUserID = GameContext.instance.mUserData.mUserID;
		packet.mHorseID = horseData_.mUniqueID;
		packet.mGrowLock = lock_t;

		// Update sends and pumps this task and handles its reply.
		task_ = new _NetTask.TaskBase(packet);
	}

	public static void rotateHorse(ref POINTER_INFO ptr, GameObject horse)
	{ // 馬を回転させる
		// Yaws by the negative horizontal drag delta in degrees, building on the current rotation.
		Quaternion rot = Quaternion.Euler(0.0f, -ptr.inputDelta.x, 0.0f);
		horse.transform.localRotation *= rot;
	}
	private void inputDelegate(ref POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG && null != horse_)
		{ // 回す
			rotateHorse(ref ptr, horse_);
		}
	}


	void OnClickButtonClose(IUIObject obj)
	{
		// Destroys the popup directly, without calling closeDelegate_.
		Destroy(this.gameObject);
	}

	// サーバからユーザーアイコンを取得
	IEnumerator getIcon(string mUserName)
	{
		// A null request ends the coroutine, leaving the icon as set() left it.
		HTTP.Request request = IconCacheUpdater.createGetRequest(mUserName);
        if(request == null)
        {
            yield break;
        }
        request.Send();

        // Polls once per frame; a request that finishes with an exception ends the coroutine
        // without touching the icon.
        while (true)
        {
                yield return null;
        
                if (request.isDone)
                {
                        if (request.exception != null)
                        {
                                yield break;
                        }
                        break;
                }
        }

        int code = request.response.status;
	        // Any status from 200 to 399 is accepted; the body is decoded, and the icon changes
	        // only if a texture results.
	        if (200 <= code && code < 400)
        {
		byte[] rep = request.response.Bytes;

		Texture2D texture = ObjectUtil.createIconTexture( rep );
		if( texture )
		{
		        ObjectUtil.setTextureToSprite( icon_, texture );
		}
	}		            
	}
}
