/*
 * Binds a room to a lobby row: it stores the room, shows its name, and wires the select button's
 * click handler and sound.
 */
using UnityEngine;

public class RoomEntry : MonoBehaviour
{
	public SpriteText name_;

	public UIButton buttonSelect_;

	RoomInfo roomInfo_;

	public RoomInfo getInfo()
	{
		return roomInfo_;
	}

	/// <param name="roomInfo"></param>
	/// <param name="ok"></param>
	/// <param name="onClickDelegate"></param>
	public void initialize(RoomInfo roomInfo, AudioSource ok, EZValueChangedDelegate onClickDelegate)
	{
		roomInfo_ = roomInfo;
		name_.Text = roomInfo_.name;

		buttonSelect_.SetValueChangedDelegate(onClickDelegate);
		buttonSelect_.soundOnClick = ok;
	}
}
