/*
 * Shows a Photon player's name in a SpriteText once initialize is called.
 */
using UnityEngine;

public class PlayerEntry : MonoBehaviour
{
	public SpriteText name_;
	private PhotonPlayer player_;
	
	public void initialize(PhotonPlayer player)
	{
		this.player_ = player;
		this.name_.Text = this.player_.name;
	}
}
