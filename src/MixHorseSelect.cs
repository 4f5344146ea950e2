/*
 * Drives the mix-horse recipe selection screen. Start wires the buttons and background music, then
 * a coroutine fetches the recipes from the server, groups them by group ID and builds one banner
 * per group in MixHorseScroll. When the banner scroll comes to rest on a different group,
 * MixTicketScroll is rebuilt with one MixPanelPrefab per recipe of that group. A tutorial overlay
 * runs separately: Update advances a state machine of help_count and helpLoopCount on each tap,
 * switching between two speaker boxes and their texts. Awake opens the tutorial automatically on
 * the first visit, tracked by a saved preference.
 */
using UnityEngine; 
using System.Collections; 
using System.Collections.Generic; 

public class MixHorseSelect : CategoryIconHolder
{
	[SerializeField]
	public UnityEngine.GameObject menuScroll; 

	private GameContext mGameCtx; 
	private GameStatic mGameStc;
	AudioFadeEffect bgm_;
	float prevScrollPosition_ = 0.0f;                    // スクロールの位置を監視するための記憶容量

	CheckScrollDelegate checkScrollDelegate_ = null;         // スナップ後やドラッグ後のスクロールチェックを行うデリゲート
	/// <summary>
	/// Banner whose group's tickets are currently shown; snapped compares against it to avoid
	/// rebuilding the ticket list, so initScroll must set it before any snap is handled.
	/// </summary>
	private MixHorsePrefab nowSelectPanel;

	/// <summary>
	/// Recipes from the last successful response. groupIdList holds their distinct group IDs in
	/// ascending order, and its index matches the banner index in MixHorseScroll because every
	/// listed group has at least one recipe.
	/// </summary>
	public List<_NetTask.MixHorseReceipe> MixHorseList = new List<_NetTask.MixHorseReceipe>();
	public List<int> groupIdList = new List<int>();

	public GameObject bgmPrefab_;
	public GameObject m_main_camera_obj;
	public UIScrollList MixHorseScroll;
	public UIScrollList MixTicketScroll;
	public GameObject MixHorsePrefab;
	public GameObject MixPanelPrefab;

	public UIButton buttonClose_;
	public UIButton buttonMixHorsePreview;
	public UIButton buttonHelp_;

	public GameObject version_;
	public GameObject version2_;
	public SpriteText versiontext_;
	public SpriteText versiontext2_;

	public UIButton buttonInvisibleHelp_;
	public GameObject help;
	public List<Texture> helpTextureList = new List<Texture> ();
	public List<Texture> helpTexturebackground = new List<Texture> ();
	public Renderer ver1;
	public Renderer ver2;
	public GameObject category_selectbar_demo;
	public GameObject mix_demo;
	GameObject demoprefab;
	/// <summary>
	/// Sub-step within the current Help_Code step; it is reset to 0 whenever the step advances.
	/// </summary>
	int helpLoopCount = 0;

	/// <summary>
	/// Update walks from Help_Start to Help_Close, one step per tap; any value it does not handle
	/// falls into its final branch, which restarts the tutorial.
	/// </summary>
	private enum Help_Code
	{
		Help_Start = 0,
		Help_01,
		Help_02,
		Help_03,
		Help_04,
		Help_05,
		Help_06,
		Help_End,
		Help_Close,
		help_Restert,
		EvoHelp0101,
		EvoHelp0102,
		EvoHelp0103,
		EvoHelp0201,
		EvoHelp0202,
		EvoHelp0203,
		Max
	}
	/// <summary>
	/// help_Restert marks the tutorial as idle until HelpStart sets Help_Start.
	/// </summary>
	Help_Code help_count = Help_Code.help_Restert;
	private void Awake()
	{
		mGameCtx = GameContext.instance; 
		mGameStc = GameStatic.instance;
		mGameCtx.setMainCamera( m_main_camera_obj.GetComponent <Camera>() ); 
		// Hidden first so HelpStart's activeSelf check will open it.
		help.SetActive (false);

		// The preference is 0 only before the tutorial has been shown once; storing 1 keeps later
		// visits from reopening it.
		if (GameStatic.getPrefInt (GameStatic.PrefKey.evo_help01, 0) == 0) {
			HelpStart ();
			GameStatic.setPrefInt (GameStatic.PrefKey.evo_help01, 1);
		}
	}

