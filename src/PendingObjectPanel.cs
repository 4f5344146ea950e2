/*
 * Builds and refreshes a scroll list of three pending-reward rows, for object types 15, 16 and 17,
 * from GameContext.instance.mPendingObj, and offers a button that collects them all. Start or
 * Initialized must run first to fill useList and bind the button. InitPending then creates the
 * rows on its first call and updates their counts on later calls. Each row is a Pendingprefab
 * holding a back reference to this panel, so a finished receive can call checkAllGetBtn. The
 * collect-all coroutine drives the rows one at a time and plays one sound when all three report
 * done.
 */
using UnityEngine;
using System.Collections;

public class PendingObjectPanel : MonoBehaviour {

	public GameObject pendprefab;
	public UIScrollList scroll;
	public UIButton btAll;

	public GameObject getse;
	private AudioFadeEffect audioFade_;
	/// <summary>
	/// Template entries, one per object type shown and in display order; InitPending copies server
	/// counts into these objects and hands the same instances to the rows.
	/// </summary>
	private _NetTask.ObjectData[] useList;

	// Use this for initialization
	void Start () {
		// Counts start at zero, so a type absent from the pending array still gets a row showing 0
		// with its button disabled.
		_NetTask.ObjectData data0 = new _NetTask.ObjectData();
		data0.mObjectType = 15;
		data0.mNum = 0;
		_NetTask.ObjectData data1 = new _NetTask.ObjectData();
		data1.mObjectType = 16;
		data1.mNum = 0;
		_NetTask.ObjectData data2 = new _NetTask.ObjectData();
		data2.mObjectType = 17;
		data2.mNum = 0;
		
		_NetTask.ObjectData[] d ={data0, data1, data2};
		useList = d;

		//ボタンをセット
		btAll.SetValueChangedDelegate(OnClickAllGetItem);
	}

	//すべて受け取る
	private void OnClickAllGetItem(IUIObject obj) 
	{
		StartCoroutine(allGet());
	}

	/// <summary>
	/// Runs each row's receive in turn and waits on that row's packetCheck, so requests go out one
	/// after another. allGetFlag is set meanwhile so the row skips its own sound; one combined
	/// sound is played below instead.
	/// </summary>
	IEnumerator allGet(){

		int i = 0;
		while(i < scroll.Count){
			IUIListObject item = scroll.GetItem(i);
			Pendingprefab itemdata = item.gameObject.GetComponent<Pendingprefab>();
			itemdata.allGetFlag = true;
			StartCoroutine(itemdata.ReceivePendingObject());

			while(itemdata.packetCheck){
				yield return null;
			}
			itemdata.allGetFlag = false;
			i++;
		}

		//flag check
		bool se = true;
		int count = 0;
		int errorcount = 0;
		// Polls once per frame until at least three rows have packetFlag set, then plays the sound
		// through the first row. count is reset on a miss so each pass counts afresh, and after
		// more than 1000 frames the loop stops without a sound.
		while(se){
		
			for(int j=0;j<scroll.Count; j++){
				IUIListObject item = scroll.GetItem(j);
				Pendingprefab itemdata = item.gameObject.GetComponent<Pendingprefab>();
				if(itemdata.packetFlag == true){
					count++;
				}
			}

			// With three rows, reaching 3 means every row finished; zero-count rows set packetFlag
			// at once, but a row whose server reply was not OK never does, so the loop then runs
			// until errorcount passes 1000.
			if(count >= 3){
				IUIListObject item = scroll.GetItem(0);
				Pendingprefab itemdata = item.gameObject.GetComponent<Pendingprefab>();
				itemdata.playGetSE();

				se = false;
			}
			else{
				count = 0;
			}
			Debug.Log("FLAG se="+se);
			Debug.Log("errorcount ="+errorcount);
			errorcount++;

			yield return null;

			if(errorcount > 1000)
			{
				se = false;
			}
		}
		
		

	}

	/// <summary>
	/// Spawns the get sound under this panel, starting 0.11 s into the clip at pitch 0.6 and volume
	/// 0.9, and keeps its fade component in audioFade_.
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

