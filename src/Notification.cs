/*
 * Drives push-notification registration on Android through a Java-side service object reached via
 * AndroidJavaObject. Static helpers read and write preferences for the enabled flag, the stored
 * registration id and the app version, and needRegistration uses them to decide whether a register
 * or unregister run is needed. register and unregister start at most one run at a time. The Java
 * service works in the background and reports to OnRegist or OnUnregist, which on success send a
 * device-id request to the game server in the post coroutine. Every run finishes in endProcess,
 * which fires the caller's callback.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// プッシュ通知のトークン発行要求
/// </summary>
public class Notification : MonoBehaviour {

	/// <summary>
	/// OnRegist and OnUnregist treat any non-empty message as failure. This value is passed when
	/// the Java service cannot be created.
	/// </summary>
	private const string Error = "e";
	public const int NeedNone = 0;
	public const int NeedRegist = 1;
	public const int NeedUnregist = 2;

	/// <summary>
	/// The stored flag holds the inverse of the enabled state: setPref writes !enable, and this
	/// method reads the flag back negated.
	/// </summary>
	public static bool isPrefEnable() {
		return !GameStatic.getPrefBool(GameStatic.PrefKey.RemoteNotification);
	}

	public static void setPref(bool enable) {
		GameStatic.setPrefBool(GameStatic.PrefKey.RemoteNotification, !enable);
	}

	public static void setPrefRegistrationId(string id) {
		GameStatic.setPrefString(GameStatic.PrefKey.RegistrationId, id);
	}

	/// <summary>
	/// When notifications are enabled, a registration is needed if the stored app version differs
	/// from the running one or no id is stored. When they are disabled, an unregistration is needed
	/// only if an id is still stored.
	/// </summary>
	public static int needRegistration() {
		bool prefRemoteNotification = isPrefEnable();
		if (prefRemoteNotification) {
			if (!isPackageVersionValid()) {
				return NeedRegist;
			}
			string registrationId = GameStatic.getPrefString(GameStatic.PrefKey.RegistrationId);
			if (string.IsNullOrEmpty(registrationId)) {
				return NeedRegist;
			}
		} else {
			string registrationId = GameStatic.getPrefString(GameStatic.PrefKey.RegistrationId);
			if (!string.IsNullOrEmpty(registrationId)) {
				return NeedUnregist;
			}
		}
		return NeedNone;
	}

	private const int PlayServices_Unavailable = -2;
	private const int PlayServices_Recoverable = -1;
	private const int PlayServices_Available = 0;

	private AndroidJavaObject gcmService_;
	private bool inProcess_;
	private ObjectUtil.OnResultDelegate onResult_;

	void OnDestroy() {
		if (gcmService_ != null) {
			gcmService_.Call("close");
			gcmService_.Dispose();
			gcmService_ = null;
		}
	}

	/// <summary>
	/// Creates the service once and caches it. An exception during creation leaves the cache null,
	/// so the next call tries again, and callers treat null as unavailable.
	/// </summary>
	private AndroidJavaObject getGcmService() {
		if (gcmService_ != null) {
			return gcmService_;
		}
		try {
			using (AndroidJavaObject androidJavaObject = new AndroidJavaObject("com.dorbetor.docm.GcmService")){
				gcmService_ = androidJavaObject.CallStatic<AndroidJavaObject>("create");
			}
		} catch {
			gcmService_ = null;
		}
		return gcmService_;
	}

	/// <summary>
	/// Returns PlayServices_Unavailable (-2) when the service object cannot be made. Otherwise it
	/// returns the Java side's code unchanged.
	/// </summary>
	public int isPlayServicesAvailable() {
		AndroidJavaObject gcmService = getGcmService();
		if (gcmService == null) {
			return PlayServices_Unavailable;
		}
		return gcmService.Call<int>("isPlayServicesAvailable");
	}

	public static bool isRegistered() {
		string registrationId = GameStatic.getPrefString(GameStatic.PrefKey.RegistrationId);
		return !string.IsNullOrEmpty(registrationId);
	}

	public static bool isPackageVersionValid() {
		int prefsVersion = GameStatic.getPrefInt(GameStatic.PrefKey.Version, 0);
		int currentVersion = AssetBundleManager.instance().androidContext_.AppVersion;
		return currentVersion == prefsVersion;
	}

	public static void setPrefPackageVersion() {
		int currentVersion = AssetBundleManager.instance().androidContext_.AppVersion;
		GameStatic.setPrefInt(GameStatic.PrefKey.Version, currentVersion);
	}

	public void registerNotification() {
		AndroidJavaObject gcmSerrvice = getGcmService();
		if (gcmSerrvice == null) {
			OnRegist(Error);
			return;
		}
		// Passes this object's name and a method name so the background result can be delivered
		// back to OnRegist.
		gcmSerrvice.Call("registerInBackground", gameObject.name, "OnRegist");
	}

	public void unregisterNotification() {
		AndroidJavaObject gcmService = getGcmService();
		if (gcmService == null) {
			OnUnregist(Error);
			return;
		}
		gcmService.Call("unregisterInBackground", gameObject.name, "OnUnregist");
	}

	public byte[] getToken() {
		AndroidJavaObject gcmService = getGcmService();
		if (gcmService == null) {
			return null;
		}
		string registrationId = gcmService.Call<string>("getRegistrationId");
		if (string.IsNullOrEmpty(registrationId)) {
			return null;
		}
		return System.Text.Encoding.UTF8.GetBytes(registrationId);
	}

	public string getTokenAsString() {
		AndroidJavaObject gcmService = getGcmService();
		if (gcmService == null) {
			return null;
		}
		return gcmService.Call<string>("getRegistrationId");
	}

	/// <summary>
	/// A call made while a run is already in progress is dropped, and its callback is never
	/// invoked.
	/// </summary>
	public void register(ObjectUtil.OnResultDelegate onResult) {
		if (inProcess_) {
			return;
		}
		inProcess_ = true;
		onResult_ = onResult;
		registerNotification();
	}

	public void unregister(ObjectUtil.OnResultDelegate onResult) {
		if (inProcess_) {
			return;
		}
		inProcess_ = true;
		onResult_ = onResult;
		unregisterNotification();
	}

	private _NetTask.TaskBase createRegistRequest(byte[] regid) {
		GameContext gameContext = GameContext.instance;

		_NetTask.RegisterDeviceIDReqPacket packet =  new _NetTask.RegisterDeviceIDReqPacket();
		packet.mUserID = gameContext.mUserData.mUserID;
		// Copies at most one byte less than the buffer holds. For example, with a 4-byte buffer
		// and a 10-byte token, 3 bytes are copied and the length field is set to 3.
		int length = Mathf.Min(packet.mDeviceID.Length - 1, regid.Length);
		for (int i = 0; i < length; ++i) {
			packet.mDeviceID[i] = regid[i];
		}
		packet.mDeviceIDLen = (uint)length;
		packet.mRequestDelete = 0;
		return new _NetTask.TaskBase(packet);
	}

	private _NetTask.TaskBase createUnregistRequest() {
		GameContext gameContext = GameContext.instance;
		return new _NetTask.TaskBase(new _NetTask.RegisterDeviceIDReqPacket() {
			mUserID = gameContext.mUserData.mUserID,
			mDeviceIDLen = 0,
			mRequestDelete = 1
		});
	}

	/// <summary>
	/// Invokes the callback once and clears it, then resets the flag so a new run can start.
	/// </summary>
	private void endProcess(bool result) {
		if (onResult_ != null) {
			onResult_(result);
			onResult_ = null;
		}
		inProcess_ = false;
	}

	/// <summary>
	/// An empty message means the Java side succeeded. The token is then read back from the service
	/// and sent to the server.
	/// </summary>
	private void OnRegist(string msg) {
		if (!string.IsNullOrEmpty(msg)) {
			endProcess(false);
			return;
		}
		byte[] regid = getToken();
		if (regid == null) {
			endProcess(false);
			return;
		}
		_NetTask.TaskBase request = createRegistRequest(regid);
		StartCoroutine(post(request, true));
	}

	private void OnUnregist(string msg) {
		if (!string.IsNullOrEmpty(msg)) {
			endProcess(false);
			return;
		}
		_NetTask.TaskBase request = createUnregistRequest();
		StartCoroutine(post(request, false));
	}

	/// <summary>
	/// Steps the request once per frame until it reports completion. On an OK reply the callback
	/// runs first, and only afterwards are the enabled flag and, for a registration, the app
	/// version written to preferences.
	/// </summary>
	private IEnumerator post(_NetTask.TaskBase request, bool enable) {
		do {
			request.Proc();
			yield return 0;
		} while (!request.End());

		_NetTask.RegisterDeviceIDRepPacket response = request.GetResult() as _NetTask.RegisterDeviceIDRepPacket;
		if (response.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK) {
			endProcess(true);
			setPref(enable);
			if (enable) {
				setPrefPackageVersion();
			}
		} else {
			endProcess(false);
		}
	}
}
