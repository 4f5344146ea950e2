// Stands in for the Unity engine: UnityEngine.Texture, the base of textures: size and sampling settings kept, nothing drawn.
namespace UnityEngine
{
	public class Texture : Object
	{
		internal int mWidth;
		internal int mHeight;

		public FilterMode filterMode = FilterMode.Bilinear;
		public TextureWrapMode wrapMode = TextureWrapMode.Repeat;

		public int width { get { return mWidth; } }
		public int height { get { return mHeight; } }
	}
}
