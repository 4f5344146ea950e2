/// <summary>
/// Photon cloud region codes with matching bit flags, connection states, and custom authentication
/// types stored in one byte.
/// </summary>
public enum CloudRegionCode {
	eu = 0,
	us = 1,
	asia = 2,
	jp = 3,
	au = 5,
	none = 4,
}

/// <summary>
/// Flag values are powers of two so regions combine with bitwise OR; for example, eu | jp is 9.
/// </summary>
[System.Flags]
public enum CloudRegionFlag {
	eu = 1,
	us = 2,
	asia = 4,
	jp = 8,
	au = 16,
}

public enum ConnectionState {
	Disconnected = 0,
	Connecting = 1,
	Connected = 2,
	Disconnecting = 3,
	InitializingApplication = 4,
}

public enum CustomAuthenticationType : byte {
	Custom = 0,
	Steam = 1,
	Facebook = 2,
	None = 255,
}