	private IEnumerator Start()
	{
		AudioDB db = GameContext.instance.mAudioDB;
		AudioSource sound_kettei02 = db.get (AudioDB.Category.System, (int)AudioDB.System.kettei);
		AudioSource sound_cansel = db.get (AudioDB.Category.System, (int)AudioDB.System.cancel);
		buttonClose_.soundOnClick = sound_cansel;
		buttonClose_.SetValueChangedDelegate( OnClickClose );
		buttonHelp_.soundOnClick = sound_cansel;
		buttonHelp_.SetValueChangedDelegate( OnClickHelp );
		buttonMixHorsePreview.SetValueChangedDelegate( OnClickMixHorsePreview );

		playBGM();
		// MixPanelPrefab.OnClick sets this before changing scene, so clearing it here means a
		// selection can only come from a click on this screen.
		mGameCtx.MixHorse = null;
		GameObject obj = GameObject.Find ("ClubBBSViewPrefab");
		if (obj != null) {
			Destroy (obj);
		}

		helpLoopCount = 0;
		yield return 0;//これがないとボタン制御がおかしくなる

		// Banners and tickets are built only after this request succeeds.
		StartCoroutine (getMixHorseReceipe ());
	}

	void OnClickMixHorsePreview( IUIObject obj )
	{
		// The URL is built twice, once for the log and once for the web view.
		Debug.Log("***url="+GameContext.createMixHorsePreview());
		WebView.openWebView(GameContext.createMixHorsePreview(),false,false,null,null);
	}

	void OnClickHelp( IUIObject obj )
	{
		HelpStart ();
	}
	private void OnClickClose( IUIObject obj )
	{
		// Ignores the click while a scene load is in progress.
		if ( LevelLoader.exist() == true ){
			return;
		}

		stopBGM();
		// Removing the handler keeps a second click from starting another scene change.
		buttonClose_.RemoveValueChangedDelegate( OnClickClose );
		mGameCtx.MixHorse = null;
		GameContext.instance.ChangeScene (GameContext.Scene.Main);
	}

	/// <summary>
	/// Adds one banner per group, in groupIdList order, showing the group's first recipe. The first
	/// group whose recipes include one with enough materials becomes selectnum, and its tickets are
	/// shown. Example: groups [1,3,7], group 1 lacks materials and group 3 has them, so selectnum
	/// is 1, group 3's tickets are built and the scroll moves to banner 1. If no group qualifies,
	/// selectnum stays 0.
	/// </summary>
	private void initScroll(int startPanel)
	{
		int selectnum = 0;

		IUIListObject i = MixHorseScroll.SnappedItem; 
		// Registered before items are added, so snaps during setup also reach the handler.
		MixHorseScroll.AddItemSnappedDelegate(MyMenuScrollSnappedDelegate);

		bool gfleg = false;
		//ここでバナー群スクロール取得
		for (int j = 0; j < groupIdList.Count; j++) {
			//そのグループのバナーすべて取得
			List<_NetTask.MixHorseReceipe> templist = getMixHorseGroup (groupIdList [j]);
			if (templist.Count == 0)
				continue;

			//バナー群をスクロールに表示
			GameObject newitem = Instantiate (MixHorsePrefab,menuScroll.transform.parent) as GameObject;
			newitem.GetComponent<MixHorsePrefab> ().setMixHorse (templist [0]);
			MixHorseScroll.AddItem (newitem);

			//フリップフラグがたっていたらパネル表示しない
			if (gfleg == true)
				continue;

			//グループバナーのパネル表示可否を判定 かつ フリップフラグを返却
			gfleg = creatHorsePanel (templist, false);

			//フリップモードならその時バナーのグループをセレクトバナー番号として返却
			if (gfleg == true) {
				selectnum = j;
			}
		}
		// An empty group list falls back to looking up group 0.
		List<_NetTask.MixHorseReceipe> templist1 = getMixHorseGroup (groupIdList.Count > 0 ? groupIdList [selectnum] : 0); 
		creatHorsePanel ( templist1 ,true);

		// The first banner becomes the reference for the next snap, even when the scroll then
		// moves to selectnum.
		i = MixHorseScroll.GetItem(0); 
		MixHorsePrefab mh = i.gameObject.GetComponent <MixHorsePrefab>();
		nowSelectPanel = mh;
		MixHorseScroll.ScrollToItem(selectnum, 0.0f );
	}

	protected virtual void MyMenuScrollSnappedDelegate(IUIListObject item)
	{
		// Storing the current position first makes the delta in checkScroll 0, so a snap is always
		// treated as a stop.
		prevScrollPosition_ = MixHorseScroll.ScrollPosition; 
		checkScroll(); 
	}

