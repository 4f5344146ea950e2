/*
 * Tutorial quest steps for creating a foal, showing its birth scene and naming it. Each public
 * method is a step phase and reports back through send. NameCheck looks for an unnamed horse.
 * Otherwise Create asks the server for a new horse. Birth hides the farm, plays the scene for 5
 * seconds and takes a screenshot. Name shows the naming dialog with that image, and Name_Click
 * restores the farm view. foalHorse_, foalTexture_ and farmMain_ carry state from step to step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using PlayMakerCustom;
using _NetTask;

public class QUEST_TUTORIAL_11 : FieldQuestBase {
	public GameObject nameDialogPrefab_;
	public GameObject birthScenePrefab_;
	
	
	private HorseData foalHorse_;
	private GameObject birthScene_;
	private float count_;
	private Texture2D foalTexture_;
	private GameObject farmMain_;
	
	void Awake() {
		// The object survives scene loads. The mask turned on here is turned off again in
		// OnDestroy.
		GameObject.DontDestroyOnLoad(gameObject);
		allMask(true);
		
		birthScene_ = null;
		foalTexture_ = null;
		farmMain_ = null;
	}
	
	void Start() {
	}
	
	void OnDestroy() {
		allMask(false);
		ObjectUtil.destroyGameObject(ref birthScene_);
		if (null != foalTexture_) {
			Destroy(foalTexture_);
			foalTexture_ = null;
		}
		
		if (task_ != null) {
			task_.Term();
			task_ = null;
		}
	}
	
	
	public void NameCheck_Update()
	{
		string result = "ok";
		GameContext gameContext = GameContext.instance;
		UserData userData = gameContext.mUserData;
		int numberHorse = userData.mHorseData.Length;
		for (int i=0; numberHorse>i; i++) {
			HorseData horseData = userData.mHorseData[i];
			// A name of "-" marks a horse still to be named. The first such horse becomes
			// foalHorse_ and gives "not_yet", otherwise the result is "ok".
			if (horseData.mName=="-") {
				result = "not_yet";
				foalHorse_ = userData.mHorseData[i];
				break;
			}
		}
		send(result);
	}
	
	public void Create_Enter()
	{
		CreateHorseReqPacket request = new CreateHorseReqPacket();
		// Next(10) returns 0 to 9, so the sire ID is 100–109 and the dam ID is 110–119.
		request.mSireID = (ulong)(100+new System.Random().Next(10));
		request.mDamID = (ulong)(110+new System.Random().Next(10));
		request.mUserID = GameContext.instance.mUserData.mUserID;
		task_ = new TaskBase(request);
	}
	
	public void Create_Update()
	{
		// Polled every update, and nothing is sent until the task is done. On success, the new
		// horse is merged into the user data before ok is sent.
		task_.Proc();
		TaskBase.TASK_STAT taskStat = task_.GetStat();
		
		if (taskStat == TaskBase.TASK_STAT.STAT_DONE) {
			CreateHorseRepPacket response = (CreateHorseRepPacket)task_.GetResult();
			if (response.mServerResult.reply_code==SERVER_RESULT.SERVER_RESULT_OK) {
				foalHorse_ = response.mHorseData;
				CreateHorseReqPacket request = (CreateHorseReqPacket)task_.GetRequest();
				DataSyncHelper helper = new DataSyncHelper(GameContext.instance.mUserData);
				helper.Update(request, response);
				send(ActionBase.Event.ok);
			}
			else {
				send(ActionBase.Event.error);
			}
		}
	}
	
	public void Connect_Exit()
	{
		if(task_ != null){
			task_.Term();
			task_ = null;
		}
	}
	
	/// <summary>
	/// Needs foalHorse_, which NameCheck or Create sets, for the foal's fur colour and face
	/// marking.
	/// </summary>
	public void Birth_Enter()
	{
		count_ = 0.0f;
		birthScene_ = (GameObject)Instantiate(birthScenePrefab_);
		
		HiHorseTexAcce hiHorseTexAcce = birthScene_.GetComponentInChildren<HiHorseTexAcce>();
		if (null!=hiHorseTexAcce) {
			hiHorseTexAcce.setHorseColor(0, 0, 0);
		}
		
		FoalTexAcce foalTexAcce = birthScene_.GetComponentInChildren<FoalTexAcce>();
		if (null!=foalTexAcce) {
			foalTexAcce.m_skinIndex = foalHorse_.mFurColor;
			foalTexAcce.m_facemarkIndex = foalHorse_.mFaceMarking;
		}
		
		StartCoroutine(cullingOff());
	}
	
	IEnumerator cullingOff()
	{
		// Waits one frame. Then a culling mask of 0 hides everything from the farm camera, and the
		// farm root and GUI camera are turned off.
		yield return 0;
		GameObject cameraObj = GameObject.Find("FarmCamera");
		if (null!=cameraObj) {
			cameraObj.GetComponent<Camera>().cullingMask = 0;
		}
		
		farmMain_ = GameObject.Find("/Farm/Main");
		if (null!=farmMain_) {
			farmMain_.SetActive(false);
		}
		
		GameContext.instance.mGUICamera.gameObject.SetActive(false);
	}
	
	public void Birth_Update()
	{
		count_ += Time.deltaTime;
		if (5.0f<=count_) {
			// Setting float.MinValue keeps count_ from reaching 5 again, so only one screenshot
			// coroutine starts.
			count_=float.MinValue;
			StartCoroutine(takeSS());
		}	
	}
	
	IEnumerator takeSS()
	{
		// Waits until the frame is fully rendered before the screenshot is taken into
		// foalTexture_.
		yield return new WaitForEndOfFrame();
		foalTexture_ = BreedingNameEntry.takeSS();
		yield return 0;
		
		send(ActionBase.Event.ok);
	}
	
	public void Name_Enter()
	{
		GameContext.instance.mGUICamera.gameObject.SetActive(true);
		// Turns the GUI camera back on and puts it back in UIManager slot 0, which cullingOff had
		// left off.
		UIManager.instance.ReplaceCamera(0, GameContext.instance.mGUICamera);
		
		ObjectUtil.destroyGameObject(ref birthScene_);
		
		GameObject nameDialogObj = (GameObject)Instantiate(nameDialogPrefab_);
		Vector3 v = nameDialogObj.transform.position ;
		// Moves the dialog 2 units nearer in z and parents it to this object, so it is destroyed
		// along with the quest.
		v.z -= 2 ;
		nameDialogObj.transform.position = v;
		
		BreedingNameEntry nameEntry = nameDialogObj.GetComponent<BreedingNameEntry>();
		nameEntry.set(foalHorse_);
		nameEntry.clickDelegate_ = Name_Click;
		nameEntry.setImage(foalTexture_);
		nameDialogObj.transform.parent = transform;
		
		send(ActionBase.Event.ok);
	}
	
	public void Name_Click(BreedingNameEntry nameEntry)
	{
		// Clearing the delegate stops a second click from sending ok again. The farm camera's
		// culling mask is restored and the farm root is shown again.
		nameEntry.clickDelegate_ = null;
		GameObject cameraObj = GameObject.Find("FarmCamera");
		if (null!=cameraObj) {
			cameraObj.GetComponent<Camera>().cullingMask = 47;
		}
		
		if (null!=farmMain_) {
			farmMain_.SetActive(true);
		}
		
		send(ActionBase.Event.ok);
	}	
	
	public void NameConnect_Enter()
	{
		
	}
}
