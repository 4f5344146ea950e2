/*
 * Gives the player a foal through a chain of handlers named state_Enter, _Update and _Exit, each
 * reporting progress by send(event). NameCheck looks for a horse still named "-"; Create asks the
 * server for a new horse with random parents; Birth plays a birth scene and captures a screenshot
 * after five seconds; Name shows the naming dialog with that image; setReceiveHorse hands the foal
 * to QuestMng. foalHorse_, birthScene_, foalTexture_ and farmMain_ carry state between these
 * steps.
 */
using PlayMakerCustom;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QUEST_NO_HORSE_RELIEFE : QUEST_NORMAL
{
	public GameObject nameDialogPrefab_;

	public GameObject birthScenePrefab_;

	private _NetTask.HorseData foalHorse_;

	private GameObject birthScene_;

	/// <summary>
	/// Seconds spent in the birth scene; set to the lowest float once the screenshot starts so it
	/// never reaches the limit again.
	/// </summary>
	private float count_;

	private Texture2D foalTexture_;

	/// <summary>
	/// Farm root hidden during the birth scene and shown again in Name_Click.
	/// </summary>
	private GameObject farmMain_;

	private void Awake()
	{
		birthScene_ = null;
		foalTexture_ = null;
		farmMain_ = null;
		questAwake();
	}

	private void Start()
	{
		questStart();
	}

	/// <summary>
	/// Also terminates a pending server task if the object goes away mid-request.
	/// </summary>
	private void OnDestroy()
	{
		questDestroy();
		if (task_ != null)
		{
			task_.Term();
			task_ = null;
		}
	}

	/// <summary>
	/// Sends not_yet and remembers the first horse whose name is exactly "-", or sends ok when no
	/// horse has that name.
	/// </summary>
	public void NameCheck_Update()
	{
		string eventName = "ok";
		GameContext instance = GameContext.instance;
		int mHorseData = instance.mUserData.mHorseData.Length;
		for (int i = 0; mHorseData > i; i++)
		{
			_NetTask.HorseData horseData = instance.mUserData.mHorseData[i];
			if (!(horseData.mName != "-"))
			{
				eventName = "not_yet";
				foalHorse_ = instance.mUserData.mHorseData[i];
				break;
			}
		}
		send(eventName);
	}

	/// <summary>
	/// Builds the create request: sire 101 or 102 and dam 103 or 104, each picked by Range(0, 1000)
	/// &lt; 500, which holds for 500 of 1000 outcomes, an even split.
	/// </summary>
	public void Create_Enter()
	{
		_NetTask.CreateHorseReqPacket createHorseReqPacket = new _NetTask.CreateHorseReqPacket();
		if (UnityEngine.Random.Range(0, 1000) < 500)
		{
			createHorseReqPacket.mSireID = 101uL;
		}
		else
		{
			createHorseReqPacket.mSireID = 102uL;
		}
		if (UnityEngine.Random.Range(0, 1000) < 500)
		{
			createHorseReqPacket.mDamID = 103uL;
		}
		else
		{
			createHorseReqPacket.mDamID = 104uL;
		}
		createHorseReqPacket.mUserID = GameContext.instance.mUserData.mUserID;
		task_ = new _NetTask.TaskBase(createHorseReqPacket);
	}

	/// <summary>
	/// Polls the task each frame; nothing is sent until it reports STAT_DONE, then ok or error
	/// follows from the server reply code.
	/// </summary>
	public void Create_Update()
	{
		task_.Proc();
		_NetTask.TaskBase.TASK_STAT stat = task_.GetStat();
		if (stat == _NetTask.TaskBase.TASK_STAT.STAT_DONE)
		{
			print("Done!");
			_NetTask.CreateHorseRepPacket createHorseRepPacket = (_NetTask.CreateHorseRepPacket)task_.GetResult();
			if (createHorseRepPacket.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK)
			{
				foalHorse_ = createHorseRepPacket.mHorseData;
				_NetTask.CreateHorseReqPacket createHorseReqPacket = (_NetTask.CreateHorseReqPacket)task_.GetRequest();
				// Applies the request and reply to the local user data before ok is sent.
				new _NetTask.DataSyncHelper(GameContext.instance.mUserData).Update(createHorseReqPacket, createHorseRepPacket);
				send(ActionBase.Event.ok);
			}
			else
			{
				send(ActionBase.Event.error);
			}
		}
	}

	public void Connect_Exit()
	{
		if (task_ != null)
		{
			task_.Term();
			task_ = null;
		}
	}

	/// <summary>
	/// Spawns the birth scene with the adult horse colour 0,0,0 and the foal skin from
	/// foalHorse_.mFurColor, then hides the farm view one frame later.
	/// </summary>
	public void Birth_Enter()
	{
		count_ = 0f;
		birthScene_ = UnityEngine.Object.Instantiate(birthScenePrefab_) as GameObject;
		HiHorseTexAcce componentInChildren = birthScene_.GetComponentInChildren<HiHorseTexAcce>();
		if (null != componentInChildren)
		{
			componentInChildren.setHorseColor(0, 0, 0);
		}
		FoalTexAcce componentInChildren2 = birthScene_.GetComponentInChildren<FoalTexAcce>();
		if (null != componentInChildren2)
		{
			componentInChildren2.m_skinIndex = foalHorse_.mFurColor;
		}
		StartCoroutine(cullingOff());
	}

	/// <summary>
	/// A culling mask of 0 makes FarmCamera draw no layers; the farm root and GUI camera are
	/// switched off too.
	/// </summary>
	private IEnumerator cullingOff()
	{
		yield return 0;
		GameObject cameraObj = GameObject.Find("FarmCamera");
		if (null != cameraObj)
		{
			cameraObj.GetComponent<Camera>().cullingMask = 0;
		}
		farmMain_ = GameObject.Find("/Farm/Main");
		if (null != farmMain_)
		{
			farmMain_.SetActive(false);
		}
		GameContext.instance.mGUICamera.gameObject.SetActive(false);
	}

	/// <summary>
	/// After 5 s of accumulated frame time, starts one screenshot; at 60 fps that is about 300
	/// frames.
	/// </summary>
	public void Birth_Update()
	{
		count_ += Time.deltaTime;
		if (count_ >= 5f)
		{
			count_ = -3.40282347E+38f;
			StartCoroutine(takeSS());
		}
	}

	/// <summary>
	/// Captures after rendering finishes via WaitForEndOfFrame, waits one more frame, then sends
	/// ok.
	/// </summary>
	private IEnumerator takeSS()
	{
		yield return new WaitForEndOfFrame();
		foalTexture_ = BreedingNameEntry.takeSS();
		yield return 0;
		send(ActionBase.Event.ok);
	}

	/// <summary>
	/// Restores the GUI camera, drops the birth scene and opens the name dialog 2 units nearer on
	/// z, parented here, with the foal and screenshot; ok is sent at once, before any name is
	/// entered.
	/// </summary>
	public void Name_Enter()
	{
		GameContext.instance.mGUICamera.gameObject.SetActive(true);
		UIManager.instance.ReplaceCamera(0, GameContext.instance.mGUICamera);
		ObjectUtil.destroyGameObject(ref birthScene_);
		GameObject nameDialog = UnityEngine.Object.Instantiate(nameDialogPrefab_) as GameObject;
		Vector3 position = nameDialog.transform.position;
		position.z -= 2f;
		nameDialog.transform.position = position;
		BreedingNameEntry nameEntry = nameDialog.GetComponent<BreedingNameEntry>();
		nameEntry.set(foalHorse_);
		nameEntry.clickDelegate_ = Name_Click;
		nameEntry.setImage(foalTexture_);
		nameDialog.transform.parent = base.transform;
		send(ActionBase.Event.ok);
	}

	/// <summary>
	/// Clears the delegate so the dialog cannot fire twice, restores FarmCamera's culling mask to
	/// 47 and the farm root, then sends ok.
	/// </summary>
	public void Name_Click(BreedingNameEntry nameEntry)
	{
		nameEntry.clickDelegate_ = null;
		GameObject farmCamera = GameObject.Find("FarmCamera");
		if (null != farmCamera)
		{
			farmCamera.GetComponent<Camera>().cullingMask = 47;
		}
		if (null != farmMain_)
		{
			farmMain_.SetActive(true);
		}
		send(ActionBase.Event.ok);
	}

	public void NameConnect_Enter()
	{
	}

	/// <summary>
	/// Registers the foal's unique ID with QuestMng and puts its name into the common dialog
	/// parameter QuestValue03.
	/// </summary>
	public void setReceiveHorse_Enter()
	{
		QuestMng.instance.setReceiveHorse(foalHorse_.mUniqueID);
		CommonDialog.CommonDialogDB mCommonDialogDB = GameContext.instance.mCommonDialogDB;
		mCommonDialogDB.setString(CommonDialog.ParamID.QuestValue03, foalHorse_.mName);
	}

	public void setReceiveHorse_Update()
	{
		send(ActionBase.Event.ok);
	}
}
