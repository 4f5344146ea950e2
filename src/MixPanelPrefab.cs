/*
 * Shows one mix recipe as a ticket panel, and its button opens the mix scene for that recipe. init
 * must run first: it fills the background textures and rarity labels and hooks the button, whose
 * click stores the recipe in GameContext.MixHorse before switching scenes. setMixPanelTicket
 * copies the recipe's two material frames, fills the horse displays and texts, and enables the
 * button only when checkItemNum finds enough materials. setMixPanelTicketcheck performs only the
 * frame copy and that check. checkItemNum compares both frames against the user's inventory and
 * item horses held in GameContext.
 */
using UnityEngine; 
using System.Collections.Generic; 
public class MixPanelPrefab : MonoBehaviour
{
	public _NetTask.MixHorseReceipe horse;                // 表示中バナーのバナー情報

	public DepotItem orijinHorse; 
	public DepotItem sucessHorse; 
	public DepotItem failureHorse; 
	public SpriteText rarity_text;
	public SpriteText rarity_comment;
	public UIButton button;

	public Texture okBak_tex;
	public Texture notBak_tex;
	public GameObject button_text; 
	public GameObject sisabled_text; 

	public SpriteText ratioText;

	/// <summary>
	/// Index 0 is the background when the recipe can be made, index 1 when it cannot.
	/// </summary>
	List<Texture> bakTexList = new List<Texture>();

	/// <summary>
	/// Object types accepted by material frames 0 and 1. They are filled only while empty, so a
	/// panel keeps its first recipe's frames.
	/// </summary>
	private List<ushort> frameNo0 = new List<ushort>();
	private List<ushort> frameNo1 = new List<ushort>();

	/// <summary>
	/// Counts required for frame 0 and frame 1.
	/// </summary>
	int needNum0;
	int needNum1;


	/// <summary>
	/// Indexed by mItemRarity, so it covers rarities 0 to 8.
	/// </summary>
	List<string> rarityString = new List<string>();
	// Use this for initialization
	void Start ()
	{

	}

	public void init()
	{
		List<Texture> temp = new List<Texture> ();
		temp.Add (okBak_tex);
		temp.Add (notBak_tex);
		bakTexList = temp;
		button.SetValueChangedDelegate( OnClick );

		List<string> temp2 = new List<string>();
		// Indices 0 and 1 share the same label.
		temp2.Add ("C");
		temp2.Add ("C");
		temp2.Add ("UC");
		temp2.Add ("R");
		temp2.Add ("SR");
		temp2.Add ("LE");
		temp2.Add ("LE+");
		temp2.Add ("SLE");
		temp2.Add ("SLE+");
		rarityString = temp2;

		AudioDB db = GameContext.instance.mAudioDB;
		AudioSource sound_kettei02 = db.get (AudioDB.Category.System, (int)AudioDB.System.kettei);
		button.soundOnClick = sound_kettei02;
	}
	public void OnClick( IUIObject obj )
	{
		GameContext.instance.MixHorse = horse;
		GameContext.instance.ChangeScene( GameContext.Scene.MixHorse );
	}


	/// <summary>
	/// Sets the recipe and frames without touching any display, then returns the material check.
	/// </summary>
	public bool setMixPanelTicketcheck(_NetTask.MixHorseReceipe HorseData)
	{
		horse = HorseData;

		if (frameNo0.Count == 0 || frameNo1.Count == 0) {
			frameNo0.AddRange (horse.mFrame [0].mObjectType);
			frameNo1.AddRange (horse.mFrame [1].mObjectType);
			needNum0 = (int)horse.mFrame [0].mNeedNum;
			needNum1 = (int)horse.mFrame [1].mNeedNum;
		}
		return checkItemNum ();
	}
	public bool setMixPanelTicket(_NetTask.MixHorseReceipe HorseData)
	{
		bool ret = false;
		horse = HorseData;

		if (frameNo0.Count == 0 || frameNo1.Count == 0) {
			frameNo0.AddRange (horse.mFrame [0].mObjectType);
			frameNo1.AddRange (horse.mFrame [1].mObjectType);
			needNum0 = (int)horse.mFrame [0].mNeedNum;
			needNum1 = (int)horse.mFrame [1].mNeedNum;
		}

		orijinHorse.set (HorseData.mOriginalHorse, HorseData.mOriginalHorse.mUniqueID);
		sucessHorse.set (HorseData.mSuccessHorse, HorseData.mSuccessHorse.mUniqueID);
		failureHorse.set (HorseData.mFailureHorse, HorseData.mFailureHorse.mUniqueID);

		// Shows mRatio divided by 100, so 2500 appears as 25%.
		ratioText.text = (horse.mRatio/100).ToString()+"%";
		int or_rarity = DOCMParam.GetHorseRarity (horse.mOriginalHorse);

		string comment = string.Empty;
		// A success horse of rarity 0, or a failure horse with mEvoHeredityFlag set, gets the
		// fixed label; otherwise the success horse's rarity label is used.
		if (horse.mSuccessHorse.mItemRarity == 0 ||
			horse.mFailureHorse.mEvoHeredityFlag != 0) {
			comment = "殿堂現役馬";
		} else {
			comment = rarityString [horse.mSuccessHorse.mItemRarity] + "親馬";
		}
		if (horse.mOriginalHorse.mItemRarity != 0) {
			rarity_text.Text = rarityString [horse.mOriginalHorse.mItemRarity] + "覚醒";
			// The cost shown is the sum of both frames' needs, so needs of 3 and 2 show 5.
			int needNum = (int)(horse.mFrame [0].mNeedNum + horse.mFrame [1].mNeedNum);
			rarity_comment.Text = rarityString [horse.mOriginalHorse.mItemRarity] + "素材"+needNum.ToString()+"枚を消費して\n" + comment + "か" + rarityString [horse.mFailureHorse.mItemRarity] + "親馬を獲得";
		} else if (horse.mOriginalHorse.mItemRarity == 0) {
			rarity_text.Text = "現役競争馬覚醒";
			int needNum = (int)(horse.mFrame [0].mNeedNum + horse.mFrame [1].mNeedNum);
			rarity_comment.Text = "現役殿堂馬の欠片" +needNum.ToString()+ "枚を消費して\n" + comment +"を獲得";
		}


		// The result enables or disables the button and chooses the background.
		if (checkItemNum () == true) {
			ret = true;
			this.gameObject.GetComponent<Renderer> ().material.mainTexture = bakTexList [0];
			button.SetControlState (UIButton.CONTROL_STATE.NORMAL);
		} else {
			this.gameObject.GetComponent<Renderer> ().material.mainTexture = bakTexList [1];
			button.SetControlState (UIButton.CONTROL_STATE.DISABLED);
		}
		return ret;
	}

