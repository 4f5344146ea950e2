// Stands in for Photon PUN: PhotonLogLevel, how much PUN logs.
public enum PhotonLogLevel
{
	ErrorsOnly,
	Full
}
