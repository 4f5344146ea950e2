// Stands in for the Noah ad SDK: NoahUnity.NoahHandlerInterface, the game's receiver of the SDK's answers,
// each a JSON text with a "result" code.
namespace NoahUnity
{
	public interface NoahHandlerInterface
	{
		void OnConnect(string arg);
		void OnCommit(string arg);
		void OnOffer(string arg);
		void OnReview(string arg);
		void OnRewardView(string arg);
	}
}