	protected void checkScroll()
	{
		// The scroll counts as stopped when it has moved less than 0.0005 since the last check.
		float deltaPos = Mathf.Abs( MixHorseScroll.ScrollPosition - prevScrollPosition_ ); 
		prevScrollPosition_ = MixHorseScroll.ScrollPosition; 

		if ( deltaPos < 0.0005f ) { 
			snapped(); // 停止していると見なす 
		}
	}
	/// <summary>
	/// Each banner holds its group's first recipe, so comparing mMixHorseID detects a move to
	/// another banner. Only then is the ticket list cleared and refilled with that banner's group.
	/// </summary>
	protected virtual void snapped()
	{
		IUIListObject i = MixHorseScroll.SnappedItem; 
		MixHorsePrefab mh = i.gameObject.GetComponent <MixHorsePrefab>();
		if (nowSelectPanel.horse.mMixHorseID != mh.horse.mMixHorseID) {
			List<_NetTask.MixHorseReceipe> templist = getMixHorseGroup ((int)(mh.horse.mGroup )); 
			creatHorsePanel (templist,true);
		}
		checkScrollDelegate_ = checkScrollDummy;
		nowSelectPanel = mh;
	}

	protected void checkScrollDummy(){}

	private List<_NetTask.MixHorseReceipe> getMixHorseGroup(int groupId)
	{
		// FindAll keeps the list order and returns an empty list when nothing matches.
		return MixHorseList.FindAll(x => (long)x.mGroup == groupId);
	}

	/// <summary>
	/// Returns true if any recipe in the list has enough materials. With panalset true it also
	/// clears MixTicketScroll and adds one panel per recipe; with false it only checks.
	/// </summary>
	private bool creatHorsePanel(List<_NetTask.MixHorseReceipe> horses,bool panalset = true)
	{
		bool flip  = false;
		if ( panalset == true ){
			MixTicketScroll.ClearList (true);
		}
		// Iterates backwards, so the last recipe of the group is added to the scroll first.
		for (int i = horses.Count-1; i >=0 ; i--) {
			if (panalset == true) {
				GameObject newitem = Instantiate (MixPanelPrefab) as GameObject;
				// init must come first, because setMixPanelTicket indexes the textures and rarity
				// labels that init fills.
				newitem.GetComponent<MixPanelPrefab> ().init ();
				bool ret = newitem.GetComponent<MixPanelPrefab> ().setMixPanelTicket (horses [i]);
				if (ret == true) {
					flip = true;
				}
				MixTicketScroll.AddItem (newitem);
				newitem.GetComponent<MixPanelPrefab> ().setButtonText ();
			} else {
				// A fresh object per recipe is needed, because the panel copies frame data only
				// while its frame lists are empty.
				MixPanelPrefab test = new MixPanelPrefab();
				bool ret = test.setMixPanelTicketcheck (horses [i]);
				if (ret == true) {
					flip = true;
				}
			}
		}
		return flip;
	}


	/// <summary>
	/// Polls the request each frame through Proc until it reports STAT_DONE. On OK it replaces both
	/// lists, builds the sorted group IDs and then the scroll. On any other reply it only ends the
	/// task, and nothing is built. Setting task to null in both branches ends the loop.
	/// </summary>
	private IEnumerator getMixHorseReceipe()
	{
	
		_NetTask.TaskBase.TASK_STAT stat;
		_NetTask.TaskBase task = new _NetTask.TaskBase (new _NetTask.GetMixHorseReceipeReqPacket () {
			mUserID = mGameCtx.mUserData.mUserID,
		});

		while (task != null) {
			task.Proc ();		

		    stat = task.GetStat ();
			if (stat != _NetTask.TaskBase.TASK_STAT.STAT_DONE) {
				yield return null;
				continue;
			}
			_NetTask.GetMixHorseReceipeRepPacket res = task.GetResult () as _NetTask.GetMixHorseReceipeRepPacket;

			Debug.Log ("GetMixHorseReceipeRepPacket mServerResult: " + res.mServerResult.reply_code);
			if (res.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK) {
				MixHorseList.Clear ();
				groupIdList.Clear ();
				MixHorseList.AddRange (res.mReceipe);
				// Collects each group once. Example: groups 3,1,3,2 give [3,1,2], which the sort
				// turns into [1,2,3].
				foreach (_NetTask.MixHorseReceipe horse in MixHorseList) {
					bool gfleg = true; 
					for (int i = 0; i < groupIdList.Count; i++) {
						if ((long)horse.mGroup == groupIdList [i]) {
							gfleg = false;
						}
					}
					if (gfleg == true) {
						groupIdList.Add ((int)horse.mGroup);
					}
				}
				groupIdList.Sort ();

				task.Term ();
				task = null;

				// Starts the wipe-out before the scroll is built.
				LevelLoader.startWipeOut ();

				initScroll (groupIdList.Count);

			} else {
				task.Term ();
				task = null;
			}
			yield return null;
		}
	}

