// Stands in for the Unity engine: UnityEngine.NetworkDisconnection, why Unity's old networking disconnected.
namespace UnityEngine
{
	public enum NetworkDisconnection
	{
		LostConnection = 20,
		Disconnected = 19
	}
}
