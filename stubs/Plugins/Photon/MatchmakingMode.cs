// Stands in for Photon PUN: MatchmakingMode, how JoinRandomRoom picks a room.
public enum MatchmakingMode : byte
{
	FillRoom = 0
}