	public void playBGM(){
		
		// Creates the BGM object only once while bgm_ is held; parenting it to this object ties it
		// to this screen.
		if ( null == bgm_ ){
			GameObject instantiateBgm = (GameObject) Instantiate(bgmPrefab_);
			instantiateBgm.transform.parent = this.transform;
			bgm_ = instantiateBgm.GetComponent <AudioFadeEffect> ();
			bgm_.play();
		}
	}
	public void stopBGM(){
		
		if ( null != bgm_ ){
			// Clearing bgm_ after stopping lets a later playBGM create a new one.
			bgm_.stopOverScene();
			bgm_ = null;
		}
	}
	/// <summary>
	/// Taps matter only while the help overlay is active, and each tap advances one line.
	/// activControll(0) shows the second speaker box and 1 shows the first. The order is
	/// Help_Start, Help_01 (two lines), Help_02, Help_03 (three lines plus demo banner), Help_04,
	/// Help_05 (seven lines), Help_06 (two lines), Help_End, then Help_Close, which hides
	/// everything.
	/// </summary>
	void Update () {
		if (OnTouchDown () == true) {
			if (help.activeSelf) {
				// This tap only moves to Help_01; the opening line set by HelpStart stays until
				// the next tap.
				if (help_count == Help_Code.Help_Start) {
					help_count = Help_Code.Help_01;
					helpLoopCount = 0;
				} else if (help_count == Help_Code.Help_01) {
					if (helpLoopCount == 0) {
						activControll (1);
						versiontext_.Text = "フォッフォッフォ！\n競馬の殿堂にようこそ\n";
						helpLoopCount++;
					} else if (helpLoopCount == 1) {
						versiontext_.Text = "ここは数々の時代を\n築きあげた殿堂馬達を\n作ることができる施設じゃぞ！\n";
						help_count = Help_Code.Help_02;
						helpLoopCount = 0;
					}
				} else if (help_count == Help_Code.Help_02) {
					switch (helpLoopCount) {
					case 0:
						activControll (0);
						versiontext2_.Text = "なんやて？！\n";
						help_count = Help_Code.Help_03;
						helpLoopCount = 0;
						break;
					}
				} else if (help_count == Help_Code.Help_03) {
					if (helpLoopCount == 0) {
						activControll (1);
						category_selectbar_demo.SetActive (true);
						// The demo banner is created on the first run and only re-shown on later
						// runs, since Help_Close hides it instead of destroying it.
						if (demoprefab != null) {
							demoprefab.SetActive (true);
						} else {
							demoprefab = Instantiate (MixHorsePrefab) as GameObject;
						}
						MixHorsePrefab mhp = demoprefab.GetComponent<MixHorsePrefab> ();
						mhp.horseNameText.Text = "ディープインパクト";
						mhp.fatherHorseText.Text = "父：サンデーサイレンス";
						mhp.motherHorseText.Text = "母：Wind in Her Hair";
						demoprefab.transform.position = new UnityEngine.Vector3 (-330f, -15f, -18f);
						versiontext_.Text = "まずはここから\n作りたい殿堂馬を選ぼうかの\n";
						helpLoopCount++;
					} else if (helpLoopCount == 1) {
						versiontext_.Text = "殿堂馬を作るためには殿堂馬の父馬と母馬の力が必要なんじゃ\n";
						helpLoopCount++;
					} else if (helpLoopCount == 2) {
						versiontext_.Text = "親は大事にするんじゃぞ～\n";
						helpLoopCount = 0;
						help_count = Help_Code.Help_04;
					}
				} else if (help_count == Help_Code.Help_04) {
					// A one-tap step, so helpLoopCount is not checked.
					activControll (0);
					versiontext2_.Text = "せやな";
					help_count = Help_Code.Help_05;
				} else if (help_count == Help_Code.Help_05) {
					if (helpLoopCount == 0) {
						activControll (1);
						versiontext_.Text = "父親馬と母親馬\nもしくは本人親馬を素材にして\n更なる力をＧＥＴするのじゃ\n";
						helpLoopCount++;
					} else if (helpLoopCount == 1) {
						versiontext_.Text = "ただし、素材に出来る親馬は\nガチャ親馬のみだから\n注意じゃぞ！\n(実在競走馬・引退馬は\n素材にはならんぞい)";
						helpLoopCount++;
					} else if (helpLoopCount == 2) {
						versiontext_.Text = "次にここじゃ\n";
						mix_demo.SetActive (true);
						helpLoopCount++;
					} else if (helpLoopCount == 3) {
						versiontext_.Text = "各レアリティ毎に\n必要な親馬カード数は\n異なるんじゃ\n";
						helpLoopCount++;
					} else if (helpLoopCount == 4) {
						versiontext_.Text = "素材が集まっていない場合は\n素材不足となっておるの";
						helpLoopCount++;
					} else if (helpLoopCount == 5) {
						versiontext_.Text = "あと、素材を集めてボタンを押すだけじゃ！";
						helpLoopCount++;
					} else if (helpLoopCount == 6) {
						versiontext_.Text = "簡単じゃろ？\nフォッフォッフォ！\nではさらばじゃ";
						helpLoopCount = 0;
						help_count = Help_Code.Help_06;
					}

				} else if (help_count == Help_Code.Help_06) {
					if (helpLoopCount == 0) {
						activControll (0);
						versiontext2_.Text = "わかったような…\nわからんかったような…";
						helpLoopCount++;
					} else if (helpLoopCount == 1) {
						versiontext2_.Text = "しっかし、誰やったんやろ\n";
						help_count = Help_Code.Help_Start;
						// This step leaves help_count at Help_End.
						help_count = Help_Code.Help_End;
					}
				} else if (help_count == Help_Code.Help_End) {
					help_count = Help_Code.Help_Close;
				} else if (help_count == Help_Code.Help_Close) {

					// demoprefab exists here, because every run passes through Help_03 before
					// reaching Help_Close.
					mix_demo.SetActive (false);
					category_selectbar_demo.SetActive (false);
					demoprefab.SetActive (false);
					help_count = Help_Code.help_Restert;
					help.SetActive (false);
				} else {
					// Any other state, such as help_Restert, restarts at the opening line, as
					// HelpStart does.
					help_count = Help_Code.Help_Start;
					activControll (0);
					versiontext2_.Text = "ここは…どこや？";
				}
			}
		}
	}

