/*
 * Runs a tutorial quest step that totals races across all of the player's horses and turns that
 * total into an event name. It can also show an item-get dialog for the first received object.
 * Awake keeps the object alive across scene loads, locks the main menu camera and applies every
 * mask. OnDestroy undoes the camera lock and the masks. The item dialog is held in m_dialogIG, and
 * the update and click handlers both read that field to decide when to raise "ok".
 */
using UnityEngine;
using DG.Tweening;

public class QUEST_TUTORIAL_07 : FieldQuestBase {
	public GameObject m_dialogIG;

	private void Awake()
	{
		DontDestroyOnLoad(gameObject);
		allMask(true);

		MainMenuCamera.LockCamera(true);
	}

	private void Start()
	{
		QuestMng.mask_FeildMenu();
	}
	
	private void OnDestroy() 
	{
		MainMenuCamera.LockCamera(false);
		allMask(false);
	}

	/// <summary>
	/// Adds up mRaceCount over every horse entry and skips null entries, so an empty horse array
	/// gives 0.
	/// </summary>
	private int getTotalRace()
	{
		int total = 0;
		
		int horses = GameContext.instance.mUserData.mHorseData.Length;
		if (horses > 0)
		{
			for (int horse_idx = 0; horses > horse_idx; horse_idx ++)
			{
				_NetTask.HorseData horseData = GameContext.instance.mUserData.mHorseData[horse_idx];
				if (horseData == null) { continue; }

				total += horseData.mRaceCount;
			}
		}
		return total;
	}

	/// <summary>
	/// Number of races the player needs in total; with the default of 3, a total of 3 or more gives
	/// "ok".
	/// </summary>
	public int _RaceCount = 3;
	public void RaceCountCheck_Update()
	{

		string eve = "cancel";

		int race_count = getTotalRace();
		// Below the threshold, the event also encodes the race total. For example, with 2 races
		// and a first horse whose mFeedCount is 3, the event is "RaceCount2EndFeed"; with any
		// other feed count it is "RaceCount2".
		if (race_count >= _RaceCount)
		{
			eve = "ok";
			QuestMng.mask_FeildMenu();
		}
		else
		{
			eve = "cancel";
			// Reads the first horse entry directly, so this branch expects at least one non-null
			// horse.
			_NetTask.HorseData horseData = GameContext.instance.mUserData.mHorseData [0];
			if (horseData.mFeedCount == race_count + 1)
			{
				eve = "RaceCount" + race_count + "EndFeed";
			}
			else
			{
				eve = "RaceCount" + race_count;
			}
			QuestMng.mask_FeildMenu(true);
		}
		send(eve);
	}

	virtual public void ReceiveItem_Enter()
	{
		GameContext gameContext = GameContext.instance;

		// Only the first received object is used; when it is null, no dialog is created.
		_NetTask.ObjectData objectData = proceedResult_.mReceiveObject [0];
		if (objectData != null)
		{
			ObjectParam.ObjectInfo objectInfo;
			gameContext.mObjectParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)objectData.mObjectType, out objectInfo);
			// Horses get a dialog built from item horse data, looked up by the object type's
			// offset from the HORSE type. Any other category gets a dialog only when the received
			// count is above 0. When no dialog is created, m_dialogIG keeps its previous value.
			if (objectInfo.mObjectCategory == ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_ITEM_HORSE) {
				_NetTask.HorseData horseData;
				gameContext.mItemHorseDataParam.TryGetItemHorseData((uint)objectInfo.mObjectType - (int)_NetTask.OBJECT_TYPE.HORSE, out horseData);
				m_dialogIG = ItemGetDialog.createInstance (horseData, new ItemGetDialog.OnClickButton (ReceiveItem_OnClick), true, CommonDialog.ID.GetItem, -22f, ItemGetDialog.BackType.Normal);
			} else {
				uint count = objectData.mNum;
				if (count > 0) {
					switch (objectInfo.mObjectCategory) {
					default:
						m_dialogIG = ItemGetDialog.createInstance (objectData, new ItemGetDialog.OnClickButton (ReceiveItem_OnClick), true, CommonDialog.ID.GetItem, -22f, ItemGetDialog.BackType.Normal);
						break;
					}
				} else {
				}
			}
		}
		else
		{
		}
	}
	
	virtual public void ReceiveItem_Update() {
		// Raises "ok" as soon as no dialog is held, which includes the case where
		// ReceiveItem_Enter created none.
		if (m_dialogIG == null) {
			Fsm.Event ("ok");
		}
	}
	
	public void ReceiveItem_OnClick(GameObject dialog, int buttonNo) {
		// Both branches raise "ok". When a dialog is held, it is also destroyed and the field is
		// cleared, so ReceiveItem_Update then sees null as well.
		if (m_dialogIG != null) 
		{
			Fsm.Event ("ok");
			Destroy(m_dialogIG);
			m_dialogIG = null;
		} else {
			Fsm.Event("ok");
		}
	}

	public void ExitMaskOff_Update()
	{
		Fsm.Event("ok");
		QuestMng.mask_FeildMenu(false);
	}
}
