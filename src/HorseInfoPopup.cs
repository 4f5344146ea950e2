/*
 * Builds and runs a popup that shows one horse's details: text fields, ability gauges, reliance
 * hearts, a race-rights bar, potential horseshoes with optional effect prefabs, the 3D horse model
 * and bonus icons. Awake sets up the hearts and empties the gauges, and Start wires button
 * callbacks and sounds. set() then fills every widget from a _NetTask.HorseData, and calling it
 * again first clears the effects and masks it made last time. The grow-lock button sends a request
 * that Update polls each frame, then syncs other screens when it finishes. With a closeDelegate_,
 * a tap outside GUI objects closes the popup.
 */
using UnityEngine;

public class HorseInfoPopup : MonoBehaviour
{
	public SpriteText			name_			= null;
	public SpriteText			sex_			= null;
	public SpriteText			horsePower_		= null;
	public UIAutoSprite			horseLevel_		= null;
	public SpriteText			color_			= null;
	public SpriteText			aptitude_		= null;
	public SpriteText			style_			= null;
	public SpriteText			fatherName_		= null;
	public SpriteText			motherName_		= null;
	public SpriteText			career_			= null;
	public SpriteText			character_		= null;
	public SpriteText			tooth_			= null;
	public SpriteText			heredity_		= null;
	public GameObject			heredityLabel_	= null;
	public SpriteText			prize_			= null;
	public SpriteText			careerTurf_		= null;
	public SpriteText			careerDirt_		= null;
	public SpriteText			careerShort_	= null;
	public SpriteText			careerMiddle_	= null;
	public SpriteText			careerLong_		= null;
	public GameObject			abilityPanel_	= null;
	public GameObject			potentialPanel_	= null;
	public MainMenuRaceList		raceListPanel_	= null;
	public UIButton				buttonLegType_	= null;
	public UIButton				switch_			= null;
	public UIButton				buttonHistory_ 	= null;
	public UIButton				buttonChangeToRetire_ = null;
	public UIStateToggleBtn		buttonLock_ = null;
	public UIButton				mask_			= null;
	public GameObject			horse_			= null;
	public GameObject			horse_head_		= null;
	public GameObject			camera_ = null;
	public GameObject			confidencePrefab_ = null;
	public Texture2D			texConfidence_ = null;
	public Texture2D			texConfidenceGray_ = null;
	public Texture2D			texConfidenceFlash_ = null;
	public SimpleSprite			raceRights_ = null;		// 出走権残り
	public UIAutoSprite[]		abilities_		= null;
	public UIButton[]			abilityHelps_	= null;
	public UIButton[]			potentialHelps_	= null;
	public GameObject[]			speedShoes_		= null;
	public GameObject[]			staminaShoes_	= null;
	public GameObject[]			sharpShoes_		= null;
	public GameObject[]			gutShoes_		= null;
	public UIButton				buttonHorse_	= null;
	public GameObject			historyPrefab_	= null;
		
	public Scene_CommonMenu		parent_			= null;
	public delegate void OnChange(_NetTask.HorseData horeData);
	public OnChange				onChangeDelegate_;


	/// <summary>
	/// Local position of the first reliance heart. initHeart places each later heart
	/// ConfidenceIconWidth further right, so heart 3 sits at x = -234 + 3 × 34 = -132.
	/// </summary>
	public static readonly Vector3	HeartPos = new Vector3(-234.0f, -154.0f, -0.2f);
	private static readonly Vector3	HorseShoeScale = new Vector3(0.7f, 0.7f, 1f);
	/// <summary>
	/// Horizontal step in local units between adjacent reliance hearts.
	/// </summary>
	private const float				ConfidenceIconWidth = 34f;

	/// <summary>
	/// True while the ability panel is showing and false while the potential panel is showing.
	/// set() resets it to true and OnClickSwitch flips it.
	/// </summary>
	private bool					showAlibity_	= false;

	/// <summary>
	/// One slot per heart. initHeart fills only empty slots, so calling it again keeps existing
	/// hearts and adds new ones if the maximum has grown.
	/// </summary>
	private GameObject[]			confidences_ = null;
	/// <summary>
	/// Gray heart drawn just behind a half-filled heart, so the scaled-down coloured heart reads as
	/// a partly filled one. It is hidden when no heart is half full.
	/// </summary>
	private GameObject				grayBaseConfidence_ = null;

	/// <summary>
	/// The horse that set() last received. It is null until set() runs, and Update, onClickLock and
	/// the history and retire handlers all read it.
	/// </summary>
	private _NetTask.HorseData		horseData_		= null;
	public _NetTask.HorseData		Data
	{
		get	{ return horseData_; }
	}

	public delegate void OnCloseDelegate();
	public OnCloseDelegate	closeDelegate_ = null;

	/// <summary>
	/// Number of hearts: the owner's reliance maximum halved, because each heart stands for two
	/// reliance points.
	/// </summary>
	private byte					MaxConfidence
	{
		get	{ return (byte)(OwnerRankExpTable.GetRelianceMax(GameContext.instance.mUserData) >> 1); }
	}
	
	// ----------------------------------------------------------------
	// コールバック

