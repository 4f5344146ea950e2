// Stands in for Photon PUN: TypedLobby, a lobby by name and type.
public class TypedLobby
{
	public static readonly TypedLobby Default = new TypedLobby(string.Empty, LobbyType.Default);

	public string Name;
	public LobbyType Type;

	public TypedLobby(string name, LobbyType type)
	{
		Name = name;
		Type = type;
	}
}
