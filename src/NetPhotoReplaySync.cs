/*
 * Transfers photo-replay snapshot data once through Photon serialization. The writing side sends a
 * flag; if the flag is set, it also sends the first horse's remaining distance and two strings,
 * one with positions and one with animations. The reading side parses these back into InputMng's
 * snapshot list and records that the data has arrived. Callers check completion through
 * GetSendComp and GetReceiveComp.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class NetPhotoReplaySync : Photon.MonoBehaviour
{
    /// <summary>
    /// Both directions read and write the snapshot list and replay flags through this reference.
    /// </summary>
    public InputMng m_input_mng_comp;

    /// <summary>
    /// Set after one write, so the data goes out at most once.
    /// </summary>
    private bool isEndSendReplayData = false;
	private bool isStartSendReplayData = false;
	private bool isPhotoReplayDataRecieved = false;

    void Awake() {
    }

    void Update() {
    }

    public void SetStartSendReplayData(bool _isStartSendReplayData)
    {
        isStartSendReplayData = _isStartSendReplayData;
    }

    public bool GetSendComp()
    {
        return isEndSendReplayData;
    }

    public bool GetReceiveComp()
    {
        return isPhotoReplayDataRecieved;
    }

    void OnDisconnectedFromServer(NetworkDisconnection info) {
        Debug.LogWarning("NetReplaySync::OnDisconnectedFromServer(" + info.ToString () + ")");
    }

    void OnPhotonPlayerDisconnected(PhotonPlayer player) {

    	// If the master client has already received the data, it also marks sending as done.
    	if(PhotonNetwork.isMasterClient) {
            if(GetReceiveComp())
            {
                isEndSendReplayData = true;
            }
    	}

        Debug.LogWarning("NetReplaySync::OnPhotonPlayerDisconnected( " + player.ToString () + ") isMasterClient: " + player.isMasterClient + "PhotonNetwork.isMasterClient: " + PhotonNetwork.isMasterClient);
    }

    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) {
        if (stream.isWriting)
        {
            // Writing starts only after SetStartSendReplayData(true) and happens only once.
            if(isStartSendReplayData && !isEndSendReplayData) {
                bool mIsSend = m_input_mng_comp.GetPhotoReplayExec();
                // The flag comes first so the reader knows whether more values follow.
                stream.SendNext(mIsSend);
                if(mIsSend) {
                    //最初に馬が下がった距離の初期値
                    float mFirstHorseRemDis = m_input_mng_comp.GetFirstHorseRemDis();
                    stream.SendNext(mFirstHorseRemDis);
                    string mFirstHorseLocStr = string.Empty;
                    // Each horse becomes "x,y,z,ry/" with F giving two decimals in the invariant
                    // culture, e.g. (1.5, 0, -3.25) becomes "1.50,0.00,-3.25," followed by ry as a
                    // half-float short.
                    for(int i = 0; i < m_input_mng_comp.GetSnapshotHorseList().Count; i++) {
                        for(int j = 0; j < RaceParam.RACE_HORSE_NUM; j++) {
							float x = m_input_mng_comp.GetSnapshotHorseList()[i][j].x;
							float y = m_input_mng_comp.GetSnapshotHorseList()[i][j].y;
							float z = m_input_mng_comp.GetSnapshotHorseList()[i][j].z;
							short ry = System.HalfHelper.SingleToShort(m_input_mng_comp.GetSnapshotHorseList()[i][j].ry);
                            mFirstHorseLocStr += string.Format(CultureInfo.InvariantCulture, "{0:F},{1:F},{2:F},{3:D}/", x, y, z, ry);
                        }
                        // Drops the trailing slash and ends the snapshot with ';'; the last ';' is
                        // removed after the loop.
                        mFirstHorseLocStr = mFirstHorseLocStr.Substring(0, mFirstHorseLocStr.Length - 1);
                        mFirstHorseLocStr += ";";
                    }
                    mFirstHorseLocStr = mFirstHorseLocStr.Substring(0, mFirstHorseLocStr.Length - 1);
                    stream.SendNext(mFirstHorseLocStr);

                    mFirstHorseLocStr = string.Empty;
                    for(int i = 0; i < m_input_mng_comp.GetSnapshotHorseList().Count; i++) {
                        for(int j = 0; j < RaceParam.RACE_HORSE_NUM; j++) {
                            string mHorseAnimName = m_input_mng_comp.GetSnapshotHorseList()[i][j].horseAnimName;
							float mHorseAnimTime = m_input_mng_comp.GetSnapshotHorseList()[i][j].horseAnimTime;
                            string mJockyAnimName = m_input_mng_comp.GetSnapshotHorseList()[i][j].jockyAnimName;
							float mJockyAnimTime = m_input_mng_comp.GetSnapshotHorseList()[i][j].jockyAnimTime;
							// Same layout as the position string, with the horse and jockey
							// animation names and times as the four fields.
							mFirstHorseLocStr += string.Format(CultureInfo.InvariantCulture, "{0},{1:F},{2},{3:F}/", mHorseAnimName, mHorseAnimTime, mJockyAnimName, mJockyAnimTime);
                        }
                        mFirstHorseLocStr = mFirstHorseLocStr.Substring(0, mFirstHorseLocStr.Length - 1);
                        mFirstHorseLocStr += ";";
                    }
                    mFirstHorseLocStr = mFirstHorseLocStr.Substring(0, mFirstHorseLocStr.Length - 1);
                    stream.SendNext(mFirstHorseLocStr);
                }
                // Marked done even when the flag was false, so later writes send nothing.
                isEndSendReplayData = true;
            }
        }
        else
        {
            // Reads values in the order the writer sent them.
            bool mIsSend = (bool)stream.ReceiveNext();

            if(mIsSend) {
                // Received data replaces any local snapshots.
                m_input_mng_comp.GetSnapshotHorseList().Clear();
                List<InputMng.SnapShotHorse[]> mSnapShotHorseList = new List<InputMng.SnapShotHorse[]>();
                float mFirstHorseRemDis = (float)stream.ReceiveNext();
                m_input_mng_comp.SetFirstHorseRemDis(mFirstHorseRemDis);
                string mFirstHorseLocStr = (string)stream.ReceiveNext();
                string[] mFirstHorseLocs = mFirstHorseLocStr.Split(';');
                for(int i = 0; i < mFirstHorseLocs.Length; i++) {
                    InputMng.SnapShotHorse[] mSnapShotHorse = new InputMng.SnapShotHorse[RaceParam.RACE_HORSE_NUM];
                    string[] mFirstHorseLoc = mFirstHorseLocs[i].Split('/');
                    // Capping at the array length ignores extra horses; missing ones keep default
                    // values.
                    int mLocCount = Mathf.Min(mFirstHorseLoc.Length, mSnapShotHorse.Length);
                    for(int j = 0; j < mLocCount; j++) {
                        string[] mSplit = mFirstHorseLoc[j].Split(',');
                        // Entries with fewer than four fields are skipped and keep their default
                        // values.
                        if(mSplit.Length < 4) {
                            continue;
                        }
                        mSnapShotHorse[j].x = float.Parse(mSplit[0], CultureInfo.InvariantCulture);
                        mSnapShotHorse[j].y = float.Parse(mSplit[1], CultureInfo.InvariantCulture);
                        mSnapShotHorse[j].z = float.Parse(mSplit[2], CultureInfo.InvariantCulture);
                        mSnapShotHorse[j].ry = System.HalfHelper.ShortToSingle(short.Parse(mSplit[3]));
                    }
                    mSnapShotHorseList.Add(mSnapShotHorse);
                }

                mFirstHorseLocStr = (string)stream.ReceiveNext();
                mFirstHorseLocs = mFirstHorseLocStr.Split(';');
                // Animations are applied only to snapshots built from the position string.
                int mAnimCount = Mathf.Min(mFirstHorseLocs.Length, mSnapShotHorseList.Count);
                for(int i = 0; i < mAnimCount; i++) {
                    string[] mFirstHorseLoc = mFirstHorseLocs[i].Split('/');
                    int mLocCount = Mathf.Min(mFirstHorseLoc.Length, mSnapShotHorseList[i].Length);
                    for(int j = 0; j < mLocCount; j++) {
                        string[] mSplit = mFirstHorseLoc[j].Split(',');
                        if(mSplit.Length < 4) {
                            continue;
                        }
                        mSnapShotHorseList[i][j].horseAnimName = mSplit[0];
                        mSnapShotHorseList[i][j].horseAnimTime = float.Parse(mSplit[1], CultureInfo.InvariantCulture);
                        mSnapShotHorseList[i][j].jockyAnimName = mSplit[2];
                        mSnapShotHorseList[i][j].jockyAnimTime = float.Parse(mSplit[3], CultureInfo.InvariantCulture);
                    }
                }

                // Snapshots are added only after both strings have been parsed.
                for(int i = 0; i < mSnapShotHorseList.Count; i++) {
                    m_input_mng_comp.GetSnapshotHorseList().Add(mSnapShotHorseList[i]);
                }
            }
            // Runs even when no data followed, so InputMng learns whether a replay will run.
            m_input_mng_comp.SetPhotoReplayExec(mIsSend);
			isPhotoReplayDataRecieved = true;
        }
    }
}
