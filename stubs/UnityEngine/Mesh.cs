// Stands in for the Unity engine: UnityEngine.Mesh, mesh data kept in memory (arrays copied in and out, as in Unity); nothing drawn.
namespace UnityEngine
{
	public class Mesh : Object
	{
		Vector3[] mVertices = new Vector3[0];
		int[] mTriangles = new int[0];
		Vector2[] mUv = new Vector2[0];
		Color[] mColors = new Color[0];

		public Bounds bounds;

		public Vector3[] vertices {
			get { return (Vector3[])mVertices.Clone(); }
			set { mVertices = (Vector3[])value.Clone(); }
		}

		public int[] triangles {
			get { return (int[])mTriangles.Clone(); }
			set { mTriangles = (int[])value.Clone(); }
		}

		public Vector2[] uv {
			get { return (Vector2[])mUv.Clone(); }
			set { mUv = (Vector2[])value.Clone(); }
		}

		public Color[] colors {
			get { return (Color[])mColors.Clone(); }
			set { mColors = (Color[])value.Clone(); }
		}

		// The box around the vertices.
		public void RecalculateBounds()
		{
			if (mVertices.Length == 0) {
				bounds = new Bounds(Vector3.zero, Vector3.zero);
				return;
			}
			Vector3 min = mVertices[0], max = mVertices[0];
			foreach (Vector3 v in mVertices) {
				min = new Vector3(Mathf.Min(min.x, v.x), Mathf.Min(min.y, v.y), Mathf.Min(min.z, v.z));
				max = new Vector3(Mathf.Max(max.x, v.x), Mathf.Max(max.y, v.y), Mathf.Max(max.z, v.z));
			}
			bounds = new Bounds((min + max) * 0.5f, max - min);
		}

		// Normals only serve lighting, and nothing is lit here.
		public void RecalculateNormals()
		{
		}
	}
}
