/*
 * Collects Android device and package facts through JNI calls: SDK level, external storage state
 * and root path, the package versionCode, whether expansion files were delivered, the OBB URLs
 * built from these, and the app files directory. initialize must run before the getters mean
 * anything; until then the strings are empty and the numbers zero. findExpansion repeats only the
 * expansion check, so the flag can be refreshed later without rebuilding paths. AssetBundleManager
 * creates one instance and reads OBBPath, OBBFile and AppVersion from it.
 */
using UnityEngine;

public class AndroidContext
{
	public AndroidContext()
	{
	}

	int sdk_version_;
	int app_version_;
	bool externalAvailable_;
	bool expansionExists_;
	string externalPath_ = string.Empty;
	string obbPath_ = string.Empty;
	string obbFile_ = string.Empty;
	string assetsDirectory_ = string.Empty;

	public bool ExpansionExists {
		get { return expansionExists_; }
		set { expansionExists_ = value; }
	}

	public string OBBPath {
		get { return obbPath_; }
		set { obbPath_ = value; }
	}

	public string OBBFile {
		get { return obbFile_; }
		set { obbFile_ = value; }
	}

	public int AppVersion {
		get { return app_version_; }
	}

	public string PackageName {
		get { return Binding.GetBundleIdentifier(); }
	}

	public string AssetsDirectory {
		get { return assetsDirectory_; }
	}

	public void initialize()
	{
		sdk_version_ = 8;

		Binding.initialize();

		using (AndroidJavaClass systemInfoClass = new AndroidJavaClass("com.dorbetor.docm.SystemInfo")) {
			sdk_version_ = systemInfoClass.CallStatic<int>("getSDKVersion");
		}

		// 外部ストレージの状態.
		using (AndroidJavaClass environmentClass = new AndroidJavaClass("android.os.Environment")) {
			string state = environmentClass.CallStatic<string>("getExternalStorageState");
			string mounted = environmentClass.GetStatic<string>("MEDIA_MOUNTED");
			string mountedRead = environmentClass.GetStatic<string>("MEDIA_MOUNTED_READ_ONLY");
			// Storage counts as usable when it is mounted either read-write or read-only. The
			// state is compared against the platform's own constants.
			externalAvailable_ = (mounted == state || mountedRead == state);

			using (AndroidJavaObject directory = environmentClass.CallStatic<AndroidJavaObject>("getExternalStorageDirectory")) {
				if (null != directory) {
					externalPath_ = directory.Call<string>("getAbsolutePath");
				}
			}
		}
		string packageName = Binding.GetBundleIdentifier();


		using (AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {

			using (AndroidJavaObject activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity")) {
				using (AndroidJavaObject packageManager = activity.Call<AndroidJavaObject>("getPackageManager")) {
					// With an empty package name, versionCode stays 0 and expansionExists_ stays
					// false. The OBB paths below are still built, giving a file name like
					// main.0..obb.
					if (!string.IsNullOrEmpty(packageName)) {
						using (AndroidJavaObject info = packageManager.Call<AndroidJavaObject>("getPackageInfo", packageName, 1)) {
							app_version_ = info.Get<int>("versionCode");
						}

						using (AndroidJavaClass systemInfoClass = new AndroidJavaClass("com.dorbetor.docm.SystemInfo")) {
							expansionExists_ = systemInfoClass.CallStatic<bool>("expansionFilesDelivered", activity);
						}
					}

					if (11 <= sdk_version_) {
						using (AndroidJavaObject directory = activity.Call<AndroidJavaObject>("getObbDir")) {
							string path = directory.Call<string>("getAbsolutePath");
							// The jar:...!/ form addresses entries inside the OBB as a zip
							// archive, and loadBundle appends an entry name to it. OBBFile points
							// at the archive itself.
							obbPath_ = string.Format("jar:file://{0}/main.{1}.{2}.obb!/", path, app_version_, packageName);
							obbFile_ = string.Format("file://{0}/main.{1}.{2}.obb", path, app_version_, packageName);
						}
					} else {
						obbPath_ = string.Format("jar:file://{0}/Android/obb/{1}/main.{2}.{3}.obb!/", externalPath_, packageName, app_version_, packageName);
						obbFile_ = string.Format("file://{0}/Android/obb/{1}/main.{2}.{3}.obb", externalPath_, packageName, app_version_, packageName);
					}

					using (AndroidJavaObject directory = activity.Call<AndroidJavaObject>("getFilesDir")) {
						assetsDirectory_ = directory.Call<string>("getAbsolutePath");
					}
					// The external storage root is used only when the internal files directory
					// comes back empty and storage is mounted; otherwise the directory stays
					// empty.
					if (string.IsNullOrEmpty(assetsDirectory_) && externalAvailable_) {
						assetsDirectory_ = externalPath_;
					}
				}
			}
		}
	}

	/// <summary>
	/// Re-queries whether expansion files were delivered. If there is no bundle identifier, the
	/// flag keeps its previous value.
	/// </summary>
	public void findExpansion() {
		using (AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
			using (AndroidJavaObject activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity")) {
				if (!string.IsNullOrEmpty(Binding.GetBundleIdentifier())) {
					using (AndroidJavaClass systemInfoClass = new AndroidJavaClass("com.dorbetor.docm.SystemInfo")) {
						expansionExists_ = systemInfoClass.CallStatic<bool>("expansionFilesDelivered", activity);
					}
				}
			}
		}
	}
}
