/*
 * Drives one row of the pending-reward list: it shows an object type's name, icon and count, and
 * on a button press sends a receive request to the server and applies the result locally.
 * ReceivePendingObject is a coroutine that polls a network task once per frame and publishes
 * progress through packetCheck (request in flight) and packetFlag (finished). PendingObjectPanel
 * reads these flags to sequence a collect-all. On an OK reply the row zeroes the local counts via
 * getItem, credits a related inventory entry for types 16 and 17, copies the game point total,
 * refreshes its text and has the panel re-check its button. data must be assigned before init, set
 * or a receive.
 */
using UnityEngine;
using System.Collections;
using System.Text;

public class Pendingprefab : MonoBehaviour {


	public PendingObjectPanel controll;
	public SpriteText item_name;
	public SpriteText item_num;
	/// <summary>
	/// Icons at indexes 0, 1 and 2 belong to object types 15, 16 and 17.
	/// </summary>
	public Texture[] textures = new Texture[3];
	public GameObject item_texture;
	public UIButton btn;
	/// <summary>
	/// On first build this is the same object as the panel's template entry; getItem stores this
	/// object into GameContext.instance.mPendingObj.
	/// </summary>
	public _NetTask.ObjectData data; //受け取り可能なデータ
	public GameObject getse;

	public bool packetCheck = false;	//パケット通信中
	public bool packetFlag = false;		//パケット通信済み

	public bool allGetFlag = false;		//一括受け取りか
	private bool oneceBoot = false;
	private AudioFadeEffect audioFade_;
	// Use this for initialization
	void Start () {

	}

	/// <summary>
	/// Binds the button and fills in the name, icon and count; a null data leaves the row
	/// untouched. The name comes from the object parameter table, with fixed labels for 15, 16 and
	/// 17 when the lookup fails. Any other type gets an empty name, no count suffix and a null
	/// texture.
	/// </summary>
	public void init(){

		if(data != null){
			btn.SetValueChangedDelegate(OnClickGetItem);
			
			//受け取りがなければ押下禁止
			if(data.mNum > 0){
				btn.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			}
			else{
				btn.SetControlState(UIButton.CONTROL_STATE.DISABLED);
			}

			ObjectParam.ObjectInfo info;
			if(! GameContext.instance.mObjectParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)data.mObjectType, out info)) {
				Debug.Log("TryGetObjectInfo((OBJECT_TYPE)data.mObjectType, out info) false");
				string txt = string.Empty;
				switch(data.mObjectType)
				{
				case 15:
					txt = "CP";
					break;
				case 16:
					txt = "ウマコメダル";
					break;
				case 17:
					txt = "あごにぼし";
					break;
				}
				
				item_name.Text = txt;
			}
			else {
				StringBuilder sbName = GameStatic.getTempStrBuilder();
				sbName.Append(info.mName);
				item_name.Text = sbName.ToString();
			}

			// Picks a suffix and icon for each type; for example, type 16 with mNum 5 shows "5枚"
			// and textures[1].
			string str = string.Empty;
			Texture tex = null;

			switch(data.mObjectType)
			{
			case 15:
				str = "CP";

				tex = textures[0];
				
				break;
				
			case 16:
				str = "枚";
				
				tex = textures[1];
				break;
				
			case 17: 
				str = "個";
				
				tex = textures[2];
				break; 
				
			
			}
			item_texture.GetComponent<Renderer>().material.mainTexture = tex;
			
			item_num.Text = data.mNum.ToString () + str;
			
