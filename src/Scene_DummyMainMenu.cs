/*
 * Only stores user and horse data and IDs in public fields.
 */
using UnityEngine;

public class Scene_DummyMainMenu : MonoBehaviour
{
	public _NetTask.UserData mUserData;

	public uint mUserID;

	public ulong mHorseID;

	public _NetTask.HorseData mHorseData;
}
