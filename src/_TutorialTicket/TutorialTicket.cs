/*
 * One ticket of the tutorial room: a tutorial entry (TUTORIAL_xx_1) of the achievement table.
 * The prefab and the tutorial race data are named after the entry, as Scene_RaceSelect loads
 * "Tutorial/" + prefabName and "Race_" + prefabName. The ticket is locked while lockText holds
 * the reason; the room shows it over the ticket.
 */
namespace _TutorialTicket
{
	public class TutorialTicket
	{
		public AchievementParam.AchievementInfo mAchievementInfo;
		public TUTORIAL_TICKET_TYPE m_ticketType;
		public string prefabName;
		public string lockText;

		public TutorialTicket(_NetTask.ACHIEVEMENT_ID id)
		{
			GameContext.instance.mAchievementParam.TryGetAchievementInfo(id, out mAchievementInfo);
			prefabName = id.ToString();
		}

		public bool isLocked()
		{
			return !string.IsNullOrEmpty(lockText);
		}
	}
}
