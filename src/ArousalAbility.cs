/*
 * Serializable bundle of one arousal ability's name, button, finger object, texture and check
 * flag.
 */
using UnityEngine;

[System.Serializable]
public struct ArousalAbility
{
	public string text_ArousalName;
	public UIButton arousalButton_;
	public GameObject finger_;
	public Texture texture_ArousalBtn;
	public bool checkArousalBtn;
}
