/*
 * Runs the race review scene. Start sets mMode to STATE_WAIT, enables the chosen PlayMaker FSM
 * from pm_tbl and starts the BGM. START fetches review parameters and tells the FSM when done,
 * SELECT shows a yes/no dialog whose yes moves to TASK, TASK sends a horse communication request
 * before REVIEW fires the FSM event named by m_taste, and END returns to the main scene. OnDestroy
 * stops the BGM, removes the network panel and terminates any live task.
 */
using UnityEngine;

public class Scene_RaceReview : MonoBehaviour
{
	public GameObject m_MessageWindowPrefab;

	public GameObject m_FeedSelectDlgPrefab;
	private GameObject m_FeedSelectDlg;
	
	public PlayMakerFSM[]	pm_tbl;				// FSM集
	public int mScriptIndex;
	
	public bool isDebugLoop;

	[SerializeField]
	private PlayMakerFSM m_fsm=null;
	
	//デバッグ用のシーン制御
	public RC_RESULT m_Debug_Scn = RC_RESULT.RC_RELEASE;
	//デバッグ用の一番最初の鞍質
	public REVIEW m_dafaultTaste = REVIEW.REVIEW_RCV_SERVER;

	private _NetTask.TaskBase	mTask;
	private uint				m_taste=0;

	public GameObject bgmPrefab_;
	private AudioFadeEffect bgm_;

	/// <summary>
	/// RC_TOTAL is the count of real results (3); RC_RELEASE, at -1, makes FeedScene pick one at
	/// random.
	/// </summary>
	public enum RC_RESULT{
		RC_RELEASE=-1	//リリース処理
		,RC_PERFECT		//完全回避
		,RC_SUCCESS		//成功
		,RC_GOOD		//惜しい

		,RC_TOTAL	//総数
	}

	/// <summary>
	/// Values 0 to 9 match the names in STATE_REVIEW_Init; REVIEW_RCV_SERVER as m_dafaultTaste
	/// leaves m_taste unchanged.
	/// </summary>
	public enum REVIEW{
		REVIEW_SPUNK_SOFT = 0
		,REVIEW_FINE_SOFT		//良い調子
		,REVIEW_DEPRES_SOFT		//少し元気ない
		,REVIEW_ANGRY_SOFT		//ご機嫌ナナメ
		,REVIEW_SILLY_SOFT		//バカ

		,REVIEW_SPUNK_HARD		//元気ハード
		,REVIEW_FINE_HARD		//良い調子ハード
		,REVIEW_DEPRES_HARD		//少し元気ないハード
		,REVIEW_ANGRY_HARD		//ご機嫌ナナメハード
		,REVIEW_SILLY_HARD		//バカハード

		,REVIEW_TOTAL	//総数
		,REVIEW_RCV_SERVER	//サーバから受け取る

	}

	private enum STATE
	{
		STATE_START = 0
		,STATE_INTRO
		,STATE_SELECT
		,STATE_TASK
		,STATE_REVIEW
		,STATE_END
		,STATE_ERR
		,STATE_WAIT
	}
	private Util.Mode< Scene_RaceReview, STATE > mMode;
	// Use this for initialization
	void Awake() {
		
		// this script required!
		initFSMScript ();
	}

	void Start()
	{
		
		mMode = new Util.Mode<Scene_RaceReview, STATE>(this);
		mMode.Set( STATE.STATE_WAIT );
		
		int scriptIndex = mScriptIndex;
		setScriptIndex( scriptIndex );
		// Replaces the serialized m_fsm with the enabled pm_tbl entry; mScriptIndex must be a
		// valid index.
		m_fsm = getScript();

		GameObject bgmObj = Instantiate(bgmPrefab_);
		bgmObj.transform.parent = transform;
		bgm_ = bgmObj.GetComponent<AudioFadeEffect>();
		bgm_.play();
	}
	
	// Update is called once per frame
	void Update() {
	}
	