	private void OnEnable()
	{
		// parent_が入っているのは 競走馬情報画面から馬情報を呼んだ時
		if (parent_ != null)
		{
			//----------------------SE：馬情報---------------------
			AudioSource se = GameContext.instance.mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.window_open_b);
			if(null != se) {
					ObjectUtil.PlayOneShot(se);
			}
			//--------------------------------------------------------
		}
	}

	/// <summary>
	/// The close sound plays only for popups opened from the horse info screen (parent_ set) or
	/// opened with a close callback. It also plays when onClickHistory hides the popup.
	/// </summary>
	private void OnDisable()
	{
		if (parent_ != null || closeDelegate_ != null)
		{
			AudioSource se = GameContext.instance.mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.window_close_b);
			if(null != se) {
					ObjectUtil.PlayOneShot(se);
			}
		}
		
	}

	private void OnDestroy()
	{
		ObjectUtil.destroyTask(ref task_);
	}


	/// <summary>
	/// Runs before set(), so hearts exist and every gauge reads empty before any data arrives.
	/// </summary>
	private void Awake()
	{
		// Room for 32 hearts, so MaxConfidence must not exceed 32 or initHeart indexes past the
		// end.
		confidences_ = new GameObject[32];
		for (byte i = 0; i < 32; i++)
		{
			confidences_[i] = null;
		}
		
		// ハートの初期化
		initHeart();

		// アビリティゲージ初期化
		foreach (UIAutoSprite ability in abilities_)
		{
			ability.TruncateRight(0f);
		}
		// 信頼度を0に設定
		setConfidence(0);

		horseAbilityHelp_ = GetComponentInChildren<HorseAbilityHelp>();
	}
	
	/// <summary>
	/// Plays the window_open_a sound for popups opened with a close callback but no parent_. Popups
	/// with parent_ get window_open_b in OnEnable instead.
	/// </summary>
	private void Start()
	{
		if (closeDelegate_ != null && parent_ == null)
		{
			AudioSource se = GameContext.instance.mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.window_open_a);
			if(null != se) {
					ObjectUtil.PlayOneShot(se);
			}
		}
		
		// Toggles between the ability and potential panels, and all the buttons below share the
		// same OK sound.
		switch_.SetValueChangedDelegate(OnClickSwitch);
		
		AudioDB audioDB = GameContext.instance.mAudioDB;
		AudioSource se2 = audioDB.get(AudioDB.Category.System,   (int)AudioDB.System.ok); 
		//----------------------SE：EZButton3---------------------
		switch_.soundOnClick = se2;
		buttonLegType_.soundOnClick = se2;
		//--------------------------------------------------
		if (null != buttonHistory_)
		{
			buttonHistory_.SetValueChangedDelegate(onClickHistory);
			//----------------------SE：EZButton3---------------------
			buttonHistory_.soundOnClick = se2;
			//--------------------------------------------------
		}
		
		if (null != buttonLock_)
		{
			// Shows locked only if set() has already given data with a nonzero mGrowLock;
			// otherwise it starts unlocked.
			buttonLock_.SetState(horseData_ != null && horseData_.mGrowLock != 0 ? 1 : 0);
			buttonLock_.SetValueChangedDelegate(onClickLock);
			
			buttonLock_.soundToPlay = se2;
		}
		
		if (null != buttonChangeToRetire_)
		{
			buttonChangeToRetire_.SetValueChangedDelegate(onClickChangeToRetire);
			//----------------------SE：EZButton3---------------------
			buttonChangeToRetire_.soundOnClick = se2;
			//--------------------------------------------------
		}
		
		
		// Help buttons hide the 3D horse while a help dialog is open and show it again afterwards.
		horseAbilityHelp_.setup(abilityHelps_, potentialHelps_, 
			onStartHelpDialog, onFinishHelpDialog
			 );

		// 馬を放り投げられるように
		buttonHorse_.AddInputDelegate(inputDelegate);

	}

	// 信頼度用ハートの生成
	private void initHeart()
	{
		// Working position that advances one icon width per slot, including slots that already
		// hold a heart, so new hearts land in the right place.
		Vector3 pos = HeartPos;
		GameObject go = null;
		// Creates hearts only for the current maximum, as children of this popup at HeartPos plus
		// i × ConfidenceIconWidth.
		for (byte i = 0, max = MaxConfidence; i < max; i++)
		{
			if (null == confidences_[i])
			{
				go = (GameObject)Instantiate(confidencePrefab_);
				go.transform.parent = transform;
				go.transform.localPosition = pos;
				confidences_[i] = go;
			}
			pos.x += HorseInfoPopup.ConfidenceIconWidth;
		}

		// The gray underlay is created once, starts hidden, and is moved under whichever heart is
		// half full by setConfidence.
		if (null == grayBaseConfidence_)
		{
			grayBaseConfidence_ = (GameObject)Instantiate(confidencePrefab_);
			grayBaseConfidence_.transform.parent = transform;
			SimpleSprite s = grayBaseConfidence_.GetComponent<SimpleSprite>();
			s.SetTexture(texConfidenceGray_);
			s.UpdateUVs();
			grayBaseConfidence_.SetActive(false);
		}
	}

	/// <summary>
	/// While a lock request is pending, the close-on-tap check is skipped, so the popup cannot
	/// close mid-request.
	/// </summary>
	private void Update()
	{
		// 非同期通信
		if (null != task_)
		{
			// Advances the network task one step per frame, and its state is read right after.
			task_.Proc();

			_NetTask.TaskBase.TASK_STAT taskStat = task_.GetStat();
			if (taskStat == _NetTask.TaskBase.TASK_STAT.STAT_DONE)
			{
				_NetTask.HorseMemoRepPacket rep = task_.GetResult() as _NetTask.HorseMemoRepPacket;
				// The request and reply go to DataSyncHelper to update the user's data, and the
				// screens that show the grow lock are then told to refresh that horse.
				if (rep.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK)
				{
					GameContext gameContext = GameContext.instance;
					_NetTask.HorseMemoReqPacket req = task_.GetRequest() as _NetTask.HorseMemoReqPacket;
					_NetTask.DataSyncHelper helper = new _NetTask.DataSyncHelper(gameContext.mUserData);
					helper.Update(req, rep);

					if ((bool)Scene_CommonMenu.findInstance())
					{
						Scene_CommonMenu.findInstance().resetHorseGrowLock(horseData_.mUniqueID);
					}
					GameObject InfoHorse = GameObject.Find("/InfoHorse");
					if (InfoHorse != null)
					{
						InfoHorse.GetComponent<Scene_InfoHorse>().resetHorseGrowLock(horseData_.mUniqueID);
					}
					
					Transform trans = SceneRoot.getInstance().transform.FindChild("MapUnitTrainingPrefab(Clone)");
					if (trans != null)
					{
						MapUnitTrainingScript mapTraining = trans.GetComponent<MapUnitTrainingScript>();
						mapTraining.resetGrowLock();
					}

					// When the lock has just been turned on, a confirmation dialog opens and the
					// 3D horse is hidden until onClickDialog destroys the dialog and shows it
					// again.
					if (horseData_.mGrowLock != 0)
					{
						// ONにした場合はダイアログ表示
						GameObject dlg = gameContext.mCommonDialogDB.createDialog(
									      CommonDialog.ID.EnableLockHorse, onClickDialog, true, -22.0f);
						CommonDialog.setDialogMask(dlg);

						horse_.SetActive(false);
					}
				}
				
				// Whatever the server result, the button is re-enabled and set to match
				// horseData_.mGrowLock, replacing the state onClickLock showed ahead of the reply.
				// The task is then destroyed so the next click can start a new one.
				buttonLock_.controlIsEnabled = true;
				buttonLock_.SetState(horseData_.mGrowLock != 0 ? 1 : 0);
				
				ObjectUtil.destroyTask(ref task_);
			}
		}
		else
		{
			// 画面クリックで画面を閉じる
			if (closeDelegate_ != null)
			{
				// GUIは誤タップを回避するためタグでチェック
				// GUI以外のオブジェクトがヒットしたら閉じる
				RaycastHit hit;
				bool stage;
				// If the tap hits a collider not tagged "GUI", the popup closes. If it hits
				// nothing but the stage flag comes back true, it closes as well.
				if (MainMenuPopupUtil.HitGUI(out hit, out stage))
				{
					GameObject go = hit.collider.gameObject;
					if (go.tag != "GUI")
					{
						close();
					}
				}
				else if (stage)
				{
					close();
				}
			}
		}
	}

	// ダイアログのボタン押下
	private void onClickDialog(GameObject dialog, int buttonNo)
	{
		// Any button number of zero or above closes the lock dialog and brings the horse model
		// back.
		if (0 <= buttonNo)
		{
			Destroy(dialog);
			horse_.SetActive(true);
		}
	}
	
	// ----------------------------------------------------------------

	// 信頼度用ハートの数を設定
	public void setConfidence(uint confidence)
	{
		// Makes sure hearts exist for the current maximum before any slot up to max is indexed
		// below.
		initHeart();

		uint numFull = confidence >> 1;				// 何個目まで９９％か
		uint numLight = confidence - (numFull << 1);// 何個目が５０％か
		Texture2D texFull = texConfidence_;

		// Same value as MaxConfidence. When the full hearts reach it, every heart uses the flash
		// texture and no heart is half full, e.g. max 5 with confidence 12 gives five flashing
		// hearts.
		uint max = (uint)OwnerRankExpTable.GetRelianceMax(
				GameContext.instance.mUserData) >> 1;
		if (max <= numFull)
		{
			numFull = max;
			numLight = 0;
			texFull = texConfidenceFlash_;
		}

		// ハートの状態に合わせて塗り変える
		byte i = 0;

		// ９９％塗り
		for (i = 0; i < numFull; i++)
		{
			confidences_[i].transform.localScale = Vector3.one;
			SimpleSprite flash = confidences_[i].GetComponent<SimpleSprite>();
			flash.SetTexture(texFull);
			flash.UpdateUVs();
		}
		// ５０％塗り
		if (numLight == 1)
		{
			// The half heart is the coloured texture scaled to 0.7. The gray base goes to its
			// position at z -0.1, and i moves past it so the gray loop starts after it. For
			// example, confidence 5 gives hearts 0–1 full, heart 2 half and the rest gray.
			confidences_[i].transform.localScale = new Vector3(0.7f, 0.7f, 1f);
			SimpleSprite flash = confidences_[i].GetComponent<SimpleSprite>();
			flash.SetTexture(texConfidence_);
			flash.UpdateUVs();
			grayBaseConfidence_.SetActive(true);
			Vector3 pos = confidences_[i].transform.localPosition;
			pos.z = -0.1f;
			grayBaseConfidence_.transform.localPosition = pos;
			i++;
		}
		else
		{
			grayBaseConfidence_.SetActive(false);
		}
		// 灰色塗り
		for (; i < max; i++)
		{
			// Scale is reset here because a heart that was half full in an earlier call would
			// otherwise keep its 0.7 scale.
			confidences_[i].transform.localScale = Vector3.one;
			SimpleSprite flash = confidences_[i].GetComponent<SimpleSprite>();
			flash.SetTexture(texConfidenceGray_);
			flash.UpdateUVs();
		}
	}


	// 出走権用ハートの塗り
	private void setRaceRights(uint spRaceCount)
	{
		// Popups without a race-rights sprite skip this display.
		if (null == raceRights_)
		{
			return;
		}

		// Twenty special races use up all rights, so from 20 onward the bar is hidden rather than
		// drawn empty.
		if (20u <= spRaceCount)
		{
			raceRights_.gameObject.SetActive(false);
			return;
		}

		uint rights = 20u - spRaceCount;
		raceRights_.gameObject.SetActive(true);
		
		// The bar is cut to the rights left out of 20. For example, 5 races run leave 15 rights,
		// giving a ratio of 0.75.
		float ratio = Mathf.Clamp01((float)rights / 20f);
		raceRights_.TruncateRight(ratio);
	}


	// 前回生成したポテンシャルエフェクトを消す
	private static void clearPotentialEffects(GameObject[] shoes)
	{
		// Effect prefabs sit next to the shoes under their common parent, so that parent is where
		// the earlier effects are found. It returns early if there are no shoes or the first shoe
		// has no parent.
		if (shoes == null || shoes.Length == 0 || shoes[0].transform.parent == null)
		{
			return;
		}
		foreach (Transform child in shoes[0].transform.parent)
		{
			// Instantiated effects keep their prefab name as a prefix, so this prefix test catches
			// every variant made by setPotential, including rainbow_crow_hg and rainbow_crow_hs.
			if (child.name.StartsWith("rainbow_crow") || child.name.StartsWith("gold_crow"))
			{
				Destroy(child.gameObject);
			}
		}
	}

	// ポテンシャルの設定
	public static void setPotential(int value, GameObject[] shoes, bool mutation, int val)
	{
		// Each two points of value is one full shoe and an odd point adds a half shoe. For
		// example, value 5 gives full shoes 0 and 1 and a half shoe at index 2.
		int fullShoes = value >> 1;
		
		// Holds the effects created here. Only the scene hierarchy keeps them afterwards, which
		// clearPotentialEffects relies on.
		GameObject[] subobj = new GameObject[4];
		
		// Assumes fullShoes does not exceed shoes.Length.
		for(int i = 0; i < fullShoes; i++)
		{
			shoes[i].SetActive(true);
			shoes[i].transform.localScale = Vector3.one;
			
			// 調子UP中なら新Effect
			if(mutation)
			{
				// In mutation mode every full shoe is hidden and replaced by an effect: rainbow
				// when val passes the threshold for that shoe index, gold otherwise.
				shoes[i].SetActive(false);
				// Per-index thresholds: shoe 0 needs val > 120, shoe 1 > 132, shoe 2 > 167 and
				// shoe 3 > 187. Higher shoes need a higher val to turn rainbow.
				if((val > 187 && i == 3)||
				   (val > 167 && i == 2)||
				   (val > 132 && i == 1)||
				   (val > 120 && i == 0)
				)
				{
					// Just over a threshold, the first two shoes get the lighter _hg variant: val
					// 121–127 for shoe 0 and 133–138 for shoe 1. For example, val 130 on shoe 0
					// gives the plain rainbow_crow.
					if(val < 128 && i == 0)
						subobj[i] = Instantiate(Resources.Load("Rarity/rainbow_crow_hg")) as GameObject;
					else if(val < 139 && i == 1)
						subobj[i] = Instantiate(Resources.Load("Rarity/rainbow_crow_hg")) as GameObject;
					else
						subobj[i] = Instantiate(Resources.Load("Rarity/rainbow_crow")) as GameObject;
					// The effect takes the shoe's parent, position and scale, so it appears
					// exactly where the hidden shoe was.
					subobj[i].transform.parent = shoes[i].transform.parent;
					subobj[i].transform.localPosition = shoes[i].transform.localPosition;
					subobj[i].transform.localScale = shoes[i].transform.localScale;
				}
				else
				{
					// A gold effect replaces the hidden shoe when the val threshold is not met.
					subobj[i] = Instantiate(Resources.Load("Rarity/gold_crow")) as GameObject;
					subobj[i].transform.parent = shoes[i].transform.parent;
					subobj[i].transform.localPosition = shoes[i].transform.localPosition;
					subobj[i].transform.localScale = shoes[i].transform.localScale;
				}
			}
			// そうでないなら旧Effect
			else
			{
				// Without mutation, shoes below the threshold stay visible as plain shoes. Only
				// those above it are hidden and swapped for a rainbow effect, with the _hs variant
				// in the same low ranges.
				if((val > 187 && i == 3)||
				   (val > 167 && i == 2)||
				   (val > 132 && i == 1)||
				   (val > 120 && i == 0)
				)
				{
					shoes[i].SetActive(false);
					if(val < 128 && i == 0)
						subobj[i] = Instantiate(Resources.Load("Rarity/rainbow_crow_hs")) as GameObject;
					else if(val < 139 && i == 1)
						subobj[i] = Instantiate(Resources.Load("Rarity/rainbow_crow_hs")) as GameObject;
					else
						subobj[i] = Instantiate(Resources.Load("Rarity/rainbow_crow")) as GameObject;
					subobj[i].transform.parent = shoes[i].transform.parent;
					subobj[i].transform.localPosition = shoes[i].transform.localPosition;
					subobj[i].transform.localScale = shoes[i].transform.localScale;
				}
			}
		}
		// Hides every shoe beyond the full ones, including the half-shoe slot, which the block
		// below turns on again if value is odd.
		for (int i = fullShoes; i < shoes.Length; i++)
		{
			shoes[i].SetActive(false);
		}
		// halfShoe equals fullShoes plus one only when value is odd, so the test below finds an
		// odd value that still fits the array.
		int halfShoe = (value & 1) + fullShoes;
		
		if(fullShoes != halfShoe && halfShoe <= shoes.Length)
		{
			// Converts the count back to an index, which always equals fullShoes.
			halfShoe -= 1;
			shoes[halfShoe].SetActive(true);
			shoes[halfShoe].transform.localScale = HorseShoeScale;

			// 調子UP中なら新Effect
			if(mutation)
			{
				shoes[halfShoe].SetActive(false);
				// The half shoe is tested by how many full shoes come before it, with the same
				// thresholds as full shoes except 127 for the first slot here. It is never given
				// an _hg or _hs variant.
				if((val > 187 && fullShoes == 3)||
				   (val > 167 && fullShoes == 2)||
				   (val > 132 && fullShoes == 1)||
				   (val > 127 && fullShoes == 0)
					)
				{
					subobj[halfShoe] = Instantiate(Resources.Load("Rarity/rainbow_crow")) as GameObject;
					subobj[halfShoe].transform.parent = shoes[halfShoe].transform.parent;
					subobj[halfShoe].transform.localPosition = shoes[halfShoe].transform.localPosition;
					subobj[halfShoe].transform.localScale = shoes[halfShoe].transform.localScale;
				}
				else
				{
					subobj[halfShoe] = Instantiate(Resources.Load("Rarity/gold_crow")) as GameObject;
					subobj[halfShoe].transform.parent = shoes[halfShoe].transform.parent;
					subobj[halfShoe].transform.localPosition = shoes[halfShoe].transform.localPosition;
					subobj[halfShoe].transform.localScale = shoes[halfShoe].transform.localScale;
				}
			}
			// そうでないなら旧Effect
			else
			{
				// Without mutation, a half shoe above its threshold becomes a full-size rainbow
				// effect. The scale is copied after HorseShoeScale was applied, so the effect is
				// also 0.7.
				if((val > 187 && fullShoes == 3)||
				   (val > 167 && fullShoes == 2)||
				   (val > 132 && fullShoes == 1)||
				   (val > 120 && fullShoes == 0)
				)
				{
					shoes[halfShoe].SetActive(false);
					subobj[halfShoe] = Instantiate(Resources.Load("Rarity/rainbow_crow")) as GameObject;
					subobj[halfShoe].transform.parent = shoes[halfShoe].transform.parent;
					subobj[halfShoe].transform.localPosition = shoes[halfShoe].transform.localPosition;
					subobj[halfShoe].transform.localScale = shoes[halfShoe].transform.localScale;
				}
			}
		}
	}
	
    // 限界値アイコンの設定
	private void setLimitLv(byte limit_Lv)
	{
		// Level n turns on the first n of three icons, and any other value hides all three.
		// Nothing happens unless all three icons are assigned.
		if(limit_lv1 != null && limit_lv2 != null && limit_lv3 != null){
			switch(limit_Lv){
				case 1 :
					limit_lv1.SetActive(true);
					limit_lv2.SetActive(false);
					limit_lv3.SetActive(false);
					break;
				case 2 :
					limit_lv1.SetActive(true);
					limit_lv2.SetActive(true);
					limit_lv3.SetActive(false);
					break;
				case 3 :
					limit_lv1.SetActive(true);
					limit_lv2.SetActive(true);
					limit_lv3.SetActive(true);
					break;
				default :
					limit_lv1.SetActive(false);
					limit_lv2.SetActive(false);
					limit_lv3.SetActive(false);
					break;
			}
		}
	}

	// 値設定
	public void set(_NetTask.HorseData data, bool isHistory, bool isActive, bool callFromShop)
	{
		// Stored before the null check, so passing null clears the popup's horse and later lock
		// and history clicks see no data.
		horseData_ = data;
		if (null != horseData_)
		{
			// Each text field is registered under a status type, and setter.set() then fills all
			// registered fields from the horse in one pass.
			StatusStringSetter setter = GameStatic.instance.statusStringSetter_;
			int rarity = DOCMParam.GetHorseRarity(data) + 1;

			// 基礎ステータス
			setter[StatusStringSetter.Type.Name]		= name_;
			setter[StatusStringSetter.Type.Sex]			= sex_;
			setter[StatusStringSetter.Type.FurFull]		= color_;
			setter[StatusStringSetter.Type.Father]		= fatherName_;
			setter[StatusStringSetter.Type.Mother]		= motherName_;
			setter[StatusStringSetter.Type.Career]		= career_;
			setter[StatusStringSetter.Type.Prize]		= prize_;
			setter[StatusStringSetter.Type.GroundType]	= aptitude_;
			setter[StatusStringSetter.Type.LegType]		= style_;
			setter[StatusStringSetter.Type.TurfWin]		= careerTurf_;
			setter[StatusStringSetter.Type.DirtWin]		= careerDirt_;
			setter[StatusStringSetter.Type.ShortWin]	= careerShort_;
			setter[StatusStringSetter.Type.MiddleWin]	= careerMiddle_;
			setter[StatusStringSetter.Type.LongWin]		= careerLong_;
			setter[StatusStringSetter.Type.Character]	= character_;
			setter[StatusStringSetter.Type.Taste]		= tooth_;
			
			// The heredity field is registered only for a nonzero type. Otherwise the label and
			// value are hidden and left out of the setter.
			if (horseData_.mHeredityType == 0)
			{
				heredityLabel_.SetActive(false);
				heredity_.gameObject.SetActive(false);
			}
			else
			{
				heredityLabel_.SetActive(true);
				heredity_.gameObject.SetActive(true);
				setter[StatusStringSetter.Type.Heredity] = heredity_;
			}
			setter.set(horseData_);
			// ガチャ産競走馬のときは表示しない表示しても意味ない情報多数
			bool buyFromShop = false;
			// Gacha horses never show the history button. When opened from the shop, their
			// character, taste and grow-lock widgets are hidden too, and the related race list is
			// told so.
			if (horseData_.IsGatchaRaceHorse())
			{
				if (callFromShop == true)
				{
					// 使えないので非表示
					buyFromShop = true;
					character_.gameObject.SetActive(false);	// 性格
					tooth_.gameObject.SetActive(false);		// 飼葉食い
					buttonLock_.gameObject.SetActive(false);	// 成長限界ロック
				}
				buttonHistory_.gameObject.SetActive(false);	// 馬の歴史
			}

			// 関連レース
			raceListPanel_.set(horseData_, buyFromShop);

			// 馬力
			StatusStringSetter.setHorsePower(horsePower_, horseLevel_, 
									  horseData_, this.transform,
									  new Vector3(-190.0f, 106.0f, -1f), new Vector3(1.1f, 0.9f, 1f));

			// 個別ステータス
			abilities_[0].TruncateRight(DOCMParam.InvMaxAbility * horseData_.mStart);
			// Each gauge, like the start gauge above, is cut to stat × InvMaxAbility, giving the
			// fraction of the maximum ability shown.
			abilities_[1].TruncateRight(DOCMParam.InvMaxAbility * horseData_.mCorner);
			abilities_[2].TruncateRight(DOCMParam.InvMaxAbility * horseData_.mBox);
			abilities_[3].TruncateRight(DOCMParam.InvMaxAbility * horseData_.mCompe);
			abilities_[4].TruncateRight(DOCMParam.InvMaxAbility * horseData_.mTenac);
			abilities_[5].TruncateRight(DOCMParam.InvMaxAbility * horseData_.mAgility);
			
			// 信頼度
			setConfidence(horseData_.mReliance);
			// 出走権
			setRaceRights(horseData_.mSpRaceCount);
			
			////////////////////
			// Debug
			Debug.Log(@"horseData_ speedMutation:" + horseData_.mMutation[0]);
			Debug.Log(@"horseData_ staminaMutation:" + horseData_.mMutation[1]);
			Debug.Log(@"horseData_ sharpMutation:" + horseData_.mMutation[2]);
			Debug.Log(@"horseData_ gutMutation:" + horseData_.mMutation[3]);
			bool b_speed = DOCMParam.IsPotentialBoosted(horseData_, DOCMParam.POTENTIAL_BOOST.POTENTIAL_BOOST_SPEED);
			bool b_stamina = DOCMParam.IsPotentialBoosted(horseData_, DOCMParam.POTENTIAL_BOOST.POTENTIAL_BOOST_STAMINA);
			bool b_sharpness = DOCMParam.IsPotentialBoosted(horseData_, DOCMParam.POTENTIAL_BOOST.POTENTIAL_BOOST_SHARPNESS);
			bool b_guts = DOCMParam.IsPotentialBoosted(horseData_, DOCMParam.POTENTIAL_BOOST.POTENTIAL_BOOST_GUTS);
			Debug.Log(@"horseData_ b_speed:" + b_speed);
			Debug.Log(@"horseData_ b_stamina:" + b_stamina);
			Debug.Log(@"horseData_ b_sharpness:" + b_sharpness);
			Debug.Log(@"horseData_ b_guts:" + b_guts);
			// ポテンシャル
			clearPotentialEffects(speedShoes_);
			clearPotentialEffects(staminaShoes_);
			clearPotentialEffects(sharpShoes_);
			clearPotentialEffects(gutShoes_);
			// For each of the four potentials (speed, stamina, sharpness, guts), the shoe count,
			// the boost flag and the raw value that picks the effect go into setPotential.
			setPotential(DOCMParam.GetPotentialDigital(horseData_, 0), speedShoes_, b_speed, DOCMParam.GetPotentialval(horseData_, 0));
			setPotential(DOCMParam.GetPotentialDigital(horseData_, 1), staminaShoes_, b_stamina, DOCMParam.GetPotentialval(horseData_, 1));
			setPotential(DOCMParam.GetPotentialDigital(horseData_, 2), sharpShoes_, b_sharpness, DOCMParam.GetPotentialval(horseData_, 2));
			setPotential(DOCMParam.GetPotentialDigital(horseData_, 3), gutShoes_, b_guts, DOCMParam.GetPotentialval(horseData_, 3));

			////////////////////
			// ヘルプ用のテーブルを作る
			horseAbilityHelp_.setLegTypeHelp(horseData_, buttonLegType_);
			
			/////////////////////
			// １つ前に作成したお面を消す
			if(horse_head_ != null){
				// Destroys whatever the previous horse left under the head object.
				foreach (Transform child in horse_head_.transform) {
					GameObject.Destroy(child.gameObject);
				}
			}
			// 限界値表示
			if(horseData_.mEvoFuncFlag != 0){
				// The limit icons show only when mEvoFuncFlag is set; otherwise level 0 hides them
				// all.
				setLimitLv(horseData_.mLimitLv);
			}else{
				setLimitLv(0);
			}
			
			// テクスチャ変更
			HorseTextureChange2 texchange = horse_.GetComponent< HorseTextureChange2 >();
			// Adult models carry HorseTextureChange2 and get fur and accessories applied through
			// callStart. Models without it are treated as foals and only get skin and face-marking
			// indexes.
			if(texchange)
			{
				texchange.m_skinIndex = horseData_.mFurColor;

				// アクセサリ
				HorseAccessary2 accessary = horse_.GetComponent<HorseAccessary2>();
				accessary.set(horseData_);
				
				////////////////////////
				// １つ前に作成したお面を消す
				// "HorseAccessary2"に入れるとcallStart()以前に読まれて参照破棄になっていまうので、
				// こちらに置いています。
				accessary.m_harness_prefab[1] = null;
				
				// テクスチャ状態反映させる
				texchange.callStart();

				// アクセサリ状態反映させる
				accessary.callStart(horseData_.mFurColor);
			}
			else
			{
				FoalTexAcce foaltexacce = horse_.GetComponent< FoalTexAcce >();
				foaltexacce.m_skinIndex = horseData_.mFurColor;
				foaltexacce.m_facemarkIndex = horseData_.mFaceMarking;
			}

			// Cameraの位置を調整
			Camera camera = camera_.GetComponent<Camera>();
			// The viewport is shifted only on screens wider than 3:2. Its x offset grows with the
			// extra width, e.g. 16:9 ≈ 1.778 gives (1.778 − 1.5) × 0.108 ≈ 0.030.
			float current_aspect = (float)Screen.width / (float)Screen.height;
			float width = Screen.width;
			float height = Screen.height;
			float vs_width = GameStatic.VirtualScreenWidth;
			float vs_height = GameStatic.VirtualScreenHeight;
			
			if(current_aspect-1.5 > 0.0f)
			{
				Rect viewport = new Rect((current_aspect-1.5f)*0.108f, 0.33f, 0.5f, 0.5f);
				camera.rect = viewport;
			}				
		}
		else
		{
			// 信頼度　０で設定
			setConfidence(0);
		}
		
		// The popup always opens on the ability panel, whatever was showing before.
		showAlibity_ = true;
		abilityPanel_.SetActive(true);
		potentialPanel_.SetActive(false);
		switch_.Text = "ポテンシャルに切替";

		// historyやactiveの場合はボタンを無効にする
		if (isHistory)
		{
			// Opened from the history view, the popup hides the lock and history buttons so that
			// view cannot be reopened or changed from here.
			buttonLock_.gameObject.SetActive(false);		// 成長限界ロック
			buttonHistory_.gameObject.SetActive(false);	// 馬の歴史
		}

		if (isActive)
		{
			// A horse already marked active does not get the change-to-retire button.
			buttonChangeToRetire_.gameObject.SetActive(false);	// 引退予定に変更
		}

		// Without data, the reset above still runs, but the bonus icons are left as they were.
		if (null == horseData_)
		{
			return;
		}

		// 能力上昇アルバム
		int arousalId = -1;
		// Up to two bonus icons are picked in this order: At (0), Cp (1), Medal (3) and Niboshi
		// (4). The first set bonus goes to the first slot and any later one to the second, so with
		// At, Cp and Medal the result is 0 and 3.
		int arousalId2 = -1;
		if(0 < horseData_.mEvoBonusAt) arousalId = 0;
		if(0 < horseData_.mEvoBonusCp){
			if(-1 == arousalId) arousalId = 1;
			else arousalId2 = 1;
		}
		if(0 < horseData_.mEvoBonusMedal){
			if(-1 == arousalId) arousalId = 3;
			else arousalId2 = 3;
		
		}
		if(0 < horseData_.mEvoBonusNiboshi){
			if(-1 == arousalId) arousalId = 4;
			else arousalId2 = 4;
		}
		
		// Both icons are hidden first so a horse without bonuses does not keep icons from the
		// previous horse.
		Arousal01_.SetActive(false);
		Arousal02_.SetActive(false);
		
		// Bomb uses material 2 in the second slot. A second bonus from the list above overrides it
		// because it is applied afterwards.
		if(0 < horseData_.mEvoBonusBomb) {
			Arousal02_.SetActive(true);
			Arousal02_.gameObject.GetComponent< Renderer >().material = arousal_material[2];
		}
		// arousal_material must hold at least five entries because ids 0 to 4 index it directly.
		if(arousalId > -1)
		{
			Arousal01_.SetActive(true);
			Arousal01_.gameObject.GetComponent< Renderer >().material = arousal_material[arousalId];
		}
		if(arousalId2 > -1)
		{
			Arousal02_.SetActive(true);
			Arousal02_.gameObject.GetComponent< Renderer >().material = arousal_material[arousalId2];
		}
	}


	public void OnClickSwitch(IUIObject obj)
	{
		// The flag flips even while the popup is inactive, but the panels change only when it is
		// active.
		showAlibity_ = !showAlibity_;

		// アクティブ状態の時のみ
		if (gameObject.activeSelf)
		{
			if (showAlibity_)
			{
				abilityPanel_.SetActive(true);
				potentialPanel_.SetActive(false);
				switch_.Text = "ポテンシャルに切替";
			}
			else
			{
				abilityPanel_.SetActive(false);
				potentialPanel_.SetActive(true);
				switch_.Text = "アビリティに切替";
			}
		}
	}
	
	// 閉じる
	private void close()
	{
		// With a close callback, the owner decides how the popup goes away; otherwise the popup
		// destroys itself.
		if (closeDelegate_ != null)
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
		// Same "GUI" tag test that Update uses to decide a tap should not close the popup.
		return obj.tag == "GUI";
	}

	// ヘルプダイアログ開始
	private void onStartHelpDialog()
	{
		// Hiding the model keeps the 3D horse from drawing over the help dialog.
		if (null != horse_) {
			horse_.SetActive(false);
		}
	}
	
	// ヘルプダイアログ終了
	private void onFinishHelpDialog()
	{
		if (null != horse_) {
			horse_.SetActive(true);
		}
	}

	// 馬の来歴クリック
	private void onClickHistory(IUIObject obj)
	{
		// Only one history view may exist. It is found by its fixed name under the scene root, and
		// a second click while one is open does nothing.
		Transform child = SceneRoot.getInstance().transform.FindChild("HorseHistory");
		if (null != child)
		{
			return;
		}

		GameObject go = (GameObject)Instantiate(historyPrefab_);
		go.name = "HorseHistory";
		SceneRoot.addChild(go);
		
		// Placed in front of the scene at z -15. The popup then hides itself until the history
		// view calls onFinishHistory.
		go.transform.localPosition = new Vector3(0f, -320f, -15f);
		
		HorseHistory his = go.GetComponent<HorseHistory>();
		his.initialize(horseData_, onFinishHistory);
		
		// 非表示にする
		gameObject.SetActive(false);
	}
	
	// 馬の履歴閉じた
	private void onFinishHistory()
	{
		// 再表示
		gameObject.SetActive(true);
	}
	
	// 成長限界ロッククリック
	private void onClickLock(IUIObject obj)
	{
		// Clicks are ignored while a lock request is pending, because Update owns task_ until it
		// finishes.
		if (null != task_)
		{
			return;
		}

		// 反転
		byte	nextLock = (byte)(horseData_.mGrowLock != 0 ? 0 : 1);
		// The new state shows at once and the button stays disabled until Update gets the reply
		// and sets the final state.
		buttonLock_.controlIsEnabled = false;
		buttonLock_.SetState(nextLock);

		// 通信
		_NetTask.HorseMemoReqPacket req = new _NetTask.HorseMemoReqPacket();
		req.mUserID = GameContext.instance.mUserData.mUserID;
		req.mHorseID = horseData_.mUniqueID;
		req.mGrowLock = nextLock;
		
		// Update polls this task each frame and handles the reply there.
		task_ = new _NetTask.TaskBase(req);
	}
	
	// 引退予定に変更
	private void onClickChangeToRetire(IUIObject obj)
	{
		// With a change delegate, the horse is passed to the owner. Otherwise the open history
		// view is asked to switch to the retire state, and nothing happens if no history view
		// exists.
		if (onChangeDelegate_ != null)
		{
			onChangeDelegate_(horseData_);
		}
		else
		{		
			Transform child = SceneRoot.getInstance().transform.FindChild("HorseHistory");
			if (null == child)
			{
				return;
			}
	
			child.GetComponent<HorseHistory>().changeHorseInfoActiveRetire(true);
		}
	}


    /// <summary>
    /// Turns the model about its local Y axis by the horizontal drag in degrees. For example, a
    /// drag of +10 turns it by −10°.
    /// </summary>
    public static void rotateHorse(ref POINTER_INFO ptr, GameObject horse)
    {
        Quaternion r = Quaternion.Euler(0f, -ptr.inputDelta.x, 0f);
        // Multiplying on the right applies the turn in the model's own space, so each drag builds
        // on the current rotation.
        horse.transform.localRotation = horse.transform.localRotation * r;
    }

    private void inputDelegate(ref POINTER_INFO ptr)
    {
        // Only drag events rotate the horse, and taps and releases on the horse button are
        // ignored.
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG)
        {
			if(null != horse_)
			{
	            rotateHorse(ref ptr, horse_);
			}
        }
    }

	/// <summary>
	/// Found among the children in Awake and set up in Start. set() uses it to build the leg-type
	/// help for the current horse.
	/// </summary>
	private HorseAbilityHelp	horseAbilityHelp_ = null;


	/// <summary>
	/// Pending grow-lock request. It is null when idle and destroyed when the request finishes or
	/// the popup is destroyed.
	/// </summary>
	private _NetTask.TaskBase		task_ = null;
	
	/// <summary>
	/// Two bonus icon slots filled at the end of set(), with materials taken from arousal_material.
	/// </summary>
	public GameObject Arousal01_ = null;
	public GameObject Arousal02_ = null;
	public Material arousalMaterial = null;
	public Material arousalMaterial2 = null;
	public Texture[] arousal = null;
	
	public Material[] arousal_material = null;
	
	/// <summary>
	/// Three limit-level icons that setLimitLv lights in order.
	/// </summary>
	public GameObject limit_lv1 = null;
	public GameObject limit_lv2 = null;
	public GameObject limit_lv3 = null;
	
}
