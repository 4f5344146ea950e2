/*
 * Lays out three icons in a row when the ticket starts, each parented to the ticket, and sets the
 * title text. The first icon is at IconPosition and each later one is 60 units further right in
 * local x, so they sit at -220, -160 and -100.
 */
using UnityEngine;

public class HelpTicket : MonoBehaviour
{
	private static readonly Vector3 IconPosition = new Vector3(-220.0f, 0.0f, -0.1f);

	public SpriteText	title_;
	public UIButton		button_;
	public GameObject	heartIconPrefab_;
	public GameObject	starIconPrefab_;
	public GameObject	paramIconPrefab_;
	public GameObject	lockMaskPrefab_;

	// Use this for initialization
	void Start()
	{
		// 各アイコンを付ける
		Vector3 position = IconPosition;

		GameObject iconObj = Instantiate(heartIconPrefab_) as GameObject;
		// Parenting before setting localPosition makes the offset relative to the ticket.
		iconObj.transform.parent = transform;
		iconObj.transform.localPosition = position;

		position.x += 60;

		iconObj = Instantiate(starIconPrefab_) as GameObject;
		iconObj.transform.parent = transform;
		iconObj.transform.localPosition = position;

		position.x += 60;

		iconObj = Instantiate(paramIconPrefab_) as GameObject;
		iconObj.transform.parent = transform;
		iconObj.transform.localPosition = position;

		title_.Text = "アイコンは一番左が\n正しい位置です。";
	}
}
