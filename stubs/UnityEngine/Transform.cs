// Stands in for the Unity engine: UnityEngine.Transform, the position, rotation and scale of a GameObject
// and its place in the tree (parent, children, paths).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform mParent;
		internal readonly List<Transform> mChildren = new List<Transform>();
		Vector3 mLocalPosition;
		Quaternion mLocalRotation = Quaternion.identity;
		Vector3 mLocalScale = Vector3.one;

		// Set by every change of the local values or the parent; the game clears it.
		public bool hasChanged = true;

		// ---- tree ----

		public Transform parent {
			get {
				if (mParent == null && mGameObject.mOwner != null) {
					Placeholder.Parent(mGameObject);
				}
				return mParent;
			}
			set { SetParent(value, true); }
		}

		public void SetParent(Transform parent)
		{
			SetParent(parent, true);
		}

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (parent == mParent) {
				return;
			}
			for (Transform t = parent; t != null; t = t.mParent) {
				if (t == this) {
					// as in Unity: a transform is not made a child of itself or of one of its children
					Debug.LogError("Cannot make '" + name + "' a child of itself");
					return;
				}
			}
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			if (mParent != null) {
				mParent.mChildren.Remove(this);
				if (parent == null) {
					gameObject.mScene = mParent.root.gameObject.mScene;
				}
			}
			mParent = parent;
			hasChanged = true;
			if (parent != null) {
				parent.mChildren.Add(this);
			}
			if (worldPositionStays) {
				position = pos;
				rotation = rot;
				Vector3 ps = parent != null ? parent.lossyScale : Vector3.one;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			Engine.Refresh(gameObject);
		}

		public Transform root {
			get {
				Transform t = this;
				while (t.mParent != null) {
					t = t.mParent;
				}
				return t;
			}
		}

		public int childCount {
			get { return mChildren.Count; }
		}

		public Transform GetChild(int index)
		{
			while (index >= mChildren.Count && BlankChild("child") != null) {
			}
			return mChildren[index];
		}

		// A placeholder stands for an object of a scene or prefab: it holds the child that the code looks for.
		internal Transform BlankChild(string name)
		{
			return gameObject.mPlaceholder ? Placeholder.Child(gameObject, name).transform : null;
		}

		public int GetSiblingIndex()
		{
			return mParent != null ? mParent.mChildren.IndexOf(this) : 0;
		}

		public void SetSiblingIndex(int index)
		{
			if (mParent != null) {
				mParent.mChildren.Remove(this);
				mParent.mChildren.Insert(System.Math.Min(System.Math.Max(index, 0), mParent.mChildren.Count), this);
			}
		}

		// The names of the children that scripts make themselves at run time (the player fills it): no prefab holds one.
		internal static readonly HashSet<string> sMadeNames = new HashSet<string>();

		// "A/B" finds child A, then its child B (inactive ones too). A placeholder holds the child asked for,
		// unless it is one made at run time: by Instantiate (a copy's name ends in "(Clone)") or by a script (sMadeNames).
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/')) {
				Transform found = null;
				foreach (Transform child in t.mChildren) {
					if (child.name == part) {
						found = child;
						break;
					}
				}
				if (found == null && !part.EndsWith("(Clone)") && !sMadeNames.Contains(part)) {
					found = t.BlankChild(part);
				}
				if (found == null) {
					return null;
				}
				t = found;
			}
			return t;
		}

		public Transform FindChild(string name)
		{
			return Find(name);
		}

		public IEnumerator GetEnumerator()
		{
			return mChildren.ToArray().GetEnumerator();
		}

		internal IEnumerable<GameObject> Subtree()
		{
			yield return gameObject;
			foreach (Transform child in mChildren.ToArray()) {
				foreach (GameObject go in child.Subtree()) {
					yield return go;
				}
			}
		}

		// A RectTransform added to an object takes the place of its plain Transform.
		internal void Replace(Transform t)
		{
			t.mLocalPosition = mLocalPosition;
			t.mLocalRotation = mLocalRotation;
			t.mLocalScale = mLocalScale;
			t.mParent = mParent;
			if (mParent != null) {
				mParent.mChildren[mParent.mChildren.IndexOf(this)] = t;
			}
			foreach (Transform child in mChildren) {
				child.mParent = t;
				t.mChildren.Add(child);
			}
			mChildren.Clear();
			mParent = null;
			GameObject go = gameObject;
			go.mComponents[go.mComponents.IndexOf(this)] = t;
			go.mTransform = t;
			mDestroyed = true;
		}

		// ---- local values ----

		public Vector3 localPosition {
			get { return mLocalPosition; }
			set { mLocalPosition = value; hasChanged = true; }
		}

		public Quaternion localRotation {
			get { return mLocalRotation; }
			set { mLocalRotation = value; hasChanged = true; }
		}

		public Vector3 localScale {
			get { return mLocalScale; }
			set { mLocalScale = value; hasChanged = true; }
		}

		public Vector3 localEulerAngles {
			get { return mLocalRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		// ---- world values ----

		public Vector3 position {
			get { return mParent != null ? mParent.TransformPoint(mLocalPosition) : mLocalPosition; }
			set { localPosition = mParent != null ? mParent.InverseTransformPoint(value) : value; }
		}

		public Quaternion rotation {
			get { return mParent != null ? mParent.rotation * mLocalRotation : mLocalRotation; }
			set { localRotation = mParent != null ? Inverse(mParent.rotation) * value : value; }
		}

		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale {
			get { return mParent != null ? Vector3.Scale(mParent.lossyScale, mLocalScale) : mLocalScale; }
		}

		public Vector3 forward {
			get { return rotation * Vector3.forward; }
		}

		public Vector3 right {
			get { return rotation * Vector3.right; }
		}

		public Vector3 up {
			get { return rotation * Vector3.up; }
		}

		internal Vector3 TransformPoint(Vector3 p)
		{
			return position + rotation * Vector3.Scale(lossyScale, p);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = Inverse(rotation) * (p - position);
			Vector3 s = lossyScale;
			return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
		}

		public Matrix4x4 localToWorldMatrix {
			get {
				Vector3 p = position;
				Vector3 s = lossyScale;
				Vector3 x = rotation * new Vector3(s.x, 0f, 0f);
				Vector3 y = rotation * new Vector3(0f, s.y, 0f);
				Vector3 z = rotation * new Vector3(0f, 0f, s.z);
				Matrix4x4 m = Matrix4x4.identity;
				m.m00 = x.x; m.m10 = x.y; m.m20 = x.z;
				m.m01 = y.x; m.m11 = y.y; m.m21 = y.z;
				m.m02 = z.x; m.m12 = z.y; m.m22 = z.z;
				m.m03 = p.x; m.m13 = p.y; m.m23 = p.z;
				return m;
			}
		}

		public Matrix4x4 worldToLocalMatrix {
			get { return localToWorldMatrix.inverse; }
		}

		// ---- moving ----

		public void Translate(Vector3 translation)
		{
			position += rotation * translation;
		}

		public void Translate(float x, float y, float z)
		{
			Translate(new Vector3(x, y, z));
		}

		public void Rotate(Vector3 eulerAngles)
		{
			localRotation = mLocalRotation * Quaternion.Euler(eulerAngles);
		}

		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			Rotate(new Vector3(xAngle, yAngle, zAngle));
		}

		public void LookAt(Transform target)
		{
			LookAt(target.position);
		}

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 dir = worldPosition - position;
			if (dir.sqrMagnitude > 0f) {
				rotation = Quaternion.LookRotation(dir, Vector3.up);
			}
		}

		static Quaternion Inverse(Quaternion q)
		{
			float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
			return n > 0f ? new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n) : q;
		}

		static float Div(float a, float b)
		{
			return b != 0f ? a / b : 0f;
		}
	}
}
