/*
 * Plays Unity's part: the game's player on an Android device. It fills the engine's scene table,
 * loads the first scene (the one holding BootLoad) and runs frames in real time, 30 a second.
 * Scenes can't be read from files, so each scene of GameContext.LevelName is built as a root object
 * named as in GameContext.SceneRootName holding the scene's Scene_* script; the engine gives every
 * reference that the scene would fill a blank placeholder; the few scene objects that scripts find by path or
 * tag (the main camera, the map manager, the quest menu) are made beside it. The boot scene also holds the object
 * "GameContext" with its sound table (a pack per category, holding a sound object per name) and the UI's camera "GUICamera", and Scene_Boot's server address
 * is the --server setting (default 127.0.0.1), its web and icon servers that host's port 55002 (the server stand-in's web pages); the common menu holds its movable parts (mover_), the match race select its three match panels,
 * the race select its race-mode list's three items and its menu list (the list its builder fills, items of a textured sprite, a text and a button). The game's data files are read from Resources,
 * copied beside the program; missing OBB files and other assets load blank, but the prefab
 * NetworkStateSyncPrefab holds its PhotonView and NetworkStateSync. The serialized arrays that a job
 * needs filled are as long as sSceneArrays says, with a blank placeholder in each slot.
 * When what is on screen changes it is printed: the active objects' texts and controls, by path (a scroll list's
 * items in the list's order).
 * Commands, one a line on stdin:
 *   tap <object path>   presses the control (button, toggle, text field) at that path, once the input takes it
 *                       (a path ending in [n]: the n-th of the objects at that path, 0 the first)
 *   type <text>         types the text into the open on-screen keyboard and closes it
 *   touch <object path> touches the screen where the main camera draws that object (its collider's middle; down one frame, up the next)
 *   drag <path> <path>  a finger down where the first object is drawn, moved over frames to where the second is (or a
 *                       screen point x,y), and up
 *   answer <n>          answers the open system dialog with its button n (0 is the first)
 *   wait <seconds>      waits before taking the next command
 *   quit
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	public const string FirstScene = "BootLoad";
	const float FrameTime = 1f / 30f;
	const int PrintEvery = 10;
	const string NoTap = "it takes no tap now";
	// a finger's touches still to come (phase and place), one a frame
	static readonly Queue<Touch> sTouches = new Queue<Touch>();
	const int UILayer = 8;	// the UI's layer (MainMenuPopupUtil.HitGUI's mask), which the UI's camera draws
	const int DragFrames = 10;

	// Scenes whose script is not named after the scene or its root object.
	static readonly Dictionary<string, string> sSceneClasses = new Dictionary<string, string> {
		{ "TrainingBoost", "Scene_InfoTrain2" },
		{ "VsChoice", "Scene_Choice" },
		{ "VsSelect", "Scene_RaseSelectVsData" },
		{ "VsHorseEntry", "Scene_VsDataHorseEntry" },
		{ "RaceMain", "Scene_RaceBefore" },
		{ "Achievement", "AchieveCommon" },
		{ "MixHorseSelect", "MixHorseSelect" },
		{ "MixHorse", "MixHorse" },
		{ "Ouen", "Ouen" },
		{ "Communication", "CommSceneScript" },
		{ "Ranking", "RankingView" },
		{ "MatchRaceSelect", "Scene_ClubRaceSelect" },
		{ "RaceList", "DataCenterRaceRecord" },
		{ "ClipImage", "ImageTest" },
	};

	// Objects of a scene, besides its root, that the game's scripts find by path or tag: level, path, script.
	static readonly object[,] sSceneObjects = {
		{ "Main", "MainMenu/MainCameraPrefab", typeof(Camera) },
		{ "Main", "MainMenu/MainCameraPrefab", typeof(MainMenuCamera) },
		{ "Main", "MapManagerPrefab", typeof(MapManagerScript) },
		{ "Main", "MapManagerPrefab/MapCollision", typeof(UIStateToggleBtn) },	// the map's collision, under its facilities (up over them while a cell is picked)
		{ "Main", "MapManagerPrefab/MapCollision", typeof(BoxCollider) },
		{ "Main", "MainMenu/MoveFacilityUIPrefab", typeof(UnitActionPanelScript) },
		{ "Communication", "Communication/horse_high_Prefab", typeof(HiHorseTexAcce) },	// the horse that CommSceneScript colours
		{ "Communication", "Communication", typeof(AudioSource) },	// its five sounds: the last two its sound effects (audioSources[3], [4])
		{ "Communication", "Communication", typeof(AudioSource) },
		{ "Communication", "Communication", typeof(AudioSource) },
		{ "Communication", "Communication", typeof(AudioSource) },
		{ "Communication", "Communication", typeof(AudioSource) },
		{ "Communication", "Main Camera", typeof(Camera) },
		{ "Communication", "Communication/touchGameObj", typeof(CommTransSyncScript) },	// the touch game, there from the start (its Start runs when the how-to shows it)
		{ "Friend", "Main Camera", typeof(Camera) },
		{ "MatchRaceSelect", "Main Camera", typeof(Camera) },	// the match race select's camera (the parking's facility, back on the map, finds it as the main one)
		{ "Friend", "MapManagerPrefab", typeof(MapManagerScript) },	// the friend's farm, built on the map as the main menu's
		{ "MoveRetire", "MoveRetire/mainCamera_", typeof(Camera) },	// the farms' lists' camera, the UI's (pixel for pixel)
		{ "DataCenter", "DataCenter/mainCamera_", typeof(Camera) },	// likewise the owner's data's
		{ "CommonMenu", "CommonMenu/ScreenPlacementLeft/QuestInfo", typeof(MainMenuQuestMenu) },
		{ "DataMatch", "DataMatch/infoHorse_", typeof(inforHorse) },
		{ "DataMatch", "DataMatch/infoHorse_/aptitude_", typeof(InformationAbilityBar) },
		{ "DataMatch", "DataMatch/infoHorse_/aptitude_/Bar0", typeof(UIAutoSprite) },
		{ "DataMatch", "DataMatch/infoHorse_/aptitude_/Bar1", typeof(UIAutoSprite) },
		{ "DataMatch", "DataMatch/infoHorse_/aptitude_/Bar2", typeof(UIAutoSprite) },
		{ "DataMatch", "DataMatch/infoHorse_/aptitude_/Bar3", typeof(UIAutoSprite) },
		{ "DataMatch", "DataMatch/infoHorse_/aptitude_/Bar4", typeof(UIAutoSprite) },
		{ "DataMatch", "DataMatch/infoHorse_/aptitude_/Bar5", typeof(UIAutoSprite) },
		{ "DataMatch", "DataMatch/infoHorse_/text/Category", typeof(SpriteText) },
		{ "RaceMain", "Main Camera", typeof(Camera) },
		{ "RaceMain", "RaceBeforeSettingPrefab", typeof(RaceBeforeSetting) },
		{ "RaceSelect", "RaceSelect/m_main_camera_obj", typeof(Camera) },	// the race modes' drum's camera, the UI's
		{ "TutorialRoom", "RaceSelect/m_main_camera_obj", typeof(Camera) },	// the tutorial room holds the race select, its camera likewise
		{ "RaceSelect", "RaceSelect/m_infor_horse_obj", typeof(inforHorse) },
		{ "RaceSelect", "RaceSelect/m_infor_horse_obj/aptitude_", typeof(InformationAbilityBar) },
		{ "RaceSelect", "RaceSelect/m_infor_horse_obj/aptitude_/Bar0", typeof(UIAutoSprite) },
		{ "RaceSelect", "RaceSelect/m_infor_horse_obj/aptitude_/Bar1", typeof(UIAutoSprite) },
		{ "RaceSelect", "RaceSelect/m_infor_horse_obj/aptitude_/Bar2", typeof(UIAutoSprite) },
		{ "RaceSelect", "RaceSelect/m_infor_horse_obj/aptitude_/Bar3", typeof(UIAutoSprite) },
		{ "RaceSelect", "RaceSelect/m_infor_horse_obj/aptitude_/Bar4", typeof(UIAutoSprite) },
		{ "RaceSelect", "RaceSelect/m_infor_horse_obj/aptitude_/Bar5", typeof(UIAutoSprite) },
		{ "RaceSelect", "RaceSelect/m_infor_horse_obj/text/Category", typeof(SpriteText) },
		{ "RaceMain", "RaceMain/m_infor_horse_obj", typeof(inforHorse) },
		{ "RaceMain", "RaceMain/m_infor_horse_obj/aptitude_", typeof(InformationAbilityBar) },
		{ "RaceMain", "RaceMain/m_infor_horse_obj/aptitude_/Bar0", typeof(UIAutoSprite) },
		{ "RaceMain", "RaceMain/m_infor_horse_obj/aptitude_/Bar1", typeof(UIAutoSprite) },
		{ "RaceMain", "RaceMain/m_infor_horse_obj/aptitude_/Bar2", typeof(UIAutoSprite) },
		{ "RaceMain", "RaceMain/m_infor_horse_obj/aptitude_/Bar3", typeof(UIAutoSprite) },
		{ "RaceMain", "RaceMain/m_infor_horse_obj/aptitude_/Bar4", typeof(UIAutoSprite) },
		{ "RaceMain", "RaceMain/m_infor_horse_obj/aptitude_/Bar5", typeof(UIAutoSprite) },
		{ "RaceMain", "RaceMain/m_infor_horse_obj/text/Category", typeof(SpriteText) },
		{ "OpenMatch", "OpenMatch", typeof(PhotonView) },	// the view that the match's chat RPC goes through
		{ "PrivateMatch", "PrivateMatch", typeof(PhotonView) },
		{ "CvCMatch", "CvCMatch", typeof(PhotonView) },
		{ "CommonMenu", "CommonMenu/ScreenPlacementTop/PassPort", typeof(PassPort) },
		{ "CommonMenu", "CommonMenu/ScreenPlacementRight/ButtonClub", typeof(UIButton) },	// the club button, where the club tutorial finds it (QuestMng.maskList)
		{ "CommonMenu", "CommonMenu/BoostDataUpdater", typeof(BoostDataUpdater) },	// the training boosts' re-fetch, under the screens that register with it
		{ "CommonMenu", "CommonMenu/MainMenu/NumTrainBoost", typeof(NumTrainBoost) },	// the count of boosted horses, under the main menu that setVisible hides and shows
		{ "Achievement", "Achievement/m_ObjAchieveScene", typeof(DataCenterAchieve) },	// the achievements' and the daily missions' panels with their scripts
		{ "Achievement", "Achievement/m_ObjDailyMissionScene", typeof(DailyMission) },
		{ "VsHorseEntry", "VsHorseEntry/scroll/Mover", typeof(Transform) },
		{ "RaceReview", "RaceReviewFsm", typeof(RaceReviewCheckScript) },	// the review's FSM with the script that its states run, its checks and its horse
		{ "RaceReview", "RaceReviewFsm/horse_high_Prefab", typeof(HiHorseTexAcce) },
		{ "RaceReview", "RaceReviewFsm", typeof(RaceReviewScript) },
		{ "VsSelect", "VS_RaceSelect/FINALButton", typeof(UIButton) },	// under the root: a root UIButton would stand for each of the scene's buttons
		{ "Stable", "Main Camera", typeof(Camera) },
		{ "SpeedTrain", "SpeedTrain/mainCamera_", typeof(Camera) },	// its camera and the farm's, the UI's (the feed and farm gachas' effect masks its layers)
		{ "Farm", "Farm/mainCamera_", typeof(Camera) },
		{ "MixHorseSelect", "MixHorseSelect/m_main_camera_obj", typeof(Camera) },	// its camera, whose ray finds the scene's collider (the help's talk steps by a touch on it)
		{ "Stable", "Feeding/horse_facial/horse_high_Prefab", typeof(HiHorseTexAcce) },
		{ "Stable", "Feeding/horse_facial", typeof(FeedSceneScript) },
		{ "Gatcha", "banner_gacha_noah", typeof(Transform) },	// the partner's banner, which Scene_Gatcha hides by name
		{ "Scene_RaceMain", "RaceMainGUI/RaceButton/AssistButtonPrefab", typeof(UIButton) },
		{ "Scene_RaceMain", "RaceMainGUI/RaceButton/AssistButtonPrefab", typeof(AssistButtonAction) },
		{ "Scene_RaceMain", "RaceMainGUI/RaceButton/AssistButtonPrefab/BtActionEffForAssistPrefab", typeof(ButtonActionEff) },
		{ "Scene_RaceMain", "RaceMainGUI/RaceButton/AssistButtonGradationBase", typeof(MeshRenderer) },
		{ "Scene_RaceMain", "RaceMainGUI/RaceButton/AssistButtonGradationBase", typeof(MeshFilter) },
		{ "Scene_RaceMain", "RaceMainGUI/RaceButton/AssistButtonGradationBase", typeof(AssistButtonGradation) },
		{ "Scene_RaceMain", "RaceMainGUI/RaceButton/AssistButtonBeatPrefab", typeof(AssistButtonBeat) },
		{ "Scene_RaceMain", "RaceMainGUI/window_under_gui_prefab/name_p01_prefab", typeof(Transform) },
		{ "Scene_RaceMain", "RaceMainGUI/window_under_gui_prefab/name_pt01_prefab", typeof(Transform) },
		{ "Scene_RaceMain", "RaceMainGUI/window_under_gui_prefab/condition_bord_prefab/control_text", typeof(SpriteText) },
		{ "Scene_RaceMain", "RaceMainGUI/window_under_gui_prefab/reg_text_prefab", typeof(SpriteText) },
		{ "Scene_RaceMain", "RaceMainGUI/window_under_gui_prefab/popular_text_prefab", typeof(SpriteText) },
		{ "Scene_RaceMain", "RaceMainGUI/window_under_gui_prefab/horse_info_text_1_prefab", typeof(SpriteText) },
		{ "Scene_RaceMain", "RaceMainGUI/window_under_gui_prefab/horse_info_text_2_prefab", typeof(SpriteText) },
		{ "Scene_RaceMain", "RaceMainGUI/window_under_gui_prefab/horse_info_text_3_prefab", typeof(SpriteText) },
		{ "Scene_RaceMain", "RaceMainGUI/window_under_gui_prefab/nameTextPrefab", typeof(SpriteText) },
		{ "Scene_RaceMain", "RaceMainGUI/window_under_gui_prefab/course_info_prefab", typeof(SpriteText) },
		{ "Scene_RaceMain", "RaceMainGUI/window_under_gui_prefab/result_number01_prefab", typeof(Transform) },
		{ "Scene_RaceMain", "RaceMainGUI/Hearts/RaceStatusHeartEffectPrefab", typeof(StatusHeartEffect) },
		{ "Scene_RaceMain", "DailyProgram/IconBlinkCtrlPrefab", typeof(IconBlinkCtrl) },
		{ "Scene_RaceMain", "DailyProgram/titlebar/condition_bord_prefab/control_text", typeof(SpriteText) },
		{ "Scene_RaceMain", "DailyProgram/titlebar/title_Text", typeof(SpriteText) },
		{ "Scene_RaceMain", "ResultProgram/IconBlinkCtrlPrefab", typeof(IconBlinkCtrl) },
		{ "Scene_RaceMain", "ResultProgram/titlebar/condition_bord_prefab/control_text", typeof(SpriteText) },
		{ "Scene_RaceMain", "ResultProgram/titlebar/condition_bord_prefab/result_caution_Text", typeof(SpriteText) },
		{ "Scene_RaceMain", "targetGUI/text_1", typeof(SpriteText) },
		{ "Scene_RaceMain", "targetGUI/text_2", typeof(SpriteText) },
		{ "Scene_RaceMain", "targetGUI/text_3", typeof(SpriteText) },
		{ "Scene_RaceMain", "targetGUI/defence", typeof(Transform) },
		{ "Scene_RaceMain", "InputSync", typeof(InputSync) },
		{ "Scene_RaceMain", "InputMng", typeof(InputMng) },	// the one that the race and its InputSync feed (NetInputSync finds it by name)
		{ "Scene_RaceMain", "InputMng", typeof(PhotonView) },	// the view that a match race's inputs go through
		{ "Scene_RaceMain", "RaceSceneCameraPrefab", typeof(RaceSceneCamera) },
		{ "Scene_RaceMain", "RaceCameraCorePrefab", typeof(Camera) },	// the race's scene: its GUI, boards and cameras that RaceModeCtrl and its parts find by path
	};

	// The action of a facility's tap panel (its right button), by the facility's type, as its prefab holds it.
	static readonly Dictionary<_NetTask.OBJECT_TYPE, FacilityUI.UNIT_ACTION_TYPE> sFacilityActions = new Dictionary<_NetTask.OBJECT_TYPE, FacilityUI.UNIT_ACTION_TYPE> {
		{ _NetTask.OBJECT_TYPE.TRAIN_POOL, FacilityUI.UNIT_ACTION_TYPE.UAT_GRADEUP },
		{ _NetTask.OBJECT_TYPE.BUILD_EXTRA_FAC, FacilityUI.UNIT_ACTION_TYPE.UAT_GRADEUP },
		{ _NetTask.OBJECT_TYPE.SCHOOL_OF_STILLATWHITE, FacilityUI.UNIT_ACTION_TYPE.UAT_RACE_LINEUP },	// a horse dropped on it goes racing; its button shows the race line-up
		{ (_NetTask.OBJECT_TYPE)120, FacilityUI.UNIT_ACTION_TYPE.UAT_DATACENTER },	// the example's data center (its table row's category)
		{ (_NetTask.OBJECT_TYPE)113, FacilityUI.UNIT_ACTION_TYPE.UAT_COMMUNICATION },	// the example's communication facility (likewise): the horse last picked goes there
		{ _NetTask.OBJECT_TYPE.TRAINING_CENTER, FacilityUI.UNIT_ACTION_TYPE.UAT_TRAINING_CENTER },	// the training center: the tutorial room
		{ (_NetTask.OBJECT_TYPE)114, FacilityUI.UNIT_ACTION_TYPE.UAT_WORSHIP },	// the example's other facilities (their table rows' categories), each with its action
		{ (_NetTask.OBJECT_TYPE)115, FacilityUI.UNIT_ACTION_TYPE.UAT_FARM },
		{ (_NetTask.OBJECT_TYPE)116, FacilityUI.UNIT_ACTION_TYPE.UAT_SHOP },
		{ (_NetTask.OBJECT_TYPE)117, FacilityUI.UNIT_ACTION_TYPE.UAT_BUS },
		{ (_NetTask.OBJECT_TYPE)118, FacilityUI.UNIT_ACTION_TYPE.UAT_PARKING },
		{ (_NetTask.OBJECT_TYPE)119, FacilityUI.UNIT_ACTION_TYPE.UAT_AROUSAL },
		{ (_NetTask.OBJECT_TYPE)121, FacilityUI.UNIT_ACTION_TYPE.UAT_MEMORIAL_CENTER },
		{ _NetTask.OBJECT_TYPE.TRAIN_FOREST, FacilityUI.UNIT_ACTION_TYPE.UAT_FOREST },
		{ _NetTask.OBJECT_TYPE.VS_CUP_RACE_COURSE, FacilityUI.UNIT_ACTION_TYPE.UAT_VSCUP },
	};

	// Serialized arrays as long as the scenes and prefabs hold them (a number, or an enum's count): class, field,
	// length. Each slot gets a blank placeholder. A row whose field is a type name gives a prefab's script that
	// many children with a component of that type (what GetComponentsInChildren finds).
	static readonly object[,] sSceneArrays = {
		{ "Renderer", "materials", 6 },	// a scene's meshes: the horse's body has six parts (HiHorseTexAcce reads up to materials[5])
		{ "MapManagerScript", "trainPrefabs_", _NetTask.OBJECT_TYPE.TRAIN_NUM - _NetTask.OBJECT_TYPE.TRAIN_CORN - 1 },
		{ "UnitCursorManagerScript", "CursorGreen", 16 },
		{ "RaceSEAudioManager", "AudioObjects", typeof(RaceSEAudioManager.SE) },	// a sound an SE, played by the enum
		{ "RaceAisacAudioManager", "AudioObjects", typeof(RaceAisacAudioManager.ID) },	// a sound an ID: the gallops and cheers
		{ "UnitCursorManagerScript", "CursorRed", 16 },
		{ "HorseCardBase", "CardTextures_", 8 },	// a frame a rarity, DOCMParam.GetHorseRarity's 0..7
		{ "HorseCardBase", "CardRealTextures_", 9 },	// a frame an item rarity, C..SLE+ as MixPanelPrefab names them
		{ "MixHorse", "mixHorseCard", 3 },	// the helper cards A, B and C (ITEM_HORSE_1..3)
		{ "MixHorse", "AudioPackMixHorse", 7 },	// a sound an AudioPackMixHorseSE, gold card to laser
		{ "HorseCardBase", "CardRetireTextures_", 8 },	// a retired horse's frame a rarity (the stalking's item horses)
		{ "CategoryIconHolderSimple", "categoryIcons_", typeof(CategoryIconHolderSimple.CategoryIcon) },
		{ "InformationAbilityBar", "UIAutoSprite", 7 },	// six ability bars after a first that is no bar (its set)
		{ "CategoryIconHolder", "categoryIcons_", typeof(CategoryIconHolder.CategoryIcon) },
		{ "FeedHorseAbility", "progressAbility_", 6 },	// start, corner, box, compe, tenac, agility
		{ "HorseButtonUI2", "abilityBars_", 6 },	// start, corner, box, compe, tenac, agility
		{ "PullDownMenu", "menuButtons_", 11 },	// the farm and its ten extra farms (Scene_MoveRetire.numHorses_)
		{ "Scene_AutoTrain", "heart_", 16 },	// a heart a level of GrowParam.mLevelTbl
		{ "Scene_Harness", "menuItems_", 3 },	// mask, bandage, shadow roll: its category tables
		{ "Scene_Harness", "panelScrolls_", 3 },
		{ "ClubBBSView", "tabs_", 3 },	// club, global threads, match chat
		{ "ClubBBSView", "panels_", 3 },
		{ "RaceClubInfo", "memberInfoes_", 8 },	// a row a horse of the club shown (RaceClubInfo.MaxHorse)
		{ "RaceClubMemberInfo", "abilities_", 6 },	// start, corner, box, compe, tenac, agility
		{ "Scene_RaceSelect", "panels_", 14 },	// a panel per menu item: the top, five grades and the promotion, maiden, allowance, friend, special, event, beginner, gathering
		{ "Scene_RaceSelect", "m_ticket_prefab", 5 },	// turf, dirt, special turf, special dirt, the tutorial room's ticket
		{ "ClubMain", "tabs_", 3 },	// league, members, the leader's management
		{ "ClubMain", "panels_", 3 },
		{ "ClubMain", "members_", 8 },	// a club's 8 members (ClubData.mMember)
		{ "ClubChangeLeader", "members_", 8 },
		{ "Scene_InfoFriend", "scrolls_", 5 },	// one a panel, Panel.None aside
		{ "InfoLastRaceResultEntry", "colorPrefab_", typeof(InfoLastRaceResultEntry.Type) },	// a last race's row's colour a Type: mine, friend, rival, CPU
		{ "CommCamScript", "mTgtTransform", 4 },	// a target a camera position (camID 0..3)
		{ "CommSceneScript", "audioSE_", 2 },	// its two sound effects
		{ "CommTransSyncScript", "collisionUnit", 28 },	// the touch game's chips (MODE_ACTION_Init's lists of chips reach 27)
		{ "CommTransSyncScript", "HeartTouchObj", 3 },	// a heart to touch a difficulty (bronze, silver, gold)
		{ "PlayDataBase", "ownerRankPrefabs_", DOCMParam.MaxOwnerRank + 1 },	// one a rank, 0 to MaxOwnerRank
		{ "Scene_Item", "panelScrolls_", 10 },	// a panel a depot category (its title tables)
		{ "Scene_Item", "menuItems_", 10 },
		{ "Scene_Item", "filterTabs_", 9 },	// all horses, then one a rarity (MaxHorseRarity)
		{ "ShopPriceMenuBuilder", "m_bg", 2 },	// two backgrounds, in turn
		{ "BreedingSelectDrink", "buttons", 6 },	// the remedy, bomb, AT, CP, medal and niboshi buttons
		{ "BreedingSelectDrink", "material_ArousalBtn", 2 },	// the two chosen abilities' plates
		{ "BreedingSelectDrink", "title_", 2 },
		{ "RaceBGMAudioManager", "BGMPrefabs", typeof(RaceBGMAudioManager.BGM) },	// a tune a BGM, indexed by it (Num counted too)
		{ "Scene_DataMatch", "menus_", 4 },	// a menu and a panel a race type (TypeNum)
		{ "Scene_DataMatch", "panels_", 4 },
		{ "Scene_SpeedTrain", "facilityButtons_", 9 },	// a button a training facility (its slot constants)
		{ "Scene_SpeedTrain", "upFoodIcons_", 6 },	// an icon an ability, as the result panel's bars
		{ "Scene_SpeedTrain", "upIcons_", 6 },
		{ "StableMenuBase", "legTypes_", 5 },	// TrainingLegType.Leg's five types
		{ "TrainingLegType", "texType_", 5 },	// Leg's five types
		{ "TrainingLegType", "texTypeW_", 5 },
		{ "TrainingResultPanel", "abilityBars_", 6 },	// its NumAbilities
		{ "TrainingResultPanel", "blueSubBars_", 6 },
		{ "TrainingResultPanel", "effectBars_", 6 },
		{ "TrainingResultPanel", "subBars_", 6 },
		{ "TrainingSelect", "abilities_", 6 },	// the map's training: start, corner, box, compe, tenac, agility
		{ "TrainingSelect", "subBars_", 6 },
		{ "TrainingResult", "resultLogoPrefabs_", 3 },	// a logo a result, up to MaxTrainResult
		{ "RaceReviewCheckScript", "welcomeComment", 10 },	// a welcome a ResultAction, each of one comment
		{ "RaceReviewWelComment", "comment", 1 },
		{ "LeagueInformation", "m_tris", 8 },	// a mark per league 1-6, then the triangle's two corners
		{ "LeagueInformation", "bar_", 4 },
		{ "LeagueInformation", "leagueRanks_", 3 },	// the league below, this one, the one above
		{ "LeagueInformation", "rewardNames_", 4 },
		{ "LeagueInformation", "leagueRewards_", 7 },	// those three and the master league's four
		{ "LeagueRewardSet", "rewards_", 5 },	// the five ranks of a league's reward (LeagueRewardByLeague.mRank)
		{ "LeagueInformation", "position_", 7 },	// by CLUB_LEAGUE, 1-6
		{ "LeagueInformation", "rankRange_", 4 },
		{ "ClubLeagueResult", "chara_", 4 },	// promoted, stayed, demoted, stayed in the master league
		{ "Scene_OpenMatch", "members_", 8 },	// an open room's players (DOCMNetClient.MaxOpenMatchNumPlayers)
		{ "Scene_PrivateMatch", "members_", 16 },	// a private room's players (DOCMNetClient.MaxNumPlayers)
		{ "Scene_CvCMatch", "members_", 8 },	// the club's room (DOCMNetClient.MaxOpenMatchNumPlayers), a club's 8 members
		{ "MatchHorseInfo", "abilityBars_", 6 },	// start, corner, box, compe, tenac, agility
		{ "MatchHorseInfo", "speedShoes_", 4 },	// a shoe two potential steps, as HorseInfoPopup's
		{ "MatchHorseInfo", "staminaShoes_", 4 },
		{ "MatchHorseInfo", "sharpShoes_", 4 },
		{ "MatchHorseInfo", "gutShoes_", 4 },
		{ "Scene_RaseSelectVsData", "rank", 5 },	// a group's rank texture, as the horse entry's rank00..04
		{ "Scene_RaseSelectVsData", "panels_", 3 },	// a panel a time of day: morning, noon, night (onClickDay 0..2)
		{ "MainMenuQuestMenu", "QuestIconPrefabs", 7 },	// one a quest type up to QUEST_TYPE_NORMAL_6, as createQuestIcon clamps it
		{ "DataCenterRaceRecord", "menuItems_", 4 },	// the grades G1, G2, G3 and open, as updateLoad reads them
		{ "DataCenterRaceRecord", "panelScrolls_", 4 },
		{ "VsRewardView", "tabs_", 3 },	// three reward tabs (setTab clamps to 0..2)
		{ "VsRewardView", "panels_", 3 },
		{ "Scene_RaseSelectVsData", "m_ticket_prefab", 2 },	// turf and dirt tickets (getTicketTypeIndex)
		{ "DataCenterSRA", "menuItems_", typeof(Scene_DataCenter.Grade) },	// a menu and a panel a rarity, as updateLoad takes the index
		{ "DataCenterSRA", "panelScrolls_", typeof(Scene_DataCenter.Grade) },
		{ "HorseAccessary2", "m_harness_prefab", 7 },	// bridle, menko, shadow roll, ear, front hair, face mark, cheek pieces (callStart's harness index 0..6)
		{ "RaceModeCtrl", "m_name_p_prefab", 7 },	// the result's horse faces for numbers 3-16, two a face (convUnum2namep)
		{ "RaceModeCtrl", "m_name_pt_prefab", 15 },	// numbers 2-16 (unum - 2)
		{ "RaceModeCtrl", "m_result_number_prefab", 15 },	// ranks 2-16
		{ "RaceModeCtrl", "m_number_obj", 16 },	// a number a horse
		{ "RaceModeCtrl", "m_rewardlist_obj", 3 },	// the three reward lists
		{ "RaceModeCtrl", "m_rank_prefab", 16 },	// a rank a place
		{ "RaceProgramListEntry", "arrows_", 5 },	// an arrow a leg type (set loops the five)
		{ "ShoukakusenMixer", "m_data", typeof(ShoukakusenMixer.Type) },	// the race's title band, a prefab a Type
		{ "BAP_GachaEffectManager", "audioclips", 11 },	// a sound an AudioPackKakuhenSE, whip to cut-in
		{ "BAP_GachaEffectManager", "AudioPackKakuhen", 11 },
		{ "BAP_GachaEffectManager", "m_mat", 6 },	// a jockey's material an item rarity R..SLE+ (SetMaterialMyHorse's val - 3)
		{ "HorseAccessary3", "m_harness_prefab", 7 },	// bridle, menko, shadow roll, ear, front hair, face mark, cheek pieces (callStart's harness index 0..6)
		{ "BAP_GatchaGetMulti", "drawInfoTex", 2 },	// the kakuhen's state, then the normal draw's
		{ "Scene_Gatcha", "menuItems_", typeof(Scene_Gatcha.MenuIndex) },	// a menu item and a panel a MenuIndex
		{ "Scene_Gatcha", "panelScrolls_", typeof(Scene_Gatcha.MenuIndex) },
		{ "Scene_Gatcha", "panels_", typeof(Scene_Gatcha.MenuIndex) },
		{ "Scene_Gatcha", "filterTabs_", 6 },	// all, then the five monthly tickets (filterLeagueGatcha's tabs 1..5)
		{ "QUEST_TUTORIAL_100", "textures_", 9 },	// a picture a dialog, count 0 to 8 (createDialog)
		{ "OwnerRankBonusNext", "rewardText_", 5 },	// the next rank's five rewards (mOwnerClassReward 8..12)
		{ "BAP_GachaItemPopup", "CardRealTextures_", 9 },	// the drawn card's frame an item rarity, as HorseCardBase's
		{ "BAP_GachaEffectManager", "m_goalObjs", 2 },	// the goal boards that pass behind the racing horses while a card opens
		{ "Scene_Shop", "menuItems_", 6 },	// a menu item, a panel and its list a category (CategoryTitleTable)
		{ "Scene_Shop", "panelScrolls_", 6 },
		{ "Scene_Shop", "panels_", 6 },
		{ "Scene_Shop", "filterTabs_", 4 },	// all, then the three categories of the recommended sets (filterSpecial's tabs 1..3)
		{ "HorseInfoPopup", "abilities_", 6 },	// start, corner, box, compe, tenac, agility
		{ "HorseInfoPopup", "speedShoes_", 4 },	// a shoe two potential steps (GetPotentialDigital's 1..8 >> 1)
		{ "HorseInfoPopup", "staminaShoes_", 4 },
		{ "HorseInfoPopup", "sharpShoes_", 4 },
		{ "HorseInfoPopup", "gutShoes_", 4 },
		{ "HorseInfoPopup", "arousal_material", 5 },	// AT, CP, bomb, medal, niboshi (the evolution bonuses' ids 0..4)
		{ "HorseInfoPopup", "abilityHelps_", 7 },	// a help an ability (HorseAbilityHelp.onClickAbility's 0..5, then its last)
		{ "HorseInfoPopup", "potentialHelps_", 5 },	// a help a potential (onClickPotential's 0..3, then its last)
		{ "RetireInfoBase", "abilityHelps_", 7 },	// as HorseInfoPopup's
		{ "RetireInfoBase", "potentialHelps_", 5 },
		{ "MainMenuSRARetirePopup", "abilityHelps_", 7 },
		{ "MainMenuSRARetirePopup", "potentialHelps_", 5 },
		{ "HorseAbilityHelp", "textureAbilities_", 7 },	// a picture a help, as the helps above
		{ "HorseAbilityHelp", "texturePotential_", 5 },
		{ "HorseAbilityHelp", "textureFrontRunner_", 6 },	// a picture a page of a leg type's help (LegTypeHelpMaxCount)
		{ "HorseAbilityHelp", "textureStartDash_", 6 },
		{ "HorseAbilityHelp", "textureLastSpurt_", 6 },
		{ "HorseAbilityHelp", "textureStretchRunner_", 7 },	// its seven pages
		{ "HorseAbilityHelp", "textureAlmighty_", 2 },	// its two pages
		{ "HorseHistory", "names_", 30 },	// an entry an ancestor, four generations (PedigreeData.mData)
		{ "HorseHistory", "levels_", 30 },
		{ "HorseHistory", "rarities_", 30 },
		{ "HorseHistory", "groundLegTypes_", 30 },
		{ "MainMenuSRAPopupBase", "CardTextures_", 8 },	// as HorseCardBase's: a frame a rarity
		{ "MainMenuSRAPopupBase", "Card2HTextures_", 8 },
		{ "MainMenuSRAPopupBase", "CardRealTextures_", 9 },	// a frame an item rarity
		{ "MainMenuSRAPopupBase", "CardRetireTextures_", 8 },
		{ "OuenHorseInfoPopup", "statusBackground", 16 },	// a background a gate (mGateNo 1..16)
		{ "OuenHorseInfoPopup", "abilities_", 6 },	// as HorseInfoPopup's
		{ "OuenHorseInfoPopup", "speedShoes_", 4 },
		{ "OuenHorseInfoPopup", "staminaShoes_", 4 },
		{ "OuenHorseInfoPopup", "sharpShoes_", 4 },
		{ "OuenHorseInfoPopup", "gutShoes_", 4 },
		{ "OuenHorseInfoPopup", "arousal_material", 5 },
		{ "PurchaseABettingTicket", "tickets_", 3 },	// the betting panel's rows
		{ "OuenBettingticket", "_material", 2 },	// a number's button off, on
		{ "Scene_InfoTrain2", "perfectProgress_", 9 },	// a bar, a name and a rate a training facility T0..T8 (initPerfectChances' text ids)
		{ "Scene_InfoTrain2", "facilityTexts_", 9 },
		{ "Scene_InfoTrain2", "facilityRates_", 9 },
		{ "TrainingLevelUpEffect", "kirakiraObj", 2 },	// the expanding rectangle and text panels, in turn
		{ "TrainXPUp", "kirakiraObj", 2 },	// the XP gain's sparkles, likewise
		{ "Scene_InfoUseItemForHorse", "useItemForHorseListEntryPrefabs_", typeof(Scene_InfoUseItemForHorse.USE_ITEM_TYPE) },	// a list row a use-item type
		{ "ImageTest", "selectFrames_", 4 },	// the icon's clip: its masks left, right, above, below and their outline bars
		{ "ImageTest", "frameLines_", 4 },
		{ "ClubHelp", "icons_", ClubHelp.NumSeq },	// an icon a page of the club's help
	};

	// Scenes that the game loads by their own file name (Scene_Farm's sequences, Scene_RaceBefore's race):
	// scene, root object, script.
	static readonly string[][] sSubScenes = {
		new string[] { "Scene_Breed", "Breed", "SeqBreeding" },
		new string[] { "Scene_Stalk", "Stalk", "SeqStalking" },
		new string[] { "Scene_RaceMain", "RaceModeCtrl", "RaceModeCtrl" },
	};

	public static void Main(string[] args)
	{
		string server = "127.0.0.1";
		for (int i = 0; i + 1 < args.Length; i++) {
			if (args[i] == "--server") {
				server = args[i + 1];
			}
		}
		Console.OutputEncoding = Encoding.UTF8;
		ConcurrentQueue<string> commands = new ConcurrentQueue<string>();
		Thread reader = new Thread(() => {
			string line;
			while ((line = Console.ReadLine()) != null) {
				commands.Enqueue(line.Trim());
			}
		});
		reader.IsBackground = true;
		reader.Start();

		Start(server);
		Stopwatch clock = Stopwatch.StartNew();
		double waitUntil = 0;
		string shown = null;
		// a tap that the input lock refused (a task's indicator) is tried again each frame, up to 5 seconds
		string retry = null;
		double retryUntil = 0;
		for (int frame = 0; !Application.sQuitRequested; frame++) {
			string command;
			if (retry != null) {
				string result = Run(retry);
				if (result != NoTap || clock.Elapsed.TotalSeconds > retryUntil) {
					Console.WriteLine("> " + retry + ": " + result);
					retry = null;
				}
			}
			while (retry == null && clock.Elapsed.TotalSeconds >= waitUntil && commands.TryDequeue(out command)) {
				if (command.StartsWith("wait ")) {
					waitUntil = clock.Elapsed.TotalSeconds + double.Parse(command.Substring(5));
				} else if (command == "quit") {
					Engine.Quit();
					return;
				} else if (command.StartsWith("tap ")) {
					retry = command;
					retryUntil = clock.Elapsed.TotalSeconds + 5;
				} else if (command.Length > 0) {
					Console.WriteLine("> " + command + ": " + Run(command));
				}
			}
			TouchStep();
			Engine.Step(FrameTime);
			if (frame % PrintEvery == 0) {
				string screen = Screen();
				if (screen != shown) {
					Console.Write("--- screen (" + string.Join(", ", SceneManager.sLoaded) + ") ---\n" + screen);
					shown = screen;
				}
			}
			int sleep = (int)((frame + 1) * FrameTime * 1000 - clock.ElapsedMilliseconds);
			if (sleep > 0) {
				Thread.Sleep(sleep);
			}
		}
		Engine.Quit();
	}

	/// Fills the scene table and loads the first scene.
	public static void Start(string server)
	{
		Application.sPlatform = RuntimePlatform.Android;
		Resources.sFolder = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");
		for (int a = 0; a < sSceneArrays.GetLength(0); a++) {
			object length = sSceneArrays[a, 2];
			Placeholder.sArrayLengths[(string)sSceneArrays[a, 0] + "." + (string)sSceneArrays[a, 1]] = length is Type ? Enum.GetNames((Type)length).Length : (int)length;
		}
		// the common dialog's prefab holds its mask as the child MaskPrefab (Scene_Box finds it by that name)
		CommonDialog dialog = ((GameObject)Resources.Load("CommonDialog")).GetComponent<CommonDialog>();
		dialog.collisionMask_.name = "MaskPrefab";
		// and its buttons call the handlers that it keeps for them
		foreach (string button in new string[] { "button0_:OnClickButton0", "button1_:OnClickButton1", "close_:OnClickClose" }) {
			UIButton control = (UIButton)typeof(CommonDialog).GetField(button.Split(':')[0]).GetValue(dialog);
			control.scriptWithMethodToInvoke = dialog;
			control.methodToInvoke = button.Split(':')[1];
		}
		Placeholder.sValues["RaceSEAudioManager.m_is_se"] = true;	// the race's SE prefab queues its sounds (an SE plays again while it sounds)
		Placeholder.sValues["ShopPriceMenuBuilder.m_bg"] = new GameObject[] { DrumItem("number0"), DrumItem("number1") };	// a number drum's items, in turn
		// a drum dialog's two drums side by side, the right one builder0_, each showing one item
		Placeholder.sValues["SellDialog.builder0_"] = (Func<GameObject, object>)(dialog => Drum(dialog, "builder0_", 100f));
		Placeholder.sValues["SellDialog.builder1_"] = (Func<GameObject, object>)(dialog => Drum(dialog, "builder1_", -100f));
		Placeholder.sValues["GatchaSet.parent_"] = null;	// a lottery's draw sets: the lottery sets itself as their parent
		Placeholder.sValues["Lottery.buyButton_"] = null;	// a lottery's buy buttons are its draw sets'
		// a goal board runs from left to right across the screen, passing the point where the horses slow and the goal
		Placeholder.sValues["BAP_MoveBGObject.m_pos1"] = new Vector3(-800f, 0f, 0f);
		Placeholder.sValues["BAP_MoveBGObject.m_pos2"] = new Vector3(800f, 0f, 0f);
		Placeholder.sValues["BAP_MoveBGObject.m_scalePos"] = new Vector3(0f, 0f, 0f);
		Placeholder.sValues["BAP_MoveBGObject.m_goalPos"] = new Vector3(200f, 0f, 0f);
		Placeholder.sValues["RaceModeCtrl.ResultListEntryPrefab"] = Placeholder.Asset("result");	// the result list's row (a row finds the first as "result(Clone)")
		Placeholder.sValues["AssistButtonGradation.m_assist_button_obj"] = (Func<GameObject, object>)(grad => grad.transform.parent.Find("AssistButtonPrefab").gameObject);	// the assist button beside it
		// the club info's button panels (a match's, a replay's) and its time's frame, each shown or hidden as a whole
		foreach (string panel in new[] { "0", "1" }) {
			foreach (string name in new[] { "buttonChangeClub" + panel + "0_", "buttonChangeClub" + panel + "1_", "buttonGateIn" + panel + "_" }) {
				Placeholder.sValues["RaceClubInfo." + name] = Framed("buttons" + panel, name, typeof(UIButton));
			}
		}
		Placeholder.sValues["RaceClubInfo.textTime_"] = Framed("time", "textTime_", typeof(SpriteText));
		Placeholder.sValues["TicketDataMatch.lockText_"] = Framed("lockMask_", "lockText_", typeof(SpriteText));	// a data match ticket's race conditions, shown with its mask (onClickLockShow)
		for (int i = 1; i <= 5; i++) {
			string slot = "entryHorse" + i;	// the VS data horse entry's slot shows its horse: horseN is entryHorseN's (allCancelOnclick hides them)
			Placeholder.sValues["Scene_VsDataHorseEntry.horse" + i] = (Func<GameObject, object>)(entry => Placeholder.Blank((GameObject)typeof(Scene_VsDataHorseEntry).GetField(slot).GetValue(entry.GetComponent<Scene_VsDataHorseEntry>()), typeof(MatchHorseInfo)));
		}
		Placeholder.sValues["UIStateToggleBtn.states"] = (Func<GameObject, object>)(toggle => new TextureAnim[toggle.name == "buttonSort_" ? (int)GameStatic.SortFoodType.Num : 0]);	// speed training's sort toggle holds a state an order (SortFoodType); others learn theirs by name
		Placeholder.sValues["UITextField.maxLength"] = GameStatic.MaxCommentLength;	// a text field's length (CustomTextField keeps no more of what is typed)
		// the match race select's dialogs, which it finds by their prefabs' names
		Placeholder.sValues["Scene_ClubRaceSelect.clubRoomIDDialogPrefab_"] = Placeholder.Asset("ClubIDDialogPrefab");
		Placeholder.sValues["Scene_ClubRaceSelect.privateInviteDialogPrefab_"] = Placeholder.Asset("PrivateInviteDialogPrefab");
		// the flashing texts' red (FlashingSprite), up from the dark red that it rests at and back, in a second
		Placeholder.sValues["Flashing.curve_"] = new AnimationCurve(new Keyframe(0f, 1f, 0f, 0f), new Keyframe(0.5f, 0.3f, 0f, 0f), new Keyframe(1f, 1f, 0f, 0f));	// a flashing button's alpha, down and back in a second
		Placeholder.sValues["FlashingSprite.curve_"] = new AnimationCurve(new Keyframe(0f, 0.3294118f, 0f, 0f), new Keyframe(0.5f, 1f, 0f, 0f), new Keyframe(1f, 0.3294118f, 0f, 0f));
		// a facility's button is its prefab's root, beside its collider; its tap panel holds the facility's action
		Placeholder.sValues["FacilityUI.mButton"] = (Func<GameObject, object>)(facility => facility.GetComponent<UIStateToggleBtn>());
		Placeholder.sValues["FacilityUI.mActionPanel"] = (Func<GameObject, object>)TapPanel;
		// its grades' collision: a block of one unit, three cells a side from the facility's corner cell (its mesh
		// named by its size in blocks, as the map reads it)
		Placeholder.sValues["FacilityUI.mfacilityLevelList"] = (Func<GameObject, object>)(facility => {
			Mesh block = new Mesh { name = "block_1x1" };
			block.vertices = new Vector3[] {
				MapManagerScript.mMatrix.MultiplyPoint(new Vector3(-3f, 0f, 0f)), MapManagerScript.mMatrix.MultiplyPoint(new Vector3(0f, 1f, 0f)),
				MapManagerScript.mMatrix.MultiplyPoint(new Vector3(-3f, 0f, 3f)), MapManagerScript.mMatrix.MultiplyPoint(new Vector3(0f, 0f, 3f)),
			};
			block.RecalculateBounds();
			FacilityPrefabLevelList[] grades = new FacilityPrefabLevelList[Enum.GetNames(typeof(MapManagerScript.BuildLevelType)).Length];
			for (int g = 0; g < grades.Length; g++) {
				grades[g] = new FacilityPrefabLevelList { collision = block };
			}
			return grades;
		});
		// the grade-up panel's prefab holds its script, whose OK and cancel buttons call it
		Placeholder.sValues["MapManagerScript.mUnitGradeUpPanelObj"] = Prefab("mUnitGradeUpPanelObj", typeof(MapUnitGradeUpPanelScript));
		Placeholder.sValues["MapUnitGradeUpPanelScript.ok_"] = Button("ok_", typeof(MapUnitGradeUpPanelScript), "isOKButton");
		Placeholder.sValues["MapUnitGradeUpPanelScript.cancel_"] = Button("cancel_", typeof(MapUnitGradeUpPanelScript), "isCANCELButton");
		// the land buyer's prefab (the depot's deed of land) holds its script, whose OK and cancel buttons call it
		Placeholder.sValues["Scene_Item.mapFieldBuyPrefab_"] = Placing("mapFieldBuyPrefab_", typeof(MapFieldBuyScript));
		// the building's prefab (the shop's or depot's facility) likewise
		Placeholder.sValues["Scene_Shop.facilityBuildPrefab_"] = Placing("facilityBuildPrefab_", typeof(MapUnitBuildScript));
		Placeholder.sValues["Scene_Item.mapUnitBuildPrefab_"] = Placing("mapUnitBuildPrefab_", typeof(MapUnitBuildScript));
		Placeholder.sValues["MapUnitBuildScript.ok_"] = Button("ok_", typeof(MapUnitBuildScript), "isOKButton");
		Placeholder.sValues["MapUnitBuildScript.cancel_"] = Button("cancel_", typeof(MapUnitBuildScript), "isCANCELButton");
		Placeholder.sValues["MapFieldBuyScript.mPanelOkButton"] = (Func<GameObject, object>)(buyer => ((UIButton)Button("mPanelOkButton", typeof(MapFieldBuyScript), "isOKButton")(buyer)).gameObject);
		Placeholder.sValues["MapFieldBuyScript.mPanelCancelButton"] = (Func<GameObject, object>)(buyer => ((UIButton)Button("mPanelCancelButton", typeof(MapFieldBuyScript), "isCANCELButton")(buyer)).gameObject);
		// a facility's details hold their to-depot button in the frame that they show for a facility that can go to the depot (a decoration)
		Placeholder.sValues["MainMenuFacilityPopup.toDepot_"] = Framed("DepotButtonObj", "toDepot_", typeof(UIButton));
		Placeholder.sValues["MainMenuFacilityPopup.DepotButtonObj"] = (Func<GameObject, object>)(popup => popup.transform.Find("DepotButtonObj").gameObject);
		Placeholder.sValues["MainMenuFacilityPopup.canRemoveCategory"] = new ObjectParam.OBJECT_CATEGORY[] {
			ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_DECORATION_AP_EFF, ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_DECORATION_FLOWER,
			ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_DECORATION_TREE, ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_DECORATION_OTHER };
		Placeholder.sValues["FacilityUI.mActionPanelObj"] = null;	// its tap panel, made when it is tapped
		Placeholder.sValues["MapManagerScript.FriendPanelObject"] = null;	// the owner's map: a facility's own tap panel, not a friend's
		Placeholder.sValues["SeqTraining.facility_"] = null;	// the training's prefab holds no facility: the map sets the one dropped on
		Placeholder.sValues["TrainXPUp.totalTime_"] = 2f;	// the XP gain shows as long as SeqXPUp waits (TrainXPUpTime)
		Placeholder.sValues["Scene_MainMenu.mainCamera_"] = (Func<GameObject, object>)(menu => menu.transform.Find("MainCameraPrefab").GetComponent<Camera>());	// the main menu's camera over the map
		Placeholder.sValues["DataCenterRaceRecord.parent_"] = null;	// the race list's scene holds no data center (it is loaded over one, or alone)
		Placeholder.sValues["OuenHorseInfoPopup.parent_"] = null;	// the yells' horse popup is a prefab: it holds no scene's common menu
		// the yells' dancing table, which its betting panel's parts find as "/DancingTable(Clone)/PurchaseABettingTicket": the panel
		// is one object with its script, its rows numbered from 1 by their place, its number pad holds its script and finds the panel
		Placeholder.sValues["Ouenticket.prefab_Dancing_table_odds"] = Placeholder.Asset("DancingTable");
		Placeholder.sValues["DancingTable.PurchaseABettingTicket"] = (Func<GameObject, object>)(table => table.transform.Find("PurchaseABettingTicket").gameObject);
		Placeholder.sValues["DancingTable.PurchaseABettingTicket_base"] = (Func<GameObject, object>)(table => table.transform.Find("PurchaseABettingTicket").gameObject);
		Placeholder.sValues["DancingTable.PurchaseABettingTicketCode"] = (Func<GameObject, object>)(table => table.transform.Find("PurchaseABettingTicket").GetComponent<PurchaseABettingTicket>());
		Placeholder.sValues["OuenBettingticket.ID"] = (Func<GameObject, object>)(row => int.Parse(row.name.Substring("tickets_".Length)) + 1);
		Placeholder.sValues["PurchaseABettingTicket.calculation_"] = (Func<GameObject, object>)(panel => Placeholder.Blank(Placeholder.Child(panel, "calculation_"), typeof(calculation)).gameObject);
		Placeholder.sValues["calculation.DancingTable"] = null;
		// the data center's race records' and SRA's menu items (a tab a grade, a rarity): each a list item holding its button
		foreach (string items in new string[] { "DataCenterRaceRecord.menuItems_", "DataCenterSRA.menuItems_" }) {
			string field = items;
			Placeholder.sValues[field] = (Func<GameObject, object>)(owner => {
				GameObject[] made = new GameObject[Placeholder.sArrayLengths[field]];
				for (int m = 0; m < made.Length; m++) {
					made[m] = ListItem("menuItems_" + m, owner.transform);
				}
				return made;
			});
		}
		// the shops and gachas inside other screens (prefabs of Scene_Shop's subclasses) hold a page a title of theirs:
		// a menu item (a list item holding its button), a panel and its list a page
		foreach (string shop in new string[] { "SpeedTrainShop:4", "FeedShopDialog:3", "FarmShopDialog:3", "FeedGatchaDialog:2", "FarmGatchaDialog:2" }) {
			string name = shop.Split(':')[0];
			int pages = int.Parse(shop.Split(':')[1]);
			Placeholder.sValues[name + ".menuItems_"] = (Func<GameObject, object>)(owner => Pages(pages, p => ListItem("menuItems_" + p, owner.transform)));
			Placeholder.sValues[name + ".panels_"] = (Func<GameObject, object>)(owner => Pages(pages, p => Placeholder.Child(owner, "panels_" + p)));
			Placeholder.sValues[name + ".panelScrolls_"] = (Func<GameObject, object>)(owner => Pages(pages, p => (UIScrollList)Placeholder.Blank(Placeholder.Child(owner, "panelScrolls_" + p), typeof(UIScrollList))));
		}
		// the feed and the farm's gachas draw through the gacha scene's draw sequence; its effect holds its own horse camera
		Placeholder.sValues["FeedGatchaDialog.seqGatchaPrefab_"] = (Func<GameObject, object>)(owner => GatchaSeq());
		Placeholder.sValues["FarmGatchaDialog.seqGatchaPrefab_"] = (Func<GameObject, object>)(owner => GatchaSeq());
		Placeholder.sValues["BAP_GachaEffectManager.m_horseCamera"] = (Func<GameObject, object>)(effect => Placeholder.Blank(Placeholder.Child(effect, "m_horseCamera"), typeof(Camera)));
		// the feeding menu's food card holds its FeedFoodCard on a child (the menu lists the card, the child's parent),
		// and the card itself no other script
		GameObject foodCard = Placeholder.Asset("foodCardPrefab_");
		Placeholder.Blank(Placeholder.Child(foodCard, "foodCard"), typeof(FeedFoodCard));
		foodCard.mPlaceholder = false;
		Placeholder.sValues["FeedMenu.foodCardPrefab_"] = foodCard;
		Placeholder.sValues["RetireListEntry.sceneParent_"] = null;	// the retired list gives each row itself when it makes it
		// the pedigree's prefab (a horse info's, a retired horse's) holds its script and an entry an ancestor that a finger
		// presses: a collider on the GUI's layer tagged History, named by the ancestor's index after six letters (as
		// HorseHistory reads them), in columns by generation before the UI's camera (the UI manager's first)
		Placeholder.sValues["HorseInfoPopup.historyPrefab_"] = (Func<GameObject, object>)Pedigree;
		Placeholder.sValues["RetireInfoPopup.historyPrefab_"] = (Func<GameObject, object>)Pedigree;
		// a horse's limit level icons (the horse info's and the yell's horse info's limit_lv1..3) each hold LimitBreakManager, which blinks their sprite
		foreach (string popup in new string[] { "HorseInfoPopup", "OuenHorseInfoPopup" }) {
			for (int lv = 1; lv <= 3; lv++) {
				string icon = "limit_lv" + lv;
				Placeholder.sValues[popup + "." + icon] = (Func<GameObject, object>)(info => Placeholder.Blank(Placeholder.Child(info, icon), typeof(LimitBreakManager)).gameObject);
			}
		}
		Placeholder.sValues["ReviewButtonScript.reviewMenu_"] = (Func<GameObject, object>)(question => question.transform.parent.GetComponent<RaceReviewScript>().reviewMenu_);	// the review's menu, where the question shows
		Placeholder.sValues["Scene_CommonMenu.mainVSBonusPrefab_"] = Prefab("mainVSBonusPrefab_", typeof(MainVSBonus));	// the main menu's VS win streak
		Transform.sMadeNames.Add("Bus");	// the horse panel's bus, which MapUnitTrainingScript makes when a banner is tapped
		((GameObject)Resources.Load("ClubHelpPrefab")).GetComponent<ClubHelp>();	// the club's first-visit help holds its script
		// the UI manager takes a touch through the UI's camera first (reaching the UI's layer), then the event camera (the
		// scene's main one, as GameContext sets it), then a slot that takes the main camera (the scenes' objects off that layer)
		Placeholder.sValues["UIManager.uiCameras"] = (Func<GameObject, object>)(manager => new EZCameraSettings[] {
			new EZCameraSettings { camera = GameObject.Find("GUICamera").GetComponent<Camera>(), mask = 1 << UILayer }, new EZCameraSettings(), new EZCameraSettings() });
		// the BBS's thread list: a thread a list item holding its button on the UI's layer, the list one item high
		GameObject thread = DrumItem("entry0_");
		thread.transform.Find("button").gameObject.layer = UILayer;
		Placeholder.sValues["ClubBBSThread.entry0_"] = thread;
		Placeholder.sValues["ClubBBSThread.scroll_"] = (Func<GameObject, object>)(select => {
			UIScrollList list = Placeholder.Child(select, "scroll_").GetComponent<UIScrollList>();
			list.viewableArea = new Vector2(160f, 60f);
			return list;
		});
		// the mix select's banner: its button (the banner, 480 by 120, on the UI's layer) is what a finger drags
		Placeholder.sValues["MixHorseSelect.MixHorsePrefab"] = (Func<GameObject, object>)(select => {
			GameObject banner = (GameObject)Prefab("MixHorsePrefab", typeof(MixHorsePrefab))(select);
			UIButton face = (UIButton)Placeholder.Blank(Placeholder.Child(banner, "button"), typeof(UIButton));
			CardButton(face, 480f, 120f);
			return banner;
		});
		// a retired horse's card in the farms' lists: its content_ (as wide and high as the bar effect that the scene
		// sets over it) is what a finger presses and drags
		GameObject retiredCard = Placeholder.Asset("entryPrefab_");
		UIButton content = ((InfoMoveRetireHorse)Placeholder.Blank(retiredCard, typeof(InfoMoveRetireHorse))).content_;
		content.width = 423.36f;
		content.height = 116f;
		content.gameObject.AddComponent<BoxCollider>().size = new Vector3(content.width, content.height, 0f);
		Placeholder.sValues["Scene_MoveRetire.entryPrefab_"] = retiredCard;
		// a breeding horse's card in the parents' lists: its button, a card's size on the UI's layer, is what a finger
		// presses and drags (a drag snaps the list to the next card)
		GameObject parentCard = Placeholder.Asset("horseCardPrefab_");
		UIButton cardButton = ((BreedingHorseCard)Placeholder.Blank(parentCard, typeof(BreedingHorseCard))).button_;
		CardButton(cardButton, 120f, 150f);
		Placeholder.sValues["BreedingSelectParent.horseCardPrefab_"] = parentCard;
		// a material's card in the mix's father and mother lists: its button, a card's size on the UI's layer, is
		// what a finger drags (a drag snaps the list to the next card)
		GameObject mixCard = Placeholder.Asset("cardItem");
		UIButton mixButton = ((MixHorseCard)Placeholder.Blank(mixCard, typeof(MixHorseCard))).btn_;
		CardButton(mixButton, 120f, 150f);
		Placeholder.sValues["MixHorse.cardItem"] = mixCard;
		// the title's debug menu and its three panels (server addresses, info URL, additional resources' URL)
		Placeholder.sValues["BootTitle.debugPrefab_"] = Prefab("debugPrefab_", typeof(BootDebug));
		Placeholder.sValues["BootDebug.mainPrefab_"] = Prefab("mainPrefab_", typeof(BootDebugMain));
		Placeholder.sValues["BootDebug.wisPrefab_"] = Prefab("wisPrefab_", typeof(BootDebugWis));
		Placeholder.sValues["BootDebug.cdnPrefab_"] = Prefab("cdnPrefab_", typeof(BootDebugCdn));
		Placeholder.sValues["BootTitle.maintenanceButton_"] = Framed("maintenanceDialog_", "maintenanceButton_", typeof(UIButton));	// the title's maintenance button, in its panel
		Resources.sFolderTypes["Skins/"] = typeof(Texture2D);	// the horses' and jockeys' textures
		Resources.sFolderTypes["Tutorial/Textures/"] = typeof(Texture2D);	// the tutorial tickets' icons
		// the race horse's prefab: its horse and jockey each hold a clip a motion, in the motions' order
		Placeholder.sClips["horse123_"] = Motions(typeof(HorseMove.HORSE_MOTION_ID), (int)HorseMove.HORSE_MOTION_ID.HID_MAX);
		Placeholder.sClips["jockey123_"] = Motions(typeof(HorseMove.JOCKEY_MOTION_ID), (int)HorseMove.JOCKEY_MOTION_ID.JID_MAX);
		QuestPrefabs();
		TutorialPrefabs();
		SceneManager.Register(FirstScene, () => new GameObject(FirstScene).AddComponent<BootLoad>());
		for (int i = 0; i < GameContext.LevelName.Length; i++) {
			string root = GameContext.SceneRootName[i].Substring(1);
			Type script = SceneClass(GameContext.LevelName[i], root);
			bool boot = i == (int)GameContext.Scene.Boot;
			string level = GameContext.LevelName[i];
			SceneManager.Register(GameContext.LevelName[i], () => {
				if (boot && !GameContext.Exists()) {
					GameObject context = new GameObject("GameContext");
					AudioDB audioDB = context.AddComponent<AudioDB>();
					audioDB.packPrefabs_ = new GameObject[(int)AudioDB.Category.Num];
					for (int c = 0; c < audioDB.packPrefabs_.Length; c++) {
						audioDB.packPrefabs_[c] = Placeholder.Asset(((AudioDB.Category)c).ToString());
						// a pack holds a sound object for each name of its category's list
						foreach (string name in Enum.GetNames(typeof(AudioDB).GetNestedType(((AudioDB.Category)c).ToString(), System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.IgnoreCase))) {
							GameObject sound = Placeholder.Asset(name);
							sound.AddComponent<AudioSource>();
							sound.transform.SetParent(audioDB.packPrefabs_[c].transform, false);
						}
					}
					context.AddComponent<GameContext>().mAudioDB = audioDB;
					// the UI's camera, kept with the context through the scenes (found by its name): orthographic, pixel for pixel
					Camera gui = new GameObject("GUICamera").AddComponent<Camera>();
					gui.transform.SetParent(context.transform, false);
					UICamera(gui);
				}
				GameObject go = new GameObject(root);
				List<Transform> roots = new List<Transform> { go.transform };
				SceneObjects(level, roots);
				foreach (Transform r in roots) {
					FeedSceneScript feed = r.GetComponentInChildren<FeedSceneScript>();
					if (feed != null) {
						FeedFsm(feed);
					}
					RaceReviewScript review = r.GetComponentInChildren<RaceReviewScript>();
					if (review != null) {
						ReviewFsm(review);
					}
				}
				if (script == null) {
					return;
				}
				if (level == "Main") {
					// the main menu's camera looks down on the map, orthographic, the example's facilities in view
					Camera camera = go.transform.Find("MainCameraPrefab").GetComponent<Camera>();
					camera.orthographic = true;
					camera.orthographicSize = 30f;
					camera.transform.position = new Vector3(16f, 50f, -10f);
					camera.transform.eulerAngles = new Vector3(90f, 0f, 0f);
					roots.Find(r => r.name == "MapManagerPrefab").Find("MapCollision").GetComponent<BoxCollider>().size = new Vector3(400f, 0f, 400f);
				}
				Component scene = go.AddComponent(script);
				if (scene is CommSceneScript) {
					CommFsm((CommSceneScript)scene);
				}
				if (scene is Scene_Boot) {
					((Scene_Boot)scene).m_ServerAddr = server;
					((Scene_Boot)scene).webServerURL_ = "http://" + server + ":55002";
					((Scene_Boot)scene).iconServerURL_ = "http://" + server + ":55002";
				}
				if (scene is Scene_RaceReview) {
					((Scene_RaceReview)scene).pm_tbl = new PlayMakerFSM[] { roots.Find(r => r.name == "RaceReviewFsm").GetComponent<PlayMakerFSM>() };
				}
				if (scene is Scene_ClubRaceSelect) {
					// the panels of the club's, the open and the private matches
					((Scene_ClubRaceSelect)scene).matches_ = new Scene_ClubRaceSelect.Match[3];
				}
				if (scene is Scene_RaceSelect) {
					// the race-mode list's items, one per RaceUtil.Mode, a drum's (one shown) under the scene's camera (the UI's, pixel for pixel)
					UICamera(go.transform.Find("m_main_camera_obj").GetComponent<Camera>());
					UIScrollList modes = new GameObject("raceModeScroll_").AddComponent<UIScrollList>();
					modes.transform.SetParent(go.transform, false);
					modes.viewableArea = new Vector2(160f, 60f);
					foreach (string mode in Enum.GetNames(typeof(RaceUtil.Mode))) {
						GameObject item = DrumItem(mode, modes.transform);
						item.AddComponent<UIAutoSprite>();
						modes.AddItem(item);
					}
					((Scene_RaceSelect)scene).raceModeScroll_ = modes;
					// the menu list, which its builder fills
					GameObject menu = Placeholder.Child(go, "menuScroll_");
					((Scene_RaceSelect)scene).menuScroll_ = menu.AddComponent<UIScrollList>();
					RaceSelectMenuBuilder builder = menu.AddComponent<RaceSelectMenuBuilder>();
					builder.m_bg = new GameObject[] { MenuItem("shop_C_chip_A"), MenuItem("shop_C_chip_B") };
					builder.m_bg2 = new GameObject[] { MenuItem(""), MenuItem("") };
					((Scene_RaceSelect)scene).menuScrollGrade_ = builder;
					((Scene_RaceSelect)scene).menuScrollGameobject = menu;
				}
				if (scene is Scene_Gatcha) {
					GatchaEffect((Scene_Gatcha)scene);
				}
				if (scene is Scene_InfoFriend) {
					// the friends screen's tabs, one a Panel before None, each bringing in its panel of the panel manager
					Scene_InfoFriend friends = (Scene_InfoFriend)scene;
					friends.panelManager_ = Placeholder.Child(go, "panelManager_").AddComponent<UIPanelManager>();
					friends.panelTabs_ = new UIPanelTab[(int)Scene_InfoFriend.Panel.None];
					for (int t = 0; t < friends.panelTabs_.Length; t++) {
						UIPanelTab tab = Placeholder.Child(go, "panelTabs_" + t).AddComponent<UIPanelTab>();
						tab.panelManager = friends.panelManager_;
						tab.panel = Placeholder.Child(friends.panelManager_.gameObject, ((Scene_InfoFriend.Panel)t).ToString()).AddComponent<UIPanel>();
						tab.panel.index = t;
						friends.panelTabs_[t] = tab;
					}
				}
				if (scene is Scene_Item) {
					// an item's row holds a plain sell or use button (the item horses' rows hold a check with it)
					GameObject item = Placeholder.Asset("itemPrefab_");
					GameObject button = Placeholder.Asset("buttonPrefab_");
					button.mPlaceholder = false;
					button.AddComponent<UIButton>();
					((DepotItem)Placeholder.Blank(item, typeof(DepotItem))).buttonPrefab_ = button;
					((Scene_Item)scene).itemPrefab_ = item;
				}
				if (scene is Scene_Shop || scene is Scene_Gatcha || scene is Scene_Item || scene is Scene_Harness) {
					// the menu's items: each a list item (its sprite and text) that holds its button
					System.Reflection.FieldInfo items = script.GetField("menuItems_");
					GameObject[] made = new GameObject[Placeholder.sArrayLengths[script.Name + ".menuItems_"]];
					for (int m = 0; m < made.Length; m++) {
						made[m] = ListItem("menuItems_" + m, go.transform);
					}
					items.SetValue(scene, made);
				}
				if (scene is Scene_CommonMenu) {
					// the menu's movable parts, one object per Mover as the scene holds them (one that a row of sSceneObjects made, taken)
					string[] movers = Enum.GetNames(typeof(Scene_CommonMenu).GetNestedType("Mover", System.Reflection.BindingFlags.NonPublic));
					((Scene_CommonMenu)scene).mover_ = new GameObject[movers.Length];
					for (int m = 0; m < movers.Length; m++) {
						((Scene_CommonMenu)scene).mover_[m] = (go.transform.Find(movers[m]) ?? new GameObject(movers[m]).transform).gameObject;
						((Scene_CommonMenu)scene).mover_[m].transform.SetParent(go.transform, false);
					}
					// the prefab of the facilities' mover holds its script, and its decide button calls it
					GameObject replace = Placeholder.Asset("mapUnitReplacePrefab_");
					MapUnitReplaceScript mover = (MapUnitReplaceScript)Placeholder.Blank(replace, typeof(MapUnitReplaceScript));
					mover.ok_.scriptWithMethodToInvoke = mover;
					mover.ok_.methodToInvoke = "isOKButton";
					// its decide panel, shown while a facility is picked and hidden while one is moved, is its decide button
					mover.mUnitOkPanelPrefab = mover.ok_.gameObject;
					((Scene_CommonMenu)scene).mapUnitReplacePrefab_ = replace;
					((Scene_CommonMenu)scene).buttonClub_ = go.transform.Find("ScreenPlacementRight/ButtonClub").GetComponent<UIButton>();
				}
				if (scene is Scene_MoveRetire || scene is Scene_DataCenter) {
					// the scene's camera, the UI's: orthographic, pixel for pixel, looking at the scene's plane
					UICamera(go.transform.Find("mainCamera_").GetComponent<Camera>());
				}
				if (scene is MixHorseSelect) {
					// the scene's collider over the screen, under its camera (the UI's, as above)
					go.AddComponent<BoxCollider>().size = new Vector3(UnityEngine.Screen.width, UnityEngine.Screen.height, 0f);
					UICamera(go.transform.Find("m_main_camera_obj").GetComponent<Camera>());
					Placeholder.Child(go, "MixHorseScroll").AddComponent<UIScrollList>().viewableArea = new Vector2(480f, 120f);	// the banner list, one banner high
				}
				if (scene is Scene_MoveRetire) {
					// the two farms' lists side by side, four cards high
					for (int l = 0; l < 2; l++) {
						UIScrollList list = Placeholder.Child(go, "scroll" + l + "_").AddComponent<UIScrollList>();
						list.transform.localPosition = new Vector3(l == 0 ? -240f : 240f, 0f, 0f);
						list.viewableArea = new Vector2(424f, 464f);
					}
				}
			});
		}
		foreach (string[] sub in sSubScenes) {
			string[] s = sub;
			SceneManager.Register(s[0], () => {
				GameObject go = new GameObject(s[1]);
				SceneObjects(s[0], new List<Transform> { go.transform });
				Component script = go.AddComponent(typeof(GameContext).Assembly.GetType(s[2]));
				if (script is RaceModeCtrl) {
					// the race's GUI holds the stamina gauge's point, hidden with it until the race
					GameObject gui = Placeholder.Child(go, "m_gui_obj");
					((RaceModeCtrl)script).m_gui_obj = gui;
					((RaceModeCtrl)script).m_race_gauge_point_act_comp = (raceGaugePointAction)Placeholder.Blank(Placeholder.Child(gui, "m_race_gauge_point_act_comp"), typeof(raceGaugePointAction));
				}
			});
		}
		SceneManager.LoadNow(FirstScene, LoadSceneMode.Single);
	}

	// The gacha scene's draw sequence (GatchaSeq).
	public static void GatchaEffect(Scene_Gatcha scene)
	{
		scene.seqGatchaPrefab_ = GatchaSeq();
	}

	// The draw sequence's prefab holds the gacha effect, whose intro texts and open button hold the animation nodes
	// that its script looks up by id (the top text's second colour node, the bottom text's first, the button's slide).
	static GameObject GatchaSeq()
	{
		GameObject seq = Placeholder.Asset("seqGatchaPrefab_");
		BAP_GachaEffectManager effect = ((SeqGatcha)Placeholder.Blank(seq, typeof(SeqGatcha))).gachaEffectPrefab_.GetComponent<BAP_GachaEffectManager>();
		foreach (string node in new string[] { "m_topIntroText:TextUIColorNode:2", "m_bottomIntroText:TextUIColorNode:1", "m_openButton:SlideNode2D:1" }) {
			string[] n = node.Split(':');
			Component holder = typeof(BAP_GachaEffectManager).GetField(n[0], System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(effect) as Component;
			GameObject go = holder != null ? holder.gameObject : (GameObject)typeof(BAP_GachaEffectManager).GetField(n[0], System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(effect);
			Component anim = go.AddComponent(typeof(GameContext).Assembly.GetType(n[1]));
			typeof(AnimNode).GetField("m_id", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(anim, int.Parse(n[2]));
		}
		return seq;
	}

	// The tap panel of a facility's prefab (the map's trainPrefabs_ slot of its type): its script with the
	// facility's action (sFacilityActions; none for the others), its left and right buttons calling it.
	static object TapPanel(GameObject facility)
	{
		GameObject panel = Placeholder.Asset("mActionPanel");
		UnitTapPanelScript script = (UnitTapPanelScript)Placeholder.Blank(panel, typeof(UnitTapPanelScript));
		string slot = facility.name.Replace("(Clone)", "").Substring("trainPrefabs_".Length);
		FacilityUI.UNIT_ACTION_TYPE action;
		if (!sFacilityActions.TryGetValue((_NetTask.OBJECT_TYPE)(int.Parse(slot) + _NetTask.OBJECT_TYPE.TRAIN_CORN + 1), out action)) {
			action = FacilityUI.UNIT_ACTION_TYPE.UAT_NO_ACTION;
		}
		script.mActionType = action;
		Button("buttonL", typeof(UnitTapPanelScript), "tapLeft")(panel);
		Button("buttonR", typeof(UnitTapPanelScript), "tapRight")(panel);
		return panel;
	}

	// A camera as the UI's: orthographic, pixel for pixel, looking at the scene's plane.
	static void UICamera(Camera camera)
	{
		camera.orthographic = true;
		camera.orthographicSize = UnityEngine.Screen.height * 0.5f;
		camera.transform.position = new Vector3(0f, 0f, -100f);
	}

	// The pedigree's prefab: HorseHistory and its 30 entries, the parents' column first, each generation's entries
	// one under another, in pixels before the UI's camera (the UI manager's first).
	static object Pedigree(GameObject owner)
	{
		GameObject prefab = (GameObject)Prefab("historyPrefab_", typeof(HorseHistory))(owner);
		for (int i = 0, generation = 0, first = 0; i < 30; i++) {
			if (i - first == 2 << generation) {
				first = i;
				generation++;
			}
			float height = 320f / (2 << generation);
			GameObject entry = Placeholder.Child(prefab, "entry_" + i.ToString("D2"));
			entry.tag = "History";
			entry.layer = UILayer;
			entry.transform.localPosition = new Vector3(-240f + 120f * generation, 160f - (i - first + 0.5f) * height, 0f);
			entry.AddComponent<BoxCollider>().size = new Vector3(100f, height, 1f);
		}
		return prefab;
	}

	// A prefab (a field's value) that holds the script.
	static Func<GameObject, object> Prefab(string name, Type script)
	{
		return owner => {
			GameObject prefab = Placeholder.Asset(name);
			Placeholder.Blank(prefab, script);
			return prefab;
		};
	}

	// A placing prefab (building, land buyer): its script, and the placing panel that it holds and its script finds
	// by name and leaves inactive when it ends.
	static Func<GameObject, object> Placing(string name, Type script)
	{
		return owner => {
			GameObject prefab = (GameObject)Prefab(name, script)(owner);
			Placeholder.Child(prefab, "MoveFacilityUIPrefab");
			return prefab;
		};
	}

	// A control of a prefab (a field's value) in a frame of its own that the prefab holds.
	static Func<GameObject, object> Framed(string frame, string name, Type type)
	{
		return owner => Placeholder.Blank(Placeholder.Child(owner.transform.Find(frame).gameObject, name), type);
	}

	// A button of a prefab (a field's value, or a child that it holds) that calls the method of the prefab's script.
	static Func<GameObject, object> Button(string name, Type script, string method)
	{
		return owner => {
			UIButton button = Placeholder.Child(owner, name).AddComponent<UIButton>();
			button.scriptWithMethodToInvoke = (MonoBehaviour)owner.GetComponent(script);
			button.methodToInvoke = method;
			return button;
		};
	}

	// The feeding scene's FSM, which the scene holds: each state reaches FeedSceneScript through ActionProxy (its
	// State_Enter, _Update and _Exit), with the transitions that the script's events take, as far as its states go
	// for a food the horse rejects (no effect); a server error goes to ERR and its OK back to the food choice.
	static void FeedFsm(FeedSceneScript feed)
	{
		feed.m_fsm = Fsm(feed.gameObject, "FeedSceneScript",
			new string[] { "GetHorseParam", "NETWORKACCESSFINISHED", "Init" },
			new string[] { "Init", "INTRO_0", "Select", "INTRO_1", "Select", "INTRO_2", "Select" },
			new string[] { "Select", "ok", "SendHorseParam" },
			new string[] { "SendHorseParam", "NETWORKACCESSFINISHED", "SelectReaction", "NETWORKACCESSERR", "ERR" },
			new string[] { "ERR", "TAP_OK", "Select" },
			new string[] { "SelectReaction", "TASTE_0", "Comment_Taste" },
			new string[] { "Comment_Taste", "TASTE_0", "End" },
			new string[] { "End" });
	}

	// The quests' prefabs (the assets Quest/<name> that QuestMng instantiates): the quest's script and its FSM, as
	// far as the jobs go. A menu quest: its first comment, the check of its clear, the finish proceeded on the
	// server, the reward and its end (not yet cleared: its end; a refused finish: the error). The first training
	// tutorial: the check of the first horse's training, then the wait for its touch.
	static void QuestPrefabs()
	{
		QuestPrefab(typeof(QUEST_NORMAL),
			new string[] { "comment_00", "ok", "QuestCheck" },
			new string[] { "QuestCheck", "ok", "ProceedQuest", "not_yet", "ExitSequence" },
			new string[] { "ProceedQuest", "ok", "ReceiveReward", "error", "Error" },
			new string[] { "ReceiveReward", "ok", "RemoveSequence" },
			new string[] { "RemoveSequence" },
			new string[] { "ExitSequence" },
			new string[] { "Error" });
		QuestPrefab(typeof(QUEST_TUTORIAL_01),
			new string[] { "TrainingCheck", "ok", "Trained", "notTraining", "TrainingHorseTouchWait" },
			new string[] { "Trained" },
			new string[] { "TrainingHorseTouchWait" });
	}

	static void QuestPrefab(Type script, params string[][] states)
	{
		GameObject prefab = new GameObject(script.Name, -1);
		prefab.AddComponent(script);
		Fsm(prefab, script.Name, states);
		Resources.sLoaded["UnityEngine.Object:Quest/" + script.Name] = prefab;
	}

	// The tutorial room's prefabs (the assets Tutorial/<ticket> that Scene_RaceSelect instantiates for a ticket):
	// the race tutorial TUTORIAL_03_1 holds Tutorial_03 and its FSM, the states that the script names and the
	// transitions that its events name (init_wait's ok to the description selector, which leads to the description
	// or the start that it names); the read tutorials hold TutorialReadBase, whose graph no script names.
	static void TutorialPrefabs()
	{
		GameObject race = TutorialPrefab("TUTORIAL_03_1", typeof(Tutorial_03));
		Fsm(race, "Tutorial_03",
			new string[] { "InitWait", "ok", "BeforeDescriptionSelector" },
			new string[] { "BeforeDescriptionSelector", "toBD1", "BeforeDescription1", "toBD2", "BeforeDescription2", "toBD3", "BeforeDescription3",
				"toBD4", "BeforeDescription4", "toStartInit", "StartInit" },
			new string[] { "BeforeDescription1" },
			new string[] { "BeforeDescription2" },
			new string[] { "BeforeDescription3" },
			new string[] { "BeforeDescription4" },
			new string[] { "StartInit" });
		TutorialPrefab("TUTORIAL_04_1", typeof(TutorialReadBase));
		TutorialPrefab("TUTORIAL_14_1", typeof(TutorialReadBase));
	}

	static GameObject TutorialPrefab(string name, Type script)
	{
		GameObject prefab = new GameObject(name, -1);
		prefab.AddComponent(script);
		Resources.sLoaded["UnityEngine.Object:Tutorial/" + name] = prefab;
		return prefab;
	}

	// The review scene's FSM: each state reaches RaceReviewScript through ActionProxy, from the horse's review
	// fetched to the welcome that its result (RaceReviewScript.ResultAction) gives, that welcome's OK to the
	// question, the answer sent (RACE_REVIEW), the answer's reaction (a state that the script only enters, passing
	// on a second later) and its hearts to the end. With no question (advice mode) the review ends after its send:
	// the advice's own FSM, whose states are comment table keys, is not built. A server error goes to ERR and its
	// OK to the end.
	static void ReviewFsm(RaceReviewScript review)
	{
		List<string> init = new List<string> { "Init" };
		foreach (string result in Enum.GetNames(typeof(RaceReviewScript.ResultAction))) {
			init.Add(result);
			init.Add("Comment_StateDisp");
		}
		List<string> answer = new List<string> { "Answer" };
		List<string[]> reactions = new List<string[]>();
		foreach (string reaction in Reactions) {
			answer.Add(reaction);
			answer.Add(reaction + "_Loop");
			reactions.Add(new string[] { reaction + "_Loop", "FINISHED", "HeartDispWait" });
		}
		List<string[]> states = new List<string[]> {
			new string[] { "GetHorseParam", "NETWORKACCESSFINISHED", "Init", "NETWORKACCESSERR", "ERR" },
			init.ToArray(),
			new string[] { "Comment_StateDisp", "ok", "Comment_Question" },
			new string[] { "Comment_Question", "RaceReviewMode", "SendHorseParam", "AdviceMode", "SendHorseParam" },
			new string[] { "SendHorseParam", "NETWORKACCESSFINISHED", "AdviceModeReBranch", "NETWORKACCESSERR", "ERR" },
			new string[] { "AdviceModeReBranch", "RaceReviewMode", "Answer", "AdviceMode", "End" },
			answer.ToArray(),
		};
		states.AddRange(reactions);
		states.Add(new string[] { "HeartDispWait", "ok", "End" });
		states.Add(new string[] { "ERR", "TAP_OK", "End" });
		states.Add(new string[] { "End" });
		PlayMakerFSM fsm = Fsm(review.gameObject, "RaceReviewScript", states.ToArray());
		foreach (HutongGames.PlayMaker.FsmState state in fsm.Fsm.States) {
			if (state.Name.EndsWith("_Loop")) {
				state.Actions = new HutongGames.PlayMaker.FsmStateAction[] { state.Actions[0], new PassOn() };
			}
		}
		ReviewButtons(review);
	}

	// The review's reactions (RaceReviewScript's ReactionA_Loop..ReactionE_Loop), by the events that lead to them.
	static readonly string[] Reactions = { "ReactionA", "ReactionB", "ReactionC", "ReactionD", "ReactionE" };

	// The review's question (RaceReviewScript.mButtonObj): ReviewButtonScript with its four answer buttons and its
	// FSM, whose states reach the script through ActionProxy. Its checks (the horse's first race, then its rank
	// there) lead to a question, whose state sets the answers' reliance (RaceReviewSeqScript) and whose events are
	// its answers; an answer's state gives the script the review's event of its reaction (setAnimationBranchID).
	// A horse that Init passes by (FINISHED), at its last chance (IsLastRace) or past its first race goes to the end
	// (advice mode). Question and answers are named by the comment table's keys (no code holds them, so they are
	// named here by their check).
	static void ReviewButtons(RaceReviewScript review)
	{
		GameObject owner = new GameObject("mButtonObj");
		owner.transform.SetParent(review.transform, false);
		ReviewButtonScript script = owner.AddComponent<ReviewButtonScript>();
		script.RaceReviewObj = review.gameObject;
		script.mButtonObj = new GameObject[4];
		script.mText = new GameObject[4];
		for (int i = 0; i < 4; i++) {
			GameObject button = Placeholder.Child(owner, "mButtonObj" + i);
			UIButton control = button.AddComponent<UIButton>();
			control.scriptWithMethodToInvoke = script;
			control.methodToInvoke = "ClickID_" + i;
			script.mButtonObj[i] = button;
			script.mText[i] = Placeholder.Blank(Placeholder.Child(button, "mText" + i), typeof(SpriteText)).gameObject;
		}
		List<string[]> states = new List<string[]> {
			new string[] { "Init", "FINISHED", "End", "no", "IsLastRace" },
			new string[] { "IsLastRace", "yes", "End", "no", "Is1stRace" },
			new string[] { "Is1stRace", "yes", "Is1st_win_check", "no", "End" },
		};
		List<string> ranks = new List<string> { "Is1st_win_check" };
		List<string[]> questions = new List<string[]>();
		for (int b = 0; b < 4; b++) {
			string question = "Is1st_win_check_Branch_" + b;
			ranks.Add("Branch_" + b);
			ranks.Add(question);
			List<string> answers = new List<string> { question };
			for (int a = 1; a <= 4; a++) {
				answers.Add(question + "_answer" + a);
				answers.Add(question + "_answer" + a);
				questions.Add(new string[] { question + "_answer" + a });
			}
			questions.Add(answers.ToArray());
		}
		states.Add(ranks.ToArray());
		states.AddRange(questions);
		states.Add(new string[] { "End" });
		script.m_fsm = Fsm(owner, "ReviewButtonScript", states.ToArray());
		foreach (HutongGames.PlayMaker.FsmState state in script.m_fsm.Fsm.States) {
			int a = state.Name.IndexOf("_answer");
			if (state.Name.StartsWith("Is1st_win_check_Branch_") && a < 0) {
				// an answer's reliance: the first the most
				state.Actions = new HutongGames.PlayMaker.FsmStateAction[] { state.Actions[0], new HutongGames.PlayMaker.Actions.RaceReviewSeqScript { mReliance = new int[] { 3, 2, 1, 0 } } };
			} else if (a >= 0) {
				state.Actions = new HutongGames.PlayMaker.FsmStateAction[] { state.Actions[0], new ReviewBranch { branch = Reactions[int.Parse(state.Name.Substring(a + "_answer".Length)) - 1] } };
			}
		}
	}

	// An answer's action: gives the review's question the event of the answer's reaction, as the scene's FSM calls
	// ReviewButtonScript.setAnimationBranchID.
	class ReviewBranch : HutongGames.PlayMaker.FsmStateAction
	{
		public string branch;

		public override void OnEnter()
		{
			Owner.GetComponent<ReviewButtonScript>().setAnimationBranchID(branch);
		}
	}

	// The communication scene's FSM: the states that CommSceneScript runs through ActionProxy, moved on by the
	// events that it sends (ok from the comment's next button, EXIT from its return button). A state that the
	// script only enters (the panel opening, the how-to, the hearts shown) passes on a second later (PassOn).
	static void CommFsm(CommSceneScript comm)
	{
		string[][] states = {
			new string[] { "GetHorseParam", "NETWORKACCESSFINISHED", "Comment_Welcome", "NETWORKACCESSERR", "ERR", "NOT_ENOUGH", "End" },
			new string[] { "ERR", "TAP_OK", "End" },
			new string[] { "Comment_Welcome", "ok", "ReactionStart", "EXIT", "End" },
			new string[] { "ReactionStart", "FINISHED", "HowToPlay" },
			new string[] { "HowToPlay", "FINISHED", "ReactionDefault" },
			new string[] { "ReactionDefault", "COMM_REACT_HOT_FRONT", "ReactionHotFront", "COMM_REACT_HOT_BACK", "ReactionHotBack",
				"COMM_REACT_COOL_FRONT", "ReactionCoolFront", "COMM_REACT_COOL_BACK", "ReactionCoolBack", "COMM_LOOP_OUT", "SendHorseParam" },
			new string[] { "ReactionHotFront", "FINISHED", "ReactionDefault" },
			new string[] { "ReactionHotBack", "FINISHED", "ReactionDefault" },
			new string[] { "ReactionCoolFront", "FINISHED", "ReactionDefault" },
			new string[] { "ReactionCoolBack", "FINISHED", "ReactionDefault" },
			new string[] { "SendHorseParam", "NETWORKACCESSFINISHED", "HeartMake" },
			new string[] { "HeartMake", "FINISHED", "Comment_ItemGet", "ok", "HeartDispWait" },
			new string[] { "HeartDispWait", "FINISHED", "HeartDeleteWait" },
			new string[] { "HeartDeleteWait", "ok", "Comment_ItemGet" },
			new string[] { "Comment_ItemGet", "ok", "RelianceCheck" },
			new string[] { "RelianceCheck", "COMM_WAIT_0", "Comment_EndComm0", "COMM_WAIT_1", "Comment_EndComm1", "COMM_WAIT_2", "Comment_EndComm2" },
			new string[] { "Comment_EndComm0", "ok", "End" },
			new string[] { "Comment_EndComm1", "ok", "End" },
			new string[] { "Comment_EndComm2", "ok", "End" },
			new string[] { "End" },
		};
		comm.m_fsm = Fsm(comm.gameObject, "CommSceneScript", states);
		foreach (HutongGames.PlayMaker.FsmState state in comm.m_fsm.Fsm.States) {
			if (Array.IndexOf(new string[] { "ReactionStart", "HowToPlay", "HeartDispWait" }, state.Name) >= 0) {
				state.Actions = new HutongGames.PlayMaker.FsmStateAction[] { state.Actions[0], new PassOn() };
			}
		}
	}

	// A PlayMaker FSM that the object holds, each state reaching its script through ActionProxy (State_Enter,
	// _Update and _Exit); a state: its name, then each event and the state it leads to. The first state starts.
	static PlayMakerFSM Fsm(GameObject owner, string script, params string[][] states)
	{
		PlayMakerFSM fsm = owner.AddComponent<PlayMakerFSM>();
		fsm.Fsm.States = new HutongGames.PlayMaker.FsmState[states.Length];
		for (int i = 0; i < states.Length; i++) {
			HutongGames.PlayMaker.FsmTransition[] to = new HutongGames.PlayMaker.FsmTransition[states[i].Length / 2];
			for (int t = 0; t < to.Length; t++) {
				to[t] = new HutongGames.PlayMaker.FsmTransition(states[i][t * 2 + 1], states[i][t * 2 + 2]);
			}
			fsm.Fsm.States[i] = new HutongGames.PlayMaker.FsmState(states[i][0],
				new HutongGames.PlayMaker.FsmStateAction[] { new HutongGames.PlayMaker.Actions.ActionProxy { componentName_ = script } }, to);
		}
		fsm.Fsm.StartState = states[0][0];
		return fsm;
	}

	// A state's action that moves its FSM on (FINISHED) a second after the state entered.
	class PassOn : HutongGames.PlayMaker.FsmStateAction
	{
		float mEntered;

		public override void OnEnter()
		{
			mEntered = Time.time;
		}

		public override void OnUpdate()
		{
			if (Time.time - mEntered >= 1f) {
				Fsm.Event(HutongGames.PlayMaker.FsmEvent.Finished);
			}
		}
	}

	// Makes the objects of the scene that scripts find by path (sSceneObjects' rows of the level) beside its roots.
	static void SceneObjects(string level, List<Transform> roots)
	{
		for (int o = 0; o < sSceneObjects.GetLength(0); o++) {
			if ((string)sSceneObjects[o, 0] == level) {
				Transform parent = null;
				foreach (string name in ((string)sSceneObjects[o, 1]).Split('/')) {
					Transform t = parent == null ? roots.Find(r => r.name == name) : parent.Find(name);
					if (t == null) {
						t = new GameObject(name).transform;
						if (parent == null) {
							roots.Add(t);
						}
						t.parent = parent;
					}
					parent = t;
				}
				Component c = parent.gameObject.AddComponent((Type)sSceneObjects[o, 2]);
				if (c is Camera) {
					c.gameObject.tag = "MainCamera";
				}
			}
		}
	}

	// The names of a motion enum's first count values.
	static string[] Motions(Type motion, int count)
	{
		string[] names = new string[count];
		for (int m = 0; m < count; m++) {
			names[m] = Enum.GetName(motion, m);
		}
		return names;
	}

	// A prefab of race select's menu items: a list item of a sprite with its texture, its text and its button.
	static GameObject MenuItem(string texture)
	{
		GameObject item = Placeholder.Asset("menuItem");
		item.mPlaceholder = false;
		Texture2D tex = new Texture2D(64, 64, TextureFormat.RGBA32, false);
		tex.name = texture;
		item.AddComponent<MeshRenderer>().sharedMaterial.mainTexture = tex;
		item.AddComponent<SimpleSprite>();
		GameObject text = Placeholder.Child(item, "text");
		item.AddComponent<UIListItemContainer>().spriteText = text.AddComponent<SpriteText>();
		Placeholder.Child(item, "button").AddComponent<UIButton>();	// the button that snaps the menu to its item
		return item;
	}

	// A list item as a scene or prefab (parent null) holds it: its sprite, its text, and a button that snaps the list to it.
	static GameObject ListItem(string name, Transform parent)
	{
		GameObject item = parent != null ? new GameObject(name, parent.gameObject.mScene) : Placeholder.Asset(name);
		item.mPlaceholder = false;
		if (parent != null) {
			item.transform.SetParent(parent, false);
		}
		item.AddComponent<MeshRenderer>();
		GameObject text = new GameObject("text");
		text.transform.SetParent(item.transform, false);
		item.AddComponent<UIListItemContainer>().spriteText = text.AddComponent<SpriteText>();
		Placeholder.Child(item, "button").AddComponent<UIButton>();
		return item;
	}

	// A prefab's pages, each made by its index.
	static T[] Pages<T>(int count, Func<int, T> make)
	{
		T[] pages = new T[count];
		for (int p = 0; p < count; p++) {
			pages[p] = make(p);
		}
		return pages;
	}

	// A card's or banner's button in a list on the UI's layer: its size, and a collider as large, that a finger presses and drags.
	static void CardButton(UIButton button, float width, float height)
	{
		button.width = width;
		button.height = height;
		button.gameObject.layer = UILayer;
		button.gameObject.AddComponent<BoxCollider>().size = new Vector3(width, height, 0f);
	}

	// A number drum's item: a list item whose button (160 by 60) a finger presses or swipes (parent null: a prefab's).
	static GameObject DrumItem(string name, Transform parent = null)
	{
		GameObject item = ListItem(name, parent);
		UIButton button = item.transform.Find("button").GetComponent<UIButton>();
		button.width = 160f;
		button.height = 60f;
		button.gameObject.AddComponent<BoxCollider>().size = new Vector3(button.width, button.height, 0f);
		return item;
	}

	// A drum of a dialog, at x beside its middle: its list shows one item.
	static ShopPriceMenuBuilder Drum(GameObject dialog, string name, float x)
	{
		GameObject drum = Placeholder.Child(dialog, name);
		drum.transform.localPosition = new Vector3(x, 0f, 0f);
		drum.GetComponent<UIScrollList>().viewableArea = new Vector2(160f, 60f);
		return (ShopPriceMenuBuilder)Placeholder.Blank(drum, typeof(ShopPriceMenuBuilder));
	}

	static Type SceneClass(string level, string root)
	{
		string name;
		if (!sSceneClasses.TryGetValue(level, out name)) {
			name = typeof(GameContext).Assembly.GetType("Scene_" + level) != null ? "Scene_" + level : "Scene_" + root;
		}
		return typeof(GameContext).Assembly.GetType(name);
	}

	public static string Run(string command)
	{
		int space = command.IndexOf(' ');
		string verb = space < 0 ? command : command.Substring(0, space);
		string arg = space < 0 ? "" : command.Substring(space + 1);
		switch (verb) {
		case "tap":
			GameObject go = Find(arg);
			AutoSpriteControlBase control = go != null ? go.GetComponent<AutoSpriteControlBase>() : null;
			UnityEngine.UI.Button button = go != null && control == null ? go.GetComponent<UnityEngine.UI.Button>() : null;
			if (button != null) {
				// a button of the UI's canvas (the gacha effect's): its click goes to its listeners
				if (!button.interactable) {
					return NoTap;
				}
				button.onClick.Invoke();
				return "tapped";
			}
			if (control == null) {
				return TapGUI(arg) ? "tapped" : "no control there";
			}
			try {
				return control.Tap() ? "tapped" : NoTap;
			} catch (Exception e) {
				// as in Unity, an exception in an input handler is logged and the game goes on
				UnityEngine.Debug.LogException(e);
				return "tapped, and the handler threw";
			}
		case "type":
			TouchScreenKeyboard keyboard = TouchScreenKeyboard.sCurrent;
			if (keyboard == null || keyboard.mDone) {
				return "no keyboard is open";
			}
			keyboard.text = arg;
			keyboard.mDone = true;
			return "typed";
		case "touch":
			Vector2 at;
			string missed = ScreenAt(arg, out at);
			if (missed != null) {
				return missed;
			}
			sTouches.Enqueue(new Touch { mPosition = at, mPhase = TouchPhase.Began, mTapCount = 1 });
			sTouches.Enqueue(new Touch { mPosition = at, mPhase = TouchPhase.Ended, mTapCount = 1 });
			return "touched at " + (int)at.x + "," + (int)at.y;
		case "drag":
			// a finger down where the first object is drawn, moved over frames to where the second is (or to x,y), lifted there
			int split = arg.LastIndexOf(' ');
			Vector2 from, to;
			missed = ScreenAt(arg.Substring(0, Math.Max(split, 0)), out from);
			string missedTo = ScreenAt(arg.Substring(split + 1), out to);
			if (missed != null || missedTo != null) {
				return missed ?? missedTo;
			}
			sTouches.Enqueue(new Touch { mPosition = from, mPhase = TouchPhase.Began, mTapCount = 1 });
			for (int f = 1; f <= DragFrames; f++) {
				sTouches.Enqueue(new Touch { mPosition = from + (to - from) * ((float)f / DragFrames), mPhase = TouchPhase.Moved, mTapCount = 1 });
			}
			sTouches.Enqueue(new Touch { mPosition = to, mPhase = TouchPhase.Ended, mTapCount = 1 });
			return "dragged from " + (int)from.x + "," + (int)from.y + " to " + (int)to.x + "," + (int)to.y;
		case "answer":
			GameObject receiver = GameObject.Find("/" + NativeMsgReceiver.TARGET_OBJECT_NAME);
			if (receiver == null) {
				return "no system dialog is open";
			}
			receiver.SendMessage("OnClick", arg);
			return "answered";
		case "launch":
			// the app opened by a link (the launch intent's data): the device's activity keeps it in PlayerPrefs under
			// URLScheme, which the game reads (GameStatic.getAtomBootCode) and deletes, and no script writes
			PlayerPrefs.SetString("URLScheme", arg);
			return "launched by the link";
		case "scene":
			// what a facility on the main menu's map does when it is pressed (the map is not drawn)
			GameContext.instance.ChangeScene((GameContext.Scene)Enum.Parse(typeof(GameContext.Scene), arg));
			return "changing scene";
		}
		return "commands: tap <object path>, type <text>, touch <object path>, drag <object path> <object path>, answer <n>, launch <link>, scene <GameContext.Scene>, wait <seconds>, quit";
	}

	// The active object at a path, as GameObject.Find; a path whose objects share a name takes "[n]" after it
	// for the n-th of them (0 the first), in the order the screen prints them.
	static GameObject Find(string path)
	{
		int open = path.LastIndexOf('[');
		int n;
		if (open < 0 || !path.EndsWith("]") || !int.TryParse(path.Substring(open + 1, path.Length - open - 2), out n)) {
			return GameObject.Find(path);
		}
		string plain = path.Substring(0, open);
		foreach (GameObject go in Shown()) {
			string at = PathOf(go.transform);
			if (!go.mDestroyed && go.activeInHierarchy && (plain.StartsWith("/") ? at == plain : at.EndsWith("/" + plain)) && n-- == 0) {
				return go;
			}
		}
		return null;
	}

	// An OnGUI button drawn by a script of the object at a path (the n-th of them with "[n]"), pressed: its next draw returns true.
	static bool TapGUI(string path)
	{
		int open = path.LastIndexOf('[');
		int n = 0;
		if (open >= 0 && path.EndsWith("]") && int.TryParse(path.Substring(open + 1, path.Length - open - 2), out n)) {
			path = path.Substring(0, open);
		}
		foreach (KeyValuePair<MonoBehaviour, string> drawn in GUI.sButtons) {
			if (drawn.Key != null && drawn.Key.gameObject.activeInHierarchy && (path.StartsWith("/") ? PathOf(drawn.Key.transform) == path : PathOf(drawn.Key.transform).EndsWith("/" + path)) && n-- == 0) {
				GUI.sPressed = drawn;
				return true;
			}
		}
		return false;
	}

	// Where its camera (the UI's for the UI's layer, else the main one) draws the object at a path (the middle of its
	// collider, if it has one: what a finger presses there), or a screen point "x,y"; or why there is no such place.
	static string ScreenAt(string path, out Vector2 at)
	{
		at = Vector2.zero;
		string[] xy = path.Split(',');
		if (xy.Length == 2 && float.TryParse(xy[0], out at.x) && float.TryParse(xy[1], out at.y)) {
			return null;
		}
		GameObject go = Find(path);
		if (go == null) {
			return "nothing there";
		}
		// what lies on the UI's layer the UI's camera draws, the rest the main camera
		GameObject gui = go.layer == UILayer ? GameObject.Find("GUICamera") : null;
		Camera camera = gui != null ? gui.GetComponent<Camera>() : Camera.main;
		if (camera == null) {
			return "no main camera";
		}
		Collider[] colliders = go.GetComponents<Collider>();
		Vector3 point = camera.WorldToScreenPoint(colliders.Length > 0 ? colliders[0].bounds.center : go.transform.position);
		if (point.z < 0f) {
			return "behind the camera";
		}
		at = new Vector2(point.x, point.y);
		return null;
	}

	// A finger's touch as the device gives it, a phase a frame, with the mouse's left button as it goes.
	static void TouchStep()
	{
		Input.sTouches.Clear();
		Input.sMouseDown[0] = Input.sMouseUp[0] = false;
		if (sTouches.Count == 0) {
			return;
		}
		Touch touch = sTouches.Dequeue();
		Input.sTouches.Add(touch);
		Input.sMousePosition = new Vector3(touch.mPosition.x, touch.mPosition.y, 0f);
		Input.sMouseDown[0] = touch.mPhase == TouchPhase.Began;
		Input.sMouseUp[0] = touch.mPhase == TouchPhase.Ended;
		Input.sMouseHeld[0] = touch.mPhase != TouchPhase.Ended;
	}

	/// The active objects' texts and controls, one a line.
	public static string Screen()
	{
		StringBuilder sb = new StringBuilder();
		HashSet<SpriteText> labels = new HashSet<SpriteText>();
		foreach (GameObject go in Engine.sObjects) {
			foreach (AutoSpriteControlBase control in go.GetComponents<AutoSpriteControlBase>()) {
				labels.Add(control.spriteText);
			}
		}
		foreach (GameObject go in Shown()) {
			if (!go.activeInHierarchy) {
				continue;
			}
			foreach (SpriteText text in go.GetComponents<SpriteText>()) {
				if (text.enabled && text.Text.Length > 0 && !labels.Contains(text)) {
					sb.Append(PathOf(go.transform)).Append(": \"").Append(text.Text.Replace("\n", "\\n")).Append("\"\n");
				}
			}
			foreach (AutoSpriteControlBase control in go.GetComponents<AutoSpriteControlBase>()) {
				if (control.enabled) {
					sb.Append('[').Append(control.GetType().Name).Append("] ").Append(PathOf(go.transform));
					if (!string.IsNullOrEmpty(control.Text)) {
						sb.Append(" \"").Append(control.Text.Replace("\n", "\\n")).Append('"');
					}
					sb.Append(control.controlIsEnabled ? "\n" : " (disabled)\n");
				}
			}
			foreach (UnityEngine.UI.Button button in go.GetComponents<UnityEngine.UI.Button>()) {
				// a button of the UI's canvas (the gacha effect's)
				sb.Append("[Button] ").Append(PathOf(go.transform)).Append(button.interactable ? "\n" : " (disabled)\n");
			}
		}
		foreach (KeyValuePair<MonoBehaviour, string> drawn in GUI.sButtons) {
			// a button that a script's OnGUI drew
			if (drawn.Key != null && drawn.Key.gameObject.activeInHierarchy) {
				sb.Append("[GUI.Button] ").Append(PathOf(drawn.Key.transform)).Append(" \"").Append(drawn.Value.Replace("\n", "\\n")).Append("\"\n");
			}
		}
		return sb.ToString();
	}

	// The objects in the order the screen prints them: as they were made, but the items of a scroll list that holds
	// them in another order (a sorted list), each with what it holds, in the list's order, where it lays them out.
	static List<GameObject> Shown()
	{
		List<GameObject> objects = new List<GameObject>(Engine.sObjects);
		Dictionary<GameObject, int> made = new Dictionary<GameObject, int>();
		for (int o = 0; o < objects.Count; o++) {
			made[objects[o]] = o;
		}
		foreach (GameObject go in Engine.sObjects) {
			foreach (UIScrollList list in go.GetComponents<UIScrollList>()) {
				Dictionary<Transform, int> items = new Dictionary<Transform, int>();
				bool sorted = false;
				int last = -1;
				for (int i = 0; i < list.Count; i++) {
					int at;
					items[list.GetItem(i).transform] = i;
					sorted |= made.TryGetValue(list.GetItem(i).gameObject, out at) && at < last;
					last = Math.Max(last, at);
				}
				if (!sorted) {
					continue;
				}
				List<int> places = new List<int>();
				List<KeyValuePair<int, GameObject>> held = new List<KeyValuePair<int, GameObject>>();
				for (int o = 0; o < objects.Count; o++) {
					for (Transform t = objects[o].transform; t != null; t = t.mParent) {
						int i;
						if (items.TryGetValue(t, out i)) {
							places.Add(o);
							held.Add(new KeyValuePair<int, GameObject>(i, objects[o]));
							break;
						}
					}
				}
				held = held.OrderBy(h => h.Key).ToList();
				for (int p = 0; p < places.Count; p++) {
					objects[places[p]] = held[p].Value;
				}
			}
		}
		return objects;
	}

	static string PathOf(Transform t)
	{
		// the tree as it stands (asking a placeholder for its parent would make one)
		return (t.mParent != null ? PathOf(t.mParent) : "") + "/" + t.name;
	}
}
