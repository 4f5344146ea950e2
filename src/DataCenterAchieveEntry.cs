/*
 * Builds one row of the achievement list. set fills the text and reward icon from an Entry and
 * builds the status part. Cleared, unreceived entries get a claim button; received ones get a
 * finished marker; entries not yet cleared show the reward name and count. Button and icon clicks
 * go back to the owning DataCenterAchieve.
 */
using UnityEngine;

using _NetTask;

public class DataCenterAchieveEntry : MonoBehaviour {

	public DataCenterAchieve.Entry entry_;
	private DataCenterAchieve	parent_;

	public SpriteText comment_;
	public SpriteText	number_;
	public SpriteText	reward_;
	public SpriteText	numReward_;
	public SimpleSprite	icon_;
	public UIButton		iconClick_;

	public GameObject		buttonPrefab_;
	public GameObject		clearTextPrefab_;
	public GameObject		incompleteTextPrefab_;

	private GameObject		button_;
	GameObject completePrefab_;


	private static readonly Vector3 ButtonPos     = new Vector3(316f,-32f,-0.4f);
	/// <summary>
	/// Same x and y as ButtonPos with only z changed; receieved moves the claim button here.
	/// </summary>
	private static readonly Vector3 ButtonHidePos = new Vector3(316f,-32f,1f);


	private static readonly Vector3 IncompTextPos     = new Vector3(318f,-0f,-0.2f);
	private static readonly Vector3 ClearTextPos     = new Vector3(-89.3f,-40f,-0.2f);

	public void set( DataCenterAchieve.Entry entry, DataCenterAchieve parent ){
		parent_ = parent;

		entry_ = entry;

		comment_.Text = entry_.info_.mText;

		ObjectParam.ObjectInfo info;
		// With no info for the reward object the method returns early, so the icon, count, status
		// objects and icon click handler are never set up.
		if ( ! GameContext.instance.mObjectParam.TryGetObjectInfo( entry_.info_.mRewardObj, out info ) ) {
			return;
		}

		IconTextureLoader.setIconSizeLimited(icon_, info, (uint)entry_.info_.mRewardNum);
		number_.Text = DOCMStringUtil.getItemNumString((uint)entry_.info_.mRewardNum, true);

		// Created hidden for every row and shown only once the reward has been received.
		completePrefab_ = createObject (incompleteTextPrefab_, IncompTextPos);
		completePrefab_.SetActive (false);

		if(entry_.cleared_)
		{
			// 報酬を受け取れる
			createObject(clearTextPrefab_, ClearTextPos);		
			if( entry_.received_){
				// 受取済み
				// 達成の字 completeを出す
				completePrefab_.SetActive(true);
			}else{
				// 未受け取りならボタンへ
				createButton(ButtonPos);
			}
		}else{
			reward_.Text          = string.Format("報酬：【{0}】",info.mName);
			numReward_.Text       = DOCMStringUtil.getItemNumString((uint)entry_.info_.mRewardNum, true);


		}


		iconClick_.SetValueChangedDelegate(this.OnIconClick);
	}

	// 受け取りによる更新
	public void receieved(){
		entry_.received_ = true;

		// Only rows that had a claim button change on screen; the entry flag is set in any case.
		if( null != button_ ){
			//ボタンを隠す処理
			button_.transform.localPosition = ButtonHidePos;
			button_.GetComponent<UIButton>().controlIsEnabled = false;
			
			//達成の字を出す
			completePrefab_.SetActive(true);
		}
	}

	/// <summary>
	/// Instantiates the prefab as a child of this row at the given local position.
	/// </summary>
	GameObject createObject(GameObject prefab,Vector3 pos){
		GameObject obj = Instantiate(prefab) as GameObject;
		obj.transform.parent = this.transform;
   	 	obj.transform.localPosition = pos;

		return obj;
	}
	void createButton(Vector3 pos){
		button_ = createObject(buttonPrefab_,pos);
		var uiButton = button_.GetComponent<UIButton>();
		uiButton.SetValueChangedDelegate( OnClick );
       	AudioDB adb = GameContext.instance.mAudioDB;
        uiButton.soundOnClick = adb.get(AudioDB.Category.System, (int)AudioDB.System.ok);
	}

	// 受け取りボタンをクリック
	void OnClick( IUIObject obj ){
		parent_.OnClickRecieve( this );
	}

	void OnIconClick( IUIObject obj ){
		parent_.showInfo(entry_.info_);
	}



}
