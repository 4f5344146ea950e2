/*
 * Sends race button input over Photon and feeds every client's InputMng with it. The view's owner
 * samples the whip, chase and hold buttons each frame. It packs the input type and the expected
 * frame into one int and sends it as an RPC to all clients. Each receiver unpacks the value and
 * queues it under this view's entry id. startUpdate and the entry-id RPC must both have happened
 * before Update sends anything.
 */
using UnityEngine;

public class NetInputSync : Photon.MonoBehaviour
{
    raceButton m_whip_bt_comp;
    raceButton m_chase_bt_comp;
    raceButton m_hold_bt_comp;
    AssistButtonAction m_assist_button_comp;
    GameObject m_input_mng_obj;
    InputMng m_input_mng_comp;
    bool m_is_start_update;
    GameContext mGameCtx;
    INPUT_TYPE m_before_input_type;
    RaceSEAudioManager m_race_se_mng_comp;
    int m_last_send_frame;
    int m_offset_frame_cnt = 30;
    /// <summary>
    /// Minimum gap in frames between sends while no button is pressed.
    /// </summary>
    int m_freq_frame_cnt = 5;
    
    /// <summary>
    /// -1 means no entry id has been assigned yet; Update does nothing until setNetworkEntryId sets
    /// one.
    /// </summary>
    int m_entry_id = -1;

    void Awake() {
        m_input_mng_obj = GameObject.Find("InputMng");
        m_input_mng_comp = m_input_mng_obj.GetComponent("InputMng") as InputMng;
        if(!m_input_mng_comp) {
            Debug.LogError("エラー発生");
        }
    }

    public void callStart(int entryId) {
        // 0番目から入れ直す.
        m_entry_id = -1;
        // AllBuffered also delivers the id to clients that join later.
        photonView.RPC("setNetworkEntryId", PhotonTargets.AllBuffered, entryId);
    }

    public void startUpdate(raceButton whip, raceButton chase, raceButton hold, AssistButtonAction assist) {
        mGameCtx = GameContext.instance;
        m_whip_bt_comp = whip;
        m_chase_bt_comp = chase;
        m_hold_bt_comp = hold;
        m_assist_button_comp = assist;

        if(!m_input_mng_comp) {
            Debug.LogError("エラー発生");
            mGameCtx.ChangeScene(GameContext.Scene.Main);
            return;
        }
        m_race_se_mng_comp = RaceBeforeSetting.instance.RaceSEManager;
        m_is_start_update = true;
    }

    void setInputMng(InputInfo info) {
        // 無線受信したタイプを使って, InputMaker内で積み上げ.
        if(!m_input_mng_comp) {
            Debug.LogError("エラー発生");
            mGameCtx.ChangeScene(GameContext.Scene.Main);
        }

        m_input_mng_comp.enqueue(info, m_entry_id);
    }

    /// <summary>
    /// Bit 0 is whip, bit 1 chase, bit 2 hold, and the frame sits in bits 3 and up, e.g. hold at
    /// frame 100 gives 4 | 800 = 804.
    /// </summary>
    int packInputData(INPUT_TYPE inputType, int frame) {
        int data = 0;

        switch(inputType) {
        case INPUT_TYPE.IT_WHIP:
            data |= 1;
            break;

        case INPUT_TYPE.IT_CHASE:
            data |= 2;
            break;

        case INPUT_TYPE.IT_HOLD:
            data |= 4;
            break;
        }
        data |= frame << 3;
        return data;
    }

    /// <summary>
    /// Reverses the packing: 804 has neither bit 0 nor bit 1 set, so it decodes as hold at frame
    /// 804 &gt;&gt; 3 = 100. If several bits are set, whip wins over chase and chase over hold.
    /// </summary>
    InputInfo unpackInputData(int data) {
        InputInfo info = new InputInfo();
        info.input = INPUT_TYPE.IT_NONE;
        info.frame = 0;

        if((data & 1) != 0) {
            info.input = INPUT_TYPE.IT_WHIP;
        } else if((data & 2) != 0) {
            info.input = INPUT_TYPE.IT_CHASE;
        } else if((data & 4) != 0) {
            info.input = INPUT_TYPE.IT_HOLD;
        }
        info.frame = data >> 3;
        return info;
    }

    // Update is called once per frame
    void Update() {
        // Stays idle until startUpdate has supplied the buttons and sound manager.
        if(!m_is_start_update) return;
        if(m_entry_id < 0) return;
        if(photonView.isMine) {
            INPUT_TYPE inputType = INPUT_TYPE.IT_NONE;
            if(m_whip_bt_comp.isActive()) {
                inputType = INPUT_TYPE.IT_WHIP;
                if(m_assist_button_comp && m_assist_button_comp.gameObject.activeSelf) {
                    m_assist_button_comp.resetMove();
                }
                // The sound plays only when the input changes, not every frame the button is held.
                if(m_before_input_type != inputType) {
                    m_race_se_mng_comp.play(RaceSEAudioManager.SE.Muchi);
                }
            } else if (m_chase_bt_comp && m_chase_bt_comp.isActive()) {
                inputType = INPUT_TYPE.IT_CHASE;
                if(m_before_input_type != inputType) {
                    m_race_se_mng_comp.play(RaceSEAudioManager.SE.Oi);
                }
            } else if (m_hold_bt_comp && m_hold_bt_comp.isActive()) {
                inputType = INPUT_TYPE.IT_HOLD;
                if(m_before_input_type != inputType) {
                    m_race_se_mng_comp.play(RaceSEAudioManager.SE.Osae);
                }
            }

            int frame = m_input_mng_comp.getExpectFrameCnt();
            m_before_input_type = inputType;

            // With no button pressed, a send goes out only after more than 5 frames, e.g. a last
            // send at frame 100 means frame 106 sends but 105 does not.
            bool is_send = (frame - m_last_send_frame) > m_freq_frame_cnt;
            int packedData = packInputData(inputType, frame);
            if(inputType != INPUT_TYPE.IT_NONE || is_send) {
                m_last_send_frame = frame;
                photonView.RPC("sendInputData", PhotonTargets.All, packedData);
            }
        }
    }

    [PunRPC]
    void sendInputData(int data) {
        setInputMng(unpackInputData(data));
    }

    [PunRPC]
    void setNetworkEntryId(int entryId) {
        m_entry_id = entryId;
    }

    void OnDisconnectedFromServer(NetworkDisconnection info) {
        Debug.LogWarning("NetInputSync::OnDisconnectedFromServer(" + info.ToString () + ")");
    }

    void OnPhotonPlayerDisconnected(PhotonPlayer player) {
        Debug.LogWarning("NetInputSync::OnPhotonPlayerDisconnected( " + player.ToString () + ")");
        // Only the departed owner's input stream is removed from InputMng.
        if(photonView.ownerId == player.ID) {
            m_input_mng_comp.removeInput(m_entry_id);
        }
    }
    
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) {
    }
}
