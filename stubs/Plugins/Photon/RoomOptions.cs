// Stands in for Photon PUN: RoomOptions, the settings of a room being made.
using ExitGames.Client.Photon;

public class RoomOptions
{
	public bool isVisible = true;
	public bool isOpen = true;
	public byte maxPlayers;
	public Hashtable customRoomProperties;
	public string[] customRoomPropertiesForLobby;
}
