/*
 * Fills one passbook row of six SpriteTexts. The parameterless Initialized sets each field to
 * "--". The overload takes a DMatchUserYell record and writes the date, race name, ticket type
 * with its identifier, medals staked, a hit marker with a point name, and medals won.
 */
using UnityEngine;

public class passbookcontentPrefab : MonoBehaviour {
	
	public SpriteText passbookdata;
	public SpriteText passbookrace;
	public SpriteText passboobettingticket;
	public SpriteText passbooknumberofsheets;
	public SpriteText passbookcircle;
	public SpriteText passbookcircleresoult;

	/// <summary>
	/// AWIN is shown when mYellType is 1, and FRAME for any other value.
	/// </summary>
	private const string AWIN = "単勝";
	private const string FRAME = "枠連";
	private ObjectParam.ObjectInfo info;

	// Use this for initialization
	public void Initialized() {
		// 初期化
		Debug.Log("Initialized");
		passbookdata.Text="--";
		passbookrace.Text="--";
		passboobettingticket.Text="--";
		passbooknumberofsheets.Text="--";
		passbookcircle.Text="--";
		passbookcircleresoult.Text="--";
	}
	public void Initialized(_NetTask.DMatchUserYell DMatchUserYell_) {
		//通帳のデータを表示
		Debug.Log("Initialized");
		// mYellDatetime is read as Unix time and formatted by DOCMStringUtil with format code 4.
		passbookdata.Text=DOCMStringUtil.getRaceTimestring_datetime(DOCMTimeUtil.FromUnixTime(DMatchUserYell_.mYellDatetime),4);
		passbookrace.Text=DMatchUserYell_.mRaceName;
		passboobettingticket.Text=(DMatchUserYell_.mYellType==1?AWIN:FRAME);
		passboobettingticket.Text+=DMatchUserYell_.mYellIdentifier;
		passbooknumberofsheets.Text=DMatchUserYell_.mMedalNum+"枚";
		// 的中の場合は○、外れの場合は●、未確定の場合は未を付ける
		string hitornot=string.Empty;
		// Branch order matters. mWinFlg 0 with mRaceUnique 0 gives "未"; mWinFlg 1 gives "○";
		// mWinFlg 0 with any other race value gives "●". Any other flag leaves only the point
		// name.
		if(DMatchUserYell_.mWinFlg==0&&DMatchUserYell_.mRaceUnique==0){
			hitornot="未";
		}else if(DMatchUserYell_.mWinFlg == 1){
			hitornot="○";
		}else if(DMatchUserYell_.mWinFlg == 0){
			hitornot="●";
		}

		ObjectParam objectparam = GameContext.instance.mObjectParam;
		objectparam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)(int)DMatchUserYell_.mYellObjectID, out info);
		Debug.Log(info);
		hitornot +=GameStatic.instance.vsDataParam.pointname(DMatchUserYell_.mYellObjectID);
		passbookcircle.Text=hitornot;
		passbookcircleresoult.Text=DMatchUserYell_.mRewardMedalNum+"枚";
		// When mReceivedFlg is 0, the result column shows "未" and the marker column is emptied,
		// overriding the text built above.
		if(DMatchUserYell_.mReceivedFlg==0){
			passbookcircleresoult.Text="未";
			passbookcircle.Text=string.Empty;
		}
	}
	// Use this for initialization
	void Start () {
		
	}
	// Update is called once per frame
	void Update () {
		
	}
}
