/*
 * Runs online matchmaking over Photon as a state machine. Update calls m_mode.Proc each frame, and
 * the paired STATE_*_Init and STATE_*_Proc methods do each state's work, moving on with m_mode.Set
 * once a callback, button or RPC flag is set or a _NetTask request ends. After connecting,
 * entering the lobby and fetching race parameters, a player hosts or joins a room. The host
 * gathers every member's IDs, requests race data and broadcasts its ID; clients fetch it and
 * report FetchDone, the host then sends Finish, and STATE_END fills GameContext and loads the
 * pre-race scene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml.Serialization;
using ExitGames.Client.Photon;

public class MatchingSequence : Photon.MonoBehaviour
{
	private enum STATE {
		STATE_CONNECT,
		STATE_LOBBY,
		STATE_FETCH_PARAM,
		STATE_SELECT_OR_CREATE,
		STATE_HOST_CREATE,
		STATE_HOST_WAIT,
		STATE_FETCH_RACEDATA,
		STATE_HOST_SYNC_WAIT,
		STATE_CLIENT_JOIN,
		STATE_CLIENT_WAIT,
		STATE_CLIENT_RACEDATA,
		STATE_CLIENT_SYNC_WAIT,
		STATE_END,
		STATE_ERROR,
	}

	public GameObject m_connectionGUI;
	/// <summary>
	/// Room capacity passed to CreateRoom; STATE_END_Init writes a literal 4 into GameContext
	/// separately.
	/// </summary>
	const int mMaxPlayerNum = 4;


	[System.Serializable]
	public class PlayerInfo {
		public uint mUserID;
		public string mUserName;

		public ushort mRaceID;
		public ulong mHorseID;
		public string mHorseName;

		public string mMsg;

		public PlayerInfo() {}

		public System.String Serialize() 
		{
			XmlSerializer serializer = new XmlSerializer(typeof(PlayerInfo));
			StringBuilder sb = new StringBuilder ();
		    serializer.Serialize(System.Xml.XmlWriter.Create (sb), this);
			return sb.ToString();
		}

		public static PlayerInfo Deserialize(string serializedData)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(PlayerInfo));
			System.Xml.XmlReaderSettings settings = new System.Xml.XmlReaderSettings();
			// With no resolver set, the reader fetches no external resources referenced by the XML
			// text.
			settings.XmlResolver = null;
			return (PlayerInfo)serializer.Deserialize(System.Xml.XmlReader.Create(new StringReader(serializedData), settings));
		}
	}

	/// <summary>
	/// Current matchmaking state; Set switches state and Proc runs once per frame from Update.
	/// </summary>
	Util.Mode<MatchingSequence, STATE> m_mode;
	GameContext mGameCtx;
	/// <summary>
	/// The server request in flight, if any; created by a fetching state's Init, polled by its
	/// Proc, and ended in OnDestroy.
	/// </summary>
	_NetTask.TaskBase mTask;
	Dictionary<int, PlayerInfo> m_players = new Dictionary<int, PlayerInfo>();

	void Start() 
	{
		Scene_CommonMenu commonMenu = Scene_CommonMenu.findInstance();

		if( commonMenu ) { commonMenu.setVisible( false ); }
				
		LevelLoader.startWipeOut();

		mGameCtx = GameContext.instance;

		// The state machine must exist before the first Update, so it is built here and started at
		// STATE_CONNECT.
		m_mode = new Util.Mode <MatchingSequence, STATE> (this);
		m_mode.Set (STATE.STATE_CONNECT);

		// Carries over P2P settings held in GameContext; otherwise the P2PParameters defaults
		// remain.
		if(mGameCtx.mP2PParameters != null) { mP2PParameters = mGameCtx.mP2PParameters; }
	}

	void Update()
	{
		m_mode.Proc();
	}

	/// <summary>
	/// Ends any server request still running when this object is destroyed.
	/// </summary>
	void OnDestroy()
	{		
		if(mTask != null) {
			mTask.Term();
			mTask = null;
		}
	}

	void Clear()
	{
	}

	void OnGUI()
	{
		// Debug overlay: a full-screen label lists the state, the room's player names in the wait
		// states and connection details, drawn after any state-specific buttons.
		STATE state = m_mode.Get();
		StringBuilder sb = new StringBuilder();
		sb.AppendLine("STATE:" + state.ToString());

		switch(state) {
		case STATE.STATE_CONNECT:
			break;
		case STATE.STATE_LOBBY:			
			break;
		case STATE.STATE_FETCH_PARAM:
			break;
		case STATE.STATE_SELECT_OR_CREATE:
			{
				// Only sets mCreateRoom; STATE_SELECT_OR_CREATE_Proc turns it into
				// STATE_HOST_CREATE on the next Update.
				if( GUI.Button(new Rect((float)100, (float)100, (float)120, (float)80), "部屋を作る") ) {
					OnCreateRoomButtonPressed();
				}

				int buttonY = 200;
				// One button per listed room, labelled with the lobby-visible properties the host
				// set in STATE_HOST_CREATE_Init; buttons start at y 200 and step 80 pixels down.
				foreach(RoomInfo info in PhotonNetwork.GetRoomList()) 
				{
					string str = info.name + " RaceID:" + info.customProperties ["RaceID"] + " Horse:" + info.customProperties ["HorseName"] + " Level:" + info.customProperties ["HorseLevel"];

					if( GUI.Button(new Rect((float)100, (float)buttonY, (float)360, (float)60), str) ) 
						OnRoomSelectButtonPressed(info.name);
					buttonY += 80;
				}   
			}
			break;
		case STATE.STATE_HOST_CREATE:
			break;
		case STATE.STATE_HOST_WAIT:
			// Host's start button; STATE_HOST_WAIT_Proc still holds until every other player has
			// published UserID and HorseID.
			if( GUI.Button(new Rect((float)100, (float)100, (float)120, (float)80), "レースへ") ) {
				OnGotoRaceButtonPressed();
			}
			foreach(PhotonPlayer p in PhotonNetwork.playerList) {
				sb.AppendLine(p.name);
			}
			break;
		case STATE.STATE_FETCH_RACEDATA:
			break;
		case STATE.STATE_HOST_SYNC_WAIT:
			break;
		case STATE.STATE_CLIENT_JOIN:
			break;
		case STATE.STATE_CLIENT_WAIT:
			foreach(PhotonPlayer p in PhotonNetwork.playerList) {
				sb.AppendLine(p.name);
			}
			break;
		case STATE.STATE_CLIENT_RACEDATA:
			break;

		case STATE.STATE_END:
			break;

		}

		sb.AppendLine("ServerAddr:" + PhotonNetwork.ServerAddress.ToString());
		sb.AppendLine("PeerState:" + PhotonNetwork.networkingPeer.PeerState.ToString());

		GUI.Label(new Rect(0, 0, Screen.width, Screen.height), sb.ToString());

		// Every player sees the shared P2P parameters in a box.
		string p2pParam = string.Format("Freq :{0}\nWait :{1}\nDelay:{2}\nMin  :{3}\nMax  :{4}\nAvg  :{5}\n",
		                                mP2PParameters.mFreqCount,
		                                mP2PParameters.mWaitCount,
		                                mP2PParameters.mDelayCount,
		                                mP2PParameters.mMinResponse,
		                                mP2PParameters.mMaxResponse,
		                                mP2PParameters.mAvgResponse);

		GUI.Label(new Rect(40,350,95,100),p2pParam,"box");

		// Only the master client can edit Freq, Wait and Delay; any press in this GUI pass resends
		// the whole set to all players as XML.
		if(PhotonNetwork.isMasterClient) {
			Rect rect = new Rect(150, 350, 100, 40);
			bool dirty = false;
			dirty |= ParamEditButton(" Freq", ref mP2PParameters.mFreqCount, ref rect);
			dirty |= ParamEditButton(" Wait", ref mP2PParameters.mWaitCount, ref rect);
			dirty |= ParamEditButton("Delay", ref mP2PParameters.mDelayCount, ref rect);
			if(dirty) {				
				photonView.RPC("SyncP2PParameters",PhotonTargets.All, mP2PParameters.Serialize());
			}
		}
	}	

	[System.Serializable]
	public class P2PParameters
	{
		public P2PParameters() {}

		public int mDelayCount = 30;
		public int mFreqCount = 10;
		public int mWaitCount = 15;
		public int mMinResponse = 99;
		public int mMaxResponse = 0;
		public int mAvgResponse = 0;
		public int mResponseCount = -1;

		public System.String Serialize() 
		{
			XmlSerializer serializer = new XmlSerializer(typeof(P2PParameters));
			StringBuilder sb = new StringBuilder ();
		    serializer.Serialize(System.Xml.XmlWriter.Create (sb), this);
			return sb.ToString();
		}

		public static P2PParameters Deserialize(string serializedData)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(P2PParameters));
			System.Xml.XmlReaderSettings settings = new System.Xml.XmlReaderSettings();
			settings.XmlResolver = null;
			return (P2PParameters)serializer.Deserialize(System.Xml.XmlReader.Create(new StringReader(serializedData), settings));
		}
	}	

	/// <summary>
	/// Draws a "+" button at rect and a "-" button 105 pixels right of it, each changing val by
	/// one, then returns rect to its x and moves it 45 pixels down so calls stack as rows: from
	/// (150,350), Freq sits at y 350, Wait at 395, Delay at 440. Returns true if either button was
	/// pressed this pass.
	/// </summary>
	public static bool ParamEditButton(string name, ref int val, ref Rect rect) {
		bool dirty = false;
		if(GUI.Button(rect, name + "+")) {
			val++;
			dirty = true;
		}
		rect.x += 105;
		if(GUI.Button(rect, name + "-")) {
			val--;
			dirty = true;
		}
		rect.x -= 105;
		rect.y += 45;
		return dirty;
	}

	P2PParameters mP2PParameters = new P2PParameters ();
	/// <summary>
	/// Receives the master's serialized parameters; the master skips it because its own copy is the
	/// source and an RPC to All reaches it too.
	/// </summary>
	[RPC]
	void SyncP2PParameters(string str) {
		if(!PhotonNetwork.isMasterClient) {
			mP2PParameters = P2PParameters.Deserialize (str);
		}
	}

	#region STATE_CONNECT

	/// <summary>
	/// Connects only while the peer is freshly created, so re-entering this state while connected
	/// or connecting starts no second attempt; autoJoinLobby makes Photon enter the lobby
	/// afterwards, reported through OnJoinedLobby.
	/// </summary>
	void STATE_CONNECT_Init() 
	{
		print ("STATE_CONNECT");

		PhotonNetwork.logLevel = PhotonLogLevel.Full;
		PhotonNetwork.playerName = mGameCtx.mUserData.mUserName;
		PhotonNetwork.autoJoinLobby = true;
		if(PhotonNetwork.connectionStateDetailed == PeerState.PeerCreated) {
			mConnectFailed = false;
			PhotonNetwork.ConnectUsingSettings("v4.2");
		}
	}

	public void OnDisconnectedFromPhoton() 
	{
		Debug.Log("Disconnected from photon.");
	}
	bool mConnectFailed = false;
	/// <summary>
	/// The flag lets STATE_CONNECT_Proc tell a failed attempt from one still in progress.
	/// </summary>
	public void OnFailedToConnectToPhoton(object parameters) 
	{
		mConnectFailed = true;
		Debug.Log("OnFailedToConnectToPhoton. StatusCode: " + parameters + " ServerAddress: " + PhotonNetwork.networkingPeer.ServerAddress);
	}

	/// <summary>
	/// Stays here while not connected, moving to STATE_ERROR only once the failure callback has
	/// fired; once connected, goes on to the lobby state.
	/// </summary>
	void STATE_CONNECT_Proc() 
	{	
		if(!PhotonNetwork.connected) {
			if(mConnectFailed) { m_mode.Set (STATE.STATE_ERROR); }
			return;			
		}

		m_mode.Set (STATE.STATE_LOBBY);
	}

	#endregion

	#region STATE_LOBBY

	void STATE_LOBBY_Init() 
	{
		print (m_mode.Get().ToString());		
		// Cleared on entry, so the state advances on an OnJoinedLobby that arrives after this
		// point.
		mJoinedLobby = false;
	}

	bool mJoinedLobby = false;
	void STATE_LOBBY_Proc() 
	{
		if(mJoinedLobby) {
			m_mode.Set (STATE.STATE_FETCH_PARAM);
		}
	}

	void OnJoinedLobby() {
		Debug.Log ("OnJoinedLobby");
		mJoinedLobby = true;
	}

	#endregion

	#region STATE_FETCH_PARAM

	void STATE_FETCH_PARAM_Init() 
	{
		print (m_mode.Get().ToString());

		// Asks the server for this user's race parameters for the current horse; the reply's
		// mPrivateRace[0] later supplies the race ID for room creation and STATE_END.
		_NetTask.FetchNetRaceParamReqPacket packet = new _NetTask.FetchNetRaceParamReqPacket();
		packet.mUserID = mGameCtx.mUserData.mUserID;
		packet.mHorseID = mGameCtx.mCurrHorseData.mUniqueID;

		mTask = new _NetTask.TaskBase(packet);
	}

	void STATE_FETCH_PARAM_Proc() 
	{	
		if(mTask == null) { return; }
		mTask.Proc();
		// Any reply code other than OK ends in STATE_ERROR.
		if(mTask.End()) {
			_NetTask.FetchNetRaceParamRepPacket result = ((_NetTask.FetchNetRaceParamRepPacket)mTask.GetResult());

			if(result.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK) {			
				mNetRaceParam = result;
				m_mode.Set(STATE.STATE_SELECT_OR_CREATE);
			} else {
				m_mode.Set(STATE.STATE_ERROR);				
			}
		}
	}
	
	#endregion

	#region STATE_SELECT_OR_CREATE

	_NetTask.FetchNetRaceParamRepPacket mNetRaceParam;
	/// <summary>
	/// Set by the GUI buttons and read by STATE_SELECT_OR_CREATE_Proc, where creating a room is
	/// checked before a selected room.
	/// </summary>
	bool mCreateRoom = false;
	RoomInfo mRoomSelected = null;

	public void OnCreateRoomButtonPressed() {
		mCreateRoom = true;
	}

	public void OnRoomSelectButtonPressed(string roomName) {
		// Looks the room up by name in the current list, so the check below uses fresh player
		// counts.
		var found = Array.Find(PhotonNetwork.GetRoomList(), delegate(RoomInfo room) { return room.name == roomName; });
		
		if(IsEnable(found)) { 
			mRoomSelected = found;
		} else {
			Debug.LogWarning("room in busy:" + found.ToStringFull());
		}
	}

	/// <summary>
	/// A room is joinable if open and below capacity: with maxPlayers 4, a room holding 3 passes
	/// and one holding 4 does not.
	/// </summary>
	bool IsEnable(RoomInfo room) {
		return room.open && (room.playerCount < room.maxPlayers); 
	}

	void STATE_SELECT_OR_CREATE_Init() {
		print (m_mode.Get().ToString());
		mCreateRoom = false;
	}

	void STATE_SELECT_OR_CREATE_Proc() {
		if(mCreateRoom) {
			m_mode.Set(STATE.STATE_HOST_CREATE);
		} else if(mRoomSelected != null) {
			m_mode.Set(STATE.STATE_CLIENT_JOIN);			
		}
	}

	#endregion

	#region STATE_HOST_CREATE

	void STATE_HOST_CREATE_Init() {
		print (m_mode.Get().ToString());

		// The room is named after the host's player name; customRoomPropertiesForLobby puts the
		// three keys into the room list that OnGUI shows clients.
		RoomOptions op = new RoomOptions() { maxPlayers = mMaxPlayerNum, isOpen = true, isVisible = true,
			customRoomProperties = new ExitGames.Client.Photon.Hashtable()
		};
		// This race ID is read back from the room and parsed in STATE_FETCH_RACEDATA_Init.
		op.customRoomProperties.Add ("RaceID", mNetRaceParam.mPrivateRace[0].mRaceID.ToString());
		op.customRoomProperties.Add ("HorseName", mGameCtx.mCurrHorseData.mName);
		op.customRoomProperties.Add ("HorseLevel", DOCMParam.getHorseLevel( mGameCtx.mCurrHorseData).ToString());

		op.customRoomPropertiesForLobby = new string[] { "RaceID", "HorseName", "HorseLevel" };

		TypedLobby lobby = null;
		PhotonNetwork.CreateRoom (PhotonNetwork.playerName, op, lobby);
	}

	void STATE_HOST_CREATE_Proc() {
		// joined room
		if(PhotonNetwork.room != null) {
			// PhotonNetwork.room is non-null once the host is inside the new room.
			m_mode.Set (STATE.STATE_HOST_WAIT);
		}
	}

	#endregion

	#region STATE_HOST_WAIT
	bool mGotoRace = false;

	void OnGotoRaceButtonPressed() {
		mGotoRace = true;
	}

	void STATE_HOST_WAIT_Init() {
		print (m_mode.Get().ToString());
	}

	void STATE_HOST_WAIT_Proc() {
		// TrueForAll is true on an empty array, so a host alone can start as soon as the button is
		// pressed; otherwise each other player must have set UserID and HorseID, which clients do
		// in STATE_CLIENT_JOIN_Proc.
		if(mGotoRace && Array.TrueForAll(PhotonNetwork.otherPlayers, p => p.customProperties ["UserID"] != null && p.customProperties ["HorseID"] != null)) {
			m_mode.Set (STATE.STATE_FETCH_RACEDATA);
		}
	}
	#endregion

	#region STATE_FETCH_RACEDATA

	_NetTask.FetchNetRaceInitDataRepPacket mNetRaceData;

	void STATE_FETCH_RACEDATA_Init() {
		print (m_mode.Get().ToString());
		
		// Slot 0 holds the host's user, horse and Photon player ID; others fill slots 1 upward in
		// otherPlayers order, so three guests take slots 1, 2 and 3. The host sends race data ID
		// 0, while clients later request by the ID the server returns.
		_NetTask.FetchNetRaceInitDataReqPacket packet = new _NetTask.FetchNetRaceInitDataReqPacket();
		packet.mProgramID = UInt16.Parse(PhotonNetwork.room.customProperties ["RaceID"].ToString());
		packet.mPlayerUserID = mGameCtx.mUserData.mUserID;
		packet.mRaceDataID = 0;
		packet.mUserID [0] = mGameCtx.mUserData.mUserID;
		packet.mHorseID [0] = mGameCtx.mCurrHorseData.mUniqueID;
		packet.mGuid[0] = (ulong)PhotonNetwork.player.ID;
		int count = 1;
		foreach (PhotonPlayer player in PhotonNetwork.otherPlayers) {
			UInt32 userID = UInt32.Parse(player.customProperties ["UserID"].ToString());
			UInt64 horseID = UInt64.Parse(player.customProperties ["HorseID"].ToString());
			packet.mUserID [count] = userID;
			packet.mHorseID [count] = horseID;
			packet.mGuid [count] = (ulong)player.ID;
			count++;
		}
		
		mTask = new _NetTask.TaskBase(packet);
	}

	/// <summary>
	/// On an OK reply the data is kept for STATE_END and for the ID broadcast in
	/// STATE_HOST_SYNC_WAIT_Init.
	/// </summary>
	void STATE_FETCH_RACEDATA_Proc() {
		mTask.Proc();
		if(mTask.End()) {
			_NetTask.FetchNetRaceInitDataRepPacket result = ((_NetTask.FetchNetRaceInitDataRepPacket)mTask.GetResult());
			
			if(result.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK) {			
				mNetRaceData = result;
				m_mode.Set(STATE.STATE_HOST_SYNC_WAIT);
			} else {
				m_mode.Set(STATE.STATE_ERROR);				
			}
		}
	}

	/// <summary>
	/// Run on the master by each client after its race data fetch; records that player's Photon ID.
	/// </summary>
	[RPC]
	void FetchDone(string strID) {
		print ("FetchDone("+ strID +")");
		mFetchDone.Add (Int32.Parse(strID));
	}
	List<int> mFetchDone;

	void STATE_HOST_SYNC_WAIT_Init() {
		print (m_mode.Get().ToString());

		// Tells every other player which race data to fetch; the host's own ID goes into
		// mFetchDone at once because it already holds the data.
		base.photonView.RPC ("RaceDataFetchReq", PhotonTargets.Others, mNetRaceData.mRaceDataID.ToString());

		mFetchDone = new List<int>();
		mFetchDone.Add (PhotonNetwork.player.ID);
	}

	/// <summary>
	/// Completes only when every player now in the room has reported; Finish then goes to all
	/// players, and the host also moves to STATE_END directly.
	/// </summary>
	void STATE_HOST_SYNC_WAIT_Proc() {
		bool tInit = true;
		foreach(var player in PhotonNetwork.playerList) {
			if(!mFetchDone.Contains(player.ID)) {
				tInit = false;
			}
		}
		if(tInit) {
			photonView.RPC("Finish", PhotonTargets.All, string.Empty);
			m_mode.Set (STATE.STATE_END);
		}
	}

	/// <summary>
	/// Received by every player; this is what moves clients out of STATE_CLIENT_SYNC_WAIT.
	/// </summary>
	[RPC]
	void Finish(string str) {
		m_mode.Set (STATE.STATE_END);
	}

	#endregion

	#region STATE_CLIENT_JOIN
	bool mJoinedRoom;

	/// <summary>
	/// Photon callback after entering a room; only STATE_CLIENT_JOIN_Proc reads the flag.
	/// </summary>
	void OnJoinedRoom() {
		mJoinedRoom = true;
	}

	void STATE_CLIENT_JOIN_Init() {
		print (m_mode.Get().ToString());
		mJoinedRoom = false;
		// Joins by the name picked from the room list; success arrives through OnJoinedRoom.
		PhotonNetwork.JoinRoom(mRoomSelected.name);
	}

	void STATE_CLIENT_JOIN_Proc() {
		if(mJoinedRoom) {
			m_mode.Set (STATE.STATE_CLIENT_WAIT);

			// Publishes this player's IDs and horse details as player properties, which the host
			// checks in STATE_HOST_WAIT_Proc and parses in STATE_FETCH_RACEDATA_Init.
			ExitGames.Client.Photon.Hashtable ht = new ExitGames.Client.Photon.Hashtable();
			ht.Add("UserID", mGameCtx.mUserData.mUserID.ToString());
			ht.Add("HorseID", mGameCtx.mCurrHorseData.mUniqueID.ToString());
			ht.Add("HorseName", mGameCtx.mCurrHorseData.mName.ToString());
			ht.Add("HorseLevel", DOCMParam.getHorseLevel(mGameCtx.mCurrHorseData).ToString());

			PhotonNetwork.player.SetCustomProperties(ht);
		}
	}
	#endregion

	#region STATE_CLIENT_WAIT

	void STATE_CLIENT_WAIT_Init() {
		print (m_mode.Get().ToString());
	}

	void STATE_CLIENT_WAIT_Proc() {
		// A race data ID of 0 means the host has not yet sent RaceDataFetchReq.
		if(mRaceDataID != 0) {
			m_mode.Set (STATE.STATE_CLIENT_RACEDATA);
		}
	}

	ulong mRaceDataID = 0;
	[RPC]
	void RaceDataFetchReq(string raceDataID) {
		mRaceDataID = ulong.Parse(raceDataID);
	}
	#endregion

	#region STATE_CLIENT_RACEDATA

	void STATE_CLIENT_RACEDATA_Init() {
		print (m_mode.Get().ToString());

		// Requests the race data by the ID the host broadcast instead of by a user and horse list.
		_NetTask.FetchNetRaceInitDataReqPacket packet = new _NetTask.FetchNetRaceInitDataReqPacket();
		packet.mRaceDataID = mRaceDataID;		
		packet.mPlayerUserID = mGameCtx.mUserData.mUserID;
		
		mTask = new _NetTask.TaskBase(packet);
	}
	
	void STATE_CLIENT_RACEDATA_Proc() {
		mTask.Proc();
		if(mTask.End()) {
			_NetTask.FetchNetRaceInitDataRepPacket result = ((_NetTask.FetchNetRaceInitDataRepPacket)mTask.GetResult());
			
			if(result.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK) {			
				mNetRaceData = result;
				m_mode.Set(STATE.STATE_CLIENT_SYNC_WAIT);
			} else {
				m_mode.Set(STATE.STATE_ERROR);				
			}
		}
	}

	void STATE_CLIENT_SYNC_WAIT_Init() {
		print (m_mode.Get().ToString());
		
		// Reports to the master client that this player's fetch is done, then waits in an empty
		// Proc for Finish.
		base.photonView.RPC ("FetchDone", PhotonTargets.MasterClient, PhotonNetwork.player.ID.ToString());
	}
	
	void STATE_CLIENT_SYNC_WAIT_Proc() {
	}
	
	#endregion
	
	#region STATE_END
	
	void STATE_END_Init() {
		print (m_mode.Get().ToString());
		
		// Hands the race setup to GameContext before leaving the scene.
		mGameCtx.m_is_p2p = true;
		mGameCtx.m_p2p_max_player_num = 4;
		mGameCtx.m_p2p_curr_player_num = PhotonNetwork.playerList.Length;

		mGameCtx.m_netRaceInitData = mNetRaceData;
		// Entry ID is the Photon player ID minus one: ID 1 becomes entry 0, ID 3 becomes entry 2.
		mGameCtx.m_my_entryID = PhotonNetwork.player.ID - 1;
		

		DOCMParam.RaceProgram program;
		// The race program is looked up by the private race ID fetched in STATE_FETCH_PARAM.
		mGameCtx.mRaceParam.TryGetRaceProgram((uint)mNetRaceParam.mPrivateRace[0].mRaceID, out program);
		mGameCtx.mCurrRaceProgram = program;	
				
		_NetTask.RaceInformation raceinfo = new _NetTask.RaceInformation();
		raceinfo.mCategory = (int)_NetTask.RaceCategory.RACE_CATEGORY_P2P_PRIVATE;
		raceinfo.mRaceID = mNetRaceParam.mPrivateRace[0].mRaceID;
		raceinfo.mRaceName = "ネット対戦";

		mGameCtx.mCurrRaceInfomation = raceinfo;

		// Only the master client instantiates the network sync object, and m_connectionGUI is
		// reparented under it.
		if(PhotonNetwork.isMasterClient) {
			var sync = PhotonNetwork.Instantiate("NetworkStateSyncPrefab", Vector3.zero,Quaternion.identity,0);
			m_connectionGUI.transform.parent = sync.transform;
		}

		Application.LoadLevel("Scene_raceBefore");		
		PhotonNetwork.LeaveLobby ();
	}
	
	void STATE_END_Proc() {
	}
	
	#endregion
	
	#region ERROR_STATE
	
	void STATE_ERROR_Init() {
		// Only logs on entry.
		print ("STATE_ERROR");
	}
	
	#endregion
}
