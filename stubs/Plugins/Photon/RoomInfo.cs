// Stands in for Photon PUN: RoomInfo, what a room shows in the room list.
using ExitGames.Client.Photon;

public class RoomInfo
{
	protected Hashtable mCustomProperties = new Hashtable();

	public string name { get; protected set; }
	public bool removedFromList { get; set; }
	public bool open { get; set; }
	public bool visible { get; set; }
	public byte maxPlayers { get; set; }

	public virtual int playerCount
	{
		get { return 0; }
	}

	public Hashtable customProperties
	{
		get { return mCustomProperties; }
	}

	public override string ToString()
	{
		return "Room: '" + name + "' " + (visible ? "visible" : "hidden") + "," + (open ? "open" : "closed") + " " + playerCount + "/" + maxPlayers + " players";
	}

	/// <summary>
	/// ToString with the custom properties.
	/// </summary>
	public string ToStringFull()
	{
		return ToString() + " customProps: " + mCustomProperties;
	}
}