	public void setButtonText()
	{
		// Runs the material check again instead of reusing the result from setMixPanelTicket.
		if ( checkItemNum () == true ){
			button_text.SetActive(true);
			sisabled_text.SetActive(false);
		}else{
			sisabled_text.SetActive(true);
			button_text.SetActive(false);
		}
	}


	/// <summary>
	/// Splits the nonzero types into those in both frames (jointFrameNo) and those only in frame 0
	/// or only in frame 1. Holdings of one-sided types are subtracted from each frame's need; if
	/// both needs are covered with stock on each side, the result is true. Otherwise, the remaining
	/// shortfall must not exceed the joint-type stock plus matching item horses. Example: frame 0
	/// {10,20}, frame 1 {20,30}, needs 3 and 2, stock 10:1, 30:2, 20:4. The shortfalls are 2 and 0,
	/// so 2 &lt;= 4 gives true.
	/// </summary>
	private bool checkItemNum()
	{
		bool ret = false;
		int needNum = 0;
		int hitNum = 0;

		List<ushort> jointFrameNo = new List<ushort> ();
		List<ushort> oneSideFrameNoMain = new List<ushort> ();
		List<ushort> oneSideFrameNoSub = new List<ushort> ();

		//馬遺伝子配列は片方に１つずつemptyが入っている。
		//empty引かれた状態のjointFrameを作る。empyはnullの時は加えない、
		for (int i = 0; i < frameNo0.Count; i++) {
			ushort ob0 = frameNo0 [i];
			if (ob0 == 0)
				continue;
			for (int j = 0; j < frameNo1.Count; j++) {
				if (ob0 == frameNo1 [j]) {
					jointFrameNo.Add (ob0);
					break;
				} else if (j == frameNo1.Count - 1) {
					oneSideFrameNoMain.Add (ob0);
				}
			}
		}

		bool flagflag = true;
		for (int i = 0; i < frameNo1.Count; i++) {
			ushort ob1 = frameNo1 [i];
			if (ob1 == 0)
				continue;
			for (int j = 0; j < jointFrameNo.Count; j++) {
				if (ob1 == jointFrameNo[j]) {
					flagflag = false;
					break;
				}
			}
			if (flagflag == true) {
				oneSideFrameNoSub.Add (ob1);
			} else {
				// Resetting the flag keeps one joint match from hiding later frame 1 types.
				flagflag = true;
			}
		}

		//上記の片側遺伝子配列ずつに分けた配列と、ユーザーインベンと存在する３倍馬id、親馬鉄馬idを適合させ、
		//組み合わせそれぞれに足りない分を引いたアイテム数を算出、ユーザーが持っている数よりも少ないかを判定

		_NetTask.ObjectData[] invItem = GameContext.instance.mUserData.mInventories;
		bool gflegMain = false;
		bool gflegSub = false;
		hitNum = needNum0;
		needNum = needNum1;
		foreach (_NetTask.ObjectData invObject in invItem) {
			for (int j = 0; j < oneSideFrameNoMain.Count; j++) {
				if (invObject.mObjectType == oneSideFrameNoMain [j]) {
					// Any positive count of a type marks that side as stocked, even if the need is
					// not fully met.
					if (invObject.mNum > 0)
						gflegMain = true;
					hitNum -= (int)invObject.mNum;
					// Needs are clamped at zero, so surplus on one side never reduces the other
					// side.
					if (hitNum <= 0) {
						hitNum = 0;
					}
				}
			}
			for (int j = 0; j < oneSideFrameNoSub.Count; j++) {
				if (invObject.mObjectType == oneSideFrameNoSub [j]) {
					if (invObject.mNum > 0)
						gflegSub = true;
					needNum -= (int)invObject.mNum;
					if (needNum <= 0) {
						needNum = 0;
					}
				}
			}
		}
		if (hitNum == 0 && needNum == 0 && gflegMain == true && gflegSub == true) {
			ret = true;
			return ret;
		}


		int tempValue = 0;
		int hitNum2 = 0;

		tempValue = hitNum + needNum;
		foreach (_NetTask.ObjectData invObject in invItem) {
			for (int j = 0; j < jointFrameNo.Count; j++) {
				if (invObject.mObjectType == jointFrameNo [j]) {
					// The break counts each inventory entry at most once.
					hitNum2 += (int)invObject.mNum;
					break;
				}
			}
		}

		// Each matching item horse adds one to the joint stock.
		foreach (_NetTask.ItemHorseData punihaData in GameContext.instance.mUserData.mItemHorse) {
			for (int i = 0; i < jointFrameNo.Count; i++) {
				if (jointFrameNo [i] == punihaData.mItemHorseID + 5000) {
					hitNum2 += 1;
				}
			}
		}

		if (tempValue <= hitNum2 ) {
			ret = true;
		}
		return ret;
	}

