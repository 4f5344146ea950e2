/*
 * Adds depth-based ambient occlusion to the camera image: per frame, shader pass 0 renders
 * occlusion, pass 1 blurs it horizontally then vertically, and pass 2 blends it over the source.
 * createSize runs on the first frame and again whenever the source size changes.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent (typeof (Camera))]
public class DOCSAO : MonoBehaviour
{
	private const int		DownSample = 1;
	public Material			sao_;
	private Vector4			SAOParam0_;
	private Vector4			SAOParam1_;
	private Vector4			blurParam0_;
	private int				width_;
	private int				height_;
	private float			invWidth_;
	private float			invHeight_;
	private Texture2D		rand_ = null;
	public float radius_	= 0.21f;	// 影響しているなーと思える範囲
	public float intensity_	= 0.6f;
	public float bias_		= 0.01f;
	public float blurSize_	= 1.13f;

 	void Start ()
	{
		// The shader reads scene depth, so the camera must render a depth texture.
		camera.depthTextureMode |= DepthTextureMode.Depth;
		// A 64x64 single-channel noise texture, point-filtered and repeating, so it tiles across
		// the screen.
		rand_ = new Texture2D(64 , 64  , TextureFormat.Alpha8 , false );
		rand_.filterMode = FilterMode.Point;
		rand_.wrapMode = TextureWrapMode.Repeat;
		
		Color[] d = new Color[64 * 64];
		for (int i = 0; i < 64 * 64 ; i++){
			float c = Random.value;
			d[i].r = d[i].g = d[i].b = d[i].a = c;
		}
		rand_.SetPixels(d);
		rand_.Apply();
	}
	
	[ImageEffectOpaque]
	void OnRenderImage (RenderTexture src, RenderTexture dst)
	{
		if(width_ != src.width || height_ != src.height)
		{
			createSize(src.width , src.height);
		}
		// Refreshed every frame so inspector edits to radius, bias and intensity apply
		// immediately.
		setParam();
		sao_.SetVector("_SAOParam0" , SAOParam0_);
		sao_.SetVector("_SAOParam1" , SAOParam1_);
		sao_.SetTexture("_Rand" , rand_);

		RenderTexture sao = RenderTexture.GetTemporary(src.width , src.height);
		Graphics.Blit(src , sao , sao_ , 0);

		sao_.SetTexture("_SAOTex", sao);
		Graphics.Blit(src , dst , sao_ , 1);

		RenderTexture saoBlur = RenderTexture.GetTemporary(src.width , src.height);
		blurParam0_.z = blurSize_;
		// The horizontal and vertical passes ping-pong, so the blurred result ends up back in sao.
		for(int loop = 0 ; loop < 1 ; ++loop)
		{
			blurParam0_.x = 1.0f;
			blurParam0_.y = 0.0f;
			sao_.SetVector("_BlurParam0" , blurParam0_);
			Graphics.Blit(sao , saoBlur , sao_ ,  1 );

			blurParam0_.x = 0.0f;
			blurParam0_.y = 1.0f;
			sao_.SetVector("_BlurParam0" , blurParam0_);
			Graphics.Blit(saoBlur , sao , sao_ ,  1 );
		}
		RenderTexture.ReleaseTemporary(saoBlur);

		sao_.SetTexture("_SAOTex", sao);
		Graphics.Blit(src , dst , sao_ , 2);
		RenderTexture.ReleaseTemporary(sao);
	}
	
	private void setParam()
	{
		SAOParam0_.x = radius_;
		SAOParam0_.y = radius_ * radius_;
		SAOParam0_.z = bias_;
		// Example: radius 0.21 gives 0.21^6 ≈ 0.0000858, so intensity 0.6 becomes about 6996.
		SAOParam0_.w = intensity_ / Mathf.Pow(radius_ , 6);
	}
	
	private void createSize(int width, int height)
	{
		width_ = width;
		height_ = height;
		invWidth_ = 1.0f / width;
		invHeight_ = 1.0f / height;
		Matrix4x4 matrix = camera.projectionMatrix;

		setParam();

		// Per-pixel scale and offset terms taken from the projection's m00, m11, m20 and m21
		// entries and the screen size.
		SAOParam1_.x = -2.0f / (matrix[0] * width);
		SAOParam1_.y = -2.0f / (matrix[5] * height);
		SAOParam1_.z = (1.0f - matrix[2]) / matrix[0];
		SAOParam1_.w = (1.0f + matrix[6]) / matrix[5];
	}
}
