// Stands in for Photon PUN: PhotonNetwork, the connection to the Photon servers. There is no server: the
// connection is made on this machine, a room holds only the local player (who is its master client), and
// the callbacks come one frame after each step, as PhotonHandler sends them.
using System;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public static class PhotonNetwork
{
	static PeerState sState = PeerState.PeerCreated;
	static Room sRoom;
	static readonly PhotonPlayer sPlayer = new PhotonPlayer(-1, string.Empty);
	static readonly Stopwatch sClock = Stopwatch.StartNew();
	static readonly NetworkingPeer sPeer = new NetworkingPeer();

	public static ServerSettings PhotonServerSettings = new ServerSettings();
	public static PhotonLogLevel logLevel = PhotonLogLevel.ErrorsOnly;
	public static bool autoJoinLobby = true;
	public static int sendRate = 20;
	public static int sendRateOnSerialize = 10;

	public static NetworkingPeer networkingPeer
	{
		get { return sPeer; }
	}

	public static PeerState connectionStateDetailed
	{
		get { return sState; }
	}

	public static bool connected
	{
		get { return sState != PeerState.PeerCreated && sState != PeerState.Connecting && sState != PeerState.Disconnecting; }
	}

	public static bool connectedAndReady
	{
		get { return sState == PeerState.ConnectedToMaster || sState == PeerState.JoinedLobby || sState == PeerState.Joined; }
	}

	public static string ServerAddress
	{
		get { return connected ? "local" : "<not connected>"; }
	}

	/// <summary>
	/// Seconds on the connection's clock; 0 while not connected.
	/// </summary>
	public static double time
	{
		get { return connected ? sClock.Elapsed.TotalSeconds : 0.0; }
	}

	public static string playerName
	{
		get { return sPlayer.name; }
		set { sPlayer.name = value; }
	}

	public static PhotonPlayer player
	{
		get { return sPlayer; }
	}

	internal static PhotonPlayer masterClient
	{
		get { return sRoom != null ? sPlayer : null; }
	}

	public static PhotonPlayer[] playerList
	{
		get { return new PhotonPlayer[] { sPlayer }; }
	}

	public static PhotonPlayer[] otherPlayers
	{
		get { return new PhotonPlayer[0]; }
	}

	public static Room room
	{
		get { return sRoom; }
	}

	public static bool inRoom
	{
		get { return sRoom != null; }
	}

	public static bool isMasterClient
	{
		get { return sRoom != null; }
	}

	/// <summary>
	/// Round trip time to the server in milliseconds: none here.
	/// </summary>
	public static int GetPing()
	{
		return 0;
	}

	public static bool ConnectUsingSettings(string gameVersion)
	{
		if (sState != PeerState.PeerCreated)
		{
			Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while in state 'PeerCreated'. Current state: " + sState);
			return false;
		}
		sState = PeerState.Connecting;
		PhotonHandler.Enqueue(() => {
			sState = PeerState.ConnectedToMaster;
			PhotonHandler.Broadcast("OnConnectedToPhoton", null);
			ToMaster();
		});
		return true;
	}

	public static void Disconnect()
	{
		if (sState == PeerState.PeerCreated)
		{
			return;
		}
		sState = PeerState.Disconnecting;
		PhotonHandler.Enqueue(() => {
			bool wasInRoom = sRoom != null;
			LeaveRoomNow();
			sState = PeerState.PeerCreated;
			if (wasInRoom)
			{
				PhotonHandler.Broadcast("OnLeftRoom", null);
			}
			PhotonHandler.Broadcast("OnDisconnectedFromPhoton", null);
		});
	}

	public static void SendOutgoingCommands()
	{
	}

	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		if (!ReadyToJoin("CreateRoom"))
		{
			return false;
		}
		sState = PeerState.Joining;
		PhotonHandler.Enqueue(() => JoinNew(roomName, roomOptions));
		return true;
	}

	/// <summary>
	/// No room made elsewhere can exist, so the room is made.
	/// </summary>
	public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		return CreateRoom(roomName, roomOptions, typedLobby);
	}

	/// <summary>
	/// Fails: only a room the local player is in exists.
	/// </summary>
	public static bool JoinRoom(string roomName)
	{
		if (!ReadyToJoin("JoinRoom"))
		{
			return false;
		}
		PeerState back = sState;
		sState = PeerState.Joining;
		PhotonHandler.Enqueue(() => {
			sState = back;
			PhotonHandler.Broadcast("OnPhotonJoinRoomFailed", new object[] { (short)-1, "Room '" + roomName + "' does not exist." });
		});
		return true;
	}

	/// <summary>
	/// Fails: there is no open room made by another player to fill.
	/// </summary>
	public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers, MatchmakingMode matchingType, TypedLobby typedLobby, string sqlLobbyFilter)
	{
		if (!ReadyToJoin("JoinRandomRoom"))
		{
			return false;
		}
		PeerState back = sState;
		sState = PeerState.Joining;
		PhotonHandler.Enqueue(() => {
			sState = back;
			PhotonHandler.Broadcast("OnPhotonRandomJoinFailed", new object[] { (short)-1, "No match found." });
		});
		return true;
	}

	public static bool LeaveRoom()
	{
		if (sRoom == null)
		{
			return false;
		}
		PhotonHandler.Enqueue(() => {
			if (sRoom == null)
			{
				return;
			}
			LeaveRoomNow();
			sState = PeerState.ConnectedToMaster;
			PhotonHandler.Broadcast("OnLeftRoom", null);
			ToMaster();
		});
		return true;
	}

	public static bool LeaveLobby()
	{
		if (sState != PeerState.JoinedLobby)
		{
			return false;
		}
		sState = PeerState.ConnectedToMaster;
		PhotonHandler.Send("OnLeftLobby", null);
		return true;
	}

	/// <summary>
	/// The rooms listed in the lobby: rooms here hold only the local player, so none are open to join.
	/// </summary>
	public static RoomInfo[] GetRoomList()
	{
		return new RoomInfo[0];
	}

	/// <summary>
	/// The local player is the only one in the room and already its master client.
	/// </summary>
	public static bool SetMasterClient(PhotonPlayer masterClientPlayer)
	{
		return sRoom != null && masterClientPlayer == sPlayer;
	}

	/// <summary>
	/// Only other players can be sent away, and there are none.
	/// </summary>
	public static bool CloseConnection(PhotonPlayer kickPlayer)
	{
		Debug.LogWarning("CloseConnection: no such player " + kickPlayer);
		return false;
	}

	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
	{
		return Spawn(prefabName, position, rotation, sPlayer);
	}

	public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data)
	{
		return Spawn(prefabName, position, rotation, null);
	}

	static bool ReadyToJoin(string what)
	{
		if (sState != PeerState.ConnectedToMaster && sState != PeerState.JoinedLobby)
		{
			Debug.LogError(what + " failed. Client is not on Master Server or not yet ready to call operations. State: " + sState);
			return false;
		}
		return true;
	}

	static void ToMaster()
	{
		if (autoJoinLobby)
		{
			sState = PeerState.JoinedLobby;
			PhotonHandler.Broadcast("OnJoinedLobby", null);
		}
		else
		{
			PhotonHandler.Broadcast("OnConnectedToMaster", null);
		}
	}

	static void JoinNew(string roomName, RoomOptions roomOptions)
	{
		sRoom = new Room(roomName ?? Guid.NewGuid().ToString(), roomOptions ?? new RoomOptions());
		sPlayer.ID = 1;
		sState = PeerState.Joined;
		PhotonHandler.Broadcast("OnCreatedRoom", null);
		PhotonHandler.Broadcast("OnJoinedRoom", null);
	}

	static void LeaveRoomNow()
	{
		sRoom = null;
		sPlayer.ID = -1;
	}

	/// <summary>
	/// Makes the prefab from Resources, gives its PhotonViews their owner and calls OnPhotonInstantiate on
	/// the new object's components. owner is null for a scene object, which the master client controls.
	/// </summary>
	static GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation, PhotonPlayer owner)
	{
		if (sRoom == null)
		{
			Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room.");
			return null;
		}
		GameObject prefab = Resources.Load(prefabName) as GameObject;
		if (prefab == null)
		{
			Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder.");
			return null;
		}
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
		foreach (PhotonView view in go.GetComponentsInChildren<PhotonView>(true))
		{
			view.owner = owner;
		}
		PhotonMessageInfo info = new PhotonMessageInfo(sPlayer);
		foreach (UnityEngine.MonoBehaviour mb in go.GetComponents<UnityEngine.MonoBehaviour>())
		{
			PhotonHandler.Call(mb, "OnPhotonInstantiate", info);
		}
		return go;
	}
}
