// Stands in for the Unity engine: UnityEngine.Camera, a camera: its settings and the screen/world maths kept, it renders nothing.
// Camera.main is the first enabled, active camera tagged "MainCamera".
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		static readonly List<Camera> sCameras = new List<Camera>();

		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public float depth;
		public int cullingMask = -1;
		/// <summary>
		/// No value is set, so a new camera here has clear flags 0, which no member names; a new
		/// Unity camera clears to the skybox.
		/// </summary>
		public CameraClearFlags clearFlags;
		public DepthTextureMode depthTextureMode;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public RenderTexture targetTexture;
		float mAspect;
		bool mAspectSet;
		Matrix4x4 mProjection;
		bool mProjectionSet;

		public Camera()
		{
			sCameras.Add(this);
		}

		public static Camera main {
			get {
				sCameras.RemoveAll(c => c == null);
				foreach (Camera c in sCameras) {
					if (c.enabled && c.gameObject != null && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera") {
						return c;
					}
				}
				return null;
			}
		}

		public float near {
			get { return nearClipPlane; }
			set { nearClipPlane = value; }
		}

		public float far {
			get { return farClipPlane; }
			set { farClipPlane = value; }
		}

		// The whole target in pixels.
		float PixelScaleX {
			get { return targetTexture != null ? targetTexture.width : Screen.width; }
		}

		float PixelScaleY {
			get { return targetTexture != null ? targetTexture.height : Screen.height; }
		}

		public int pixelWidth {
			get { return (int)(rect.width * PixelScaleX); }
		}

		public int pixelHeight {
			get { return (int)(rect.height * PixelScaleY); }
		}

		// Width over height of the view unless set.
		public float aspect {
			get { return mAspectSet ? mAspect : pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; }
			// Once set, the aspect stays fixed, as nothing here clears mAspectSet; Unity's
			// ResetAspect goes back to following the view size.
			set { mAspect = value; mAspectSet = true; }
		}

		public Matrix4x4 projectionMatrix {
			get {
				if (mProjectionSet) {
					return mProjection;
				}
				Matrix4x4 m = new Matrix4x4();
				float n = nearClipPlane, f = farClipPlane;
				if (orthographic) {
					m.m00 = 1f / (orthographicSize * aspect);
					m.m11 = 1f / orthographicSize;
					m.m22 = -2f / (f - n);
					m.m23 = -(f + n) / (f - n);
					m.m33 = 1f;
				} else {
					float cot = 1f / Mathf.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);
					m.m00 = cot / aspect;
					m.m11 = cot;
					m.m22 = -(f + n) / (f - n);
					m.m23 = -2f * f * n / (f - n);
					m.m32 = -1f;
				}
				return m;
			}
			// A set matrix is kept for good, as no call here clears mProjectionSet; Unity's
			// ResetProjectionMatrix goes back to the matrix built from the settings.
			set { mProjection = value; mProjectionSet = true; }
		}

		// Camera space looks down -z (Unity's convention), its scale left out.
		Matrix4x4 CameraToWorld {
			get { return Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one) * Matrix4x4.Scale(new Vector3(1f, 1f, -1f)); }
		}

		// Renders into targetTexture in Unity; nothing is drawn here.
		public void Render()
		{
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 p = CameraToWorld.inverse.MultiplyPoint(position);
			Vector3 ndc = projectionMatrix.MultiplyPoint(p);
			return new Vector3((ndc.x + 1f) * 0.5f, (ndc.y + 1f) * 0.5f, -p.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Vector3 p = projectionMatrix.inverse.MultiplyPoint(new Vector3(position.x * 2f - 1f, position.y * 2f - 1f, -1f));
			if (orthographic) {
				p.z = -position.z;
			} else {
				p = p * (position.z / -p.z);
			}
			return CameraToWorld.MultiplyPoint(p);
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			return new Vector3(rect.x * PixelScaleX + position.x * pixelWidth, rect.y * PixelScaleY + position.y * pixelHeight, position.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			return new Vector3((position.x - rect.x * PixelScaleX) / pixelWidth, (position.y - rect.y * PixelScaleY) / pixelHeight, position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return ViewportToScreenPoint(WorldToViewportPoint(position));
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(ScreenToViewportPoint(position));
		}

		// From the near plane through the screen point.
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 viewport = ScreenToViewportPoint(position);
			Vector3 from = ViewportToWorldPoint(new Vector3(viewport.x, viewport.y, nearClipPlane));
			Vector3 to = ViewportToWorldPoint(new Vector3(viewport.x, viewport.y, nearClipPlane + 1f));
			return new Ray(from, to - from);
		}
	}
}