	/// <summary>
	/// A touch counts only if it has just begun and a ray from Camera.main hits this object's
	/// collider. Any left mouse press counts, wherever it lands.
	/// </summary>
	bool OnTouchDown(){
		if (0 < Input.touchCount) {
			for (int i = 0; i < Input.touchCount; ++i) {
				Touch touch = Input.GetTouch (i);
				if (touch.phase == UnityEngine.TouchPhase.Began) {
					Ray ray = Camera.main.ScreenPointToRay (touch.position);
					RaycastHit hit = new RaycastHit ();
					if (Physics.Raycast (ray, out hit))
						if (hit.collider.gameObject == this.gameObject)
							return true;
				}
			}
		}
		if (Input.GetMouseButtonDown (0)) {
			return true;
		}
		return false;
	}



	void HelpStart(){
		// Does nothing while the overlay is already open, so pressing help mid-tutorial does not
		// reset it.
		if (help.activeSelf == false) {
			help.SetActive (true);
			activControll (0);
			help_count = Help_Code.Help_Start;
			versiontext2_.Text = "ここは…どこや？";
		}
	}

	/// <summary>
	/// 0 shows version2_ and hides version_; any other value does the reverse.
	/// </summary>
	void activControll(int count){
		if (count == 0) {
			version_.SetActive (false);
			version2_.SetActive (true);
		} else {
			version_.SetActive (true);
			version2_.SetActive (false);
		}
	}

	/// <summary>
	/// Also clears the text of the box being hidden.
	/// </summary>
	void activControll(int count,string text){
		if (count == 0) {
			version_.SetActive (false);
			versiontext_.Text = string.Empty;
			version2_.SetActive (true);
			versiontext2_.Text = text;
		} else {
			version_.SetActive (true);
			versiontext_.Text = text;
			version2_.SetActive (false);
			versiontext2_.Text = string.Empty;
		}
	}
	/// <summary>
	/// With 0 both renderers get the texture; otherwise only ver1 does.
	/// </summary>
	void activControll(int count,string text,Texture tex){
		if (count == 0) {
			version_.SetActive (false);
			versiontext_.Text = string.Empty;
			ver1.material.mainTexture = tex;
			version2_.SetActive (true);
			versiontext2_.Text = text;
			ver2.material.mainTexture = tex;
		} else {
			version_.SetActive (true);
			versiontext_.Text = text;
			ver1.material.mainTexture = tex;
			version2_.SetActive (false);
			versiontext2_.Text = string.Empty;
		}
	}

}
