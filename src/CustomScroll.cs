/*
 * Coordinates drag-to-reorder on the UIScrollList attached to the same object. startDrag and
 * endDrag let a single object own a drag at a time, and they switch the list's touch scrolling off
 * and back on around it. The remaining helpers turn pointer rays into movement along the scroll
 * axis, clamp a dragged transform vertically into dragArea_, and report the per-item size that
 * decides when items swap.
 */
using UnityEngine;

/// <summary>
/// カスタムスクロールリストコンポーネント
/// </summary>
public class CustomScroll : MonoBehaviour
{
    private const float ScrollSpeed = 160.0f;

    private UIScrollList scroll_;
    /// <summary>
    /// The object that currently owns the drag; null when no drag is active.
    /// </summary>
    private Object dragged_ = null;

    /// <summary>
    /// forceInDragAreaY compares its y range with a transform's world-space position.
    /// </summary>
    public Rect dragArea_;

    private void Awake()
    {
        scroll_ = this.gameObject.GetComponent<UIScrollList>();
    }

    public bool startDrag(Object obj)
    {
        // A second request is refused while another object holds the drag, so the first owner
        // keeps it.
        if (dragged_ != null)
        {
            return false;
        }
        dragged_ = obj;
        scroll_.touchScroll = false;
        return true;
    }

    public bool endDrag(Object obj)
    {
        // Only the current owner can end the drag. The list is then repositioned so every item
        // settles into its slot.
        if (dragged_ == obj)
        {
            dragged_ = null;
            scroll_.touchScroll = true;
            scroll_.RepositionItems();
            return true;
        }
        return false;
    }

    /// <summary>
    /// ドラッグ可能範囲内?
    /// </summary>
    public bool inDragArea(Vector2 pos)
    {
        return dragArea_.Contains(pos);
    }

    /// <summary>
    /// Y方向をドラッグエリア内に制限する
    /// </summary>
    public void forceInDragAreaY(Transform trans)
    {
        Vector3 v = trans.position;
        if (v.y > dragArea_.yMax)
        {
            v.y = dragArea_.yMax;
        }
        else if (v.y < dragArea_.yMin)
        {
            v.y = dragArea_.yMin;
        }
        trans.position = v;
    }
    public float getUnitSize()
    {
        // Average item extent: for example, a content extent of 600 over 5 items gives 120. The
        // item script checks Count before calling this.
        return scroll_.ContentExtents / scroll_.Count;
    }

    /// <summary>
    /// スクロールデルタを計算する.
    /// </summary>
    public float calcDelta(POINTER_INFO ptr)
    {
        // Intersects the current and previous pointer rays with a plane through the list's
        // position, whose normal is the list's negated forward axis. The two hits are then
        // converted into this object's local space, so the delta follows the list's own axes.
        var plane = new Plane();
        plane.SetNormalAndPosition(-scroll_.transform.forward, scroll_.transform.position);
        float enter;

        plane.Raycast(ptr.ray, out enter);
        Vector3 pos = ptr.ray.origin + ptr.ray.direction * enter;

        plane.Raycast(ptr.prevRay, out enter);
        Vector3 prevPos = ptr.prevRay.origin + ptr.prevRay.direction * enter;

        pos = transform.InverseTransformPoint(pos);
        prevPos = transform.InverseTransformPoint(prevPos);
        Vector3 delta = pos - prevPos;
        // Horizontal lists return the negated local x movement; vertical lists return the local y
        // movement.
        if (scroll_.orientation == UIScrollList.ScrollOrientation.Horizontal)
        {
            return -delta.x;
        }
        else
        {
            return delta.y;
        }
    }

    /// <summary>
    /// スクロール停止
    /// </summary>
    public void stopScroll()
    {
        // Assigning the current position back to itself stops any ongoing scroll at its present
        // offset.
        scroll_.ScrollPosition = scroll_.ScrollPosition;
    }
}
