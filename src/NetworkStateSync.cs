/*
 * Keeps the players of a network race in step. Each player reports the point it has reached (its
 * horses loaded, ready to start, past the goal) to everyone; a player waiting at such a point moves
 * on once every player still in the room has reached it.
 */
using System.Collections.Generic;
using UnityEngine;

public class NetworkStateSync : Photon.MonoBehaviour
{
	public enum NETWORK_STATE {
		NS_NONE,
		NS_LOADWAIT_OTHER,		// 自分のロード完了、他プレイヤー待ち
		NS_ALL_LOAD_OK,			// 全員ロード完了
		NS_RACEMAINBEFORE_WAIT,	// レース開始前の同期待ち
		NS_RACEMAIN,			// レース開始
		NS_RACEMAIN_WAIT,		// ゴール後の同期待ち
		NS_RACEEND,				// レース終了
	}

	NETWORK_STATE m_state = NETWORK_STATE.NS_NONE;
	int m_entry_id = -1;

	// プレイヤー(PhotonPlayer.ID)ごとの到達状態
	Dictionary<int, NETWORK_STATE> m_player_states = new Dictionary<int, NETWORK_STATE>();

	bool m_is_race_start = false;		// レース中か
	byte m_master_client_switch_count = 0;	// レース中にマスタークライアントが替わった回数

	void Awake() {
		// マッチング画面からレース画面まで持ち越す
		DontDestroyOnLoad(gameObject);
	}

	public void callStart(int entryId) {
		m_entry_id = entryId;
		Debug.Log("NetworkStateSync::callStart entryID=" + m_entry_id);
	}

	public NETWORK_STATE getState() {
		return m_state;
	}

	public void setState(NETWORK_STATE state) {
		m_state = state;
		photonView.RPC("sendState", PhotonTargets.AllBuffered, (int)state);
	}

	public void callUpdate() {
		switch (m_state) {
		case NETWORK_STATE.NS_LOADWAIT_OTHER:
		case NETWORK_STATE.NS_RACEMAINBEFORE_WAIT:
		case NETWORK_STATE.NS_RACEMAIN_WAIT:
			foreach (PhotonPlayer player in PhotonNetwork.playerList) {
				NETWORK_STATE state;
				if (!m_player_states.TryGetValue(player.ID, out state) || state < m_state) {
					return;
				}
			}
			m_state = m_state + 1;
			Debug.Log("NetworkStateSync::state " + m_state);
			break;
		}
	}

	void Update() {
		callUpdate();
	}

	[PunRPC]
	void sendState(int state, PhotonMessageInfo info) {
		m_player_states[info.sender.ID] = (NETWORK_STATE)state;
	}

	// レースが始まったら、マスタークライアントの交代を数える（結果に載せて送る）
	public void SetRaceStart(bool is_start) {
		m_is_race_start = is_start;
	}

	public bool GetMasterClientSwitchFlag() {
		return 0 < m_master_client_switch_count;
	}

	public byte GetMasterClientSwitchCount() {
		return m_master_client_switch_count;
	}

	void OnMasterClientSwitched(PhotonPlayer newMasterClient) {
		if (m_is_race_start && m_master_client_switch_count < byte.MaxValue) {
			m_master_client_switch_count++;
		}
	}

	void OnPhotonPlayerDisconnected(PhotonPlayer player) {
		Debug.LogWarning("NetworkStateSync::OnPhotonPlayerDisconnected( " + player.ToString() + ")");
		m_player_states.Remove(player.ID);
	}
}
