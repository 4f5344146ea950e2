/*
 * Drives real-time network races over Photon: connecting, finding or creating a room for a club
 * league, open or private match, waiting for players, moving the master client to the lowest ping,
 * fetching race init data from the game server and syncing all players. Each step is a protected
 * method that starts a coroutine and reports through a delegate, so callers advance one step per
 * result. Steps share state through room properties (EntryDone, GetPing, RaceDataID, SyncDone),
 * player properties (FetchDone, PingTime) and the fields nextRaceParam_, nextRaceInformation_,
 * matchResult_ and raceInitData_. Most loops re-check isMasterClient each frame and switch to the
 * other role's coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using StringType=System.String;
using IntType=System.Int32;
using LongType=System.Int64;
using FloatType=System.Single;
using DoubleType=System.Double;
using ByteType=System.Byte;
using BytesType=System.Byte[];
using NetTask=_NetTask;

using ExitGames.Client.Photon;

public class DOCMNetClient : Photon.MonoBehaviour
{
	/// <summary>
	/// Room size for private matches and the matched league room; onFinish also scans this many
	/// race user slots.
	/// </summary>
	public const int MaxNumPlayers = 16;
	/// <summary>
	/// Room size for a club's own gathering room and for open matches.
	/// </summary>
	public const int MaxOpenMatchNumPlayers = 8;

	public MatchIconDownloader	matchIconDownloader_ = null;
	protected GameContext		gameContext_ = null;
	protected NetTask.TaskBase	task_ = null;

	/// <summary>
	/// 32 symbols, so each 5-bit group of a value picks one; makeRoomCode and isValid both index
	/// it.
	/// </summary>
	private static readonly char[] CodeTable = { '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F', 'G', 'H', 'J', 'K', 'L', 'M', 'N', 'P', 'Q', 'R', 'S', 'T', 'U', 'V', 'W', 'X', 'Y', 'Z' };

	public const string NetworkStateSyncObjectName = "NetworkStateSyncPrefab";
	/// <summary>
	/// The sync loops look the instantiated object up under this name, with the suffix Unity adds
	/// to instantiated objects.
	/// </summary>
	public const string NetworkStateSyncPrefabName = NetworkStateSyncObjectName + "(Clone)";

	public delegate void onResultDelegate(IntType result);
	public delegate bool onResultTimeDelegate(System.DateTime now, System.DateTime nextTime);
	public delegate void onResultDeltaTimeDelegate(DoubleType delta);
	public delegate void onResultDeltaDateDelegate(IntType state, FloatType waitTime, System.DateTime current, System.DateTime raceStart, IntType numPlayers);

	/// <summary>
	/// Room to go back to; procReEnterRoom rejoins it and then clears it, and procMatchLeagueTeam
	/// treats an empty value with no room as an error.
	/// </summary>
	protected string prevRoomName_ = string.Empty;

	/// <summary>
	/// Results below zero are failures or stop signals; the waiting loops also report 0 while still
	/// waiting.
	/// </summary>
	public const int Result_OK = 1;
	public const int Result_Error = -1;
	public const int Result_TimeOut = -2;
	public const int Result_RaceRegulation = -3;

	public const int Status_None				= 0;
	public const int Status_ErrorConnection		= 1;
	public const int Status_ErrorMaxConnection	= 2;

	public const string KeyUserID		= "UserID";
	public const string KeyUserName		= "UserName";
	public const string KeyUserNickName	= "UserNick";
	public const string KeyHorseID		= "HorseID";
	public const string KeyHorseName	= "HorseName";
	public const string KeyHorseLevel	= "HorseLevel";
	public const string KeyHorseSexLeg	= "HorseSex";
	public const string KeyClubID		= "ClubID";
	public const string KeyRaceDataID	= "RaceDataID";
	public const string KeyEntryDone	= "EntryDone";
	public const string KeyFetchDone	= "FetchDone";
	public const string KeySyncDone		= "SyncDone";
	public const string KeyEntryTime	= "EntryTime";
	public const string KeyPingTime		= "PingTime";
	public const string KeyRaceID		= "RaceID";
	public const string KeySpRaceID		= "SpRaceID";
	public const string KeyGetPing		= "GetPing";

	/// <summary>
	/// procConnect gives up as soon as this leaves Status_None.
	/// </summary>
	protected int			status_;

	/// <summary>
	/// Zero keeps Photon's own send rates, since initConnect only applies non-zero values; the
	/// other fields hold defaults until setMatchingParam overwrites them.
	/// </summary>
	private int paramSendRate_;
	private int paramSendRateOnSerialize_;
	private int paramRankHorseLevelUpper_ = 1;
	private int paramRankHorseLevelLower_ = 1;
	private int paramRankOwnerLevelUpper_ = 2;
	private int paramRankOwnerLevelLower_ = 2;
	private int paramRankJoinWaitTime_ = 20;
	private int paramGrowHorseLevelUpper_ = 2;
	private int paramGrowHorseLevelLower_ = 2;
	private int paramGrowJoinWaitTime_ = 15;
	private int paramLeagueEntryDurationTime_ = 2;
	private int paramLeagueMatchingWaitTime_ = 7;
	private int paramLeagueMatchingDurationTime_ = 2;
	private int paramLeagueJoinWaitTime_ = 10;

	protected NetTask.FetchNetRaceParamRepPacket nextRaceParamValue_;
	/// <summary>
	/// Assigning a non-null reply also copies its matching parameters into the param fields, so
	/// they always follow the last fetched race param.
	/// </summary>
	protected NetTask.FetchNetRaceParamRepPacket nextRaceParam_ { 
		get { return nextRaceParamValue_; } 
		set { 
			nextRaceParamValue_ = value;
			if (value != null) {
				setMatchingParam(value.mMatchingParam);
			}
		}
	}
	protected NetTask.RaceInformation		nextRaceInformation_ = null;

	protected NetTask.CvCMatchingRepPacket	matchResult_ = null;
	protected NetTask.FetchNetRaceInitDataRepPacket raceInitData_ = null;
	/// <summary>
	/// Stays at MaxValue until a start time arrives through the room property read in
	/// timerOnPhotonCustomRoomPropertiesChanged.
	/// </summary>
	protected DoubleType startTime_ = DoubleType.MaxValue;
	/// <summary>
	/// Absolute PhotonNetwork.time deadline in the league master wait; procWaitJoinClient resets it
	/// to 0.
	/// </summary>
	protected DoubleType waitTime_ = 0;

	/// <summary>
	/// One room per club, e.g. club 123 gives "CL123".
	/// </summary>
	public static string getClubRoom(uint clubID)
	{
		return "CL" + clubID.ToString();
	}

	/// <summary>
	/// Builds a 9-character code: a 2-character checksum followed by 7 characters that encode 32
	/// bits, each character one 5-bit group taken from CodeTable.
	/// </summary>
	public static string makeRoomCode(uint userID, int lastDayCount)
	{
		byte[] bytes = new byte[4];
		// Only the low 24 bits of userID and the low 8 bits of lastDayCount are kept; userID
		// 0x01ABCDEF keeps AB, CD and EF.
		bytes[3] = (byte)((userID >> 0) & 0xFF);
		bytes[2] = (byte)((userID >> 8) & 0xFF);
		bytes[1] = (byte)((userID >> 16) & 0xFF);
		bytes[0] = (byte)((lastDayCount >> 0) & 0xFF);
		ObjectUtil.Cryptography.encrypt(bytes);
		var builder = GameStatic.getTempStrBuilder();
		// The four bytes are read back after the call to ObjectUtil.Cryptography.encrypt;
		// BitConverter uses the machine's byte order.
		uint value = System.BitConverter.ToUInt32(bytes, 0);
		// Seven groups, lowest bits first: 35 bits cover the 32, so the last character only
		// carries 2 bits.
		for (int i = 0; i < 7; ++i) {
			builder.Append(CodeTable[value & 0x1F]);
			value >>= 5;
		}
		string body = builder.ToString();
		value = 0;
		bool high = false;
		// Checksum: body indices are XORed in turn, alternately shifted up 5 bits and left as they
		// are, starting shifted; with body "3222222" only '3' (index 1) counts, giving 32.
		foreach (char ch in body) {
			uint index = (uint)System.Array.IndexOf(CodeTable, ch);
			high = !high;
			if (high) {
				value ^= index << 5;
			} else {
				value ^= index;
			}
		}
		// Ten bits give two characters, low group first: 32 yields '2' then '3', so "3222222"
		// becomes "233222222".
		value &= 0x3FF;
		builder.Length = 0;
		for (int i = 0; i < 2; ++i) {
			builder.Append(CodeTable[value & 0x1F]);
			value >>= 5;
		}
		string checksum = builder.ToString();
		return checksum + body;
	}

	/// <summary>
	/// Codes under 9 characters fail; otherwise the checksum is recomputed over all characters
	/// after the first two, and any character outside CodeTable fails, including lowercase letters
	/// since the lookup is exact.
	/// </summary>
	public static bool isValid(string roomcode)
	{
		if (roomcode.Length < 9) {
			return false;
		}
		uint value = 0;
		bool high = false;
		string body = roomcode.Substring(2);
		// Indices are below 32, so shifted values stay under 1024 and match makeRoomCode's 10-bit
		// mask without masking here.
		foreach (char ch in body) {
			int index = System.Array.IndexOf(CodeTable, ch);
			if (index == -1) {
				return false;
			}
			high = !high;
			if (high) {
				value ^= (uint)index << 5;
			} else {
				value ^= (uint)index;
			}
		}
		var builder = GameStatic.getTempStrBuilder();
		builder.Length = 0;
		for (int i = 0; i < 2; ++i) {
			builder.Append(CodeTable[value & 0x1F]);
			value >>= 5;
		}
		string checksum = builder.ToString();
		return roomcode.Substring(0, 2) == checksum;
	}

	/// <summary>
	/// Prefers the code stored by Awake from the launch parameters when it was saved for the same
	/// day count; otherwise the player's own code.
	/// </summary>
	public static string getRoomCode(uint userID, int lastDayCount)
	{
		int days = PlayerPrefs.GetInt("netRaceDays", 0);
		string code = PlayerPrefs.GetString("netRaceCode", string.Empty);
		if (days == lastDayCount) {
			return code;
		}
		return makeRoomCode(userID, lastDayCount);
	}

	/// <summary>
	/// Same lookup as getRoomCode, but an empty string instead of the own code when the saved day
	/// does not match.
	/// </summary>
	public static string getLastRoomCode(uint userID, int lastDayCount)
	{
		int days = PlayerPrefs.GetInt("netRaceDays", 0);
		string code = PlayerPrefs.GetString("netRaceCode", string.Empty);
		if (days == lastDayCount) {
			return code;
		}
		return string.Empty;
	}

	/// <summary>
	/// Expects at least 14 entries in this fixed order; the last two are the send rates initConnect
	/// applies.
	/// </summary>
	private void setMatchingParam(int[] param)
	{
		paramRankHorseLevelUpper_			= param[0];
		paramRankHorseLevelLower_			= param[1];
		paramRankOwnerLevelUpper_			= param[2];
		paramRankOwnerLevelLower_			= param[3];
		paramRankJoinWaitTime_				= param[4];
		paramGrowHorseLevelUpper_			= param[5];
		paramGrowHorseLevelLower_			= param[6];
		paramGrowJoinWaitTime_				= param[7];
		paramLeagueEntryDurationTime_		= param[8];
		paramLeagueMatchingWaitTime_		= param[9];
		paramLeagueMatchingDurationTime_	= param[10];
		paramLeagueJoinWaitTime_			= param[11];
		paramSendRate_						= param[12];
		paramSendRateOnSerialize_			= param[13];
	}

	/// <summary>
	/// Returns 0 when there is no room, no RaceDataID or an unparsable one; the waiting loops read
	/// 0 as not yet published.
	/// </summary>
	private ulong getRaceDataID()
	{
		var room = PhotonNetwork.room;
		if (room == null) {
			return 0ul;
		}
		var roomProperties = room.customProperties;
		if (roomProperties[KeyRaceDataID] == null) {
			return 0ul;
		}
		ulong raceDataID = 0ul;
		if (ulong.TryParse(roomProperties[KeyRaceDataID].ToString(), out raceDataID)) {
			return raceDataID;
		}
		return 0ul;
	}

	/// <summary>
	/// The ID is stored as a string, which getRaceDataID and getProperty parse back; only this key
	/// is sent, so other room properties stay as they are.
	/// </summary>
	private bool setRaceDataID(ulong raceDataID)
	{
		var room = PhotonNetwork.room;
		if (room == null) {
			return false;
		}
		ExitGames.Client.Photon.Hashtable roomProperties = new ExitGames.Client.Photon.Hashtable();
		roomProperties[KeyRaceDataID] = raceDataID.ToString();
		Debug.Log("photon call: room.SetCustomProperties");
		room.SetCustomProperties(roomProperties);
		return true;
	}

	/// <summary>
	/// Set by the master after a successful league entry; procMatchLeagueTeam waits on it.
	/// </summary>
	private bool isEntryDone()
	{
		var room = PhotonNetwork.room;
		if (room == null) {
			return false;
		}
		var roomProperties = room.customProperties;
		if (roomProperties[KeyEntryDone] == null) {
			return false;
		}
		bool entryDone = false;
		if (bool.TryParse(roomProperties[KeyEntryDone].ToString(), out entryDone)) {
			return entryDone;
		}
		return false;
	}

	private bool setEntryDone(bool done)
	{
		var room = PhotonNetwork.room;
		if (room == null) {
			return false;
		}
		ExitGames.Client.Photon.Hashtable roomProperties = new ExitGames.Client.Photon.Hashtable();
		roomProperties[KeyEntryDone] = done.ToString();
		Debug.Log("photon call: room.SetCustomProperties");
		room.SetCustomProperties(roomProperties);
		return true;
	}
	/// <summary>
	/// Set by the master once every player reported FetchDone; both sync coroutines wait on it
	/// before onFinish.
	/// </summary>
	private bool isSyncDone()
	{
		var room = PhotonNetwork.room;
		if (room == null) {
			return false;
		}
		var roomProperties = room.customProperties;
		if (roomProperties[KeySyncDone] == null) {
			return false;
		}
		bool fetchDone = false;
		if (bool.TryParse(roomProperties[KeySyncDone].ToString(), out fetchDone)) {
			return fetchDone;
		}
		return false;
	}

	private bool setSyncDone(bool done)
	{
		var room = PhotonNetwork.room;
		if (room == null) {
			return false;
		}
		ExitGames.Client.Photon.Hashtable roomProperties = new ExitGames.Client.Photon.Hashtable();
		roomProperties[KeySyncDone] = done.ToString();
		Debug.Log("photon call: room.SetCustomProperties");
		room.SetCustomProperties(roomProperties);
		return true;
	}
	
	/// <summary>
	/// Each player marks itself; procSyncMasterClient waits until every player in the room carries
	/// this flag.
	/// </summary>
	private bool setFetchDone()
	{
		ExitGames.Client.Photon.Hashtable playerProperties = new ExitGames.Client.Photon.Hashtable();
		playerProperties[KeyFetchDone] = true.ToString();
		Debug.Log("photon call: player.SetCustomProperties");
		PhotonNetwork.player.SetCustomProperties(playerProperties);
		return true;
	}

	private bool isFetchDone(PhotonPlayer player)
	{
		if (player.customProperties[KeyFetchDone] == null) {
			return false;
		}
		bool fetchDone = false;
		if (bool.TryParse(player.customProperties[KeyFetchDone].ToString(), out fetchDone)) {
			return fetchDone;
		}
		return false;
	}

	protected ClubBBSView clubBBSView_ = null;
	/// <summary>
	/// The chat view loses its PhotonView on disconnect and leave, and gets one at creation only
	/// when chat is enabled.
	/// </summary>
	protected void chatViewOnDisconnected()
	{
		if (null != clubBBSView_) {
			clubBBSView_.setPhotonView(null);
		}
	}
	protected void chatViewCreate(bool chatEnable)
	{
		clubBBSView_ = ClubBBSView.create(chatEnable);
		if (chatEnable) {
			clubBBSView_.setPhotonView(photonView);
		}
	}
	protected void chatViewLeave()
	{
		if (null != clubBBSView_) {
			clubBBSView_.setPhotonView(null);
		}
	}
	/// <summary>
	/// The sender's KeyUserName property names the message; a missing sender or empty name shows
	/// "anonymous".
	/// </summary>
	protected void chatViewPush(string text, PhotonMessageInfo msgInfo)
	{
		string senderName = "anonymous";
		if ((msgInfo != null) && (msgInfo.sender != null)) {
			string userName;
			getProperty(out userName, msgInfo.sender.customProperties, KeyUserName);
			if (!string.IsNullOrEmpty(userName)) {
				senderName = userName;
			}
		}
		if (null != clubBBSView_) {
			clubBBSView_.push(senderName, text);
		}
	}

	/// <summary>
	/// Launch parameters are stored only when both a non-zero day and a code are present, then the
	/// scheme is cleared so they are not stored again; getRoomCode reads them back.
	/// </summary>
	protected virtual void Awake()
	{
		gameContext_ = GameContext.instance;
		// 起動時に起動パラメータを確認する
		int day = 0;
		int.TryParse(GameStatic.getNetRaceCode("days"), out day);
		var code = GameStatic.getNetRaceCode("code");
		if (day != 0 && !string.IsNullOrEmpty(code)) {
			PlayerPrefs.SetInt("netRaceDays", day);
			PlayerPrefs.SetString("netRaceCode", code);
			GameStatic.clearURLScheme();
		}
	}
	protected void clean()
	{
		Debug.Log("photon call: Disconnect");
		PhotonNetwork.Disconnect();
	}

	/// <summary>
	/// Stops every step, drops the pending request, detaches and destroys the chat view, then
	/// unloads assets.
	/// </summary>
	protected virtual void OnDestroy()
	{
		StopAllCoroutines();
		ObjectUtil.destroyTask(ref task_);
		if (null != clubBBSView_) {
			clubBBSView_.setPhotonView(null);
			clubBBSView_ = null;
		}
		ClubBBSView.destroy();
		GameContext.unloadAssets();
	}


	/// <summary>
	/// When idle it also stops every coroutine on this component, so a new step starts clean.
	/// </summary>
	protected bool isTaskBusy()
	{
		if (task_ != null) {
			return true;
		}
		StopAllCoroutines();
		return false;
	}

	/// <summary>
	/// The player name becomes "DOC" plus the user ID, e.g. "DOC42". A connection is only started
	/// when the peer is freshly created; otherwise the existing connection is awaited.
	/// </summary>
	protected void initConnect(uint userID, onResultDelegate onResult)
	{
		status_ = Status_None;
		PhotonNetwork.playerName = "DOC" + userID.ToString();
		PhotonNetwork.autoJoinLobby = false;
		// Connect to Photon Server
		if (paramSendRate_ != 0) {
			PhotonNetwork.sendRate = paramSendRate_;
		}
		if (paramSendRateOnSerialize_ != 0) {
			PhotonNetwork.sendRateOnSerialize = paramSendRateOnSerialize_;
		}
		// Cleared so procConnect waits for OnConnectedToMaster even if Photon already reports
		// ready.
		connectedToMaster_ = false;
		if (PhotonNetwork.connectionStateDetailed == PeerState.PeerCreated) {
			Debug.Log("photon call: ConnecctUsingSettings");
			PhotonNetwork.ConnectUsingSettings("v4.2");
		}
		// Any earlier step still running is dropped before the connect wait starts.
		StopAllCoroutines();
		StartCoroutine(procConnect(onResult));
	}
	/// <summary>
	/// Succeeds once Photon is ready and OnConnectedToMaster has fired; fails as soon as status_
	/// changes. The loop has no time limit of its own.
	/// </summary>
	private IEnumerator procConnect(onResultDelegate onResult)
	{
		while (true) {
			if (PhotonNetwork.connectedAndReady && connectedToMaster_) {
				GameStatic.debugLog("procConnect: connectedAndReady");
				onResult(Result_OK);
				break;
			}
			if (status_ != Status_None) {
				GameStatic.debugLog("procConnect: Error");
				onResult(Result_Error);
				break;
			}
			yield return null;
		}
	}

	protected void fetchParam(onResultDelegate onResult)
	{
		// A cached param answers OK at once, but the race information is still reset.
		if (nextRaceParam_ != null) {
			nextRaceInformation_ = null;
			onResult(Result_OK);
			return;
		}
		if (isTaskBusy()) {
			onResult(Result_Error);
			return;
		}
		StartCoroutine(procFetchParam(onResult));
	}
	private IEnumerator procFetchParam(onResultDelegate onResult)
	{
		var request = new NetTask.FetchNetRaceParamReqPacket();
		request.mUserID = gameContext_.mUserData.mUserID;
		request.mHorseID = gameContext_.mCurrHorseData.mUniqueID;
		task_ = new NetTask.TaskBase(request);
		while (true) {
			task_.Proc();
			if (task_.GetStat() == NetTask.TaskBase.TASK_STAT.STAT_DONE) {
				var response = task_.GetResult() as NetTask.FetchNetRaceParamRepPacket;
				int result;
				// On OK the reply is cached, a non-zero server time is applied and the net race
				// config is updated from it; on failure both cached fields are cleared.
				if (response.mServerResult.reply_code == NetTask.SERVER_RESULT.SERVER_RESULT_OK) {
					result = Result_OK;
					nextRaceParam_ = response;
					nextRaceInformation_ = null;
					if (response.mServerTime != 0ul) {
						DOCMTimeUtil.setServerTime(response.mServerTime);
					}
					GameContext.instance.mNetRaceConfig.applyFromNetRaceParam(response);
				} else {
					result = Result_Error;
					nextRaceParam_ = null;
					nextRaceInformation_ = null;
				}
				ObjectUtil.destroyTask(ref task_);
				onResult(result);
				break;
			}
			yield return null;
		}
	}

	/// <summary>
	/// A missing key gives an empty string; a present value that is not a string gives null.
	/// </summary>
	public static void getProperty(out string value, ExitGames.Client.Photon.Hashtable table, string key)
	{
		object obj;
		if (table.TryGetValue(key, out obj)) {
			value = obj as string;
		} else {
			value = string.Empty;
		}
	}
	/// <summary>
	/// Missing keys and values that do not parse both give 0, since TryParse writes 0 on failure.
	/// </summary>
	public static void getProperty(out int value, ExitGames.Client.Photon.Hashtable table, string key)
	{
		object obj;
		if (table.TryGetValue(key, out obj)) {
			int.TryParse(obj as string, out value);
		} else {
			value = 0;
		}
	}
	public static void getProperty(out uint value, ExitGames.Client.Photon.Hashtable table, string key)
	{
		object obj;
		if (table.TryGetValue(key, out obj)) {
			uint.TryParse(obj as string, out value);
		} else {
			value = 0;
		}
	}
	public static void getProperty(out ulong value, ExitGames.Client.Photon.Hashtable table, string key)
	{
		object obj;
		if (table.TryGetValue(key, out obj)) {
			ulong.TryParse(obj as string, out value);
		} else {
			value = 0;
		}
	}
	/// <summary>
	/// Unpacks the value packed by createCustomProperties: leg in bits 0–3, sex in 4–7, ground in
	/// 8–11. 0x213 gives leg 3, sex 1, ground 2; a missing or unparsable value gives all zeros.
	/// </summary>
	public static void getProperty(out byte leg, out byte sex, out byte ground, ExitGames.Client.Photon.Hashtable table, string key)
	{
		object obj;
		int value;
		if (table.TryGetValue(key, out obj) && int.TryParse(obj as string, out value)) {
			leg = (byte)((value >> 0) & 0xF);
			sex = (byte)((value >> 4) & 0xF);
			ground = (byte)((value >> 8) & 0xF);
		} else {
			leg = 0;
			sex = 0;
			ground = 0;
		}
	}

	/// <summary>
	/// Every value is a string, which the readers parse back. Without a current horse the horse
	/// keys still get "0" or empty values, so readers that parse them find a value.
	/// </summary>
	protected static ExitGames.Client.Photon.Hashtable createCustomProperties(GameContext gameContext)
	{
		NetTask.UserData userData = gameContext.mUserData;
		ExitGames.Client.Photon.Hashtable playerProperties = new ExitGames.Client.Photon.Hashtable();
		playerProperties.Add(KeyUserID, userData.mUserID.ToString());
		playerProperties.Add(KeyUserName, userData.mUserName);
		playerProperties.Add(KeyClubID, userData.mClubInfo.mClubID.ToString());
		// The two nick name entries become one uint, the second shifted up 16 bits.
		uint nick = userData.mPlayData.mNickName[0] | ((uint)userData.mPlayData.mNickName[1] << 16);
		playerProperties.Add(KeyUserNickName, nick.ToString());
		if (gameContext.mCurrHorseData != null) {
			playerProperties.Add(KeyHorseID, gameContext.mCurrHorseData.mUniqueID.ToString());
			playerProperties.Add(KeyHorseName, gameContext.mCurrHorseData.mName.ToString());
			playerProperties.Add(KeyHorseLevel, DOCMParam.getHorseLevel(gameContext.mCurrHorseData).ToString());
			int legType		= gameContext.mCurrHorseData.mLegType;
			int sexType		= gameContext.mCurrHorseData.mSexType;
			int groundType	= gameContext.mCurrHorseData.mGroundType;
			// Packs three 4-bit values, e.g. ground 2, sex 1, leg 3 gives 0x213 (531).
			int sexleg = groundType << 8 | sexType << 4 | legType;
			playerProperties.Add(KeyHorseSexLeg, sexleg.ToString());
		} else {
			playerProperties.Add(KeyHorseID, "0");
			playerProperties.Add(KeyHorseName, string.Empty);
			playerProperties.Add(KeyHorseLevel, "0");
			playerProperties.Add(KeyHorseSexLeg, "0");
		}
		return playerProperties;
	}

	protected static ExitGames.Client.Photon.Hashtable createCustomPropertiesUserOnly(GameContext gameContext)
	{
		NetTask.UserData userData = gameContext.mUserData;
		ExitGames.Client.Photon.Hashtable playerProperties = new ExitGames.Client.Photon.Hashtable();
		playerProperties.Add(KeyUserID, userData.mUserID.ToString());
		playerProperties.Add(KeyUserName, userData.mUserName);
		playerProperties.Add(KeyClubID, userData.mClubInfo.mClubID.ToString());
		uint nick = userData.mPlayData.mNickName[0] | ((uint)userData.mPlayData.mNickName[1] << 16);
		playerProperties.Add(KeyUserNickName, nick.ToString());
		return playerProperties;
	}

	protected void setOwnProperties()
	{
		var properties = createCustomProperties(gameContext_);
		Debug.Log("photon call: player.SetCustomProperties");
		PhotonNetwork.player.SetCustomProperties(properties);
	}

	/// <summary>
	/// The race comes from the first private race in the fetched param, so nextRaceParam_ must
	/// already be set.
	/// </summary>
	protected void setRoomProperties()
	{
		ExitGames.Client.Photon.Hashtable properties;
		ExitGames.Client.Photon.Hashtable roomProperties = new ExitGames.Client.Photon.Hashtable();
		roomProperties.Add(KeyRaceID, nextRaceParam_.mPrivateRace[0].mRaceID.ToString());
		roomProperties.Add(KeySpRaceID, nextRaceParam_.mPrivateRace[0].mSpRaceID.ToString());
		properties = roomProperties;
		Debug.Log("photon call: room.SetCustomProperties");
		PhotonNetwork.room.SetCustomProperties(properties);
	}

	protected void joinLeagueTeam(onResultDelegate onResult)
	{
		StopAllCoroutines();
		StartCoroutine(procJoinLeagueTeam(onResult));
	}

	/// <summary>
	/// A hidden room per club holding up to 8 players; the coroutine ends only once the client is
	/// in a room.
	/// </summary>
	private IEnumerator procJoinLeagueTeam(onResultDelegate onResult)
	{
		RoomOptions roomOptions = new RoomOptions();
		roomOptions.isVisible = false;
		roomOptions.isOpen = true;
		roomOptions.customRoomProperties = new ExitGames.Client.Photon.Hashtable();
		roomOptions.customRoomPropertiesForLobby = new string[0];
		roomOptions.maxPlayers = MaxOpenMatchNumPlayers;
		var roomname = getClubRoom(gameContext_.mUserData.mClubInfo.mClubID);
		Debug.Log("photon call: JoinOrCreateRoom");
		PhotonNetwork.JoinOrCreateRoom(roomname, roomOptions, TypedLobby.Default);
		while (true) {
			if (PhotonNetwork.inRoom) {
				onResult(Result_OK);
				break;
			}
			yield return null;
		}
	}
	
	protected void waitEntry(onResultTimeDelegate onResult)
	{
		StopAllCoroutines();
		StartCoroutine(procWaitEntry(onResult));
	}
	/// <summary>
	/// Publishes the Photon time at which the race starts: seconds until start plus the current
	/// Photon time. It then polls every 0.5 s until onResult, given local now and the start time,
	/// returns true.
	/// </summary>
	private IEnumerator procWaitEntry(onResultTimeDelegate onResult)
	{
		var raceStart = DOCMTimeUtil.fromUTC(nextRaceInformation_.mDateTwrd);
		var now = DOCMTimeUtil.getLocalNow();
		double myEntryTime = (raceStart - now).TotalSeconds + PhotonNetwork.time; // センチネル
		ExitGames.Client.Photon.Hashtable entryTimeProp = new ExitGames.Client.Photon.Hashtable();
		entryTimeProp[KeyEntryTime] = myEntryTime.ToString();
		Debug.Log("photon call: player.SetCustomProperties");
		PhotonNetwork.player.SetCustomProperties(entryTimeProp);
		while (true) {
			now = DOCMTimeUtil.getLocalNow();
			myEntryTime = (raceStart - now).TotalSeconds + PhotonNetwork.time; // センチネル
			foreach (PhotonPlayer entryer in PhotonNetwork.otherPlayers) {
				if (entryer.customProperties[KeyEntryTime] != null) {
					double targetTime = double.Parse(entryer.customProperties[KeyEntryTime].ToString());
				}
			}
			if (onResult(now, raceStart)) {
				break;
			}
			yield return new WaitForSeconds(0.5f);
		}
	}

	/// <summary>
	/// The master client enters the club for the match; other clients wait for that entry and then
	/// ask for matching.
	/// </summary>
	protected void entryLeagueTeam(onResultDelegate onResult)
	{
		if (isTaskBusy()) {
			onResult(Result_Error);
			return;
		}
		if (PhotonNetwork.isMasterClient) {
			StartCoroutine(procEntryMasterClient(onResult));
		} else {
			StartCoroutine(procMatchLeagueTeam(onResult));
		}
	}

	/// <summary>
	/// The pending task is destroyed first because entryLeagueTeam would otherwise refuse a busy
	/// task.
	/// </summary>
	protected void restartEntryLeagueTeam(onResultDelegate onResult)
	{
		ObjectUtil.destroyTask(ref task_);
		StopAllCoroutines();
		if (PhotonNetwork.isMasterClient) {
			// このコルーチン内でエントリー失敗時にリトライしていないので、ここはエントリーからやる
			StartCoroutine(procEntryMasterClient(onResult));
		} else {
			StartCoroutine(procMatchLeagueTeam(onResult));
		}
	}

	private IEnumerator procEntryMasterClient(onResultDelegate onResult)
	{
		// Random.Range on ints excludes the upper bound, so with the default 2 the extra delay is
		// 0 or 1 second after the race start.
		var dulation = System.TimeSpan.FromSeconds(UnityEngine.Random.Range(0, paramLeagueEntryDurationTime_));
		var limit = DOCMTimeUtil.fromUTC(nextRaceInformation_.mDateTwrd) + dulation;
		while (true) {
			// If the master role moves while waiting, the step restarts in the matching role.
			if (!PhotonNetwork.isMasterClient) {
				entryLeagueTeam(onResult);
				yield break;
			}
			if (limit < DOCMTimeUtil.getLocalNow()) {
				// エントリー終了
				Debug.Log("photon state change: room.open = false");
				// The room closes before the entry so the member count sent below no longer
				// changes.
				PhotonNetwork.room.open = false;
				break;
			}
			yield return null;
		}
		var request = new NetTask.CvCEntryReqPacket();
		request.mUserID = gameContext_.mUserData.mUserID;
		request.mClubID = gameContext_.mUserData.mClubInfo.mClubID;
		request.mLeague = gameContext_.mUserData.mClubInfo.mLeagueInfo.mLeague;
		request.mCvCCount = nextRaceInformation_.mSpRaceID;
		request.mUserNum = (uint)PhotonNetwork.room.playerCount;
		task_ = new NetTask.TaskBase(request);
		while (true) {
			task_.Proc();
			if (task_.GetStat() == NetTask.TaskBase.TASK_STAT.STAT_DONE) {
				var response = task_.GetResult() as NetTask.CvCEntryRepPacket;
				int result;
				if (response.mServerResult.reply_code == NetTask.SERVER_RESULT.SERVER_RESULT_OK) {
					result = Result_OK;
					// Publishing EntryDone lets the waiting clients move on to matching.
					setEntryDone(true);
				} else {
					Debug.Log("error " + response.mServerResult.reply_code);
					result = Result_Error;
				}
				ObjectUtil.destroyTask(ref task_);
				if (result == Result_OK) {
					// The master then follows the same matching path as the clients.
					StartCoroutine(procMatchLeagueTeam(onResult));
				} else {
					onResult(result);
				}
				yield break;
			}
			yield return null;
		}
	}
	private IEnumerator procMatchLeagueTeam(onResultDelegate onResult)
	{
		while (!isEntryDone()) {
			if (PhotonNetwork.isMasterClient) {
				entryLeagueTeam(onResult);
				yield break;
			}
			// Out of a room with no room to go back to ends in an error.
			if (PhotonNetwork.room == null && prevRoomName_ == string.Empty) {
				onResult(Result_Error);
				yield break;
			}
			yield return null;
		}
		var dulation = System.TimeSpan.FromSeconds(UnityEngine.Random.Range(0, paramLeagueMatchingDurationTime_));
		// The matching request waits until race start plus paramLeagueMatchingWaitTime_, added to
		// the raw start value, plus a random 0 to paramLeagueMatchingDurationTime_−1 seconds.
		var limit = DOCMTimeUtil.fromUTC(nextRaceInformation_.mDateTwrd + (ulong)paramLeagueMatchingWaitTime_) + dulation;

		while (true) {
			if (limit < DOCMTimeUtil.getLocalNow()) {
				break;
			}
			yield return null;
		}
		int retryCount = 0;
		matchResult_ = null;
		while (true) {
			var request = new NetTask.CvCMatchingReqPacket();
			request.mUserID = gameContext_.mUserData.mUserID;
			request.mClubID = gameContext_.mUserData.mClubInfo.mClubID;
			request.mCvCCount = nextRaceInformation_.mSpRaceID;
			task_ = new NetTask.TaskBase(request);
			while (!task_.End()) {
				task_.Proc();
				yield return null;
			}
			var response = task_.GetResult() as NetTask.CvCMatchingRepPacket;
			if (response.mServerResult.reply_code == NetTask.SERVER_RESULT.SERVER_RESULT_OK) {
				matchResult_ = response;
				ObjectUtil.destroyTask(ref task_);
				onResult(Result_OK);
				break;
			} else if (response.mServerResult.reply_code == NetTask.SERVER_RESULT.SERVER_RESULT_NG_MATCHING_NOT_READY) {
				ObjectUtil.destroyTask(ref task_);
				if (++retryCount < 10) {
					yield return new WaitForSeconds(1f + paramLeagueEntryDurationTime_);
				} else {
					onResult(Result_Error);
					break;
				}
			} else {
				ObjectUtil.destroyTask(ref task_);
				onResult(Result_Error);
				break;
			}
		}
	}

	/// <summary>
	/// Set by the master when the waiting phase ends; clients react by publishing their ping.
	/// </summary>
	bool isGetPing() {
		var room = PhotonNetwork.room;
		if (room == null) {
			return false;
		}
		var roomProperties = room.customProperties;
		if (roomProperties[KeyGetPing] == null) {
			return false;
		}
		bool getPing = false;
		if (bool.TryParse(roomProperties[KeyGetPing].ToString(), out getPing)) {
			return getPing;
		}
		return false;
	}

	/// <summary>
	/// Seconds to wait for more players; categories not listed wait 36000 s (ten hours).
	/// </summary>
	public float getWaitTime(ushort raceCategory)
	{
		switch ((NetTask.RaceCategory)raceCategory) {
		case NetTask.RaceCategory.RACE_CATEGORY_P2P_LEAGUE:
			return paramLeagueJoinWaitTime_;
		case NetTask.RaceCategory.RACE_CATEGORY_P2P_WORLD_RANK:
			return paramRankJoinWaitTime_;
		case NetTask.RaceCategory.RACE_CATEGORY_P2P_WORLD_GROW:
			return paramGrowJoinWaitTime_;
		default: // 募集中フレンド戦はおまけ
			return 36000f; // 10時間
		}
	}

	public int getMaxPlayers(ushort raceCategory)
	{
		switch ((NetTask.RaceCategory)raceCategory) {
		case NetTask.RaceCategory.RACE_CATEGORY_P2P_LEAGUE:
			return MaxOpenMatchNumPlayers;
		case NetTask.RaceCategory.RACE_CATEGORY_P2P_WORLD_RANK:
			return MaxOpenMatchNumPlayers;
		case NetTask.RaceCategory.RACE_CATEGORY_P2P_WORLD_GROW:
			return MaxOpenMatchNumPlayers;
		default : // 募集中フレンド戦はおまけ
			return MaxNumPlayers;
		}
	}

	/// <summary>
	/// Without a match result there is no room to join. Leaving the current room resets
	/// connectedToMaster_, so the join waits for OnConnectedToMaster; out of a room the client
	/// counts as already on the master server.
	/// </summary>
	protected void joinLeagueTeamLobby(onResultDelegate onResult)
	{
		if (matchResult_ == null) {
			onResult(Result_Error);
			return;
		}
		if (PhotonNetwork.inRoom) {
			connectedToMaster_ = false;
			Debug.Log("photon call: LeaveRoom");
			PhotonNetwork.LeaveRoom();
		} else {
			connectedToMaster_ = true;
		}
		StopAllCoroutines();
		StartCoroutine(procJoinLeagueTeamLobby(onResult));
	}

	void OnConnectedToMaster()
	{
		DebugLog.addPhotonEventLog(DebugLog.PhotonEvent.OnConnectedToMaster);
		connectedToMaster_ = true;
	}
	private IEnumerator procJoinLeagueTeamLobby(onResultDelegate onResult)
	{
		while (!connectedToMaster_) {
			yield return null;
		}
		// Both matched club IDs name the room, e.g. 12 and 34 give "CLM12vs34".
		var roomName = string.Format("CLM{0}vs{1}", matchResult_.mMatchingClubID[0], matchResult_.mMatchingClubID[1]);
		var leagueLobby = new TypedLobby("LeagueLobby", LobbyType.Default);
		RoomOptions roomOptions = new RoomOptions() { 
			isVisible = false, isOpen = true, maxPlayers = MaxNumPlayers, 
			customRoomProperties = new ExitGames.Client.Photon.Hashtable() { 
				{ KeyRaceID, nextRaceInformation_.mRaceID.ToString() },
				{ KeySpRaceID, nextRaceInformation_.mSpRaceID.ToString() },
			}
		};
		Debug.Log("photon call: JoinOrCreateRoom");
		PhotonNetwork.JoinOrCreateRoom(roomName, roomOptions, leagueLobby);
		while (true) {
			if (PhotonNetwork.inRoom) {
				onResult(Result_OK);
				break;
			}
			yield return null;
		}
	}

	protected void waitJoin(onResultDelegate onResult)
	{
		if (PhotonNetwork.isMasterClient) {
			StartCoroutine(procWaitJoinMasterClient(onResult));
		} else {
			StartCoroutine(procWaitJoinClient(onResult));
		}
	}
	/// <summary>
	/// Ends at once with OK if the ping phase has already begun. Otherwise it waits until the
	/// deadline or until the room holds the matched user count, sets GetPing, gathers pings and
	/// hands the master role to the lowest ping, trying the next player every 3 s until one
	/// accepts.
	/// </summary>
	private IEnumerator procWaitJoinMasterClient(onResultDelegate onResult)
	{
		if (isGetPing()) {
			onResult(Result_OK);
			yield break;
		}
		float waitTime = getWaitTime(nextRaceInformation_.mCategory);
		waitTime_ = PhotonNetwork.time + waitTime;
		while (true) {
			if (!PhotonNetwork.isMasterClient) {
				StartCoroutine(procWaitJoinClient(onResult));
				yield break;
			}
			if (waitTime_ <= PhotonNetwork.time || PhotonNetwork.room.playerCount >= matchResult_.mUserNum) {
				GameStatic.debugLog(System.DateTime.Now.ToString() + " user" + PhotonNetwork.room.playerCount + "/" + matchResult_.mUserNum + " [" + PhotonNetwork.time + ":" + waitTime + "]");
				break;
			}
			yield return null;
		}
		Debug.Log("photon call: room.SetCustomProperties");
		PhotonNetwork.room.SetCustomProperties( new ExitGames.Client.Photon.Hashtable() { 
			{ KeyGetPing, true.ToString() }
		});

		DoubleType pingWaitTime = PhotonNetwork.time + getPingSkipWaitTime_;
		bool timeout = false;
		var player = new Dictionary<int, PhotonPlayer>();
		var ping = new Dictionary<int, int>();
		Debug.Log("photon call: GetPing");
		// The own ping is only counted when non-zero.
		int myping = PhotonNetwork.GetPing();
		if (PhotonNetwork.player != null && myping != 0) {
			player.Add(PhotonNetwork.player.ID, PhotonNetwork.player);
			ping.Add(PhotonNetwork.player.ID, myping);
		}
		var others = PhotonNetwork.otherPlayers;
		for (int i = 0; i < others.Length; ++i) {
			var target = others[i];
			int value = 0;
			object obj = target.customProperties[KeyPingTime];
			bool check = false;
			// Waits for each player's PingTime until a shared deadline; on timeout, being alone
			// ends the gathering, otherwise that player is skipped and the deadline renewed. A
			// successful read does not renew it.
			while (obj == null) {
				if (PhotonNetwork.time < pingWaitTime) {
					yield return null;
					obj = target.customProperties[KeyPingTime];
				}
				else {
					if (PhotonNetwork.room.playerCount <= 1) {
						timeout = true;
						break;
					}
					pingWaitTime = PhotonNetwork.time + getPingSkipWaitTime_;
					check = true;
					break;
				}
			}
			if (timeout) {
				break;
			}
			if (check) {
				continue;
			}
			// Players whose ping is missing or 0 are not candidates.
			int.TryParse(obj.ToString(), out value);
			if (target != null && value != 0) {
				player.Add(target.ID, target);
				ping.Add(target.ID, value);
			}
		}
		if (ping.Count <= 0) {
			timeout = true;
		}
		if (!timeout) {
			var ids = new int[ping.Count];
			var pings = new int[ping.Count];
			ping.Keys.CopyTo(ids, 0);
			ping.Values.CopyTo(pings, 0);
			// Sorts the pings ascending and reorders the IDs with them: pings {80, 30, 50} with
			// IDs {1, 2, 3} give IDs {2, 3, 1}.
			System.Array.Sort(pings, ids);
			int index = 0;
			var master = player[ids[index]];
			// If the own ping is lowest the master role stays here and the wait reports OK.
			if (master == PhotonNetwork.player) {
				timeout = true;
			} else {
				Debug.Log("photon call: SetMasterClient First");
				PhotonNetwork.SetMasterClient(master);
			}
			if (!timeout) {
				DoubleType moveWaitTime = PhotonNetwork.time + moveMasterWaitTime_;
				while (true) {
					// After 3 s without a handover the next player is tried; the loop stops when
					// the list runs out, the next player is this one, or nobody else is left.
					if (PhotonNetwork.time >= moveWaitTime) {
						if (PhotonNetwork.room.playerCount <= 1) {
							break;
						}
						++index;
						if (index < ids.Length) {
							master = player[ids[index]];
						}
						else {
							break;
						}
						if (master == PhotonNetwork.player) {
							break;
						}
						Debug.Log("photon call: SetMasterClient Second");
						PhotonNetwork.SetMasterClient(master);
						moveWaitTime = PhotonNetwork.time + moveMasterWaitTime_;
					}
					// Once another player is master, this side continues as a client.
					if (master.isMasterClient) {
						StartCoroutine(procWaitJoinClient(onResult));
						yield break;
					}
					yield return null;
				}
			}
		}
		onResult(Result_OK);
	}
	/// <summary>
	/// Publishes the own properties with ping, then waits until the master publishes a RaceDataID,
	/// switching roles if promoted.
	/// </summary>
	private IEnumerator procWaitJoinClient(onResultDelegate onResult)
	{
		waitTime_ = 0;
		setOwnPropertiesWithPing();
		while (true) {
			if (PhotonNetwork.isMasterClient) {
				StartCoroutine(procWaitJoinMasterClient(onResult));
				yield break;
			}
			if (getRaceDataID() != 0ul) {
				break;
			}
			yield return null;
		}
		onResult(Result_OK);
	}

	protected void fetchRaceDataLeagueTeam(onResultDelegate onResult)
	{
		if (isTaskBusy()) {
			onResult(Result_Error);
			return;
		}
		if (PhotonNetwork.isMasterClient) {
			StartCoroutine(procFetchRaceDataMasterClient(nextRaceInformation_, onResult));
		} else {
			StartCoroutine(procFetchRaceDataClient(nextRaceInformation_, onResult));
		}
	}

	/// <summary>
	/// Every player sets FetchDone; the master also publishes the race data ID from raceInitData_,
	/// which clients are waiting on, so its fetch must have succeeded first.
	/// </summary>
	protected void syncPlayers(onResultDelegate onResult)
	{
		StopAllCoroutines();
		setFetchDone();
		if (PhotonNetwork.isMasterClient) {
			StartCoroutine(procSyncMasterClient(onResult));
			setRaceDataID(raceInitData_.mRaceDataID);
		} else {
			StartCoroutine(procSyncClient(onResult));
		}
	}

	/// <summary>
	/// Retries each frame until every other player's UserID, HorseID and ClubID parse; missing
	/// properties throw and are swallowed. The room is then closed and hidden before the request is
	/// built.
	/// </summary>
	private IEnumerator procFetchRaceDataMasterClient(NetTask.RaceInformation raceInformation, onResultDelegate onResult)
	{
		while (true) {
			try {
				foreach (PhotonPlayer p in PhotonNetwork.otherPlayers) {
					uint userid = uint.Parse(p.customProperties[KeyUserID].ToString());
					ulong horseid = ulong.Parse(p.customProperties[KeyHorseID].ToString());
					uint clubid = uint.Parse(p.customProperties[KeyClubID].ToString());
				}
				break;
			} catch {
			}
			yield return null;
		}

		// ルームを閉じる
		Debug.Log("photon state change: room.open = false");
		PhotonNetwork.room.removedFromList = true;
		PhotonNetwork.room.open = false;
		GameStatic.debugLog(System.DateTime.Now.ToString() + "procFetchRaceDataMasterClient room closed");
		PhotonNetwork.room.visible = false;
		var programID = ushort.Parse(PhotonNetwork.room.customProperties[KeyRaceID].ToString());
		var spRaceID = uint.Parse(PhotonNetwork.room.customProperties[KeySpRaceID].ToString());
		var request = new NetTask.FetchNetRaceInitDataReqPacket();
		request.mProgramID = programID;
		request.mSpRaceID = spRaceID;
		request.mCategory = (NetTask.RaceCategory)raceInformation.mCategory;
		request.mPlayerUserID = gameContext_.mUserData.mUserID;
		request.mRaceDataID = 0ul;

		// マスタークライアントの情報を入れる
		request.mUserID[0] = gameContext_.mUserData.mUserID;
		request.mHorseID[0] = gameContext_.mCurrHorseData.mUniqueID;
		request.mGuid[0] = (ulong)PhotonNetwork.player.ID;
		var clubID = uint.Parse(PhotonNetwork.player.customProperties[KeyClubID].ToString());
		request.mMemberNum[0] = 1;
		request.mMemberNum[1] = 0;

		DOCMParam.RaceProgram raceProgram;
		gameContext_.mRaceParam.TryGetRaceProgram((uint)raceInformation.mRaceID, out raceProgram);

		// マスタークライアント以外のプレイヤー情報を入れる
		int index = 1;
		foreach (var player in PhotonNetwork.otherPlayers) {
			// In sex-limited races a player whose unpacked sex value is not 2 is disconnected and
			// left out of the request.
			if (raceProgram.mSexLimit) {
				uint sexleg = uint.Parse(player.customProperties[KeyHorseSexLeg].ToString());
				int sex = (byte)((sexleg >> 4) & 0xF);
				if (sex != 2) {
					Debug.Log("photon call: CloseConnection");
					PhotonNetwork.CloseConnection(player);
					continue;
				}
			}
			uint userid = uint.Parse(player.customProperties[KeyUserID].ToString());
			ulong horseid = ulong.Parse(player.customProperties[KeyHorseID].ToString());
			uint clubid2 = uint.Parse(player.customProperties[KeyClubID].ToString());
			request.mUserID[index] = userid;
			request.mHorseID[index] = horseid;
			request.mGuid[index] = (ulong)player.ID;
			// Master in club 5 with others from clubs 5, 5 and 9 gives member counts 3 and 1.
			if (clubid2 == clubID) {
				++request.mMemberNum[0];
			} else {
				++request.mMemberNum[1];
			}
			++index;
		}

		task_ = new NetTask.TaskBase(request);
		while (true) {
			task_.Proc();
			if (task_.GetStat() == NetTask.TaskBase.TASK_STAT.STAT_DONE) {
				var response = task_.GetResult() as NetTask.FetchNetRaceInitDataRepPacket;
				int result;
				if (response.mServerResult.reply_code == NetTask.SERVER_RESULT.SERVER_RESULT_OK) {
					raceInitData_ = response;
					result = Result_OK;
				} else {
					raceInitData_ = null;
					result = Result_Error;
				}
				ObjectUtil.destroyTask(ref task_);
				onResult(result);
				break;
			}
			yield return null;
		}
	}

	/// <summary>
	/// Finds the own slot in the race user data (-1 if absent), stores the race setup and category
	/// flags in GameContext and passes matchResult_ as Param1. Only the master instantiates the
	/// shared NetworkStateSync object.
	/// </summary>
	private void onFinish()
	{
		int myID = -1;
		for (int index = 0; index < MaxNumPlayers; ++index) {
			if (raceInitData_.mRaceUserData[index].mUserID == gameContext_.mUserData.mUserID) {
				myID = index;
				break;
			}
		}
		gameContext_.m_is_p2p = true;
		gameContext_.m_p2p_max_player_num = MaxNumPlayers;
		gameContext_.m_netRaceInitData = raceInitData_;
		gameContext_.m_my_entryID = myID;
		DOCMParam.RaceProgram raceProgram;
		gameContext_.mRaceParam.TryGetRaceProgram((uint)nextRaceInformation_.mRaceID, out raceProgram);
		gameContext_.mCurrRaceProgram = raceProgram;
		gameContext_.mCurrRaceInfomation = nextRaceInformation_;
		_NetTask.RaceCategory category = (_NetTask.RaceCategory)nextRaceInformation_.mCategory;
		gameContext_.mIsClubMatch = category == _NetTask.RaceCategory.RACE_CATEGORY_P2P_LEAGUE;
		gameContext_.mIsPrivateMatch = category == _NetTask.RaceCategory.RACE_CATEGORY_P2P_PRIVATE;
		gameContext_.mIsWorldRankMatch = category == _NetTask.RaceCategory.RACE_CATEGORY_P2P_WORLD_RANK;
		gameContext_.mIsWorldGrowMatch = category == _NetTask.RaceCategory.RACE_CATEGORY_P2P_WORLD_GROW;

		gameContext_.sendMessage(GameContext.MessageID.Param1, matchResult_);

		if (PhotonNetwork.isMasterClient) {
			Debug.Log("photon call: InstantiateSceneObject NetworkStateSync");
			var instance = PhotonNetwork.InstantiateSceneObject(NetworkStateSyncObjectName, Vector3.zero, Quaternion.identity, 0, null);
		}
	}
	private IEnumerator procSyncMasterClient(onResultDelegate onResult)
	{
		while (true) {
			bool finish = true;
			// The player list includes this client, so its own FetchDone counts too.
			foreach (PhotonPlayer player in PhotonNetwork.playerList) {
				if (!isFetchDone(player)) {
					finish = false;
					break;
				}
			}
			if (finish) {
				setSyncDone(true);
				break;
			}
			yield return null;
		}
		// Continues only once SyncDone reads true from the room properties, the same condition
		// clients wait on.
		while (!isSyncDone()) {
			yield return null;
		}
		onFinish();
		while (true) {
			// Polls each frame until the NetworkStateSync object exists, then starts it with the
			// own slot.
			var sync = GameObject.Find(NetworkStateSyncPrefabName);
			if (sync != null) {
				sync.GetComponent<NetworkStateSync>().callStart(gameContext_.m_my_entryID);
				onResult(Result_OK);
				break;
			}
			yield return null;
		}
	}
	/// <summary>
	/// Clients wait for the master's RaceDataID and send only their own data with it; promotion to
	/// master switches to the master fetch.
	/// </summary>
	private IEnumerator procFetchRaceDataClient(NetTask.RaceInformation raceInformation, onResultDelegate onResult)
	{
		while (getRaceDataID() == 0ul) {
			if (PhotonNetwork.isMasterClient) {
				StartCoroutine(procFetchRaceDataMasterClient(nextRaceInformation_, onResult));
				yield break;
			}
			yield return null;
		}

		var programID = ushort.Parse(PhotonNetwork.room.customProperties[KeyRaceID].ToString());
		var spRaceID = uint.Parse(PhotonNetwork.room.customProperties[KeySpRaceID].ToString());
		var request = new NetTask.FetchNetRaceInitDataReqPacket();
		request.mPlayerUserID = gameContext_.mUserData.mUserID;
		request.mRaceDataID = getRaceDataID();
		request.mProgramID = programID;
		request.mSpRaceID = spRaceID;
		request.mCategory = (NetTask.RaceCategory)raceInformation.mCategory;
		request.mUserID[0] = gameContext_.mUserData.mUserID;
		request.mHorseID[0] = gameContext_.mCurrHorseData.mUniqueID;
		request.mGuid[0] = (ulong)PhotonNetwork.player.ID;

		task_ = new NetTask.TaskBase(request);
		while (true) {
			task_.Proc();
			if (task_.GetStat() == NetTask.TaskBase.TASK_STAT.STAT_DONE) {
				var response = task_.GetResult() as NetTask.FetchNetRaceInitDataRepPacket;
				int result;
				if (response.mServerResult.reply_code == NetTask.SERVER_RESULT.SERVER_RESULT_OK) {
					raceInitData_ = response;
					result = Result_OK;
				} else {
					raceInitData_ = null;
					result = Result_Error;
				}
				ObjectUtil.destroyTask(ref task_);
				onResult(result);
				break;
			}
			yield return null;
		}
	}
	private IEnumerator procSyncClient(onResultDelegate onResult)
	{
		while (!isSyncDone()) {
			if (PhotonNetwork.isMasterClient) {
				StartCoroutine(procSyncMasterClient(onResult));
				yield break;
			}
			yield return null;
		}
		onFinish();
		while (true) {
			var sync = GameObject.Find(NetworkStateSyncPrefabName);
			if (sync != null) {
				sync.GetComponent<NetworkStateSync>().callStart(gameContext_.m_my_entryID);
				onResult(Result_OK);
				break;
			}
			yield return null;
		}
	}

	/// <summary>
	/// Builds a lobby SQL filter on C0 (race program), C1 (horse level) and C2 (owner level), all
	/// strict bounds. With horse level 10 and both rank bounds 1: C1 &gt; 9 AND C1 &lt; 11, so only
	/// 10. Owner level is grade−1, at least 0: grade 5 gives 4, so C2 between 3 and 5.
	/// </summary>
	protected void joinOpenMatch(onResultDelegate onResult)
	{
		int raceProgram			= nextRaceInformation_.mRaceID;
		int horseLevel			= DOCMParam.getHorseLevel(gameContext_.mCurrHorseData);
		int horseGeneration		= gameContext_.mCurrHorseData.mRaceCount;
		int ownerLevel			= Mathf.Max(0, (int)gameContext_.mUserData.mPlayData.mOwnerGrade.mOwnerGrade - 1);

		var builder = GameStatic.getTempStrBuilder();
		var lobby = new TypedLobby("OpenLobby", LobbyType.SqlLobby);
		builder.AppendFormat("C0 = {0} ", raceProgram);
		switch ((NetTask.RaceCategory)nextRaceInformation_.mCategory) {
		case NetTask.RaceCategory.RACE_CATEGORY_P2P_WORLD_RANK: {
			int horseLevelLower = horseLevel - paramRankHorseLevelLower_;
			int horseLevelUpper = horseLevel + paramRankHorseLevelUpper_;
			int ownerLevelLower = ownerLevel - paramRankOwnerLevelLower_;
			int ownerLevelUpper = ownerLevel + paramRankOwnerLevelUpper_;
			builder.AppendFormat("AND C1 > {0} AND C1 < {1} ", horseLevelLower, horseLevelUpper);
			builder.AppendFormat("AND C2 > {0} AND C2 < {1} ", ownerLevelLower, ownerLevelUpper);
		} break;
		// Grow matches filter on horse level only; other categories match on the race program
		// alone.
		case NetTask.RaceCategory.RACE_CATEGORY_P2P_WORLD_GROW: {
			int horseLevelLower = horseLevel - paramGrowHorseLevelLower_;
			int horseLevelUpper = horseLevel + paramGrowHorseLevelUpper_;
			builder.AppendFormat("AND C1 > {0} AND C1 < {1} ", horseLevelLower, horseLevelUpper);
		} break;
		}
		var query = builder.ToString();
		GameStatic.debugLog(query);
		Debug.Log("photon call: JoinRandomRoom");
		// The coroutine has no failure exit; it ends once inRoom turns true.
		PhotonNetwork.JoinRandomRoom(null, MaxOpenMatchNumPlayers, MatchmakingMode.FillRoom, lobby, query);
		StartCoroutine(procJoinOpenMatch(onResult));
	}
	private IEnumerator procJoinOpenMatch(onResultDelegate onResult)
	{
		while (true) {
			if (PhotonNetwork.inRoom) {
				onResult(Result_OK);
				break;
			}
			yield return null;
		}
	}
	protected void createOpenMatch(onResultDelegate onResult)
	{
		int raceProgram			= nextRaceInformation_.mRaceID;
		int horseLevel			= DOCMParam.getHorseLevel(gameContext_.mCurrHorseData);
		int horseGeneration		= gameContext_.mCurrHorseData.mRaceCount;
		int ownerLevel			= Mathf.Max(0, (int)gameContext_.mUserData.mPlayData.mOwnerGrade.mOwnerGrade - 1);

		// The server names the room; C0 to C2 are listed for the lobby so joinOpenMatch's filter
		// can match them.
		RoomOptions roomOptions	= new RoomOptions() { 
			isOpen = true,	isVisible = true, maxPlayers = MaxOpenMatchNumPlayers, 
			customRoomProperties = new ExitGames.Client.Photon.Hashtable() { 
				{ "C0", raceProgram },
				{ "C1", horseLevel },
				{ "C2", ownerLevel },
				{ KeyRaceID, nextRaceInformation_.mRaceID.ToString() },
				{ KeySpRaceID, nextRaceInformation_.mSpRaceID.ToString() },
			}, 
			customRoomPropertiesForLobby = new string[] { "C0", "C1", "C2" }
		};
		GameStatic.debugLog(roomOptions.customRoomProperties.ToString());
		var lobby = new TypedLobby("OpenLobby", LobbyType.SqlLobby);
		Debug.Log("photon call: CreateRoom");
		PhotonNetwork.CreateRoom(null, roomOptions, lobby);
		StartCoroutine(procCreateOpenMatch(onResult));
	}
	private IEnumerator procCreateOpenMatch(onResultDelegate onResult)
	{
		while (true) {
			if (PhotonNetwork.inRoom) {
				onResult(Result_OK);
				break;
			}
			yield return null;
		}
	}

	protected void waitJoinOpen(onResultDeltaDateDelegate onResult)
	{
		if (PhotonNetwork.isMasterClient) {
			StartCoroutine(procWaitJoinOpenMasterClient(onResult));
		} else {
			StartCoroutine(procWaitJoinOpenClient(onResult));
		}
	}

	/// <summary>
	/// Each frame: alone keeps waiting and reopens the room, or stops once race time has passed; a
	/// full room stops waiting; otherwise a player count change restarts the timer and waitTime
	/// seconds of no change stop it. Progress reports every 0.5 s carry 0. Stopping reports OK,
	/// sets GetPing and hands the master role to a lower-ping player.
	/// </summary>
	private IEnumerator procWaitJoinOpenMasterClient(onResultDeltaDateDelegate onResult)
	{
		int currentPlayers = PhotonNetwork.room == null ? 0 : PhotonNetwork.room.playerCount;
		var raceTime		= DOCMTimeUtil.fromUTC(nextRaceInformation_.mDateTwrd);
		float waitTime		= getWaitTime(nextRaceInformation_.mCategory);
		int maxPlayers		= getMaxPlayers(nextRaceInformation_.mCategory);

		// A ping phase already under way is reported as an error.
		if (isGetPing() == true) {
			onResult(Result_Error, waitTime, DOCMTimeUtil.getLocalNow(), raceTime, currentPlayers);
			yield break;
		}

		startTimer();
		DoubleType waitTimer = PhotonNetwork.time;
		int prevPlayers = 0;
		// Starting at 0.5 makes the first frame report at once.
		var updateTimeReport = 0.5f;
		while (true) {
			timerUpdate();
			if (PhotonNetwork.isMasterClient == false) {
				StartCoroutine(procWaitJoinOpenClient(onResult));
				yield break;
			}
			// No room yet: keep waiting.
			if (PhotonNetwork.room == null) {
				yield return null;
				continue;
			}
			prevPlayers = currentPlayers;
			currentPlayers = PhotonNetwork.room.playerCount;
			var current = DOCMTimeUtil.getLocalNow();
			int result;
			if (currentPlayers <= 1) {
				if (raceTime <= current) {
					result = Result_Error;
					Debug.Log("photon state change: room.open = false");
					PhotonNetwork.room.open = false;
				} else {
					result = 0;
					waitTimer = PhotonNetwork.time;
					if (!PhotonNetwork.room.open) {
						Debug.Log("photon state change: room.open = true");
						PhotonNetwork.room.open = true;
					}
				}
			} else if (maxPlayers <= currentPlayers) {
				result = Result_Error;
				Debug.Log("photon state change: room.open = false");
				PhotonNetwork.room.open = false;
			} else {
				if (prevPlayers != currentPlayers) {
					startTimer();
					waitTimer = PhotonNetwork.time;
				}
				double sub = PhotonNetwork.time - waitTimer;
				if (waitTime <= sub) {
					result = Result_Error;
				} else {
					result = 0;
					// The room closes in the last 1.5 s before the wait ends.
					if (waitTime - sub < 1.5) {
						Debug.Log("photon state change: room.open = false");
						PhotonNetwork.room.open = false;
						GameStatic.debugLog(System.DateTime.Now.ToString() + "procWaitJoinOpenMasterClient room closed");
					} else if (!PhotonNetwork.room.open) {
						Debug.Log("photon state change: room.open = true");
						PhotonNetwork.room.open = true;
					}
				}
			}
			// A negative result here ends the wait and starts the ping phase; it is not a failure
			// on its own.
			if (result < 0) {
				break;
			}
			updateTimeReport += Time.deltaTime;
			if (updateTimeReport > 0.5f) {
				updateTimeReport -= 0.5f;
				onResult(result, waitTime, current, raceTime, currentPlayers);
			}
			yield return null;
		}

		onResult(Result_OK, waitTime, DOCMTimeUtil.getLocalNow(), raceTime, currentPlayers);
		ExitGames.Client.Photon.Hashtable roomProperties = new ExitGames.Client.Photon.Hashtable();
		roomProperties[KeyGetPing] = true.ToString();
		Debug.Log("photon call: room.SetCustomProperties");
		PhotonNetwork.room.SetCustomProperties(roomProperties);
		PhotonPlayer masterPlayer = null;
		Debug.Log("photon call: GetPing");
		int myping = PhotonNetwork.GetPing();
		var others = PhotonNetwork.otherPlayers;
		for (int i = 0; i < others.Length; ++i) {
			var target = others[i];
			int value = 0;
			object obj = target.customProperties[KeyPingTime];
			// Each player gets a fresh 3 s window to publish a ping.
			DoubleType pingWaitTime = PhotonNetwork.time + getPingSkipWaitTime_;
			while (obj == null && PhotonNetwork.time < pingWaitTime) {
				yield return null;
				obj = target.customProperties[KeyPingTime];
			}
			if (obj == null) {
				continue;
			}
			int.TryParse(obj.ToString(), out value);
			// Only a non-zero ping below the lowest so far replaces the candidate.
			if (target != null && value != 0 && value < myping) {
				myping = value;
				masterPlayer = target;
			}
		}
		if (masterPlayer != null) {
			Debug.Log("photon call: SetMasterClient");
			PhotonNetwork.SetMasterClient(masterPlayer);
			while (true) {
				if (masterPlayer.isMasterClient) {
					StartCoroutine(procWaitJoinOpenClient(onResult));
					break;
				}
				yield return null;
			}
		} else {
			// No lower-ping player means an error is reported, e.g. when alone after race time.
			currentPlayers = PhotonNetwork.room == null ? 0 : PhotonNetwork.room.playerCount;
			onResult(Result_Error, waitTime, DOCMTimeUtil.getLocalNow(), raceTime, currentPlayers);
		}
	}
	/// <summary>
	/// Reports 0 every 0.5 s, reports OK and publishes its ping once GetPing appears, and reports
	/// Result_Error and stops once a RaceDataID is in the room.
	/// </summary>
	private IEnumerator procWaitJoinOpenClient(onResultDeltaDateDelegate onResult)
	{
		var raceTime	= DOCMTimeUtil.fromUTC(nextRaceInformation_.mDateTwrd);
		float waitTime	= getWaitTime(nextRaceInformation_.mCategory);
		int currentPlayers;
		var updateTimeReport = 0f;
		var getPing = false;

		while (true) {
			if (PhotonNetwork.isMasterClient) {
				StartCoroutine(procWaitJoinOpenMasterClient(onResult));
				break;
			}
			currentPlayers = PhotonNetwork.room == null ? 0 : PhotonNetwork.room.playerCount;
			if (getRaceDataID() != 0ul) {
				onResult(Result_Error, waitTime, DOCMTimeUtil.getLocalNow(), raceTime, currentPlayers);
				break;
			}
			var current = DOCMTimeUtil.getLocalNow();
			updateTimeReport += Time.deltaTime;
			if (updateTimeReport > 0.5f) {
				updateTimeReport -= 0.5f;
				onResult(0, waitTime, current, raceTime, currentPlayers);
			}
			if (!getPing && isGetPing()) {
				onResult(Result_OK, waitTime, current, raceTime, currentPlayers);
				setOwnPropertiesWithPing();
				getPing = true;
			}
			yield return null;
		}
	}

	/// <summary>
	/// The room code is stored as C0 and listed for the lobby, which joinPrivateMatch's filter
	/// matches.
	/// </summary>
	protected void createPrivateMatch(onResultDelegate onResult, string roomCode)
	{
		RoomOptions roomOptions	= new RoomOptions() { 
			isOpen = true,	isVisible = true, maxPlayers = MaxNumPlayers, 
			customRoomProperties = new ExitGames.Client.Photon.Hashtable() { 
				{ "C0", roomCode },
				{ KeyRaceID, nextRaceParam_.mPrivateRace[0].mRaceID.ToString() },
				{ KeySpRaceID, nextRaceParam_.mPrivateRace[0].mSpRaceID.ToString() },
			}, 
			customRoomPropertiesForLobby = new string[] { "C0" }
		};
		GameStatic.debugLog(roomOptions.customRoomProperties.ToString());
		var lobby = new TypedLobby("PrivateLobby", LobbyType.SqlLobby);
		Debug.Log("photon call: CreateRoom");
		PhotonNetwork.CreateRoom(null, roomOptions, lobby);
		StartCoroutine(procCreatePrivateMatch(onResult));
	}
	private IEnumerator procCreatePrivateMatch(onResultDelegate onResult)
	{
		while (true) {
			if (PhotonNetwork.inRoom) {
				onResult(Result_OK);
				break;
			}
			yield return null;
		}
	}

	protected void joinPrivateMatch(onResultDelegate onResult, string roomCode)
	{
		var lobby = new TypedLobby("PrivateLobby", LobbyType.SqlLobby);
		// Single quotes are doubled inside the quoted value: "AB'C" gives C0 = 'AB''C'; null is
		// treated as empty.
		var query = "C0 = '" + (roomCode ?? string.Empty).Replace("'", "''") + "'";
		GameStatic.debugLog(query);
		Debug.Log("photon call: JoinRandomRoom");
		PhotonNetwork.JoinRandomRoom(null, MaxNumPlayers, MatchmakingMode.FillRoom, lobby, query);
		StartCoroutine(procJoinPrivateMatch(onResult));
	}
	private IEnumerator procJoinPrivateMatch(onResultDelegate onResult)
	{
		while (true) {
			if (PhotonNetwork.inRoom) {
				var roomProperties = PhotonNetwork.room.customProperties;
				var raceID = ushort.Parse(roomProperties[KeyRaceID].ToString());
				DOCMParam.RaceProgram raceProgram;
				gameContext_.mRaceParam.TryGetRaceProgram((uint)raceID, out raceProgram);
				// A sex-limited race with a horse whose sex value is not 2 reports
				// Result_RaceRegulation while still in the room.
				if (raceProgram.mSexLimit && gameContext_.mCurrHorseData.mSexType != 2) {
					onResult(Result_RaceRegulation);
				} else {
					onResult(Result_OK);
				}
				break;
			}
			yield return null;
		}
	}

	protected void waitJoinPrivate(onResultDeltaDateDelegate onResult)
	{
		// Unlike the open wait, earlier coroutines are stopped first.
		StopAllCoroutines();
		if (PhotonNetwork.isMasterClient) {
			StartCoroutine(procWaitJoinPrivateMasterClient(onResult));
		} else {
			StartCoroutine(procWaitJoinPrivateClient(onResult));
		}
	}

	/// <summary>
	/// Differs from the open wait: a lone master waits with no time limit, a full room keeps
	/// waiting with the room closed, and privateStart_ ends the wait at once. After the wait the
	/// same ping handover runs.
	/// </summary>
	private IEnumerator procWaitJoinPrivateMasterClient(onResultDeltaDateDelegate onResult)
	{
		int currentPlayers = PhotonNetwork.room == null ? 0 : PhotonNetwork.room.playerCount;
		var raceTime		= DOCMTimeUtil.fromUTC(nextRaceInformation_.mDateTwrd);
		float waitTime		= getWaitTime(nextRaceInformation_.mCategory);

		if (isGetPing()) {
			onResult(Result_Error, waitTime, DOCMTimeUtil.getLocalNow(), raceTime, currentPlayers);
			yield break;
		}
		int maxPlayers		= getMaxPlayers(nextRaceInformation_.mCategory);

		startTimer();
		DoubleType waitTimer = PhotonNetwork.time;
		int result = 0;
		var updateTimeReport = 0.5f;
		while (true) {
			// The yield comes first, so each check runs a frame after the last.
			yield return null;
			timerUpdate();
			if (!PhotonNetwork.isMasterClient) {
				StartCoroutine(procWaitJoinPrivateClient(onResult));
				yield break;
			}
			if (PhotonNetwork.room == null) {
				continue;
			}
			int prevPlayers = currentPlayers;
			currentPlayers = PhotonNetwork.room.playerCount;
			var current = DOCMTimeUtil.getLocalNow();
			if (currentPlayers <= 1) {
				result = 0;
				waitTimer = PhotonNetwork.time;
				if (!PhotonNetwork.room.open) {
					Debug.Log("photon state change: room.open = true");
					PhotonNetwork.room.open = true;
				}
			} else if (maxPlayers <= currentPlayers) {
				result = 0;
				Debug.Log("photon state change: room.open = false");
				PhotonNetwork.room.open = false;
			} else {
				if (prevPlayers != currentPlayers) {
					startTimer();
					waitTimer = PhotonNetwork.time;
				}
				double elapsed = PhotonNetwork.time - waitTimer;
				if (waitTime <= elapsed) {
					result = Result_Error;
				} else {
					result = 0;
					if (waitTime - elapsed < 1.5) {
						Debug.Log("photon state change: room.open = false");
						PhotonNetwork.room.open = false;
						GameStatic.debugLog(System.DateTime.Now.ToString() + "procWaitJoinOpenMasterClient room closed");
					} else if (!PhotonNetwork.room.open) {
						Debug.Log("photon state change: room.open = true");
						PhotonNetwork.room.open = true;
					}
				}
			}
			if (privateStart_) {
				Debug.Log("photon state change: room.open = false");
				PhotonNetwork.room.open = false;
				result = Result_Error;
			}
			if (result < 0) {
				break;
			}
			updateTimeReport += Time.deltaTime;
			if (updateTimeReport > 0.5f) {
				updateTimeReport -= 0.5f;
				onResult(result, waitTime, current, raceTime, currentPlayers);
			}
		}

		onResult(Result_OK, waitTime, DOCMTimeUtil.getLocalNow(), raceTime, currentPlayers);
		ExitGames.Client.Photon.Hashtable roomProperties = new ExitGames.Client.Photon.Hashtable();
		roomProperties[KeyGetPing] = true.ToString();
		Debug.Log("photon call: room.SetCustomProperties");
		PhotonNetwork.room.SetCustomProperties(roomProperties);
		PhotonPlayer masterPlayer = null;
		Debug.Log("photon call: GetPing");
		int myping = PhotonNetwork.GetPing();
		var others = PhotonNetwork.otherPlayers;
		for (int i = 0; i < others.Length; ++i) {
			var target = others[i];
			int value = 0;
			object obj = target.customProperties[KeyPingTime];
			DoubleType pingWaitTime = PhotonNetwork.time + getPingSkipWaitTime_;
			while (obj == null && PhotonNetwork.time < pingWaitTime) {
				yield return null;
				obj = target.customProperties[KeyPingTime];
			}
			if (obj == null) {
				continue;
			}
			int.TryParse(obj.ToString(), out value);
			if (value != 0 && value < myping) {
				myping = value;
				masterPlayer = target;
			}
		}
		if (masterPlayer != null) {
			Debug.Log("photon call: SetMasterClient");
			PhotonNetwork.SetMasterClient(masterPlayer);
			while (true) {
				if (masterPlayer.isMasterClient) {
					StartCoroutine(procWaitJoinPrivateClient(onResult));
					break;
				}
				yield return null;
			}
		} else {
			currentPlayers = PhotonNetwork.room == null ? 0 : PhotonNetwork.room.playerCount;
			// result still holds the negative value that ended the wait loop.
			onResult(result, waitTime, DOCMTimeUtil.getLocalNow(), raceTime, currentPlayers);
		}
	}
	/// <summary>
	/// The yield sits before the reports, so a report comes one frame after the checks.
	/// </summary>
	private IEnumerator procWaitJoinPrivateClient(onResultDeltaDateDelegate onResult)
	{
		var raceTime	= DOCMTimeUtil.fromUTC(nextRaceInformation_.mDateTwrd);
		float waitTime	= getWaitTime(nextRaceInformation_.mCategory);
		int currentPlayers;
		var updateTimeReport = 0f;
		var getPing = false;

		while (true) {
			if (PhotonNetwork.isMasterClient) {
				StartCoroutine(procWaitJoinPrivateMasterClient(onResult));
				break;
			}
			currentPlayers = PhotonNetwork.room == null ? 0 : PhotonNetwork.room.playerCount;
			if (getRaceDataID() != 0ul) {
				onResult(Result_Error, waitTime, DOCMTimeUtil.getLocalNow(), raceTime, currentPlayers);
				break;
			}
			yield return null;
			var current = DOCMTimeUtil.getLocalNow();
			updateTimeReport += Time.deltaTime;
			if (updateTimeReport > 0.5f) {
				updateTimeReport -= 0.5f;
				onResult(0, waitTime, current, raceTime, currentPlayers);
			}
			if (!getPing && isGetPing()) {
				onResult(Result_OK, waitTime, current, raceTime, currentPlayers);
				setOwnPropertiesWithPing();
				getPing = true;
			}
		}
	}

	/// <summary>
	/// A null value removes PingTime from this player's properties, so ping loops see it as missing
	/// again.
	/// </summary>
	protected void clearPing()
	{
		ExitGames.Client.Photon.Hashtable playerProperties = new ExitGames.Client.Photon.Hashtable();
		playerProperties[KeyPingTime] = null;
		Debug.Log("photon call: player.SetCustomProperties");
		PhotonNetwork.player.SetCustomProperties(playerProperties);
	}

	void setOwnPropertiesWithPing()
	{
		var properties = createCustomProperties(gameContext_);
		properties[KeyPingTime] = PhotonNetwork.GetPing().ToString();
		Debug.Log("photon call: player.SetCustomProperties");
		PhotonNetwork.player.SetCustomProperties(properties);
	}

	/// <summary>
	/// Seconds allowed for a player to publish a ping, and for a master handover to take effect
	/// before the next candidate is tried.
	/// </summary>
	private const float getPingSkipWaitTime_ = 3.0f;
	private const float moveMasterWaitTime_ = 3.0f;

	/// <summary>
	/// connectedToMaster_ is set by OnConnectedToMaster and cleared before each new connection; the
	/// other two flags are read by procReEnterRoom.
	/// </summary>
	protected bool connectedToMaster_ = false;
	protected bool connectionFailed_ = false;
	protected bool joinRoomFailed_ = false;

	public enum MatchError {
		ERROR_NONE		= 0,
		MAX_USER_NUM	= 1,
		ROOM_CLOSED		= 2,
		ROOM_FULL		= 3,
		ENTRY_FAIL		= 4,
		DOC_NET_ERROR	= 5,
		MATCH_EXPIRED	= 6,
		ERROR_UNKNOWN	= 7
	}

	/// <summary>
	/// When set, the private master wait ends on its next frame.
	/// </summary>
	protected bool privateStart_ = false;
	protected MatchError matchError_ = MatchError.ERROR_NONE;
	protected int errorCode_ = 0;

	protected bool startTimeIsSynced_ = false;
	protected const string StartTimeKey = "st";

	/// <summary>
	/// A Photon time below 0.0001 counts as not yet available: the flag is set so timerUpdate
	/// retries each frame. Otherwise the current time is published under "st".
	/// </summary>
	protected void startTimer()
	{
		if (PhotonNetwork.time < 0.0001f) {
			startTimeIsSynced_ = true;
			return;
		}
		startTimeIsSynced_ = false;
		ExitGames.Client.Photon.Hashtable roomProperties = new ExitGames.Client.Photon.Hashtable();
		roomProperties[StartTimeKey] = PhotonNetwork.time;
		Debug.Log("photon call: room.SetCustomProperties");
		PhotonNetwork.room.SetCustomProperties(roomProperties);
	}

	protected void timerUpdate()
	{
		if (startTimeIsSynced_) {
			startTimer();
		}
	}

	protected void timerOnJoinedRoom()
	{
		if (PhotonNetwork.isMasterClient) {
			startTimer();
		}
	}

	protected void timerOnPhotonCustomRoomPropertiesChanged(ExitGames.Client.Photon.Hashtable propertiesThatChanged)
	{
		if (propertiesThatChanged.ContainsKey(StartTimeKey)) {
			// The start time was written as a double by startTimer.
			startTime_ = (DoubleType)propertiesThatChanged[StartTimeKey];
		}
	}

	protected void reEnterRoom(onResultDelegate onResult)
	{
		StartCoroutine(procReEnterRoom(onResult));
	}
	/// <summary>
	/// Waits for a full disconnect, reconnects and rejoins prevRoomName_; a failed connection, no
	/// saved room or a failed join reports an error.
	/// </summary>
	private IEnumerator procReEnterRoom(onResultDelegate onResult)
	{
		while (PhotonNetwork.connected) {
			yield return null;
		}
		connectedToMaster_ = false;
		connectionFailed_ = false;
		PhotonNetwork.ConnectUsingSettings("v4.2");
		while (!PhotonNetwork.connectedAndReady || !connectedToMaster_) {
			if (connectionFailed_) {
				// 接続失敗
				onResult(Result_Error);
				yield break;
			}
			yield return null;
		}
		if (string.IsNullOrEmpty(prevRoomName_)) {
			onResult(Result_Error);
			yield break;
		}
		Debug.Log("photon call: JoinRoom");
		PhotonNetwork.JoinRoom(prevRoomName_);
		joinRoomFailed_ = false;
		while (!PhotonNetwork.inRoom) {
			if (joinRoomFailed_) {
				onResult(Result_Error);
				yield break;
			}
			yield return null;
		}
		prevRoomName_ = string.Empty;
		GameStatic.debugLog("in room now.");
	}

	// コールバック関数

	void OnCreatedRoom()
	{
		DebugLog.addPhotonEventLog(DebugLog.PhotonEvent.OnCreatedRoom);
	}
	void OnLeftLobby()
	{
		DebugLog.addPhotonEventLog(DebugLog.PhotonEvent.OnLeftLobby);
	}
	void OnReceivedRoomListUpdate()
	{
		DebugLog.addPhotonEventLog(DebugLog.PhotonEvent.OnReceivedRoomListUpdate);
	}
	void OnUpdatedFriendList()
	{
		DebugLog.addPhotonEventLog(DebugLog.PhotonEvent.OnUpdatedFriendList);
	}
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
	}
	void OnPhotonInstantiate(PhotonMessageInfo info)
	{
		DebugLog.addPhotonEventLog(DebugLog.PhotonEvent.OnPhotonInstantiate);
	}

	/// <summary>
	/// Looks up user ID and name from the player's properties and starts a download with no delay.
	/// </summary>
	protected void downloadIconCache(PhotonPlayer player, MatchIconDownloader.OnIconDownloaded onIconDownloaded)
	{
		string userName;
		getProperty(out userName, player.customProperties, KeyUserName);
		uint userId;
		getProperty(out userId, player.customProperties, KeyUserID);
		GameStatic.debugLog("downloadIconCache:" + userId.ToString() + ", " + userName);
		matchIconDownloader_.downloadIcon(userId, userName, onIconDownloaded, 0);
	}

	protected void removeIconCache(PhotonPlayer player)
	{
		if (RaceBeforeSetting.exists()) {
			uint userId;
			getProperty(out userId, player.customProperties, KeyUserID);
			matchIconDownloader_.removeIconCache(userId);
		}
	}

	/// <summary>
	/// Skips this user, players without an ID or name, and icons already cached; downloads are
	/// staggered 0.5 s apart, e.g. 0, 0.5 and 1.0 s for three players.
	/// </summary>
	protected void downloadAll(MatchIconDownloader.OnIconDownloaded onIconDownload)
	{
		uint userId;
		string userName;
		float delay = 0f;
		foreach (var player in PhotonNetwork.playerList) {
			getProperty(out userId, player.customProperties, KeyUserID);
			getProperty(out userName, player.customProperties, KeyUserName);
			if ((userId == 0) || string.IsNullOrEmpty(userName) || (userId == gameContext_.mUserData.mUserID)) {
				continue;
			}
			GameStatic.debugLog(string.Format("download:{0} {1}", userId, userName));
			var icon = matchIconDownloader_.findIcon(userId);
			if (icon != null) {
				continue;
			}
			matchIconDownloader_.downloadIcon(userId, userName, onIconDownload, delay);
			delay += 0.5f;
		}
	}

	/// <summary>
	/// The cache moves into the message and the downloader's field is cleared, so the downloader
	/// keeps no reference to it.
	/// </summary>
	protected void addIconCacheToMessage()
	{
		var iconCache = matchIconDownloader_.iconCache_;
		matchIconDownloader_.iconCache_ = null;
		gameContext_.sendMessage(GameContext.MessageID.Gatcha, iconCache);
	}
}
