/*
 * How a tutorial ticket is taken: TRY plays the tutorial race, READ shows the tutorial pages.
 * The tutorial head category of the achievement table gives TRY tickets (GetTutorialType 1).
 */
namespace _TutorialTicket
{
	public enum TUTORIAL_TICKET_TYPE
	{
		TYPE_READ,
		TYPE_TRY,
	}
}
