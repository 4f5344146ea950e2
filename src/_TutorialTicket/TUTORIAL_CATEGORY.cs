/*
 * The nine tabs of the tutorial room, in the order of the tutorial categories of the achievement
 * table (AchievementParam.GetTutorialCategory: category - TUTORIAL_HEAD).
 */
namespace _TutorialTicket
{
	public enum TUTORIAL_CATEGORY
	{
		SELECT_OPE_TRY,
		ABOUT_RELIANCE_READ,
		SELECT_LEG_READ,
		SELECT_TACTICS_READ,
		ABOUT_RETIRE_READ,
		ABOUT_BREEDING,
		READ_001,
		READ_002,
		READ_003,
	}
}
