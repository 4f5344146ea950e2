// Stands in for the Unity engine: UnityEngine.Renderer, the base of renderers: materials and flags kept, nothing drawn.
// A renderer's materials can't be read from its scene or prefab, so it starts with one blank material (a scene's
// renderer with as many as the player says its meshes have).
// Reading material (or materials) first gives this renderer its own copies, as in Unity.
namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public bool castShadows = true;
		Material[] mMaterials = { new Material() };
		bool mOwnCopies;

		public Material sharedMaterial {
			get { return mMaterials.Length > 0 ? mMaterials[0] : null; }
			set { sharedMaterials = new Material[] { value }; }
		}

		public Material[] sharedMaterials {
			get { return (Material[])mMaterials.Clone(); }
			set { mMaterials = (Material[])value.Clone(); mOwnCopies = false; }
		}

		public Material material {
			get { return materials.Length > 0 ? mMaterials[0] : null; }
			set { sharedMaterial = value; mOwnCopies = true; }
		}

		public Material[] materials {
			get {
				if (!mOwnCopies) {
					for (int i = 0; i < mMaterials.Length; i++) {
						if (mMaterials[i] != null) {
							mMaterials[i] = new Material(mMaterials[i]);
						}
					}
					mOwnCopies = true;
				}
				return (Material[])mMaterials.Clone();
			}
			set { sharedMaterials = value; mOwnCopies = true; }
		}
	}
}
