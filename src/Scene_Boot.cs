/*
 * The boot scene, loaded by BootLoad. It shows one screen at a time, made from its prefab as a child
 * of this object and given this object as parent_: the title (BootTitle), a new account (SeqBootNew),
 * the account login (SeqBootAccount), the password change (SeqBootChange) and reissue (SeqBootReissue)
 * and the account move (SeqBootMoveAccount); changeScene swaps them. Start reads the saved account and
 * the server settings of the scene (on a build other than the release one the debug menu's saved
 * addresses take their place). Each sequence that has logged in ends in checkAdditionalResources: the
 * account is saved, the additional resources that GetUserData named are loaded (downloaded first
 * unless the app holds them or they are cached), then GameContext changes to the main menu.
 */
using System.Collections;
using UnityEngine;

using _NetTask;

public class Scene_Boot : MonoBehaviour
{
	public enum BootScene
	{
		Title,
		New,
		Account,
		ChangePass,
		ReissuePass,
		MoveAccount,
	}

	private const string ReleaseBundleID = "com.dorbetor.DerbyOC";
	private const string FoxConversionURL = "com.dorbetor.derbyoc.fox://";
	private const int ServerPort = (int)PORT_NUM.SERVER_PORT;

	public GameObject titlePrefab_;
	public GameObject newPrefab_;
	public GameObject accountPrefab_;
	public GameObject changePassPrefab_;
	public GameObject reissuePassPrefab_;
	public GameObject moveAccountPrefab_;

	// server settings of the scene
	public string m_ServerAddr;
	public string webServerURL_;
	public string iconServerURL_;
	public string moveAccountUrl_;
	public string[] testUsers_;		// accounts that talk to the server as the dummy server type

	// the account being logged in
	public uint mUserID;
	public string m_UserName;
	public string m_UserPass;

	private GameObject scene_;
	private int additionalVersion_;
	private int additionalCRC_;
	private GameObject dialog_;

	private void Start()
	{
		Binding.StopIndicator();
		m_UserName = Binding.GetUserName();
		m_UserPass = Binding.GetUserPass();
		if (Binding.GetBundleIdentifier() != ReleaseBundleID) {
			m_ServerAddr = getDebugPref(GameStatic.PrefKey.DebugServerAddr, m_ServerAddr);
			webServerURL_ = getDebugPref(GameStatic.PrefKey.DebugWebServerURL, webServerURL_);
			iconServerURL_ = getDebugPref(GameStatic.PrefKey.DebugIconServerURL, iconServerURL_);
			moveAccountUrl_ = getDebugPref(GameStatic.PrefKey.DebugMoveAccountURL, moveAccountUrl_);
		}
		GameContext context = GameContext.instance;
		context.setWebServerURL(webServerURL_);
		context.setIconServerURL(iconServerURL_);
		setServerType(false);
		changeScene(BootScene.Title);
	}

	private void OnDestroy()
	{
		ObjectUtil.destroyGameObject(ref dialog_);
	}

	private static string getDebugPref(GameStatic.PrefKey key, string value)
	{
		string pref = GameStatic.getPrefString(key);
		return string.IsNullOrEmpty(pref) ? value : pref;
	}

	// ================================================================
	// screens
	// ================================================================

	public void changeScene(BootScene scene)
	{
		changeScene(scene, false);
	}

	private void changeScene(BootScene scene, bool fromTitle)
	{
		ObjectUtil.destroyGameObject(ref scene_);
		switch (scene) {
		case BootScene.Title:
			BootTitle title = create<BootTitle>(titlePrefab_);
			title.parent_ = this;
			title.onTitleDelegate_ = onTitle;
			break;
		case BootScene.New:
			SeqBootNew seqNew = create<SeqBootNew>(newPrefab_);
			seqNew.parent_ = this;
			seqNew.callFromTitle_ = fromTitle;
			break;
		case BootScene.Account:
			create<SeqBootAccount>(accountPrefab_).parent_ = this;
			break;
		case BootScene.ChangePass:
			create<SeqBootChange>(changePassPrefab_).parent_ = this;
			break;
		case BootScene.ReissuePass:
			create<SeqBootReissue>(reissuePassPrefab_).parent_ = this;
			break;
		case BootScene.MoveAccount:
			create<SeqBootMoveAccount>(moveAccountPrefab_).parent_ = this;
			break;
		}
	}

	private T create<T>(GameObject prefab) where T : Component
	{
		scene_ = (GameObject)Instantiate(prefab);
		scene_.transform.parent = transform;
		return scene_.GetComponent<T>();
	}

	private void onTitle(BootTitle.ButtonType button)
	{
		switch (button) {
		case BootTitle.ButtonType.Start:
			changeScene(BootScene.New, true);
			break;
		case BootTitle.ButtonType.Account:
			changeScene(BootScene.Account);
			break;
		case BootTitle.ButtonType.MoveAccount:
			changeScene(BootScene.MoveAccount);
			break;
		}
	}

	/// A new account made from the account screen, which its close button goes back to.
	public void setModeGuestPlay()
	{
		changeScene(BootScene.New, false);
	}

