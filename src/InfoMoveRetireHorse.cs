/*
 * A draggable horse card inside one of Scene_MoveRetire's scroll lists. init binds the info
 * button, fills the texts and a rarity icon, and registers drag-and-drop on content_ along with
 * the index of the list the card belongs to. When the card is dropped, onDragDrop checks whether
 * the shifted pointer lies inside that list's clipping rect, turns the pointer height into a
 * destination index and asks the parent to move the card. Drops outside the rect become
 * cancellations.
 */
using UnityEngine;

public class InfoMoveRetireHorse : MonoBehaviour
{
	private static readonly float Offset = -83.23f;

	public UIButton content_;
	public SpriteText name_;
	public SpriteText sex_;
	public SpriteText father_;
	public SpriteText mother_;
	public SpriteText aptitude_;
	public SpriteText style_;
	public SpriteText rarity_;
	public SpriteText paramText_;
	public SpriteText potentialText_;
	public UIButton showInfo_;

	private Scene_MoveRetire parent_;
	/// <summary>
	/// Index of the owning scroll list; the parent uses it both to look up the drop target and in
	/// dropTo.
	/// </summary>
	private int parentScroll_;
	private _NetTask.HorseData horse_;

	private Vector3 RarityIconPos = new Vector3(-386, 29, -2);
	private Vector2 RarityIconScale = new Vector2(1.8f, 0.9f);

	////////////////////////////////////////////////////////////////////////////
	////////////////////////////////////////////////////////////////////////////

	public _NetTask.HorseData Horse { get { return this.horse_; } }

	////////////////////////////////////////////////////////////////////////////

	public void init(Scene_MoveRetire parent, int parentScroll, _NetTask.HorseData horse)
	{
		this.showInfo_.SetValueChangedDelegate(this.onClickShowInfo);
		this.showInfo_.soundOnClick = GameContext.instance.mAudioDB
			.get(AudioDB.Category.System, (int)AudioDB.System.ok);

		this.setHorse(horse);
		this.setDrop(parent, parentScroll);
	}

	public void setHorse(_NetTask.HorseData horse)
	{
		this.horse_ = horse;
		
		// The setter is shared, so this card's slots are assigned right before set writes into
		// them.
		StatusStringSetter setter = GameStatic.instance.statusStringSetter_;
		{
			setter[StatusStringSetter.Type.Name] = this.name_;
			setter[StatusStringSetter.Type.Sex] = this.sex_;
			setter[StatusStringSetter.Type.Father] = this.father_;
			setter[StatusStringSetter.Type.Mother] = this.mother_;
			
			setter[StatusStringSetter.Type.GroundType] = this.aptitude_;
			setter[StatusStringSetter.Type.RetireLegType] = this.style_;

			setter[StatusStringSetter.Type.GrowPattern] = this.paramText_;
			setter[StatusStringSetter.Type.PotentialPattern] = this.potentialText_;
		}
		setter.set(this.horse_);

		// レアリティ山
		GameObject obj = IconTextureLoader.loadHorseRarityIcon(this.horse_);
		obj.transform.parent = this.content_.transform;
		obj.transform.localPosition = this.RarityIconPos;
		obj.transform.localScale = this.RarityIconScale;

		// 以前のレアリティテキストは消し
		this.rarity_.gameObject.SetActive(false);
	}

	public void setDrop(Scene_MoveRetire parent, int parentScroll)
	{
		this.parent_ = parent;
		this.parentScroll_ = parentScroll;

		this.content_.DropHandled = true;
		this.content_.SetDragDropDelegate(this.onDragDrop);
	}
	
	private void onDragDrop(EZDragDropParams param)
	{
		if (param.evt == EZDragDropEvent.Dropped)
		{
			// The target is looked up from parentScroll_, so a card is only ever dropped back into
			// its own list.
			UIScrollList scroll = this.parent_.getDropTargetScroll(this.parentScroll_);

			// タッチ座標が scroll に入っていない場合は元の位置に戻して終了
			Rect rect = scroll.ClientClippingRect.GetRect();
			Vector3 pos = param.ptr.ray.origin;
			pos.x += InfoMoveRetireHorse.Offset;	// ドラッグ先を表示の見た目より右寄りにする。

			if (!rect.Contains(pos))
			{
				param.evt = EZDragDropEvent.Cancelled;
				return;
			}

			// Snaps the dragged object back to its container's origin before the parent reorders
			// the items.
			param.dragObj.transform.localPosition = Vector3.zero;


			// このカードの Scene_MoveRetire に対する index
			int srcIdx = param.dragObj.transform.parent.GetComponent<UIListItemContainer>().Index;

			int destIdx = 0;
			if (0 < scroll.Count)
			{
				// oneSize is the average item height, and validDraw is how far the content extends
				// beyond the visible area. The scrolled distance plus the pointer's depth below
				// the rect top, divided by oneSize and offset by 0.49, picks the slot. Example: 10
				// items in 1000 gives oneSize 100; a viewable height of 400 gives validDraw 600;
				// ScrollPosition 0.5 gives 300; a pointer 120 below the top gives
				// (300+120)/100+0.49 = 4.69, so index 4. An empty list uses index 0.
				float oneSize = scroll.ContentExtents / scroll.Count;
				float validDraw = scroll.ContentExtents - scroll.viewableArea.y;
				destIdx = (int)((scroll.ScrollPosition * validDraw + rect.yMax - pos.y) / oneSize + 0.49f);
			}

			this.parent_.dropTo(this.parentScroll_, srcIdx, destIdx);

		}
		else if (param.evt == EZDragDropEvent.Update)
		{
			// While the card is being dragged, each update unclips its list item container, if it
			// has one.
			UIListItemContainer itemcont = this.GetComponent<UIListItemContainer>();
			if (null != itemcont)
			{
				itemcont.Unclip();
			}
		}
	}

	private void onClickShowInfo(IUIObject obj)
	{
		this.parent_.showInfo(this.horse_);
	}
	


}