	/// <summary>
	/// Totals frame 0 holdings from the inventory and item horses, then frame 1 holdings, and
	/// requires each total to reach its frame's need.
	/// </summary>
	private bool checkItemNum_old()
	{
		bool ret = false;
		int itemNum0 = 0;
		int itemNum1 = 0;

		if ( horse.mMixHorseID  == 24 ){
			Debug.Log ("24");
		}
		_NetTask.ObjectData[] invItem = GameContext.instance.mUserData.mInventories;
		foreach ( _NetTask.ObjectData invObject in invItem ){
			for ( int i = 0; i < frameNo0.Count; i++ ){
				if ( invObject.mObjectType == frameNo0[i] ){
					itemNum0 += (int)invObject.mNum;
				}
			}
		}
		foreach ( _NetTask.ItemHorseData punihaData in GameContext.instance.mUserData.mItemHorse ){
			for ( int i = 0; i < frameNo0.Count; i++ ){
				if ( punihaData.mItemHorseID+5000  == frameNo0[i] ){
					itemNum0 += 1;
				}
			}
		}

		bool innerLoopFlg = false;

		foreach ( _NetTask.ObjectData invObject in invItem ){
			for ( int i = 0; i < frameNo1.Count; ++i ){
				int hitNum = 0;
				if ( invObject.mObjectType == frameNo1[i] ){
					for ( int j = 0; j < frameNo0.Count; ++j ){
						if ( invObject.mObjectType == frameNo0[j] ){
							// Stock of a type shared with frame 0 is reduced by needNum0 (not
							// below 0) before it counts toward frame 1.
							hitNum = (int)invObject.mNum - needNum0;
							if ( hitNum < 0 ){
								hitNum = 0;
							}
							innerLoopFlg = true;
							break;
						}
					}

					if ( innerLoopFlg == true ){
						itemNum1 += hitNum;
					}else{
						itemNum1 += (int)invObject.mNum;
					}
					innerLoopFlg = false;
				}
			}
			// Stops scanning the inventory once frame 1's need is met.
			if ( itemNum1 >= needNum1 ){
				break;
			}
		}
		innerLoopFlg = false;
		int secJoin = 0;
		foreach ( _NetTask.ItemHorseData punihaData in GameContext.instance.mUserData.mItemHorse ){
			for ( int i = 0; i < frameNo1.Count; i++ ){
				if ( punihaData.mItemHorseID+5000  == frameNo1[i] ){
					for ( int j = 0; j< frameNo0.Count; j++ ){
						if ( punihaData.mItemHorseID+5000  == frameNo0[j] ){
							innerLoopFlg = true;
							secJoin++;
						}
					}
					if ( innerLoopFlg == false ){
						itemNum1 += 1;
					}else{
						innerLoopFlg = false;
					}
				}
			}
		}

		// Item horses matching both frames add secJoin minus needNum0 to frame 1's total.
		itemNum1 += (secJoin-needNum0);

		Debug.Log ("MixHorseID="+horse.mMixHorseID.ToString ());
		Debug.Log ("itemNum0=" + itemNum0.ToString () + ":needNum0=" + needNum0.ToString ()+":itemNum1=" + itemNum1.ToString () + ":needNum1=" + needNum1.ToString ());

		if ( itemNum0 >= needNum0  && itemNum1 >= needNum1){
			ret = true;
		}
			
		return ret;
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
