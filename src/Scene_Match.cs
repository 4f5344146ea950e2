/*
 * Lists ghost matches for the current user and starts a chosen one. One frame after Start,
 * createMatchInfo polls a _NetTask request until it ends, merges the reply into the user data and
 * keeps the match list that OnGUI draws as buttons. Pressing a button runs FetchData, which
 * fetches that match's race init data, fills GameContext and switches to the race scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Scene_Match : MonoBehaviour {

	public GameObject mMainCamera;

//*************************************************************************************
// 変数
//*************************************************************************************

	public _NetTask.MatchInfo[] mGhostMatch;

//*************************************************************************************
// 公開関数
//*************************************************************************************
	void Awake() {
		// Registers this scene's camera with GameContext before any Start runs.
		GameContext.instance.setMainCamera( mMainCamera.GetComponent<Camera>() );
	}
	
	IEnumerator Start() {
		// Waits one frame before starting the request.
		yield return null;
		StartCoroutine (createMatchInfo ());
	}

	IEnumerator createMatchInfo() {

		_NetTask.FetchGhostMatchInfoReqPacket packet = new _NetTask.FetchGhostMatchInfoReqPacket();
		packet.mUserID = GameContext.instance.mUserData.mUserID;
		_NetTask.TaskBase task = new _NetTask.TaskBase(packet);

		// Proc runs once per frame until End reports completion, then Term ends the task.
		while(!task.End()) {
			task.Proc();
			print ("task proc...");
			yield return null;
		}
		task.Term();
		print ("task done!");

		// The reply and its request update the user data before the match list is kept; until then
		// mGhostMatch is null and OnGUI draws only the title.
		_NetTask.FetchGhostMatchInfoRepPacket result = (_NetTask.FetchGhostMatchInfoRepPacket)task.GetResult();

		// result to playerData
		new _NetTask.DataSyncHelper ( GameContext.instance.mUserData).Update (packet, result);
		
		// 結果処理
		mGhostMatch = result.mMatchInfo;

		yield return 0;
	}

	// Update is called once per frame
	void Update () {
	}

	void OnGUI()
	{
		GUI.Label(new Rect(100, 100, 300, 20), "Match");

		if (mGhostMatch != null)
		{
			int yOffset = 0;
			for (int i = 0; i < this.mGhostMatch.Length; i++)
			{
				_NetTask.MatchInfo mi  = this.mGhostMatch[i];
				System.String str = mi.mRaceInfo.mRaceName + "\n" + mi.mRaceUser.mUserName + "\n" + mi.mHorseData.mName + " (" + DOCMParam.GetHorsePower(mi.mHorseData) + ")";
				// yOffset grows by 80 before each use, so buttons sit at y 180, 260, 340 and so
				// on.
				if (GUI.Button(new Rect((float)100, (float)(100 + (yOffset = yOffset + 80)), (float)300, (float)80), str))
				{
					StartCoroutine(FetchData(mi));
				}
			}
		}
	}

	IEnumerator FetchData(_NetTask.MatchInfo match)
	{
		GameContext ctx = GameContext.instance;
		// Ghost-match race request with no special race and no win item, tied to the match's race
		// data ID.
		_NetTask.FetchRaceInitDataReqPacket packet = new _NetTask.FetchRaceInitDataReqPacket ();
		packet.mUserID = ctx.mUserData.mUserID;
		packet.mHorseID = ctx.mCurrHorseData.mUniqueID;
		packet.mRaceID = match.mRaceInfo.mRaceID;
		packet.mSpRaceID = 0u;
		packet.mWinItem = 0;
		packet.mCategory = _NetTask.RaceCategory.RACE_CATEGORY_GHOST_MATCH;
		packet.mRaceDataID = match.mRaceDataID;
		_NetTask.TaskBase task = new _NetTask.TaskBase (packet);
		
		while( !task.End() ) {
			task.Proc();
			yield return null;
		}
		task.Term();
		
		_NetTask.FetchRaceInitDataRepPacket result = ( _NetTask.FetchRaceInitDataRepPacket )task.GetResult();
		new _NetTask.DataSyncHelper ( ctx.mUserData ).Update (packet, result);

		// The reply and the match's race info become the current race; the program is looked up by
		// that race ID, and the unique race number is kept as the replay ID before switching to
		// RaceMain.
		ctx.m_raceInitData = result;
		ctx.mCurrRaceInfomation = match.mRaceInfo;
		ctx.mCurrRaceInfomation.mCategory = (int)_NetTask.RaceCategory.RACE_CATEGORY_GHOST_MATCH;
		DOCMParam.RaceProgram raceProgram;
		ctx.mRaceParam.TryGetRaceProgram((uint)ctx.mCurrRaceInfomation.mRaceID, out raceProgram);
		ctx.mCurrRaceProgram = raceProgram;
		ctx.mRaceReplayDataID = result.mUniqueRaceNumber;
		
		ctx.mIsGhostMatch = true;
		ctx.ChangeScene( GameContext.Scene.RaceMain );

		yield return 0;
	}

}