	void OnDestroy()
	{
		bgm_.stopOverScene();
		termNetworkPanel();
		if(mTask!=null){
			mTask.Term();
			mTask=null;
		}
	}
	//画面を選ぶ
	private int FeedScene()
	{
		int type = 0;
		
		if(m_Debug_Scn >= 0)
		{
			type = (int)m_Debug_Scn;
		}else
		{
			System.Random rand = new System.Random();
			// Next(3) returns 0, 1 or 2.
			type = rand.Next((int)RC_RESULT.RC_TOTAL);
		}
		
		return type;
	}
	
	#region STATE_START
	private void	STATE_START_Init(){
		// With user ID 0 no task is made and STATE_START_Proc finishes at once; horse ID 0 is sent
		// when no horse is current.
		if (GameContext.instance.mUserData.mUserID != 0)
		{
			_NetTask.FetchRaceReviewParamReqPacket req = new _NetTask.FetchRaceReviewParamReqPacket();
			
			req.mUserID = GameContext.instance.mUserData.mUserID;
			req.mHorseID = (GameContext.instance.mCurrHorseData != null)
			? GameContext.instance.mCurrHorseData.mUniqueID			//馬情報の取得
				: 0;
			
			mTask = new _NetTask.TaskBase(req);
		}
		
	}
	private void	STATE_START_Proc(){
		// Polls only while the FSM is in GetHorseParam; any status other than STAT_DONE keeps
		// waiting.
		if(m_fsm.ActiveStateName=="GetHorseParam"){
			
			if (mTask == null) {
				m_fsm.Fsm.Event("NETWORKACCESSFINISHED");
				return;
			}
			mTask.Proc();
			_NetTask.TaskBase.TASK_STAT	stat = mTask.GetStat();
			switch (stat)
			{
			case _NetTask.TaskBase.TASK_STAT.STAT_DONE:
				m_fsm.Fsm.Event("NETWORKACCESSFINISHED");
				break;
			}			
		}
	}
	private void	STATE_START_Term(){
		if (mTask != null) {
			mTask.Term();
		}
		mTask = null;
		
	}
	#endregion
	
	#region STATE_INTRO
	private void	STATE_INTRO_Init(){
	}
	private void	STATE_INTRO_Proc(){
	}
	private void	STATE_INTRO_Term(){
	}
	#endregion
	
	#region STATE_SELECT
	private void	STATE_SELECT_Init(){
		
		initReviewSelecter ();
	}
	private void	STATE_SELECT_Proc(){
	}
	private void	STATE_SELECT_Term(){
	}
	#endregion

	//☆選択肢の決定処理
	private void OnSelectOK(GameObject gob)
	{
		GameObject.Destroy(gob);
		
		// startReview moves the mode to STATE_TASK.
		startReview( 2001 );
	}
	
	#region STATE_TASK
	private void	STATE_TASK_Init(){
		if (GameContext.instance.mUserData.mUserID != 0)
		{
			_NetTask.HorseCommunicationReqPacket req = new _NetTask.HorseCommunicationReqPacket();
			
			req.mUserID = GameContext.instance.mUserData.mUserID;
			req.mHorseID = (GameContext.instance.mCurrHorseData != null)
				? GameContext.instance.mCurrHorseData.mUniqueID			//馬情報の取得
					: 0;
			
			mTask = new _NetTask.TaskBase(req);
		}
		// With no request made, the debug taste is applied if set and the mode goes straight to
		// STATE_REVIEW.
		if (mTask == null) {
			//☆感想のテストレベル
			if(m_dafaultTaste!=REVIEW.REVIEW_RCV_SERVER){
				m_taste = (uint)m_dafaultTaste;
			}
			mMode.Set( STATE.STATE_REVIEW );
		}
		
	}
	private void	STATE_TASK_Proc(){
		if (mTask == null) {
			return;
		}
		mTask.Proc();
		_NetTask.TaskBase.TASK_STAT	stat = mTask.GetStat();
		switch (stat)
		{
		case _NetTask.TaskBase.TASK_STAT.STAT_DONE:
			mMode.Set( STATE.STATE_REVIEW );
			break;
		}
	}