			//受け取りがなければ押下禁止
			if(data.mNum > 0){
				btn.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			}
			else{
				btn.SetControlState(UIButton.CONTROL_STATE.DISABLED);
			}
		}
	}

	/// <summary>
	/// Refreshes only the count text and button state after data changes; the name and icon set by
	/// init stay as they are.
	/// </summary>
	public void set(){

		if(data != null){

			string str = string.Empty;
			
			switch(data.mObjectType)
			{
			case 15:	str = "CP"; break;
			case 16:	str = "枚"; break;
			case 17:	str = "個"; break;
			}

			UnityEngine.Debug.Log ("data.mNum="+data.mNum);

			item_num.Text = data.mNum.ToString () + str;
			
			//受け取りがなければ押下禁止
			if(data.mNum > 0){
				btn.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			}
			else{
				btn.SetControlState(UIButton.CONTROL_STATE.DISABLED);
			}
		}

	}

	//受け取るボタンを押したら
	void OnClickGetItem(IUIObject obj)
	{
		StartCoroutine(ReceivePendingObject());

	}



	/// <summary>
	/// Sets the count of every inventory entry of this type, and of this row's data, to zero. It
	/// then stores data into each pending slot of the same type so the panel's next refresh sees
	/// zero. The last loop only logs the matching inventory entries. Nothing happens when
	/// GameContext.instance is null.
	/// </summary>
	public void getItem(int objectId){
		
		int num = 0;
		
		if(GameContext.instance != null){
			
			foreach(_NetTask.ObjectData itemdata in GameContext.instance.mUserData.mInventories){
				
				if(itemdata.mObjectType == objectId){
					itemdata.mNum = (uint)num;
					
					data.mNum = (uint)num;
				}
			}
			
			//pending更新
			for(int i=0;i<GameContext.instance.mPendingObj.Length;i++){
				if(GameContext.instance.mPendingObj[i].mObjectType == data.mObjectType){
					GameContext.instance.mPendingObj[i] = data;
				}
			}
			
			//mInventories
			for(int i=0; i<GameContext.instance.mUserData.mInventories.Length;i++){
				_NetTask.ObjectData itm = GameContext.instance.mUserData.mInventories[i];
				if(data.mObjectType == itm.mObjectType){
					UnityEngine.Debug.Log("mInventories objectType="+itm.mObjectType+":num="+itm.mNum);
				}
			}



		}
	}
	
	/// <summary>
	/// Does the same as the one-argument overload and also credits getNum to a different inventory
	/// entry: type 17 adds to the first entry of type 2111, and type 16 to the first entry of type
	/// 12. The credit runs once for each inventory entry matching objectId. If no entry of the
	/// credited type exists, nothing is added.
	/// </summary>
	public void getItem(int objectId, int getNum){
		
		int num = 0;
		
		if(GameContext.instance != null){
			
			foreach(_NetTask.ObjectData itemdata in GameContext.instance.mUserData.mInventories){
				
				if(itemdata.mObjectType == objectId){
					itemdata.mNum = (uint)num;

					data.mNum = (uint)num;
					

					
					if(objectId == 17){	//個
						
						for(int i=0;i< GameContext.instance.mUserData.mInventories.Length;i++){
							if(GameContext.instance.mUserData.mInventories[i].mObjectType == 2111){	
								GameContext.instance.mUserData.mInventories[i].mNum = GameContext.instance.mUserData.mInventories[i].mNum + (uint)getNum;
								break;
							}
						}
						
						
					}
					else if(objectId == 16){	//枚
						
						for(int i=0; i< GameContext.instance.mUserData.mInventories.Length;i++){
							if(GameContext.instance.mUserData.mInventories[i].mObjectType == 12){
								GameContext.instance.mUserData.mInventories[i].mNum = GameContext.instance.mUserData.mInventories[i].mNum + (uint)getNum;
								break;
							}
						}
						
					}
					
				}
			}
			
			//pending更新
			for(int i=0;i<GameContext.instance.mPendingObj.Length;i++){
				if(GameContext.instance.mPendingObj[i].mObjectType == data.mObjectType){
					GameContext.instance.mPendingObj[i] = data;
				}
			}
			
			//mInventories
			for(int i=0; i<GameContext.instance.mUserData.mInventories.Length;i++){
				_NetTask.ObjectData itm = GameContext.instance.mUserData.mInventories[i];
				if(data.mObjectType == itm.mObjectType){
					UnityEngine.Debug.Log("mInventories objectType="+itm.mObjectType+":num="+itm.mNum);
				}
			}
			
			
			
		}
	}

	/// <summary>
	/// Uses the same sound settings as the panel's playGetSE, but parents the sound object to this
	/// row.
	/// </summary>
	public void playGetSE(){
		GameObject sound = Instantiate(getse) as GameObject;
		sound.transform.parent  = this.transform;
		sound.GetComponent<AudioSource>().time = 0.110f;
		sound.GetComponent<AudioSource>().pitch = 0.6f;
		sound.GetComponent<AudioSource>().volume = 0.9f;
		audioFade_ = sound.AddComponent<AudioFadeEffect>();
		audioFade_.play(false); // Falseはループ再生するかどうか。true or falseで設定
	}

	//アイテム受け取り
	public IEnumerator ReceivePendingObject()
	{	
		packetCheck = true;
		
		// A zero-count row finishes at once without a request, setting packetFlag so the panel's
		// collect-all counts it as done.
		if(data.mNum == 0){//受け取りが0なら通信を行わない
			
			packetCheck = false;
			packetFlag = true;
			
		}
		
		else{
		
			_NetTask.ReceivePendingObjectReqPacket request = new _NetTask.ReceivePendingObjectReqPacket();
			request.mUserID = GameContext.instance.mUserData.mUserID;
			
			
			request.mObjectType = (ushort)data.mObjectType;
			
			Debug.Log("request.mObjectType="+request.mObjectType);
			
			
			// Proc advances the task once per frame. Only STAT_DONE is handled; any other status
			// waits for the next frame.
			_NetTask.TaskBase testTask = new _NetTask.TaskBase(request);

			while(testTask!=null){
				testTask.Proc();

				UnityEngine.Debug.Log("(testTask.GetStat()="+testTask.GetStat());

				switch(testTask.GetStat())
				{
					case _NetTask.TaskBase.TASK_STAT.STAT_DONE:
					
					_NetTask.ReceivePendingObjectRepPacket response = testTask.GetResult() as _NetTask.ReceivePendingObjectRepPacket;

					UnityEngine.Debug.Log("ReceivePendingObjectRepPacket mServerResult: "+response.mServerResult.reply_code);

					// Type 15 uses the overload that credits nothing; types 16 and 17 pass
					// mAddedCount so it is added to their related inventory entry.
					if (response.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK)
					{
						//アイテム受け取り
						if(data.mObjectType == 15){
							getItem(data.mObjectType);
						}
						else{
							getItem(data.mObjectType , (int)response.mAddedCount);
						}

						GameContext.instance.mUserData.mGamePoint = response.mGamePoint;

						UnityEngine.Debug.Log("set()");
						set();
						if(controll != null){
							controll.checkAllGetBtn();
						}

						// During a collect-all the panel plays one sound for all rows, so the row
						// stays silent.
						if(!allGetFlag){
							playGetSE();
						}


						packetFlag = true; //受け取り完了
					} 
					// The task is terminated and packetCheck cleared whatever the reply code, so a
					// failed reply ends the panel's wait but leaves packetFlag false.
					testTask.Term();
					testTask = null;
					packetCheck = false;
					break;
				}

				yield return null;
				
			} 
		}

	}

	// Update is called once per frame
	void Update () {
	
	}
}
