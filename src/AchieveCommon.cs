/*
 * Drives the achievements and daily-mission screen: it starts the music, waits for the scene wipe
 * to finish, and then switches between two child panels with a pair of tab buttons. It also shows
 * or hides a badge icon on each tab. The achievement badge is read from bit pairs in the player's
 * achievement flags, and the mission badge from the flag bits of the loaded missions. Any code can
 * request a recount through the static SetMissionAndAchieveClearFlag. The next Update then reruns
 * both checks once and clears the request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AchieveCommon : MonoBehaviour
{
	public UIButton closeButton_;

	public Camera mainCamera_;

	public GameObject bgmPrefab_;

	public GameObject m_SceneTitle;

	public UIButton m_ButtonAcheive;

	public UIButton m_ButtonDailyMission;

	public GameObject m_ObjAchieveScene;

	public GameObject m_ObjDailyMissionScene;

	public GameObject missionClearIcon_;

	public GameObject achievementClearIcon_;

	private AudioFadeEffect bgm_;

	private Color m_White;

	private static bool clearFlag_;

	private void Awake()
	{
		GameContext.unloadAssets();
		// Raising the shared flag here makes the first Update recompute both badges. The icons
		// stay hidden until that check runs.
		AchieveCommon.clearFlag_ = true;
		this.missionClearIcon_.SetActive(false);
		this.achievementClearIcon_.SetActive(false);
	}

	private IEnumerator Start()
	{
		GameContext gameContext = GameContext.instance;
		GameObject bgmObj = UnityEngine.Object.Instantiate(this.bgmPrefab_) as GameObject;
		bgmObj.transform.parent = base.transform;
		this.bgm_ = bgmObj.GetComponent<AudioFadeEffect>();
		this.bgm_.play();
		AudioDB instance = GameContext.instance.mAudioDB;
		this.closeButton_.soundOnClick = instance.get(AudioDB.Category.System, (int)AudioDB.System.window_close_a);
		this.m_ButtonAcheive.soundOnClick = instance.get(AudioDB.Category.System, (int)AudioDB.System.window_open_b);
		this.m_ButtonDailyMission.soundOnClick = instance.get(AudioDB.Category.System, (int)AudioDB.System.window_open_b);
		gameContext.setMainCamera(this.mainCamera_);
		this.m_ObjAchieveScene.SetActive(true);
		this.m_ObjDailyMissionScene.SetActive(false);
		// Tab callbacks are attached only after LevelLoader no longer exists, so clicks made
		// during the wipe have no handler.
		LevelLoader.startWipeOut();
		while (LevelLoader.exist())
		{
			yield return 0;
		}
		this.closeButton_.SetValueChangedDelegate(new EZValueChangedDelegate(this.OnClickClose));
		this.m_SceneTitle.GetComponent<SpriteText>().Text = "実 績";
		this.m_ButtonAcheive.SetValueChangedDelegate(new EZValueChangedDelegate(this.OnClickAchieve));
		// The achievement panel is shown first, so its tab is disabled and gray. OnClickAchieve
		// and OnClickDailyMission swap this state later.
		this.m_ButtonAcheive.controlIsEnabled = false;
		this.m_ButtonAcheive.SetColor(Color.gray);
		this.m_ButtonDailyMission.SetValueChangedDelegate(new EZValueChangedDelegate(this.OnClickDailyMission));
		this.m_White = new Color(1f, 1f, 1f, 1f);
		this.m_ObjAchieveScene.SetActive(true);
		this.m_ObjAchieveScene.transform.parent = base.transform;
		this.m_ObjDailyMissionScene.SetActive(false);
		this.m_ObjDailyMissionScene.transform.parent = base.transform;
		this.IsAchievementFlag();
		this.IsDailyMissionFlag();
	}

	private void Update()
	{
		// clearFlag_ is static, so a request raised from another screen object (for example
		// DailyMission after a reward is claimed) is handled here once per request.
		if (AchieveCommon.clearFlag_)
		{
			this.IsAchievementFlag();
			this.IsDailyMissionFlag();
			AchieveCommon.clearFlag_ = false;
		}
	}

	private void OnDestroy()
	{
		ObjectUtil.destroyGameObject(ref this.closeButton_);
		ObjectUtil.destroyGameObject(ref this.m_ButtonAcheive);
		ObjectUtil.destroyGameObject(ref this.m_ButtonDailyMission);
		ObjectUtil.destroyGameObject(ref this.missionClearIcon_);
		ObjectUtil.destroyGameObject(ref this.achievementClearIcon_);
		if (null != this.bgm_)
		{
			// The music is stopped through stopOverScene instead of being destroyed with this
			// object, before assets are unloaded.
			this.bgm_.stopOverScene();
			this.bgm_ = null;
		}
		GameContext.unloadAssets();
		GameContext.GC();
		MainMenuCamera.LockCamera(false);
		UnityEngine.Object.Destroy(this);
	}

	private void OnClickClose(IUIObject obj)
	{
		// The recount request is dropped so that a stale flag is not acted on by a later instance
		// of this screen.
		AchieveCommon.clearFlag_ = false;
		if (MapManagerScript.exists())
		{
			UnityEngine.Object.Destroy(MapManagerScript.getInstance().gameObject);
		}
		base.StopAllCoroutines();
		GameContext.unloadAssets();
		GameContext.instance.ChangeScene(GameContext.Scene.Main);
	}

	private void OnClickAchieve(IUIObject obj)
	{
		this.m_ObjDailyMissionScene.SetActive(false);
		this.m_SceneTitle.GetComponent<SpriteText>().Text = "実 績";
		this.m_ButtonAcheive.controlIsEnabled = false;
		this.m_ButtonAcheive.SetColor(Color.gray);
		this.m_ButtonDailyMission.controlIsEnabled = true;
		this.m_ButtonDailyMission.SetColor(this.m_White);
		this.m_ObjAchieveScene.SetActive(true);
	}

	private void OnClickDailyMission(IUIObject obj)
	{
		this.m_ObjAchieveScene.SetActive(false);
		this.m_SceneTitle.GetComponent<SpriteText>().Text = "ミッション";
		this.m_ButtonDailyMission.controlIsEnabled = false;
		this.m_ButtonDailyMission.SetColor(Color.gray);
		this.m_ButtonAcheive.controlIsEnabled = true;
		this.m_ButtonAcheive.SetColor(this.m_White);
		this.m_ObjDailyMissionScene.SetActive(true);
	}

	/// <summary>
	/// Shows the achievement badge when at least one flag pair has its first bit set and its second
	/// bit clear. The first range covers 96 pairs (bits 62 to 253), with no extra check. The second
	/// range covers 100 pairs (bits 877 to 1076), and each is counted only if its index is a known
	/// achievement ID. BitArray.Get throws if the flag data holds fewer bits than the highest index
	/// read.
	/// </summary>
	public void IsAchievementFlag()
	{
		int unclaimedCount = 0;
		System.Collections.BitArray bitArray = new System.Collections.BitArray(GameContext.instance.mUserData.mPlayData.mAchievementFlag);
		AchievementParam mAchievementParam = GameContext.instance.mAchievementParam;
		for (int i = 62; i <= 252; i += 2)
		{
			if (bitArray.Get(i))
			{
				if (!bitArray.Get(i + 1))
				{
					unclaimedCount++;
				}
			}
		}
		for (int j = 877; j <= 1075; j += 2)
		{
			if (bitArray.Get(j))
			{
				if (!bitArray.Get(j + 1))
				{
					AchievementParam.AchievementInfo achievementInfo;
					if (mAchievementParam.TryGetAchievementInfo((_NetTask.ACHIEVEMENT_ID)j, out achievementInfo))
					{
						unclaimedCount++;
					}
				}
			}
		}
		if (unclaimedCount > 0)
		{
			this.achievementClearIcon_.SetActive(true);
			unclaimedCount = 0;
		}
		else
		{
			this.achievementClearIcon_.SetActive(false);
		}
	}

	/// <summary>
	/// Shows the mission badge when any mission has bit 4 set and bit 8 clear. For example, flags 5
	/// count, while flags 12 or 8 do not. Null slots and slots with mission ID 0 are skipped. The
	/// array must have at least m_MissionMax entries.
	/// </summary>
	public void IsDailyMissionFlag()
	{
		int unclaimedCount = 0;
		_NetTask.MissionInfo[] missions = GameContext.instance.mMissionInfo;
		for (int i = 0; i < DailyMissionParam.m_MissionMax; i++)
		{
			if (missions[i] == null)
			{
				continue;
			}
			if (missions[i].mMissionCore.mMissionID == 0u)
			{
				continue;
			}
			if ((missions[i].mMissionCore.mFlags & 4u) != 0u && (missions[i].mMissionCore.mFlags & 8u) == 0u)
			{
				unclaimedCount++;
			}
		}
		if (unclaimedCount > 0)
		{
			this.missionClearIcon_.SetActive(true);
			unclaimedCount = 0;
		}
		else
		{
			this.missionClearIcon_.SetActive(false);
		}
	}

	public static void SetMissionAndAchieveClearFlag(bool flg)
	{
		AchieveCommon.clearFlag_ = flg;
	}
}
