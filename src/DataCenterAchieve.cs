/*
 * Shows the achievement list with claim buttons. Start copies the player's achievement flags into
 * a BitArray and launches updateLoad, which builds one Entry per defined achievement ID, sorts
 * claimable ones first and fills the scroll list over several frames. A row's button calls
 * OnClickRecieve, which runs the receive sequence; OnClickFinish then marks the row and moves it
 * with reload. Clicking a reward icon toggles an object popup through showInfo.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using _NetTask;


public class DataCenterAchieve : MonoBehaviour {

	public UIButton			closeButton_;
	public UIScrollList 	scroll_;

	public GameObject		achieveEntryPrefab_;
	public GameObject		seqAchievePrefab_;


	public GameObject		objectPopupPrefab_;


	AchieveCommon m_AchieveCommon;
	System.Collections.BitArray achievementFlag_;

	private GameObject		seqAchieve_;

	DataCenterAchieveEntry	target_;

	private GameObject objectPopup_;


	/// <summary>
	/// Capacity of entries_, allocated in Awake.
	/// </summary>
	private const int MaxAchieveMents = 128;
	bool load_;

	uint numEntries_ = 0;
	Entry[] entries_;
	
	public class Entry{
		public bool cleared_;
		public bool received_;
		public AchievementParam.AchievementInfo info_;
	}


	/// <summary>
	/// Returns true when e0 should come before e1. Cleared but unreceived entries go first, and
	/// within each group lower mSortNum goes first; a claimable entry with mSortNum 50 precedes a
	/// received one with mSortNum 3.
	/// </summary>
	bool AchieveEntryCmpFunc(Entry e0, Entry e1){
		bool r0 = e0.cleared_ && !e0.received_;
		bool r1 = e1.cleared_ && !e1.received_;


		if( r0 && r1 ){
			if ( e0.info_.mSortNum < e1.info_.mSortNum ){
				return true;
			}

			return false;
		}
		
		if( r0 ){
			return true;
		}
		if( r1 ){
			return false;
		}
		
		if( e0.info_.mSortNum < e1.info_.mSortNum ){
			return true;
		}
		
		return false;
	}


	private void Awake()
	{
		GameContext.unloadAssets();

		entries_ = new Entry[MaxAchieveMents];
		numEntries_ = 0;
	}

	IEnumerator Start () 
	{

		GameContext gameContext = GameContext.instance;
		UserData userData = gameContext.mUserData;

		PlayData playData = userData.mPlayData;
		// Bit i holds an achievement's cleared flag and bit i+1 its received flag, as read in
		// updateLoad.
		achievementFlag_ = new System.Collections.BitArray(playData.mAchievementFlag);

		seqAchieve_ = null;
		objectPopup_ = null;

		load_ = false;

		StartCoroutine(updateLoad());

		LevelLoader.startWipeOut();
		// Keeps Start running until the wipe transition has finished; updateLoad runs alongside
		// it.
		while (LevelLoader.exist())
		{
			yield return 0;
		}
	}


	// 終了
	void OnDestroy(){

		ObjectUtil.destroyGameObject(ref objectPopup_);

		// 実績受取オブジェクト
		ObjectUtil.destroyGameObject( ref seqAchieve_ );

		GameContext.unloadAssets();
	}

	IEnumerator updateLoad(){
		GameContext gameContext = GameContext.instance;
		UserData userData = gameContext.mUserData;
		
		PlayData playData = userData.mPlayData;
		
		

		AchievementParam achieveParam = gameContext.mAchievementParam;

		numEntries_ = 0;

		AchievementParam.AchievementInfo info;


		// 戦績等の実績	 62～		（偶数がフラグ）
		for( int i = 62; i <= 252; i += 2 ){
			if ( ! achieveParam.TryGetAchievementInfo((ACHIEVEMENT_ID)i, out info)){
				continue;
			}
			entries_[numEntries_] = new Entry();
			entries_[numEntries_].cleared_ = achievementFlag_.Get(i);
			entries_[numEntries_].received_ = achievementFlag_.Get(i+1);
			entries_[numEntries_].info_ = info;
			numEntries_++;
		}

		// 図鑑情報の実績	877～		（偶数がフラグ）
		for( int i = 877; i <= 1075; i += 2 ){
			if ( ! achieveParam.TryGetAchievementInfo((ACHIEVEMENT_ID)i, out info)){
				continue;
			}
			entries_[numEntries_] = new Entry();
			entries_[numEntries_].cleared_ = achievementFlag_.Get(i);
			entries_[numEntries_].received_ = achievementFlag_.Get(i+1);
			entries_[numEntries_].info_ = info;
			numEntries_++;
		}

		yield return 0;


		// Only the first numEntries_ slots take part in the sort.
		Sort.introsort(entries_,(int)numEntries_, AchieveEntryCmpFunc );
		

		yield return 0;


		CustomSlider slider = scroll_.GetComponent<CustomSlider>();

		int count = 0;
		for(uint i=0;i<numEntries_;i++){
			
			GameObject obj = Instantiate(achieveEntryPrefab_) as GameObject;
			obj.GetComponent<DataCenterAchieveEntry>().set(entries_[i], this);
			
			scroll_.AddItem( obj );
			
			// Rows are added 16 per frame; the slider is resized after each batch and once more
			// for the final partial batch.
			if ( ++ count >= 16 ){
				count = 0;
				slider.setSliderSize();
				yield return 0;
			}
			
		}
		slider.setSliderSize();

		
		// OnClickRecieve refuses claims until every row exists.
		load_ = true;
	}




	// 実績一覧を再ロード
	void reload(){
		// Removes the claimed row without destroying it and reinserts it before the first row it
		// now sorts ahead of. Since it is no longer claimable, it lands below the claimable group;
		// if it precedes no row, it goes to the end.
		var container = target_.GetComponent<UIListItemContainer>();
	    scroll_.RemoveItem(container, false);


		for (int i = 0; i < scroll_.Count; i++){

			GameObject obj = scroll_.GetItem(i).gameObject;
			Entry e = obj.GetComponent<DataCenterAchieveEntry>().entry_;

			if (AchieveEntryCmpFunc(target_.entry_, e ) ){
				scroll_.InsertItem(container, i);
				return;
			}
		}

		scroll_.AddItem(container);
	}

	// 実績を受け取る
	public void OnClickRecieve( DataCenterAchieveEntry entry ){
		if(!load_){
			return;
		}

		// Only one receive sequence runs at a time; target_ records the row it belongs to.
		if( null != seqAchieve_ ){
			return;
		}

		target_ = entry;

		// 受け取り開始
		seqAchieve_ = Instantiate(seqAchievePrefab_) as GameObject;
		seqAchieve_.GetComponent<DataCenterSeqAchieve>().set( entry.entry_, OnClickFinish );
	}

	// 実績受け取り終了
	public void OnClickFinish(bool success){
		// On failure the row stays unchanged; in both cases the sequence object is destroyed and
		// target_ cleared.
		if(success){
			target_.receieved();

			reload();

			AchieveCommon.SetMissionAndAchieveClearFlag( true );

			//スクロールを全更新しないようにしたため
			//操作中にスクロールが動かなくなる	よって一度イベントフラグを送ることによって通常処理へ移行

		}

		// 終 了
		ObjectUtil.destroyGameObject(ref seqAchieve_);

		target_ = null;
	}

	
	// 年鑑実績情報を表示する
	public void showInfo( AchievementParam.AchievementInfo info )
	{
		//実績Noから、報酬のオブジェクト情報を抽出
		if ( info.mRewardObj == 0 ) 
		{
			return;
		}
		ObjectParam.ObjectInfo rewardObjectInfo;
		if ( ! GameContext.instance.mObjectParam.TryGetObjectInfo( info.mRewardObj, out rewardObjectInfo ) ) {
			return;
		}
		
		if ( null == objectPopup_ ) {
			objectPopup_ = Instantiate( objectPopupPrefab_ ) as GameObject;
			objectPopup_.GetComponent<MainMenuObjectPopup>().set( rewardObjectInfo, this.closeInfo, (uint)info.mRewardNum );
		} else {
			MainMenuObjectPopup objectPopup = objectPopup_.GetComponent<MainMenuObjectPopup>();
						
			ObjectParam.ObjectInfo targetObjectInfo = objectPopup.Info;
			
			// Clicking the icon of the reward already shown closes the popup; a different reward
			// reuses the open popup.
			if ( targetObjectInfo == rewardObjectInfo ) {
				closeInfo();
			} else {
				objectPopup.set( rewardObjectInfo, closeInfo, (uint)info.mRewardNum  );
			}
		}
	}

	public void closeInfo()
	{
		ObjectUtil.destroyGameObject(ref objectPopup_);
	}
}
