// Stands in for the Unity engine: UnityEngine.RectTransform, the Transform of a UI element. There is no
// layout here: anchors, pivot and size are kept, and the anchored position is the local position (as when
// the anchors meet at the parent's pivot).
namespace UnityEngine
{
	public class RectTransform : Transform
	{
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta = new Vector2(100f, 100f);

		public Vector3 anchoredPosition3D {
			get { return localPosition; }
			set { localPosition = value; }
		}
	}
}
