/*
 * Keeps a handler alive across scene loads that starts a FoxPlugin session on start and on resume,
 * and ends it on pause and on quit.
 */
using UnityEngine;

public class FoxHandler : MonoBehaviour
{
	/// <summary>
	/// Static, so a handler created in a later scene skips the conversion call that already ran.
	/// </summary>
	private static bool foxSDKInit = false;

	private static FoxHandler instance;

	public FoxHandler ()
	{
	}

  	public void Awake()
  	{
		if(instance != null && instance != this)
		{
			Destroy(this);
			return;
		}
		instance = this;
		DontDestroyOnLoad(transform.gameObject);
  	}
  
  	public void Start()
  	{
		if(foxSDKInit)
		{
			return;
		}
		
    		FoxPlugin.sendConversion("com.dorbetor.derbyoc.fox://");
		foxSDKInit = true;
    		FoxPlugin.sendStartSession();
  	}

  	public void OnApplicationPause(bool flag)
  	{
		if(flag)
		{
			FoxPlugin.sendEndSession();
		}
		else
		{
			FoxPlugin.sendStartSession();
		}
  	}

  	public void OnApplicationQuit()
  	{
    		FoxPlugin.sendEndSession();
  	}

}
