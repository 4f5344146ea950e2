// Stands in for the Unity engine: UnityEngine.ConnectionTesterStatus, the result of Network.TestConnection.
namespace UnityEngine
{
	public enum ConnectionTesterStatus
	{
		Error = -2,
		Undetermined = -1,
		PublicIPIsConnectable = 2
	}
}
