/*
 * A process-wide singleton that resolves asset bundle URLs through an AndroidContext and loads
 * them through Unity's versioned cache. It also lets asset lookups prefer an optional extra
 * AssetBundle before falling back to Resources. initialize must be called before loadBundle or
 * loadOBB, because both read androidContext_. The static helpers go through instance_, so they see
 * whatever bundle additonalResources_ holds at the time.
 */
using System.Text;
using UnityEngine;

public class AssetBundleManager
{
	static AssetBundleManager instance_ = new AssetBundleManager();
	public static AssetBundle assetBundleResourcesiOS;
	public AssetBundle additonalResources_;

	AssetBundleManager() {}

	public static AssetBundleManager instance()
	{
		return instance_;
	}

	public AndroidContext androidContext_ { get; set; }


	public static void setBundleResources(AssetBundle assetBundle)
	{
	}

	public void initialize()
	{
		// The context is created once; later calls do nothing.
		if (androidContext_ == null) {
			androidContext_ = new AndroidContext();
			androidContext_.initialize();
		}
	}

	public bool isExist()
	{
		return true;
	}

	public void cleanOldCaches()
	{
	}

	public WWW loadBundle(string name)
	{
		// This is a shared static builder, so Length = 0 clears whatever a previous user left in
		// it before the path is built.
		StringBuilder sb = GameStatic.TempStrBuilder;
		sb.Length = 0;
		sb.Append(androidContext_.OBBPath);
		sb.Append(name);

		// The app versionCode is the cache version. A new build therefore downloads the bundle
		// again, while the same build reuses the cached copy.
		return WWW.LoadFromCacheOrDownload(sb.ToString(), androidContext_.AppVersion);
	}

	public WWW loadOBB()
	{
		return WWW.LoadFromCacheOrDownload(androidContext_.OBBFile, androidContext_.AppVersion);
	}

	public static UnityEngine.Object ResourcesLoad(string name)
	{
		return Resources.Load(name);
	}

	public static UnityEngine.Object ResourcesLoad(string name, System.Type type)
	{
		return Resources.Load(name, type);
	}

	#region additonal resources
	
	public static UnityEngine.Object LoadFromAdditonalOrResources(string name)
	{
		// The extra bundle is tried first and a null result falls through to Resources, so the
		// bundle overrides any resource with the same name.
		if( null != instance_.additonalResources_ ){
			UnityEngine.Object obj = instance_.additonalResources_.LoadAsset(name);
			if(null != obj ){
				return obj;
			}
		}
		
		return Resources.Load( name );
	}
	
	public static UnityEngine.Object LoadFromAdditonalOrResources(string name, System.Type type)
	{
		if( null != instance_.additonalResources_ ){
			UnityEngine.Object obj = instance_.additonalResources_.LoadAsset(name,type);
			if(null != obj ){
				return obj;
			}
		}
		
		return Resources.Load( name , type );
	}
	
	public void unloadAdditionalResources()
	{
		if( null != additonalResources_ ){
			// Unload(false) releases the bundle but keeps assets already loaded from it alive.
			additonalResources_.Unload(false);
			additonalResources_ = null;
		}
	}
	
	public bool hasAdditionalResources()
	{
		return (null != additonalResources_);
	}
	
	#endregion

	#region load
	public static Texture2D loadHorseSkin(int index)
	{
		StringBuilder sb = GameStatic.getTempStrBuilder();
		// The index is zero-padded to two digits, so 3 gives Skins/body/horse_03_body.
		sb.AppendFormat("Skins/body/horse_{0:D2}_body",index);
		
		return AssetBundleManager.ResourcesLoad(sb.ToString()) as Texture2D;
	}
	#endregion

}
