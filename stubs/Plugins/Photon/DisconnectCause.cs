// Stands in for Photon PUN: DisconnectCause, why a connection failed or ended.
public enum DisconnectCause
{
	DisconnectByServerUserLimit
}
