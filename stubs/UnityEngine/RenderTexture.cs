// Stands in for the Unity engine: UnityEngine.RenderTexture, a render target: its size is kept, nothing is drawn into it.
namespace UnityEngine
{
	public class RenderTexture : Texture
	{
		internal RenderTexture()
		{
		}

		public static RenderTexture GetTemporary(int width, int height)
		{
			RenderTexture rt = new RenderTexture();
			rt.mWidth = width;
			rt.mHeight = height;
			return rt;
		}

		public static void ReleaseTemporary(RenderTexture temp)
		{
		}
	}
}
