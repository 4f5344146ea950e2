/*
 * Lets an item in a UIScrollList be dragged vertically into a new slot. Input events from a sprite
 * control drive it. PRESS records the start position and halts scrolling. DRAG adds up scroll-axis
 * movement and, past a threshold, claims the drag from the parent CustomScroll, moves the item,
 * and reinserts it into the list each time it passes a neighbour. RELEASE, TAP or RELEASE_OFF
 * animates the item back to its slot, and the animation's completion callback hands the drag back.
 * Parent must be set before input arrives.
 */
using UnityEngine;

/// <summary>
/// スクロールリスト用ドラッグ可能アイテムコンポーネント.
/// </summary>
public class DraggableScrollListItem : MonoBehaviour
{
    /// <summary>
    /// Distance along y that the drag position must move from the press point before a drag is
    /// requested.
    /// </summary>
    protected const float DragThreashold = 1.5f;
    public CustomScroll Parent { get; set; }
    protected bool dragged_;
    protected UnityEngine.Vector3 dragPosition_;
    protected UnityEngine.Vector3 origPosition_;
    protected UnityEngine.Vector3 origLocalPosition_;
    protected EZAnimation anim_;
    /// <summary>
    /// The item's list index when the drag started, updated after each reinsertion; initialize sets
    /// it to -1.
    /// </summary>
    protected int index_;

    /// <summary>
    /// Resets all drag state; it is protected so a derived class can call it.
    /// </summary>
    protected void initialize()
    {
        dragged_ = false;
        dragPosition_ = UnityEngine.Vector3.zero;
        origPosition_ = UnityEngine.Vector3.zero;
        origLocalPosition_ = UnityEngine.Vector3.zero;
        anim_ = null;
        index_ = -1;
    }

    public void OnDestroy()
    {
        // EZAnimator.Exists is checked first, so the animation is only stopped while the animator
        // still exists.
        if (anim_ != null && EZAnimator.Exists())
        {
            anim_.Stop();
            anim_ = null;
        }
        // A destroyed item that still owns the drag must release it. Otherwise the parent would
        // refuse every later startDrag and leave touch scrolling off.
        if (dragged_)
        {
            Parent.endDrag(this);
            dragged_ = false;
        }
    }

    public void setInputDelegate(AutoSpriteControlBase sprite)
    {
        sprite.SetInputDelegate(OnInput);
    }

    public void removeInputDelegate(AutoSpriteControlBase sprite)
    {
        sprite.RemoveInputDelegate(OnInput);
    }

    protected virtual void OnDropped()
    {
    }

    protected void OnInput(ref POINTER_INFO ptr)
    {
        switch (ptr.evt)
        {
            case POINTER_INFO.INPUT_EVENT.NO_CHANGE:

                // With no pointer movement, the item is pinned to the drag position. The scroll
                // position is saved and restored around arrangeOnDrag because reinsertion can
                // shift the list.
                if (dragged_)
                {
                    transform.position = dragPosition_;
                    Parent.forceInDragAreaY(transform);
                    float pos = Parent.GetComponent<UIScrollList>().ScrollPosition;
                    arrangeOnDrag();
                    Parent.GetComponent<UIScrollList>().ScrollPosition = pos;
                }
                break;

            case POINTER_INFO.INPUT_EVENT.PRESS:
                origPosition_ = transform.position;
                origLocalPosition_ = transform.localPosition;
                dragPosition_ = transform.position;
                // Halting the scroll keeps the recorded start position valid while the gesture
                // continues.
                Parent.stopScroll();
                break;

            case POINTER_INFO.INPUT_EVENT.RELEASE:
            case POINTER_INFO.INPUT_EVENT.TAP:
            case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
                // A non-null anim_ means the return animation is already running, so repeated
                // release events neither restart it nor call OnDropped again.
                if (dragged_ && anim_ == null)
                {
                    OnDropped();
                    anim_ = AnimatePosition.Do(gameObject, EZAnimation.ANIM_MODE.To, origLocalPosition_, EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.ExponentialOut), 0.1f, 0.0f, null, AnimCompletionDelegate);
                }
                break;

            // from here : drag

            case POINTER_INFO.INPUT_EVENT.DRAG:
                // Only y is changed, using the parent's scroll-axis delta, which is the negated x
                // movement when the list is horizontal.
                dragPosition_.y += Parent.calcDelta(ptr);
                // For example, deltas of 0.8 and 0.9 add up to 1.7, which reaches the 1.5
                // threshold and requests the drag.
                if (!dragged_ && Mathf.Abs(dragPosition_.y - origPosition_.y) >= DragThreashold)
                {
                    // startDrag returns false while another item owns the drag, so this item stays
                    // still until its own release.
                    dragged_ = Parent.startDrag(this);
                    // Sets the dragged item to z of -15, off the plane of its neighbours.
                    dragPosition_.z = -15f;
                    if (dragged_)
                    {
                        index_ = GetComponent<UIListItemContainer>().Index;
                    }
                }
                if (dragged_)
                {
                    transform.position = dragPosition_;
                    Parent.forceInDragAreaY(transform);
                    arrangeOnDrag();
                }
                break;
        }
    }

    private void arrangeOnDrag()
    {
        UIScrollList list = Parent.GetComponent<UIScrollList>();
        if (list.Count <= 0)
        {
            return;
        }
        // Moves at most one slot per call. With a unitSize of 120, dropping 130 below the origin
        // gives a diff of -130, so the index grows by one and is clamped at the last item.
        float unitSize = Parent.getUnitSize();
        float diff = transform.position.y - origPosition_.y;

        int newIndex = index_;
        // Moving down (negative y) means a later index; moving up means an earlier one.
        if (diff < -unitSize)
        {
            ++newIndex;
            if (newIndex >= list.Count)
            {
                newIndex = list.Count - 1;
            }
        }
        else if (diff > unitSize)
        {
            --newIndex;
            if (newIndex < 0)
            {
                newIndex = 0;
            }
        }
        if (newIndex != index_)
        {
            // The local position and scroll offset are saved because RemoveItem and InsertItem
            // relayout the list and move this item.
            var pos = transform.localPosition;
            float sp = list.ScrollPosition;
            // 【重要】
            // UIScrollListのオリジナルコードのままでは終了時にエラーがでるので、内部処理ごとメソッドを分けて修正.
            list.RemoveItem(index_, false);
            // ここでUIScrollListに渡したアイテムは内部バッファにセットされるのでDestroyしないこと.
            GetComponent<UIListItemContainer>().Index = -1;
            gameObject.SetActive(true);
            list.InsertItem(GetComponent<UIListItemContainer>(), newIndex, false);
            // The index is read back from the container instead of being assumed equal to
            // newIndex.
            index_ = GetComponent<UIListItemContainer>().Index;
            list.ScrollListTo(sp);
            // The new slot becomes the origin, so the next swap needs another full unit of travel
            // measured from it.
            origPosition_ = transform.position;
            origLocalPosition_ = transform.localPosition;
            // The pre-relayout placement is put back and clamped, so the item stays where the drag
            // had it.
            transform.position = dragPosition_;
            transform.localPosition = pos;
            Parent.forceInDragAreaY(transform);
        }
    }

    /// <summary>
    /// Runs when the return animation finishes. Only then is the drag released and touch scrolling
    /// turned back on.
    /// </summary>
    private void AnimCompletionDelegate(EZAnimation anim)
    {
        Parent.endDrag(this);
        anim_ = null;
        dragged_ = false;
    }
}
