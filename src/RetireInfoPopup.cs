/*
 * Popup form of the retired horse panel: it uses the icon positions without the 2 suffix, plays
 * window open and close sounds on enable and disable, and closes when a touch lands outside
 * GUI-tagged colliders.
 */
using UnityEngine;

public class RetireInfoPopup : RetireInfoBase
{
	public ObjectUtil.OnFinishDelegate onCloseDelegate_;

	override protected Vector3 GetRarityIconPos(){ return RetireInfoBase.RarityIconPos; }
	override protected Vector3 GetBreedIconPos(){ return RetireInfoBase.BreedIconPos; }

	/// <summary>
	/// isHistory is passed as false, so the history button's visibility is left to the base set;
	/// the close callback is stored after the base setup runs.
	/// </summary>
	public void set(_NetTask.HorseData horse, Scene_InfoRetire parent, EZValueChangedDelegate onOKDelegate, ObjectUtil.OnFinishDelegate onCloseDelegate, bool callFromShop)
	{
		set(horse, parent, onOKDelegate, false,callFromShop);
		onCloseDelegate_ = onCloseDelegate;
	}

	void OnEnable()
	{
		AudioSource bgmClip = GameContext.instance.mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.window_open_b);
		if (null != bgmClip)
		{
			ObjectUtil.PlayOneShot(bgmClip);
		}

	}
	void OnDisable()
	{
		AudioSource bgmClip = GameContext.instance.mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.window_close_b);
		if (null != bgmClip)
		{
			ObjectUtil.PlayOneShot(bgmClip);
		}
	}
	override protected void Awake()
	{
		base.Awake();
	}
	override protected void Start()
	{
		base.Start();
	}
	
	/// <summary>
	/// Checked every frame: a hit on a collider not tagged GUI closes the popup, and so does
	/// hitSomething when HitGUI returns false.
	/// </summary>
	void Update()
	{
		RaycastHit hit;
		bool hitSomething;
		if (MainMenuPopupUtil.HitGUI(out hit, out hitSomething))
		{
			GameObject obj = hit.collider.gameObject;
			if (obj.tag != "GUI")
			{
				// 外側をタッチ
				close();
			}
		}
		else if (hitSomething)
		{
			// 何かに当たった
			close();
		}
	}

	/// <summary>
	/// With a close delegate the caller handles removing the popup; otherwise the popup destroys
	/// itself.
	/// </summary>
	private void close()
	{
		if (null != onCloseDelegate_)
		{
			onCloseDelegate_();
		}
		else
		{
			Destroy(gameObject);
		}
	}
}
