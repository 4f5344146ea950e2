/*
 * Runs a guided tutorial step on the main menu as a state machine: Update forwards each frame to
 * mode_.Proc, and the Init, Proc and Term methods carry the names of the State values they serve.
 * Start requires a matching facility and the horse whose ID arrives through GameContext, or
 * removes itself. The flow masks the screen, shows text dialogs, points at the target horse in the
 * list, then at the facility on the map, then at the auto-train button on its panel. Each dialog's
 * button advances the state in onClick, and resetMask or reset undo the masks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QUEST_NORMAL_106_2 : MonoBehaviour
{
	/// <summary>
	/// Most values pair with handler methods below; onClick walks Comment0→Comment1→WaitHorseTouch,
	/// Comment2→Comment3→WaitResult and Comment4→Comment5→EndGrow.
	/// </summary>
	public enum State
	{
		Init,
		WaitOther,
		WaitLoad,
		Comment0,
		Comment1,
		WaitHorseTouch,
		GetMapMng,
		WaitGrowTouch,
		GetPanel,
		WaitPanelTouch,
		ChangeScene,
		End,
		InAutoTrain,
		Comment2,
		Comment3,
		WaitResult,
		Comment4,
		Comment5,
		EndGrow,
	}

	public const string Name = "QUEST_NORMAL_106_2";

	public GameObject mapUnitMaskPrefab_;

	public GameObject pointer_;

	public GameObject mask2d_;

	public Texture2D umao000_;

	public Texture2D umao009_;

	/// <summary>
	/// The horse the player is guided to, set in Start by matching the received horse ID and
	/// compared by reference against each list item's mHorseData.
	/// </summary>
	private _NetTask.HorseData target_;

	private MapManagerScript mapManager_;

	private MapUnitMaskScript mapUnitMask_;

	private Util.Mode<QUEST_NORMAL_106_2, QUEST_NORMAL_106_2.State> mode_;

	/// <summary>
	/// Count of non-retired horses, used to wait until the horse list has built at least that many
	/// items.
	/// </summary>
	private int numActives_;

	/// <summary>
	/// Pointer instance created in Start from a Resources prefab; setPoint and setPointLeftBottom
	/// return early while it is null.
	/// </summary>
	private GameObject point_;

	private FacilityUI targetFacility_;

	private TextTable textTable_;

	private Scene_MainMenu mainMenu_;

	/// <summary>
	/// Auto-train panel found under SceneRoot; once it is set, GetPanel_Proc stops searching.
	/// </summary>
	private GameObject selectPanel_;

	public static GameObject find()
	{
		return GameObject.Find("/QUEST_NORMAL_106_2");
	}

	/// <summary>
	/// Destroys the unit mask and mask2d_ and drops the map and facility references; unlike
	/// resetMask it leaves the field-menu mask and camera lock as they are.
	/// </summary>
	private void reset()
	{
		if (null != mapUnitMask_)
		{
			UnityEngine.Object.Destroy(mapUnitMask_.gameObject);
			mapUnitMask_ = null;
		}
		mapManager_ = null;
		targetFacility_ = null;
		ObjectUtil.destroyGameObject(ref mask2d_);
	}

	public void set(State state)
	{
		mode_.Set(state);
	}

	public State get()
	{
		return mode_.Get();
	}

	/// <summary>
	/// Dialog callback: a negative button number is ignored and leaves the dialog open; otherwise
	/// the dialog is destroyed and a Comment state moves to its successor, while any other state
	/// keeps its state.
	/// </summary>
	private void onClick(GameObject dialog, int buttonNo)
	{
		if (0 > buttonNo)
		{
			return;
		}
		ObjectUtil.destroyGameObject(ref dialog);
		switch (mode_.Get())
		{
		case State.Comment0:
			mode_.Set(State.Comment1);
			break;
		case State.Comment1:
			mode_.Set(State.WaitHorseTouch);
			break;
		case State.Comment2:
			mode_.Set(State.Comment3);
			break;
		case State.Comment3:
			mode_.Set(State.WaitResult);
			break;
		case State.Comment4:
			mode_.Set(State.Comment5);
			break;
		case State.Comment5:
			mode_.Set(State.EndGrow);
			break;
		default:
			return;
		}
	}

	/// <summary>
	/// Raises the unit mask to y = 5 when enabled and drops it to y = -5 otherwise; does nothing
	/// when no mask exists.
	/// </summary>
	private void setUnitMask(bool enable)
	{
		if (null == mapUnitMask_)
		{
			return;
		}
		Vector3 localPosition = mapUnitMask_.transform.localPosition;
		localPosition.y = ((!enable) ? (-5) : 5);
		mapUnitMask_.transform.localPosition = localPosition;
	}

	/// <summary>
	/// Moves the 2D mask to y = 0 when enabled and to y = 360 otherwise, shifting it instead of
	/// deactivating it.
	/// </summary>
	private void setMask2d(bool enable)
	{
		Vector3 localPosition = mask2d_.transform.localPosition;
		localPosition.y = ((!enable) ? 360 : 0);
		mask2d_.transform.localPosition = localPosition;
	}

	/// <summary>
	/// Enabling the mask turns off the AT progress collider and the horse-list button, so those two
	/// menu controls ignore touches.
	/// </summary>
	private void setMenuMask(bool enable)
	{
		Scene_CommonMenu scene_CommonMenu = Scene_CommonMenu.findInstance();
		scene_CommonMenu.mainMenuATProgress_.GetComponent<Collider>().enabled = !enable;
		scene_CommonMenu.buttonHorseList_.controlIsEnabled = !enable;
	}

	/// <summary>
	/// Shows the pointer 90 units right of and above the target, 1 unit nearer on z, turned 135°
	/// with a mirrored x scale; a target at (100, 200, 0) puts it at (190, 290, -1).
	/// </summary>
	public void setPoint(GameObject target)
	{
		if (null == point_)
		{
			return;
		}
		point_.SetActive(true);
		Vector3 position = target.transform.position;
		position.x += 90f;
		position.y += 90f;
		position.z -= 1f;
		point_.transform.position = position;
		point_.transform.localRotation = Quaternion.Euler(0f, 0f, 135f);
		point_.transform.localScale = new Vector3(-0.8f, 0.8f, 1f);
	}

	/// <summary>
	/// Counterpart of setPoint for the opposite corner: offsets of −90 on x and y and a 315° turn.
	/// </summary>
	public void setPointLeftBottom(GameObject target)
	{
		if (null == point_)
		{
			return;
		}
		point_.SetActive(true);
		Vector3 position = target.transform.position;
		position.x -= 90f;
		position.y -= 90f;
		position.z -= 1f;
		point_.transform.position = position;
		point_.transform.localRotation = Quaternion.Euler(0f, 0f, 315f);
		point_.transform.localScale = new Vector3(-0.8f, 0.8f, 1f);
	}

	public void resetPoint()
	{
		point_.SetActive(false);
	}

	/// <summary>
	/// Disables the back button of every horse list item except the target's, scrolls the list to
	/// the target and points at it; when no item holds target_, nothing scrolls and no pointer is
	/// shown.
	/// </summary>
	private IEnumerator setHorseScroll(bool enable)
	{
		Scene_CommonMenu commonMenu = Scene_CommonMenu.findInstance();
		IUIListObject targetItem = null;
		for (int j = 0; j < commonMenu.m_HorseScroll.Count; j++)
		{
			IUIListObject item = commonMenu.m_HorseScroll.GetItem(j);
			// Inactive items are switched on only for the lookup and switched off again below, so
			// the list's active set is unchanged.
			bool active = item.gameObject.activeSelf;
			if (!active)
			{
				item.gameObject.SetActive(true);
			}
			Transform back = item.gameObject.transform.FindChild("back");
			UIButton button = (!(null != back)) ? null : back.GetComponent<UIButton>();
			HorseButtonUI2 horse = item.gameObject.GetComponent<HorseButtonUI2>();
			// Reference comparison: the item matches only if it holds the very same HorseData
			// object.
			if (target_ == horse.mHorseData)
			{
				targetItem = item;
			}
			else if (null != button)
			{
				button.controlIsEnabled = false;
			}
			if (!active)
			{
				item.gameObject.SetActive(false);
			}
		}
		if (targetItem != null)
		{
			commonMenu.m_HorseScroll.ScrollToItem(targetItem, 0f);
			// The enable argument only controls whether the list can still be scrolled by the
			// player.
			commonMenu.m_HorseScroll.controlIsEnabled = enable;
			// Waits one frame so the pointer is placed from the item's position after the scroll.
			yield return 0;
			setPoint(targetItem.gameObject);
		}
		yield break;
	}

	/// <summary>
	/// Fits the unit mask to the facility's grid index and panel size and pans the camera over 0.5
	/// s to the facility centre, passing its x and z.
	/// </summary>
	private void mapUnitCenterPositionSet()
	{
		Int2 index = new Int2(targetFacility_.mFacilityData.mPosX, targetFacility_.mFacilityData.mPosY);
		Vector3 centerPosition = targetFacility_.getCenterPosition();
		Int2 panelSize = new Int2(targetFacility_.mPanelSize.x, targetFacility_.mPanelSize.y);
		mapUnitMask_.gameObject.SetActive(true);
		mapUnitMask_.setPanelSize(panelSize);
		mapUnitMask_.setIndex(index);
		if (null != MainMenuCamera.instance_)
		{
			MainMenuCamera.instance_.setTranslateAnimation(centerPosition.x, centerPosition.z, 0.5f);
		}
	}

	/// <summary>
	/// Creates the unit mask under this object and turns on every mask layer: unit mask, 2D mask,
	/// field-menu mask and camera lock; the map manager fetched here may be null, which
	/// GetMapMng_Proc retries.
	/// </summary>
	private void setMask()
	{
		GameObject mapUnitMask = UnityEngine.Object.Instantiate(mapUnitMaskPrefab_) as GameObject;
		mapUnitMask.transform.parent = base.transform;
		mapUnitMask_ = mapUnitMask.GetComponent<MapUnitMaskScript>();
		setUnitMask(true);
		setMask2d(true);
		QuestMng.mask_FeildMenu(true);
		MainMenuCamera.LockCamera(true);
		mapManager_ = MapManagerScript.getInstance();
		if (null != mapManager_)
		{
			mapManager_.CloseScriptPanel();
		}
	}

	/// <summary>
	/// Reverses setMask; setUnitMask(false) runs after the mask was destroyed, so it returns at
	/// once.
	/// </summary>
	private void resetMask()
	{
		if (null != mapUnitMask_)
		{
			UnityEngine.Object.Destroy(mapUnitMask_.gameObject);
			mapUnitMask_ = null;
		}
		setUnitMask(false);
		setMask2d(false);
		QuestMng.mask_FeildMenu(false);
		MainMenuCamera.LockCamera(false);
	}

	/// <summary>
	/// Both lookups must succeed before mode_ is created; on failure the object is destroyed and
	/// mode_ stays null, which Update's null check covers.
	/// </summary>
	private void Start()
	{
		GameContext instance = GameContext.instance;
		QuestMng instance2 = QuestMng.instance;
		_NetTask.FacilityData facilityData = null;
		foreach (_NetTask.FacilityData mFacility in instance.mUserData.mFacilities)
		{
			if (mFacility != null && (int)mFacility.mType == 123)
			{
				facilityData = mFacility;
				break;
			}
		}
		if (facilityData == null)
		{
			UnityEngine.Object.Destroy(base.gameObject);
			return;
		}
		object obj = null;
		GameContext.instance.receiveMessage(GameContext.MessageID.HorseID, ref obj);
		ulong horseID = (ulong)((obj != null) ? ((long)(ulong)obj) : 0);
		foreach (_NetTask.HorseData horseData in GameContext.instance.mUserData.mHorseData)
		{
			if (horseData != null && horseID == horseData.mUniqueID)
			{
				target_ = horseData;
				break;
			}
		}
		if (target_ == null)
		{
			UnityEngine.Object.Destroy(base.gameObject);
			return;
		}
		mode_ = new Util.Mode<QUEST_NORMAL_106_2, State>(this);
		mode_.Init(State.Init);
		// A missing prefab leaves point_ null.
		GameObject pointPrefab = AssetBundleManager.ResourcesLoad("Tutorial/GUI/PointPrefab") as GameObject;
		if (null != pointPrefab)
		{
			point_ = UnityEngine.Object.Instantiate(pointPrefab) as GameObject;
			point_.transform.parent = base.transform;
			point_.SetActive(false);
		}
		textTable_ = new TextTable();
		textTable_.load("quest106_2", 0);
	}

	private void Update()
	{
		if (mode_ == null)
		{
			return;
		}
		mode_.Proc();
	}

	/// <summary>
	/// Waits, possibly many frames, until the common menu, its horse list and the main-menu scene
	/// root all exist.
	/// </summary>
	private void Init_Proc()
	{
		Scene_CommonMenu scene_CommonMenu = Scene_CommonMenu.findInstance();
		if ((bool)scene_CommonMenu && (bool)scene_CommonMenu.m_HorseScroll)
		{
			GameObject mainMenuRoot = GameObject.Find(GameContext.SceneRootName[(int)GameContext.Scene.Main]);
			if (null != mainMenuRoot)
			{
				mainMenu_ = mainMenuRoot.GetComponent<Scene_MainMenu>();
				mode_.Set(State.WaitOther);
			}
		}
	}

	/// <summary>
	/// Acts only once the main menu is in its main state: with no tutorial running it masks the
	/// screen and starts loading; a running tutorial other than QUEST_TUTORIAL_04 ends this quest,
	/// while QUEST_TUTORIAL_04 keeps it waiting here.
	/// </summary>
	private void WaitOther_Proc()
	{
		if (mainMenu_.isStateMain())
		{
			QuestMng instance = QuestMng.instance;
			if (instance.isInvokeTutorial())
			{
				if (instance.getInvokedTutorial() != _NetTask.QUEST_ID.QUEST_TUTORIAL_04)
				{
					mode_.Set(State.End);
				}
			}
			else
			{
				setMask();
				mode_.Set(State.WaitLoad);
			}
		}
	}

	/// <summary>
	/// Counts horses with mRetired == 0 and locks UI input until WaitLoad_Term; 4 horses with 1
	/// retired gives 3.
	/// </summary>
	private void WaitLoad_Init()
	{
		_NetTask.HorseData[] mHorseData = GameContext.instance.mUserData.mHorseData;
		numActives_ = 0;
		foreach (_NetTask.HorseData horseData in mHorseData)
		{
			if (horseData != null && horseData.mRetired == 0)
			{
				numActives_++;
			}
		}
		UIManager.instance.LockInput();
	}

	/// <summary>
	/// Moves on once the list holds at least numActives_ items.
	/// </summary>
	private void WaitLoad_Proc()
	{
		Scene_CommonMenu scene_CommonMenu = Scene_CommonMenu.findInstance();
		if (numActives_ <= scene_CommonMenu.m_HorseScroll.Count)
		{
			mode_.Set(State.Comment0);
		}
	}

	private void WaitLoad_Term()
	{
		UIManager.instance.UnlockInput();
	}

	private void Comment0_Init()
	{
		createDialog(0);
	}

	private void Comment1_Init()
	{
		createDialog(1);
	}

	/// <summary>
	/// Lowers the 2D mask so the horse list can be reached, while setMenuMask keeps the AT progress
	/// and horse-list button blocked.
	/// </summary>
	private void WaitHorseTouch_Init()
	{
		StartCoroutine(setHorseScroll(false));
		setMenuMask(true);
		setMask2d(false);
	}

	/// <summary>
	/// Waits for a MapUnitTrainingScript to appear under SceneRoot, then calls disableAll on it
	/// before moving on.
	/// </summary>
	private void WaitHorseTouch_Proc()
	{
		MapUnitTrainingScript componentInChildren = SceneRoot.getInstance().GetComponentInChildren<MapUnitTrainingScript>();
		if (null != componentInChildren)
		{
			componentInChildren.disableAll();
			mode_.Set(State.GetMapMng);
		}
	}

	/// <summary>
	/// Retries MapManagerScript.getInstance each frame until it returns a manager, then waits for
	/// the FACILITY_123 unit object.
	/// </summary>
	private void GetMapMng_Proc()
	{
		if (null != mapManager_)
		{
			GameObject unitObject = mapManager_.getUnitObject(_NetTask.OBJECT_TYPE.FACILITY_123);
			if (null != unitObject)
			{
				targetFacility_ = unitObject.GetComponent<FacilityUI>();
				mode_.Set(State.WaitGrowTouch);
			}
		}
		else
		{
			mapManager_ = MapManagerScript.getInstance();
		}
	}

	/// <summary>
	/// Clears the facility's wait mode, fits the mask and camera to it and points at it; the camera
	/// lock is lifted but camera movement stays locked.
	/// </summary>
	private void WaitGrowTouch_Init()
	{
		targetFacility_.mIsWaitMode = false;
		mapUnitCenterPositionSet();
		setPoint(targetFacility_.gameObject);
		MainMenuCamera.LockCamera(false);
		MainMenuCamera.LockCameraMove(true);
	}

	/// <summary>
	/// Advances once the facility reports mIsDroped.
	/// </summary>
	private void WaitGrowTouch_Proc()
	{
		if (targetFacility_.mIsDroped)
		{
			mode_.Set(State.GetPanel);
		}
	}

	/// <summary>
	/// Runs one search immediately so a panel already present is found on entry.
	/// </summary>
	private void GetPanel_Init()
	{
		GetPanel_Proc();
	}

	/// <summary>
	/// Searches only while selectPanel_ is unset, by the clone name of the auto-train panel under
	/// SceneRoot.
	/// </summary>
	private void GetPanel_Proc()
	{
		if (!(null != selectPanel_))
		{
			Transform autoTrainPanel = SceneRoot.getInstance().transform.FindChild("AutoTrainPanelPrefab(Clone)");
			if ((bool)autoTrainPanel)
			{
				selectPanel_ = autoTrainPanel.gameObject;
				mode_.Set(State.WaitPanelTouch);
			}
		}
	}

	/// <summary>
	/// Hides the pointer on the first value change and unregisters itself, so later presses do
	/// nothing here.
	/// </summary>
	private void onClickAutoTrain(IUIObject obj)
	{
		point_.SetActive(false);
		obj.RemoveValueChangedDelegate(onClickAutoTrain);
	}

	/// <summary>
	/// Leaves only ButtonAutoTrain usable and points at it; the Mask button loses control input,
	/// and every other button is disabled through ObjectUtil.enableButton.
	/// </summary>
	private void WaitPanelTouch_Init()
	{
		foreach (UIButton button in selectPanel_.GetComponentsInChildren<UIButton>())
		{
			if (button.name == "ButtonAutoTrain")
			{
				setPoint(button.gameObject);
				button.AddValueChangedDelegate(onClickAutoTrain);
				continue;
			}
			if (button.name == "Mask")
			{
				button.controlIsEnabled = false;
				continue;
			}
			ObjectUtil.enableButton(false, button);
		}
	}

	/// <summary>
	/// Undoes the masks and removes this quest object.
	/// </summary>
	private void End_Init()
	{
		resetMask();
		UnityEngine.Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// Hides the pointer, tears down the masks via reset and starts the second dialog pair.
	/// </summary>
	private void InAutoTrain_Init()
	{
		point_.SetActive(false);
		reset();
		mode_.Set(State.Comment2);
	}

	private void Comment2_Init()
	{
		createDialog(2);
	}

	private void Comment3_Init()
	{
		createDialog(3);
	}

	/// <summary>
	/// Hides the pointer before the third dialog pair.
	/// </summary>
	private void Comment4_Init()
	{
		resetPoint();
		createDialog(4);
	}

	private void Comment5_Init()
	{
		createDialog(5);
	}

	/// <summary>
	/// Maps dialog numbers 0 to 5 to an icon, a text key txt0 to txt5 and a button label; an
	/// unknown number returns without a dialog. Even numbers share one label and odd numbers use
	/// OK, matching onClick, where each odd Comment state leaves the dialog chain.
	/// </summary>
	private void createDialog(int no)
	{
		Texture2D icon;
		string dialog;
		string buttonText;
		switch (no)
		{
		case 0:
			icon = umao000_;
			dialog = "txt0";
			buttonText = "次へ";
			break;
		case 1:
			icon = AssetBundleManager.ResourcesLoad("umao_013") as Texture2D;
			dialog = "txt1";
			buttonText = "OK";
			break;
		case 2:
			icon = AssetBundleManager.ResourcesLoad("umao_004") as Texture2D;
			dialog = "txt2";
			buttonText = "次へ";
			break;
		case 3:
			icon = umao009_;
			dialog = "txt3";
			buttonText = "OK";
			break;
		case 4:
			icon = umao000_;
			dialog = "txt4";
			buttonText = "次へ";
			break;
		case 5:
			icon = AssetBundleManager.ResourcesLoad("umao_013") as Texture2D;
			dialog = "txt5";
			buttonText = "OK";
			break;
		default:
			return;
		}
		// The text comes from the quest106_2 table loaded in Start; onClick is passed as the
		// button callback.
		string receiveTextFromDB = textTable_.get(dialog);
		CommonDialog.createInstance(false, true, false, string.Empty, receiveTextFromDB, string.Empty, buttonText, onClick, icon, null, true, -22f);
	}
}