	/// <summary>
	/// Performs the same reset as Start: fresh zero-count entries for types 15, 16 and 17, and the
	/// collect-all button binding.
	/// </summary>
	public void Initialized()
	{
		_NetTask.ObjectData data0 = new _NetTask.ObjectData();
		data0.mObjectType = 15;
		data0.mNum = 0;
		_NetTask.ObjectData data1 = new _NetTask.ObjectData();
		data1.mObjectType = 16;
		data1.mNum = 0;
		_NetTask.ObjectData data2 = new _NetTask.ObjectData();
		data2.mObjectType = 17;
		data2.mNum = 0;
		
		_NetTask.ObjectData[] d ={data0, data1, data2};
		useList = d;
		
		btAll.SetValueChangedDelegate(OnClickAllGetItem);
		
	}
	
	//Itemp生成
	public void InitPending(){

		// With an empty pending array no rows are built or updated, but the button state is still
		// recomputed at the end.
		if(GameContext.instance.mPendingObj.Length >0){
			
			//初回のみ
			if(scroll.Count == 0){

				// Copies each server count into the template entry of the same type; if a type
				// appears more than once, the last match's count wins.
				foreach(_NetTask.ObjectData data in useList){
					for(int j=0;j<GameContext.instance.mPendingObj.Length;j++){

						if(data.mObjectType == GameContext.instance.mPendingObj[j].mObjectType){

							data.mNum = GameContext.instance.mPendingObj[j].mNum;

						}
					}
				}

				// Creates one row per template entry, three in all; data and controll are assigned
				// before init because init reads data.
				for (int i = 0; i < useList.Length; i++) 
				{
					_NetTask.ObjectData data = useList[i];
				

					GameObject obj = GameObject.Instantiate(pendprefab) as GameObject;
					Pendingprefab itemdata = obj.GetComponent<Pendingprefab>();
					itemdata.data = data;
					itemdata.controll = this;

					itemdata.init();
					scroll.AddItem(obj);

				}
			}
			else{

				UnityEngine.Debug.Log("初回以外");

				// Later calls reset each row's packet flags so another collect-all starts clean,
				// then replace the row's data with the server entry for its type and refresh the
				// count text. A row whose type is missing from the pending array keeps its old
				// data.
				for(int j=0;j<scroll.Count;j++){

					IUIListObject item = scroll.GetItem(j);
					Pendingprefab itemdata = item.gameObject.GetComponent<Pendingprefab>();

					itemdata.packetFlag = false;
					itemdata.packetCheck = false;

					UnityEngine.Debug.Log("itemdata.data=objid-"+itemdata.data.mObjectType+":mnum="+itemdata.data.mNum);

					for(int i=0;i<GameContext.instance.mPendingObj.Length;i++){

						if(itemdata.data.mObjectType == GameContext.instance.mPendingObj[i].mObjectType){

							UnityEngine.Debug.Log ("GameContext.instance.mPendingObj[j]="+GameContext.instance.mPendingObj[i].mNum);

							itemdata.data = GameContext.instance.mPendingObj[i];
							itemdata.set();

							break;
						}
					}

					//初回以降は更新

				}

				// Re-runs the scroll list's enable handling after the rows have changed.
				scroll.OnEnable();
			}



		}

		//受け取りフラグが1以上ならば全部受け取りボタンを押せるようにする
		checkAllGetBtn();
	}

	public void checkAllGetBtn(){

		int totalNum = 0;
		for(int i=0;i<scroll.Count;i++){
			
			IUIListObject item = scroll.GetItem(i);
			Pendingprefab itemdata = item.gameObject.GetComponent<Pendingprefab>();
			
			// Counts are unsigned and cast to int before summing; one nonzero row is enough to
			// enable the button.
			totalNum += (int)itemdata.data.mNum;
		}
		
		if(totalNum > 0){
			btAll.SetControlState(UIButton.CONTROL_STATE.NORMAL);
		}
		else{
			btAll.SetControlState(UIButton.CONTROL_STATE.DISABLED);
		}


	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