	/// <summary>
	/// Cancels an unfinished task when leaving STATE_TASK.
	/// </summary>
	private void	STATE_TASK_Term(){
		if (mTask != null) {
			// Jobはキャンセル
			mTask.Term();
		}
		mTask = null;
	}

	#endregion

	#region STATE_REVIEW

	//☆感想の作成
	private void	STATE_REVIEW_Init(){
		string[] reviewName = {
			"REVIEW_SPUNK_SOFT"
			,"REVIEW_FINE_SOFT"
			,"REVIEW_DEPRES_SOFT"
			,"REVIEW_ANGRY_SOFT"
			,"REVIEW_SILLY_SOFT"
			
			,"REVIEW_SPUNK_HARD"
			,"REVIEW_FINE_HARD"
			,"REVIEW_DEPRES_HARD"
			,"REVIEW_ANGRY_HARD"
			,"REVIEW_SILLY_HARD"
		};
		if(m_dafaultTaste!=REVIEW.REVIEW_RCV_SERVER){
			m_taste = (uint)m_dafaultTaste;
		}
		// m_taste must be 0 to 9 or the lookup throws; with its initial 0 the event is
		// REVIEW_SPUNK_SOFT.
		string name = reviewName[m_taste];

		print ("Sent Event " + name);
		m_fsm.Fsm.Event(name);
	}
	private void	STATE_REVIEW_Proc(){
	}
	private void	STATE_REVIEW_Term(){
	}
	#endregion

	#region STATE_END
	//☆終了状態
	private void	STATE_END_Init(){
		//☆メインシーンに戻る
		GameContext.instance.ChangeScene( GameContext.Scene.Main );
	}
	private void	STATE_END_Proc(){
	}
	private void	STATE_END_Term(){
	}
	#endregion
	
	#region STATE_ERR
	private void	STATE_ERR_Init(){
	}
	private void	STATE_ERR_Proc(){
	}
	private void	STATE_ERR_Term(){
	}
	#endregion
	
	#region STATE_WAIT
	private void	STATE_WAIT_Init(){
	}
	private void	STATE_WAIT_Proc(){
	}
	private void	STATE_WAIT_Term(){
	}
	#endregion
		
	//☆FSMスクリプトの管理
	void	initFSMScript(){
	}
	void	setScriptIndex( int id ){
		initFSMScript();
		mScriptIndex = id;
		// Only enables this entry; the other entries keep their current enabled state.
		pm_tbl[ id ].enabled = true;
	}
	PlayMakerFSM	getScript(){
		return pm_tbl[ mScriptIndex ];
	}
	
	public void initReviewSelecter()
	{
		Vector3 pos = new Vector3( 0, 0, 10 );
		// Placed at z 10; OnSelectOK destroys this dialog when yes is clicked.
		m_FeedSelectDlg = Instantiate(m_FeedSelectDlgPrefab,pos, Quaternion.identity);			
		
		m_FeedSelectDlg.transform.parent = transform;
		
		YesNoDlg dlg = m_FeedSelectDlg.GetComponent<YesNoDlg>();
		dlg.Text_Dlg = "ここでエサ選択です。";
		dlg.OnClickYes = this.OnSelectOK;
	}
	
	public void startReview(uint reviewID){
		mMode.Set( STATE.STATE_TASK );
		return;
	}


	void	makeNetworkPanel( string mss )
	{
	}
	bool	getErrButton(){
		// Reads MapManagerScript's static click flag.
		return	MapManagerScript._PanelClick;
	}

	void	termNetworkPanel()
	{
		//通信中パネルの削除
		MapManagerScript.termMssPanel();
	}
}
