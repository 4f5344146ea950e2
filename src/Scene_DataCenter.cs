/*
 * Runs the data-center scene for gacha horses. It reads the get and put flag bits from the player
 * data, counts listed horses and owned horses by rarity, and starts the scene music. It also swaps
 * between the main panel and sub-scenes. DataCenterMain and DataCenterSRA receive this object as
 * parent_, so they can call changeScene and endDataCenter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Scene_DataCenter : HorseListBase
{
	public GameObject dataCenterSRAPrefab_;

	public GameObject bgmPrefab_;

	public GameObject dataCenterMain_;

	public int totalHorses_;

	public int currentHorses_;

	public Camera mainCamera_;

	public System.Collections.BitArray getFlags_;

	public System.Collections.BitArray putFlags_;

	private AudioFadeEffect bgm_;

	private GameObject scene_;

	private Scene_DataCenter.Scene currentScene_;

	private static readonly Vector3 OffsetPos = new Vector3(0f, 0f, -5f);

	public enum Scene
	{
		Main,
		SRA,
		Race
	}

	public enum Grade : byte
	{
		C,
		UC,
		R,
		SR,
		LE,
		LEPlus,
		SLE,
		SLEPlus
	}

	protected override void Awake()
	{
		GameContext.unloadAssets();
		base.Awake();
	}

	protected override void Start()
	{
		LevelLoader.startWipeOut();
		this.totalHorses_ = 0;
		this.currentHorses_ = 0;
		_NetTask.UserData mUserData = GameContext.instance.mUserData;
		this.getFlags_ = new System.Collections.BitArray(mUserData.mPlayData.mGatchaHorseGetFlag);
		this.putFlags_ = new System.Collections.BitArray(mUserData.mPlayData.mGatchaHorsePutFlag);
		this.currentScene_ = Scene_DataCenter.Scene.Main;
		this.dataCenterMain_.GetComponent<DataCenterMain>().parent_ = this;
		GameObject bgm = UnityEngine.Object.Instantiate(this.bgmPrefab_) as GameObject;
		bgm.transform.parent = base.transform;
		this.bgm_ = bgm.GetComponent<AudioFadeEffect>();
		this.bgm_.play();
		this.updateLoad();
		// The main camera is set one frame after Start, through this coroutine.
		base.StartCoroutine(this.setCamera());
	}

	private IEnumerator setCamera()
	{
		yield return 0;
		GameContext context = GameContext.instance;
		context.setMainCamera(this.mainCamera_);
		yield break;
	}

	protected override void OnDestroy()
	{
		if (null != this.bgm_)
		{
			this.bgm_.stopOverScene();
			this.bgm_ = null;
		}
		GameContext.GC();
		MainMenuCamera.LockCamera(false);
		base.OnDestroy();
	}

	public void changeScene(Scene_DataCenter.Scene scene)
	{
		// Requesting the current scene does nothing. Otherwise, any previous sub-scene object is
		// destroyed before the new state is set up.
		if (scene == this.currentScene_)
		{
			return;
		}
		this.currentScene_ = scene;
		ObjectUtil.destroyGameObject(ref this.scene_);
		switch (scene)
		{
		case Scene_DataCenter.Scene.SRA:
			this.scene_ = (UnityEngine.Object.Instantiate(this.dataCenterSRAPrefab_) as GameObject);
			this.scene_.GetComponent<DataCenterSRA>().parent_ = this;
			this.scene_.transform.parent = base.transform;
			// The SRA panel is parented here and placed at OffsetPos, which is 5 units toward
			// negative z from this object.
			this.scene_.transform.localPosition = Scene_DataCenter.OffsetPos;
			this.dataCenterMain_.SetActive(false);
			break;
		case Scene_DataCenter.Scene.Race:
			this.dataCenterMain_.SetActive(false);
			break;
		default:
			this.dataCenterMain_.SetActive(true);
			break;
		}
	}

	public void endDataCenter()
	{
		GameContext.instance.ChangeScene(GameContext.Scene.Main);
	}

	/// <summary>
	/// Counts horses whose put bit is set (totalHorses_) and, of those, horses whose get bit is
	/// also set (currentHorses_). IDs start at 1, so bit 0 is never read. Each of the 8 passes
	/// counts only horses whose rarity equals b + 1. For example, horse 5 with rarity 3 and both
	/// bits set is counted once, in the pass where b is 2. Horses with rarity outside 1 to 8, or
	/// missing from mItemHorseDataParam, are never counted.
	/// </summary>
	private void updateLoad()
	{
		ItemHorseDataParam mItemHorseDataParam = GameContext.instance.mItemHorseDataParam;
		this.totalHorses_ = 0;
		this.currentHorses_ = 0;
		for (byte b = 0; b <= 7; b += 1)
		{
			int itemHorseID = 1;
			while ((long)itemHorseID < (long)this.putFlags_.Count)
			{
				if (this.putFlags_.Get(itemHorseID))
				{
					bool isOwned = this.getFlags_.Get(itemHorseID);
					_NetTask.HorseData horseData;
					if (mItemHorseDataParam.TryGetItemHorseData((uint)itemHorseID, out horseData))
					{
						if (horseData.mItemRarity == b + 1)
						{
							this.totalHorses_++;
							if (isOwned)
							{
								this.currentHorses_++;
							}
						}
					}
				}
				itemHorseID++;
			}
		}
	}
}
