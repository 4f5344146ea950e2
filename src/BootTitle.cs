/*
 * Runs the title screen. Start wires the buttons and plays the logo animation. It also shows the
 * revision text and starts the account and maintenance checks. When the server is flagged busy, it
 * instead disables the buttons behind a countdown dialog. Update counts that wait down and
 * re-enables the buttons at zero, and it re-polls the maintenance endpoint while parent_ holds a
 * URL. The logo animation is a timed chain: TitleMove invokes SubTitle1 after 1 s, SubTitle1
 * invokes SubTitle2 after 0.5 s, and SubTitle2 invokes SubTitle3 after 1.1 s. Account clicks reach
 * the owner through onTitleDelegate_, while Start opens a notice dialog.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Text;

public class BootTitle : MonoBehaviour
{
	/// <summary>
	/// Length in seconds of the server-busy countdown.
	/// </summary>
	private const float WaitTime = 180f;
	/// <summary>
	/// Seconds between maintenance polls after a successful response.
	/// </summary>
	private const float MaintenaceCheckTime = 60f;

	[Serializable]
	public enum ButtonType
	{
		Start,
		Account,
		MoveAccount,
	}
	/// <summary>
	/// Called with Account or MoveAccount by the account click handlers.
	/// </summary>
	public delegate void OnTitleDelegate(ButtonType button);

	public SpriteText accountButton_text;

    public GameObject maintenanceDialog_;
	public UIButton maintenanceButton_;
	public UIButton startButton_;
	public UIButton accountButton_;
	public UIButton moveAccountButton_;
	public UIButton debugButton_;	// debugのみ
	public UIButton debugcashClearButton_;	// debugのみ
	public OnTitleDelegate onTitleDelegate_ = null;
	public GameObject m_rev;

	public Scene_Boot parent_ = null;
	public GameObject debugPrefab_ = null;	// debugのみ
	
	//TITLE Logo
	public GameObject title_logo_dummy;
	public GameObject title_logo;
	public GameObject title_logo_sub;
	public GameObject title_sub;
	public GameObject title_sub_sp;
	
	/// <summary>
	/// Non-null only while the busy countdown runs; Update treats it as the countdown flag.
	/// </summary>
	private GameObject dialog_ = null;
	private float time_ = 0f;
	private SpriteText text_ = null;
	
	private bool inMaintenaceCheck_ = false;
	/// <summary>
	/// Countdown to the next maintenance poll, kept and reset by checkMaintenance.
	/// </summary>
	private float maintenanceCheckTime_ = 0f;
	
	private bool genuine_ = true;
	
	private string createMessage()
	{
		// The cast truncates, so 179.6 seconds left shows as 179.
		int displayTime = (int)time_;
		StringBuilder builder = GameStatic.getTempStrBuilder();
		builder.AppendFormat(ErrorBusy, displayTime);
		return builder.ToString();
	}

	private void Start()
	{
		text_ = null;
		genuine_ = true;
		
		if (! genuine_) {
			startButton_.controlIsEnabled = false;
			accountButton_.controlIsEnabled = false;
			moveAccountButton_.controlIsEnabled = false;
		}
		else {
			// サーバー混雑チェック
			if (GameContext.isServerBusy) {
				// No click delegates are attached in this branch; Update attaches them when the
				// countdown ends.
				time_ = WaitTime;
				startButton_.controlIsEnabled = false;
				accountButton_.controlIsEnabled = false;
				moveAccountButton_.controlIsEnabled = false;
				dialog_ = CommonDialog.createInstance(null, createMessage(), -22);
				// If the dialog has no "text" child, the countdown still runs but its message is
				// never refreshed.
				Transform trans = dialog_.transform.FindChild("text");
				if (null != trans) {
					text_ = trans.GetComponent<SpriteText>();
				}
			}
			else {
				time_ = 0f;
				dialog_ = null;
				startButton_.SetValueChangedDelegate(OnClickStart);
				accountButton_.SetValueChangedDelegate(OnClickAccount);
				moveAccountButton_.SetValueChangedDelegate(OnClickMoveAccount);
			}

			AudioDB audioDB = GameContext.instance.mAudioDB;
			// All three buttons share the one system sound.
			AudioSource critetag = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);
			startButton_.soundOnClick = critetag;
			accountButton_.soundOnClick = critetag;
			moveAccountButton_.soundOnClick = critetag;
		}
		//
		TitleMove ();
		// Example: revision text "abcdef12" shows "Version <bundle version>.abcde"; shorter text
		// is shown whole, and a missing asset shows "rev:none".
		TextAsset rev = (TextAsset)AssetBundleManager.ResourcesLoad ("Debug/rev", typeof(TextAsset));
		if(rev){
			string strrev = "Version "+Binding.GetBundleVersion()+".";
			if(rev.text.Length>=5){
				m_rev.GetComponent<SpriteText>().Text = strrev+rev.text.Substring(0,5);
			}else{
				m_rev.GetComponent<SpriteText>().Text = strrev+rev.text;
			}
		}
		else {
			m_rev.GetComponent<SpriteText> ().Text = "rev:none";
		}
		// 移行アカウント
		GameContext context = GameContext.instance;
		// The buttons are hidden before the coroutine starts, and checkMoveAccount shows them
		// again on its first step.
		if (context.m_move_account_checked) {
			// done.
			setButton (true);
		} else if (string.IsNullOrEmpty (parent_.moveAccountUrl_)) {
			// invalid URL
			setButton (true);
		} else {
			// モーダルウインドウ表示
			setButton (false);
			StartCoroutine (checkMoveAccount ());
		}
		
		// The maintenance dialog stays hidden until checkMaintenance gets a 2xx or 3xx status.
		maintenanceButton_.SetValueChangedDelegate(onClickMaintenance);
		if (string.IsNullOrEmpty (parent_.moveAccountUrl_)) {
			// invalid URL
			setMaintenanceButton (false);
		} else {
			// モーダルウインドウ表示
			setMaintenanceButton (false);
			StartCoroutine (checkMaintenance ());
		}

		// デバッグボタン(com.dorbetor.DerbyOC.debugのみ)
		if(Binding.GetBundleIdentifier()!="com.dorbetor.DerbyOC"){
			debugButton_.gameObject.SetActive(true);
			debugButton_.SetValueChangedDelegate(onClickDebug);
			debugcashClearButton_.gameObject.SetActive(true);
			debugcashClearButton_.SetValueChangedDelegate(onClickDebugcashClear);
		}else{
			debugButton_.gameObject.SetActive(false);
			debugcashClearButton_.gameObject.SetActive(false);
		}
	}
	
	
	//
	private void TitleMove(){
		//ロゴムーブ
		title_logo.SetActive(false);
		// The real logo stays hidden while a dummy scales up from zero height over 1 s; the sub
		// logo scales in after a 2 s delay.
		title_logo_dummy.SetActive(true);
		iTween.ScaleFrom(title_logo_dummy,iTween.Hash("y",0,"time",1.0f ,"loopType","none","delay",0.0f));
		
		iTween.ScaleFrom(title_logo_sub,iTween.Hash("y",0,"time",1.0f,"loopType","none","delay",2.0f));//TITLE表示[3]
		//UpdateStart
		Invoke("SubTitle1",1.0f);//元サイズ表示[2]
	}

	private void SubTitle1(){
		FadeIn();//フェードイン開始
		//ぞーむ
		iTween.ScaleTo(title_sub,iTween.Hash("x", 1,"y",1, "time",0.5f, "easeType","easeInExpo","delay",0.0f));

		//回転
		iTween.RotateAdd(title_sub_sp,iTween.Hash("z",150,"time",5.0f,"islocal",true,"loopType","none","delay",0.0f));
		//アフェクト
		Invoke("SubTitle2",0.5f);//アフェクト表示[5]
	}

	private void SubTitle2(){
		AudioDB audioDB = GameContext.instance.mAudioDB;
		AudioSource audioSource = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.kettei);
		if(audioSource != null)
		{
			audioSource.Play();
		}
		// At 1.5 s the real logo replaces the dummy and the subtitle grows to double size while
		// fading out.
		title_logo.SetActive(true);
		title_logo_dummy.SetActive(false);
		title_sub.SetActive(true);
		title_sub_sp.SetActive(true);
		iTween.ScaleTo(title_sub,iTween.Hash("x", 2,"y",2, "time",0.5f,"delay",0.0f));
		FadeOut();//アフェクト表示消えます
		Invoke("SubTitle3",1.1f);//エフェクトSP非表示[7]
	}

	private void SubTitle3(){
		// Runs after the 0.5 s fade-out, leaving the effect sprite fully transparent.
		title_sub_sp.GetComponent<MeshRenderer>().material.color = new Color(1,1,1,0);
	}
	
	
	/// <summary>
	/// フェードイン
	/// </summary>
	private void FadeIn()
	{
		// iTween calls SetValue by name on this object each update, so the string must match the
		// method name.
		iTween.ValueTo (this.gameObject, iTween.Hash ("from", 0.0f, "to", 1.0f, "time", 0.5f, "onupdate", "SetValue"));
	}
	/// <summary>
	/// フェードアウト
	/// </summary>
	private void FadeOut()
	{
		iTween.ValueTo (this.gameObject, iTween.Hash ("from", 1.0f, "to", 0.0f, "time", 0.5f, "onupdate", "SetValue2"));
	}
	/// <summary>
	/// フェードイン用更新
	/// </summary>
	/// <param name="alpha">Alpha.</param>
	private void SetValue(float alpha)
	{
		title_sub.GetComponent<MeshRenderer>().material.color = new Color(1,1,1,alpha);
		title_sub_sp.GetComponent<MeshRenderer>().material.color = new Color(1,1,1,alpha);
	}
	/// <summary>
	/// フェードアウト用更新
	/// </summary>
	/// <param name="alpha">Alpha.</param>
	private void SetValue2(float alpha)
	{
		title_sub.GetComponent<MeshRenderer>().material.color = new Color(1,1,1,alpha);
		// The effect sprite fades at half the subtitle's alpha, from 0.5 to 0.
		title_sub_sp.GetComponent<MeshRenderer>().material.color = new Color(1,1,1,alpha/2);
	}

	private void setMaintenanceButton(bool active)
	{
		maintenanceDialog_.SetActive (active);
	}

	private void OnDestroy()
	{
		// Closes any web view opened from this screen when the title is torn down.
		Binding.CloseWebView();
	}
	
	void Update()
	{
		if (! genuine_) {
			return;
		}
		
		if (null != dialog_) {
			// While the dialog exists, the remaining time is redrawn each frame until it reaches
			// zero.
			time_ -= Time.deltaTime;
			if (0 < time_) {
				if (null != text_) {
					text_.Text = createMessage();
				}	
			}
			else {
				// wait終了
				ObjectUtil.destroyGameObject(ref dialog_);
				text_ = null;
				startButton_.controlIsEnabled = true;
				accountButton_.controlIsEnabled = true;
				startButton_.SetValueChangedDelegate(OnClickStart);
				accountButton_.SetValueChangedDelegate(OnClickAccount);
				// Clears the busy flag, so the countdown does not return on the next title load.
				GameContext.instance.resetServerBusy();
			}
		}
		// checkMaintenance holds maintenanceCheckTime_ at 60 while its request is pending, then
		// sets 60 or 10 on completion. The next poll therefore starts that long after the last
		// response.
		if (!string.IsNullOrEmpty (parent_.moveAccountUrl_)) {
			if (!inMaintenaceCheck_) {
				maintenanceCheckTime_ -= Time.deltaTime;
				if (maintenanceCheckTime_ < 0f) {
					maintenanceCheckTime_ += MaintenaceCheckTime;
					StartCoroutine (checkMaintenance ());
				}
			}
		}
	}
	
	private void OnClickStart(IUIObject obj)
	{
		//サービス終了のお知らせ
		string title = "サービス終了のお知らせ";
		string message = "多くのお客様にご支持をいただきましたことに、\nダービーオーナーズクラブ運営チーム一同、\n深く御礼申し上げます。\n\n払戻し希望のお客様は\n【払戻し窓口】\nを選択してください。\n\n 払戻し受付期間は\n2019年1月22日10時から2019年3月29日14時\nとなります。";
		// Both Start clicks and the countdown dialog open CommonDialog boxes; this one reports its
		// button to OnClickReplay.
		CommonDialog.createInstance(title,message,OnClickReplay,-22,-140,0,true,480,600);
	}
	
	public void OnClickReplay(GameObject dialog,int buttonNo)
	{
		if (buttonNo == 1) {
		}
		else if (buttonNo == 0) {
			//継続OK
		}
		// Whatever button index arrives, the dialog is destroyed.
		GameObject.Destroy(dialog);
	}

	
	private void OnClickAccount(IUIObject obj)
    {
		// The web view is closed before the owner is notified of the account choice.
		Binding.CloseWebView();
        if(onTitleDelegate_!=null)
        {
			onTitleDelegate_(ButtonType.Account);
        }
    }
	private void OnClickMoveAccount(IUIObject obj)
	{
		Binding.CloseWebView();
		if (onTitleDelegate_ != null) {
			onTitleDelegate_(ButtonType.MoveAccount);
		}
	}
	
	private void OnClickServerBusy(GameObject dialog, int buttonNo)
	{
		// Negative button indexes leave the dialog open.
		if (0 <= buttonNo) {
			GameObject.Destroy(dialog);
		}
	}

	private void setButton(bool enable)
	{
		// When enabled, start and account are shown at fixed positions while move-account stays
		// hidden.
		if (enable) {
			startButton_.gameObject.SetActive(true);
			accountButton_.gameObject.SetActive(true);
			moveAccountButton_.gameObject.SetActive(false);
			startButton_.transform.localPosition = new Vector3(-167, -50, -1);
			if (GameContext.instance.Text4 != string.Empty) {
				accountButton_text.Text = GameContext.instance.Text4;
			}
			// A Status of "1" leaves the account button visible but disabled.
			if (GameContext.instance.Status != "" && GameContext.instance.Status == "1") {
				accountButton_.SetControlState(UIButton.CONTROL_STATE.DISABLED);
			}
			accountButton_.transform.localPosition = new Vector3 (-167, -130, -1);
		} else {
			moveAccountButton_.gameObject.SetActive (false);
			startButton_.gameObject.SetActive(false);
			accountButton_.gameObject.SetActive(false);
		}
	}
	
	private const string ErrorBusy = "サーバーが混雑しています。\nしばらくお待ちください。\n残り{0}秒…";
	
	private IEnumerator checkMoveAccount()
	{
		GameContext context = GameContext.instance;
		// Clears the move-account flag and shows the buttons without any network request.
		context.m_move_account = false;
		setButton (true);
		yield break;
	}
	
	private IEnumerator checkMaintenance()
	{
		inMaintenaceCheck_ = true;
		
		GameContext context = GameContext.instance;
		StringBuilder builder = GameStatic.getTempStrBuilder ();
		builder.AppendFormat ("{0}/maintebtn/index.php?v={1}", // クエリでキャッシュしないように
		                      parent_.moveAccountUrl_,UnityEngine.Random.Range(1.0f, 4294967296.0f));
		// The request is sent, then the loop yields one frame at a time until isDone.
		HTTP.Request request = new HTTP.Request ("GET", builder.ToString (), false);
		request.Send ();
		do {
			maintenanceCheckTime_ = MaintenaceCheckTime;
			inMaintenaceCheck_ = false;
			yield return null;
		} while (!request.isDone);
		// An exception retries after 10 s and leaves the dialog as it was; otherwise 302 shows the
		// dialog and 404 hides it.
		if (null != request.exception) {
			maintenanceCheckTime_ = 10f;
		} else {
			maintenanceCheckTime_ = MaintenaceCheckTime;
			int status = request.response.status;
			if (200 <= status && status < 400) {
				setMaintenanceButton(true);
			}
			else {
				setMaintenanceButton(false);
			}
		}
		
		inMaintenaceCheck_ = false;
	}

	private void onClickMaintenance(IUIObject obj)
	{
		// Opens the campaign page in the external browser.
		Application.OpenURL ("https://appcampaign.example/?ap_ref=com.dorbetor.derbyoc.atom&lang=ja");
	}
	private void onClickDebug(IUIObject obj)
	{
		Binding.CloseWebView();
		GameObject.Instantiate(debugPrefab_);
	}
	/// <summary>
	/// Clears two saved progress keys, checking for each first.
	/// </summary>
	private void onClickDebugcashClear(IUIObject obj)
	{
		if (PlayerPrefs.HasKey ("VSDATA_REWARD")) {
			PlayerPrefs.DeleteKey ("VSDATA_REWARD");
		}
		if (PlayerPrefs.HasKey ("TUTO_RACESELECT")) {
			PlayerPrefs.DeleteKey ("TUTO_RACESELECT");
		}
	}
}
