// Stands in for the Unity engine: UnityEngine.Behaviour, a component that can be enabled and disabled.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool mEnabled = true;

		public bool enabled {
			get { return mEnabled; }
			set {
				if (mEnabled != value) {
					mEnabled = value;
					Engine.Refresh(this);
				}
			}
		}
	}
}
