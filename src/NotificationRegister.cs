/*
 * Runs one push-notification sync at startup. create finds or makes a single root object, and its
 * Start adds a Notification child, asks needRegistration what to do and starts that run. The
 * object destroys itself once the result arrives or when nothing is needed.
 */
using UnityEngine;

/// <summary>
/// プッシュ通知のトークン発行要求を処理する
/// </summary>
public class NotificationRegister : MonoBehaviour {

	private const string Name = "NotificationRegister";
	private Notification notification_;

	// この静的メソッド内で解放されることがあるのでstart以降に参照すること
	public static NotificationRegister create() {
		// The leading slash limits the search to root objects, so an existing instance is reused
		// instead of a second one being made.
		GameObject target = GameObject.Find("/" + Name);
		if (null != target) {
			return target.GetComponent<NotificationRegister>();
		}
		target = new GameObject(Name);
		return target.AddComponent<NotificationRegister>();
	}

	private void close() {
		Destroy(gameObject);
	}

	void Start() {
		// Keeps this object alive across scene loads so the background run can still report back.
		DontDestroyOnLoad(gameObject);
		GameObject notificationObject = new GameObject("Notification");
		notificationObject.transform.parent = transform;
		notification_ = notificationObject.AddComponent<Notification>();
		switch (Notification.needRegistration()) {
		case Notification.NeedRegist:
			notification_.register(OnNotificationRegist);
			break;
		case Notification.NeedUnregist:
			notification_.unregister(OnNotificationUnregist);
			break;
		default:
			close();
			break;
		}
	}

	private void OnNotificationRegist(bool result) {
		if (!result) {
			close();
			return;
		}
		string registrationId = notification_.getTokenAsString();
		if (string.IsNullOrEmpty(registrationId)) {
			close();
			return;
		}
		Notification.setPrefRegistrationId(registrationId);
		// Records the current app version, so needRegistration treats this id as valid until the
		// app version changes.
		Notification.setPrefPackageVersion();
		GameStatic.savePrefs();
		close();
	}

	private void OnNotificationUnregist(bool result) {
		if (!result) {
			close();
			return;
		}
		// Removes the stored id, so the next needRegistration call finds nothing left to
		// unregister.
		GameStatic.deleteKey(GameStatic.PrefKey.RegistrationId);
		GameStatic.savePrefs();
		close();
	}
}
