/*
 * Groups tutorial tickets into nine category lists built from achievement info. Call initStr
 * before reading m_lists, since the constructor leaves all nine slots null; it scans odd IDs 1 to
 * 57, skips ones without info, and tags each ticket try or read by its category's tutorial type.
 */
namespace _TutorialTicket
{
	public class TutorialCategory
	{
		public TUTORIAL_CATEGORY mCategory;
		public string categoryName;
		public string categoryComment;
	}

	public class TutorialString
	{
			public System.Collections.Generic.List<TutorialTicket>[] m_lists = new System.Collections.Generic.List<TutorialTicket>[9];
			public TutorialString()
			{

			}

			public void initStr()
			{
				//リスト初期化作業
				for (int i = 0, n = 9; i < n; ++i)
				{
					m_lists[i] = new System.Collections.Generic.List<TutorialTicket>();
				}

				GameContext gcontext = GameContext.instance;

				int firstTutorialID = 1;
				int numTutorial = 59;
				int[] counts = new int[9];
				for (int i = firstTutorialID, m = numTutorial; i < m; i += 2)
				{
					_NetTask.ACHIEVEMENT_ID achievementID = (_NetTask.ACHIEVEMENT_ID)i;
					AchievementParam.AchievementInfo ai;
					if (!gcontext.mAchievementParam.TryGetAchievementInfo(achievementID, out ai))
					{
						continue;
					}
					// Category 2 maps to slot 0 and category 10 to slot 8; higher values are
					// skipped.
					int category_num = (int)(ai.mCategory) - 2;
					if (category_num >= 9) continue;

					counts[category_num]++;

					TutorialTicket ticket = new TutorialTicket(ai.mAchievementID);

					if(gcontext.mAchievementParam.GetTutorialType(ai.mCategory) == 1)
					{
						ticket.m_ticketType = TUTORIAL_TICKET_TYPE.TYPE_TRY;
					}else{
						ticket.m_ticketType = TUTORIAL_TICKET_TYPE.TYPE_READ;
					}
					m_lists[category_num].Add(ticket);
				}
			}
	}
}
