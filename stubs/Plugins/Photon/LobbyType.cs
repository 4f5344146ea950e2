// Stands in for Photon PUN: LobbyType, the kind of lobby (SqlLobby rooms are matched by an SQL filter).
public enum LobbyType : byte
{
	Default = 0,
	SqlLobby = 2
}
