// Stands in for Photon PUN: Room, the room the local player is in. With no server the rooms are made on
// this machine and hold only the local player.
using ExitGames.Client.Photon;

public class Room : RoomInfo
{
	internal Room(string roomName, RoomOptions options)
	{
		name = roomName;
		open = options.isOpen;
		visible = options.isVisible;
		maxPlayers = options.maxPlayers;
		if (options.customRoomProperties != null)
		{
			foreach (var pair in options.customRoomProperties)
			{
				mCustomProperties[pair.Key] = pair.Value;
			}
		}
	}

	public override int playerCount
	{
		get { return PhotonNetwork.playerList.Length; }
	}

	/// <summary>
	/// Merges the given properties into the room's; a null value removes the key. The change is announced
	/// with OnPhotonCustomRoomPropertiesChanged.
	/// </summary>
	public void SetCustomProperties(Hashtable propertiesToSet)
	{
		if (propertiesToSet == null)
		{
			return;
		}
		foreach (var pair in propertiesToSet)
		{
			if (pair.Value == null)
			{
				mCustomProperties.Remove(pair.Key);
			}
			else
			{
				mCustomProperties[pair.Key] = pair.Value;
			}
		}
		PhotonHandler.Send("OnPhotonCustomRoomPropertiesChanged", propertiesToSet);
	}
}
