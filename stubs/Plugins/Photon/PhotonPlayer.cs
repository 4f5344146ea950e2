// Stands in for Photon PUN: PhotonPlayer, a player in a room. Here only the local player exists; its ID is
// its number in the room (1) while in a room and -1 outside.
using ExitGames.Client.Photon;

public class PhotonPlayer
{
	readonly Hashtable mCustomProperties = new Hashtable();

	public int ID { get; internal set; }
	public string name { get; set; }

	internal PhotonPlayer(int actorID, string name)
	{
		ID = actorID;
		this.name = name;
	}

	public Hashtable customProperties
	{
		get { return mCustomProperties; }
	}

	public bool isMasterClient
	{
		get { return PhotonNetwork.masterClient == this; }
	}

	/// <summary>
	/// Merges the given properties into the player's; a null value removes the key. In a room the change
	/// is announced with OnPhotonPlayerPropertiesChanged.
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
		if (PhotonNetwork.inRoom)
		{
			PhotonHandler.Send("OnPhotonPlayerPropertiesChanged", new object[] { this, propertiesToSet });
		}
	}

	public override string ToString()
	{
		return "#" + ID.ToString("00") + " '" + name + "'" + (isMasterClient ? "(master)" : string.Empty);
	}
}
