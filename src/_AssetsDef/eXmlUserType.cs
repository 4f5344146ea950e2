/*
 * Kinds of the runners in the race data: the ones that RaceUtil counts as users, and the CPU
 * ghost.
 */
namespace _AssetsDef
{
	public enum eXmlUserType
	{
		USER,
		CPUG,
		CPUG_NO_STAMINA,
		CP_NO_STAMINA,
		BOSS,
		BOSS_NO_STAMINA,
		FLEG_IN_NIGAETUGE,
		NPC_CPI_GHOST,
	}
}