	// ================================================================
	// account and server
	// ================================================================

	/// An account is saved on this device.
	public bool existCache()
	{
		return !string.IsNullOrEmpty(m_UserName);
	}

	public void savePref()
	{
		Binding.SetUserName(m_UserName);
		Binding.SetUserPass(m_UserPass);
	}

	public bool IsTestUser(string name)
	{
		return System.Array.IndexOf(testUsers_, name) >= 0;
	}

	/// Points the tasks made from now on at the server of the scene.
	public void setServerType(bool test)
	{
		PacketBase.SetDummyServer(test);
		TaskBase.ServerAddr = m_ServerAddr;
		TaskBase.ServerPort = ServerPort;
	}

	/// The log of this boot that the login and account requests carry.
	public static PlayLog CreateBootLog()
	{
		PlayLog log = new PlayLog();
		log.mMacAddress = LogObject.GetMacAddress();
		log.mLogID = PLAYLOG_ID.APOLLO_BOOT;
		log.mOperation = LOG_OPERATION.LOG_OPERATION_ADD;
		log.mValueNum = 1;
		log.mValue[0] = 1;
		string noahID = NoahUnity.Noah.Instance.GetNoahID();
		if (!string.IsNullOrEmpty(noahID)) {
			uint.TryParse(noahID, out log.mNoahID);
		}
		log.mRuntimePlatform = (UNITY_RUNTIME_PLATFORM)Application.platform;
		log.mDeviceName = SystemInfo.deviceModel;
		log.mDeviceUniqueID = SystemInfo.deviceUniqueIdentifier;
		return log;
	}

	/// The analytics' install conversion is credited to the new user.
	public static void retriveFox(uint userID)
	{
		FoxPlugin.addParameter("_buid", userID.ToString());
		FoxPlugin.sendConversion(FoxConversionURL);
	}

	/// The user data request of a login, with the play counts of each hour; changePlatform is 1 when
	/// the account moves here from another platform.
	public static GetUserDataReqPacket createGetUserDataReqPacket(uint userID, uint changePlatform)
	{
		GetUserDataReqPacket packet = new GetUserDataReqPacket();
		packet.mUserID = userID;
		packet.mChangePlatform = changePlatform;
		packet.mClientLogInfo.mMacAddress = LogObject.GetMacAddress();
		string noahID = NoahUnity.Noah.Instance.GetNoahID();
		if (!string.IsNullOrEmpty(noahID)) {
			uint.TryParse(noahID, out packet.mClientLogInfo.mNoahID);
		}
		for (int p = 0; p < (int)LogObject.LogPrefKey.Num; ++p) {
			for (int hour = 0; hour < 24; ++hour) {
				packet.mClientLogInfo.mSequenceLogInfo[hour].mCount[p] = (ushort)LogObject.getSeqCount((LogObject.LogPrefKey)p, hour);
				packet.mClientLogInfo.mSequenceLogInfo[hour].mSec[p] = (ushort)LogObject.getSeqTimer((LogObject.LogPrefKey)p, hour);
			}
		}
		LogObject.clearLog();
		return packet;
	}

	// ================================================================
	// additional resources, then the main menu
	// ================================================================

	public void setAdditionalVersion(int version, int crc)
	{
		additionalVersion_ = version;
		additionalCRC_ = crc;
	}

	public void checkAdditionalResources()
	{
		savePref();
		StartCoroutine(loadAdditionalResources());
	}

	private IEnumerator loadAdditionalResources()
	{
		AssetBundleManager manager = AssetBundleManager.instance();
		AssetBundleLoader loader = gameObject.AddComponent<AssetBundleLoader>();
		loader.initialize();
		if (additionalVersion_ > loader.getAppVersion() && !manager.hasAdditionalResources()) {
			int crc;
			if (!loader.checkCRC(out crc, additionalVersion_, additionalCRC_)) {
				loader.download(additionalVersion_);
				while (AssetBundleLoader.Status_OK == loader.getStatus() && !loader.procDownload()) {
					yield return null;
				}
			}
			if (AssetBundleLoader.Status_OK == loader.getStatus() && loader.checkCRC(out crc, additionalVersion_, additionalCRC_) && loader.load(additionalVersion_)) {
				while (!loader.procLoad()) {
					yield return null;
				}
				manager.additonalResources_ = loader.getAssetBundle();
			}
			if (!manager.hasAdditionalResources()) {
				loader.destroy();
				Destroy(loader);
				dialog_ = CommonError.createDialog(CommonError.Error.Load, onClickLoadError);
				yield break;
			}
			GameContext.instance.loadFromAdditionalResources();
		}
		loader.destroy();
		Destroy(loader);
		GameContext.instance.ChangeScene(GameContext.Scene.Main);
	}

	private void onClickLoadError(GameObject dialog, int buttonNo)
	{
		if (buttonNo >= 0) {
			ObjectUtil.destroyGameObject(ref dialog_);
			StartCoroutine(loadAdditionalResources());
		}
	}
}
