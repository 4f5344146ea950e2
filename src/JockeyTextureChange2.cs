/*
 * Builds a jockey texture from raw TGA bytes loaded as TextAssets. A base image is decoded into a
 * Color array, body, cap and sleeve regions are overwritten from numbered pattern and colour
 * images, and a new RGB24 texture is made from the array. callStart runs SetJockeyTexture and then
 * ApplyJockeyTexture, which relies on the m_tex_body set by the first call. ApplyJockeyTexture
 * uploads the texture and puts it on the first material of child jockey1 and, when they exist,
 * jockey2 and jockey3. The nested TGA class parses uncompressed 24-bit colour or 8-bit grey images
 * and reads pixels straight from the source byte array.
 */
using UnityEngine;
using UnityEngine.UI;



[AddComponentMenu("DOCM/Jockey Texture Change2")]
public class JockeyTextureChange2 : MonoBehaviour
{
	Texture2D	m_tex_body;
	public int	m_capIndex;
	public int	m_bodyColorIndexA;
	public int	m_bodyColorIndexB;
	public int	m_bodyPatternIndex;
	public int	m_sleeveColorIndexA;
	public int	m_sleeveColorIndexB;
	public int	m_sleevePatternIndex;
	//-----
	public void callStart()
	{
		SetJockeyTexture();
		ApplyJockeyTexture();
	}
	
	public void ApplyJockeyTexture()
	{
		//-- テクスチャの反映
		m_tex_body.Apply();

		// jockey1 is used without a check, while jockey2 and jockey3 are assigned only when found.
		var body1				= transform.Find("jockey1");
        Renderer renderer	= body1.GetComponent<Renderer>();
        
        renderer.materials[0].mainTexture = m_tex_body;

		body1				= transform.Find("jockey2");
		if (body1)
		{
            renderer = body1.GetComponent<Renderer>();
            renderer.materials[0].mainTexture = m_tex_body;
		}

		body1				= transform.Find("jockey3");
		if (body1)
		{
            renderer = body1.GetComponent<Renderer>();
            renderer.materials[0].mainTexture = m_tex_body;
		}
	}
	
	public void SetJockeyTexture()
	{
		//-- 素体のロード
		var base_tex	= AssetBundleManager.ResourcesLoad("jockeyb", typeof(TextAsset)) as TextAsset;
		TGA tga			= new TGA();
		if(!tga.init(base_tex.bytes)){return;}
		//-- 素体のテクスチャ
		var temp		= tga.getPixels();
		int width		= tga.Width;
		int height		= tga.Height;
		// Here hheight is half the height and qheight a quarter. For 512x512, wwidth is 256,
		// qwidth 128, hheight 256 and qheight 128.
		int wwidth		= (int)(width	* 0.5f);
		int qwidth		= (int)(wwidth	* 0.5f);
		int hheight		= (int)(height	* 0.5f);
		int qheight		= (int)(hheight	* 0.5f);
		int x, y;
		//-- 袖色・柄・色
		var sb			= GameStatic.TempStrBuilder;
        if (m_bodyPatternIndex > 65) {
            m_bodyPatternIndex = 65;
        }
        if (m_bodyColorIndexA > 34) {
            m_bodyColorIndexA = 34;
        }
        if (m_bodyColorIndexB > 34) {
            m_bodyColorIndexB = 34;
        }

        sb.Length = 0;
        // D2 pads to two digits and every name ends in b, so pattern 7 loads
        // jocky_wear_pattern07b.
        var pattern_name = sb.AppendFormat("Skins/wear_pattern/jocky_wear_pattern{0:D2}b", m_bodyPatternIndex ).ToString();
        sb.Length = 0;
        var color_name_a = sb.AppendFormat("Skins/wear_color/jocky_wear_color{0:D2}b", m_bodyColorIndexA).ToString();
        sb.Length = 0;
        var color_name_b = sb.AppendFormat("Skins/wear_color/jocky_wear_color{0:D2}b", m_bodyColorIndexB).ToString();
		//-----
		TextAsset	body_pattern	= AssetBundleManager.ResourcesLoad(pattern_name, typeof(TextAsset)) as TextAsset;
		TextAsset	body_colorA		= AssetBundleManager.ResourcesLoad(color_name_a, typeof(TextAsset)) as TextAsset;
		TextAsset	body_colorB		= AssetBundleManager.ResourcesLoad(color_name_b, typeof(TextAsset)) as TextAsset;
		
		TGA	tga_pattern = new TGA();
		TGA	tga_colorA	= new TGA();
		TGA	tga_colorB	= new TGA();
		
		// && stops at the first image that fails to parse, and the whole body block is then
		// skipped, leaving the base pixels in place.
		if(tga_pattern.init(body_pattern.bytes) && tga_colorA.init(body_colorA.bytes) && tga_colorB.init(body_colorB.bytes)){
			Color32	col32	= Color.clear;
			for(y = 0;y < qheight;y++){
				for(x = 0;x < width;x++){
					int width_index;
					// The pattern is read with the one-byte-per-pixel index overload, so it is
					// expected as 8-bit grey. A value of 255 selects colour A and anything else
					// selects colour B.
					if(tga_pattern.get8(x + (y * tga_pattern.Width)) == 255){
						tga_colorA.get24(ref col32, x, y);
					}else{
						tga_colorB.get24(ref col32, x, y);
					}
					// Body pixels land qheight rows up across the full width, for example rows 128
					// to 255 in a 512-high image.
					width_index = ((y + qheight) * width) + x;
					temp[width_index] = col32;
				}
			}
		}
		//----
        if (m_capIndex > 7) {
            m_capIndex = 7;
		}
		//-- 帽子
		sb.Length = 0;
		pattern_name = sb.AppendFormat("Skins/cap/jocky_helmet_cap{0:D2}b", m_capIndex + 1).ToString();
		var cap_type			= AssetBundleManager.ResourcesLoad(pattern_name, typeof(TextAsset)) as TextAsset;
		TGA	tga_cap = new TGA();
		if(tga_cap.init(cap_type.bytes)){
			Color32	col32 = Color.clear;
			for(y = 0;y < qheight;y++){
				for(x = wwidth;x < width;x++){
					int width_index = (y * width) + x;
					// The cap image is sampled from its own column 0 while it fills columns wwidth
					// to width - 1 of the bottom quarter.
					tga_cap.get24(ref col32, x - wwidth, y);
					temp[width_index] = col32;
				}
			}
		}
		
		//----
        if (m_sleevePatternIndex > 66) {
            m_sleevePatternIndex = 66;
		}
        if (m_sleeveColorIndexA > 34) {
            m_sleeveColorIndexA = 34;
        }
        if (m_sleeveColorIndexB > 34) {
            m_sleeveColorIndexB = 34;
        }

        sb.Length	= 0;
		pattern_name= sb.AppendFormat("Skins/sleeve_pattern/jocky_sleeve_pattern{0:D2}b", m_sleevePatternIndex).ToString();
		sb.Length 	= 0;
		color_name_a= sb.AppendFormat("Skins/sleeve_color/jocky_sleeve_color{0:D2}b"   , m_sleeveColorIndexA).ToString();
		sb.Length 	= 0;
		color_name_b= sb.AppendFormat("Skins/sleeve_color/jocky_sleeve_color{0:D2}b"   , m_sleeveColorIndexB).ToString();
        
		body_pattern	= AssetBundleManager.ResourcesLoad(pattern_name, typeof(TextAsset)) as TextAsset;
		body_colorA		= AssetBundleManager.ResourcesLoad(color_name_a, typeof(TextAsset)) as TextAsset;
		body_colorB		= AssetBundleManager.ResourcesLoad(color_name_b, typeof(TextAsset)) as TextAsset;
		
		// The TGA objects from the body pass are reused, because init overwrites all their state
		// from the new bytes.
		if(tga_pattern.init(body_pattern.bytes) && tga_colorA.init(body_colorA.bytes) && tga_colorB.init(body_colorB.bytes)){
			Color32	col32 = Color.clear;
			for(x = 0;x < qwidth;x++){
				for(y = 0;y < qheight;y++){
					int width_index;
					if(tga_pattern.get8(x + (y * tga_pattern.Width)) == 255){
						tga_colorA.get24(ref col32, x, y);
					}else{
						tga_colorB.get24(ref col32, x, y);
					}
					width_index			= y * width;
					// Each sleeve pixel is also written mirrored within the left half. With wwidth
					// 256, x = 0 goes to columns 0 and 255, and x = 127 to columns 127 and 128.
					var width_mirror	= (width_index + wwidth) - x - 1;
					width_index += x;
					temp[width_index] = col32;
					temp[width_mirror] = col32;
				}
			}
		}
		//-- テクスチャの作成
		m_tex_body = new Texture2D(width, height, TextureFormat.RGB24, true);
		m_tex_body.wrapMode = TextureWrapMode.Repeat;
		m_tex_body.filterMode = FilterMode.Bilinear;
		m_tex_body.SetPixels(temp);
	}
	//----
	class TGA{
		//---------------------
		//	private constant
		//---------------------
		private const byte Type_None = 0;
		/// <summary>
		/// The RLE and index-colour codes are declared, but init accepts only types 2 and 3.
		/// </summary>
		private const byte Type_IndexColor = 1;
		private const byte Type_FullColor  = 2;
		private const byte Type_Gray	 = 3;
		
		private const byte Type_IndexColorRLE = 9;
		private const byte Type_FullColorRLE  = 10;
		private const byte Type_GrayRLE	 = 11;
		
		private const int Offset_IDLeng		   = 0;
		private const int Offset_ColorMapType = 1;
		private const int Offset_ImageType	 = 2;
		private const int Offset_ColorMapOriginL = 3;
		private const int Offset_ColorMapOriginH = 4;
		private const int Offset_ColorMapLengL   = 5;
		private const int Offset_ColorMapLengH   = 6;
		private const int Offset_ColorMapSize	= 7;
		private const int Offset_OriginXL				= 8;
		private const int Offset_OriginXH				= 9;
		private const int Offset_OriginYL				= 10;
		private const int Offset_OriginYH				= 11;
		private const int Offset_WidthL						= 12;
		private const int Offset_WidthH						= 13;
		private const int Offset_HeightL						= 14;
		private const int Offset_HeightH						= 15;
		private const int Offset_BitPerPixel			= 16;
		private const int Offset_Discripter				= 17;
		
		private const int TGA_HEADER_SIZE = 18;
		//---------------------
		private int		width_;
		private int		height_;
		private int		numElems_;
		private byte[]	bytes_;
		private int 	offset_;
		//-----
		static ushort getU16(byte low, byte high)
		{
			// Combines the bytes as a little-endian value, so low 0x00 and high 0x02 give 512.
			return (ushort) ((high << 8) | (low));
		}
		//-----
		public int Width { get { return width_; } }
		public int Height { get { return height_; } }
		
		//-----
		public Color[] getPixels()
		{
			int size = width_ * height_;
			Color[] pixels = new Color[size];
			
			// With one byte per pixel, the grey value goes into all four channels, alpha included.
			// Otherwise each pixel is three bytes in B, G, R order and alpha is set to 1.
			if(numElems_ == 1)
			{
				int bytes_index = offset_;
				for(int loop = 0; loop < size; loop ++)
				{
					pixels[loop] = new Color32(bytes_[bytes_index], bytes_[bytes_index], bytes_[bytes_index], bytes_[bytes_index]);
					bytes_index ++;
				}
			}
			else
			{
				int bytes_index = offset_;
				for(int loop = 0; loop < size; loop ++)
				{
					pixels[loop].r = 1.0f / 255.0f * bytes_[bytes_index + 2];
					pixels[loop].g = 1.0f / 255.0f * bytes_[bytes_index + 1];
					pixels[loop].b = 1.0f / 255.0f * bytes_[bytes_index + 0];
					pixels[loop].a = 1.0f;
					bytes_index += 3;
				}
			}
			
			return pixels;
		}
		//-----
		public void get24(ref Color32 color, int x, int y)
		{
			color.a = 255;
			// Pixels are three bytes each in B, G, R order, starting at offset_.
			int width_index	= ((y * width_) + x) * 3 + offset_;
			color.r = bytes_[width_index + 2];
			color.g = bytes_[width_index + 1];
			color.b = bytes_[width_index + 0];
		}
		
		//-----
		public void get24(ref Color32 color, int index)
		{
			index *= 3;
			index += offset_;
			color.a = 255;
			color.r = bytes_[index + 2];
			color.g = bytes_[index + 1];
			color.b = bytes_[index + 0];
		}
		
		//-----
		public byte get8(int x, int y)
		{
			// Treats the image as 24-bit and returns the first, blue, byte of the pixel at (x, y).
			var width_index	= ((y * width_) + x) * 3;
			return bytes_[offset_ + width_index + 0];
		}
		
		//-----
		public byte get8(int index)
		{
			// Takes a linear pixel index and reads one byte, which matches 8-bit grey data.
			return bytes_[offset_ + index];
		}
		
		//-----
		public bool init(byte[] bytes)
		{
			if(bytes == null || bytes.Length < TGA_HEADER_SIZE)
			{
				return false;
			}
			
			//-----
			int width			= getU16(bytes[Offset_WidthL],		bytes[Offset_WidthH]);
			int height			= getU16(bytes[Offset_HeightL],		bytes[Offset_HeightH]);
			int bits_per_pixel	= bytes[Offset_BitPerPixel];
			int image_type		= bytes[Offset_ImageType];
			
			//-----
			if(image_type != Type_FullColor && image_type != Type_Gray)
			{
				return false;
			}
			
			//-----
			if(bits_per_pixel != 24 && bits_per_pixel != 8)
			{
				return false;
			}
			//----
			int index;
			
			// Pixel data starts after the 18-byte header, the image ID field and any colour map.
			// With no ID and no map, offset_ is 18.
			index = TGA_HEADER_SIZE;
			
			if(bytes[Offset_IDLeng] > 0)
			{
				index += bytes[Offset_IDLeng];
			}
			if(bytes[Offset_ColorMapType] == 1)
			{
				int color_leng	= getU16(bytes[Offset_ColorMapLengL], bytes[Offset_ColorMapLengH]);
				// Multiplies the map entry count by the bytes per entry, so 256 entries of 24 bits
				// add 768 bytes.
				color_leng		*= (bytes[Offset_ColorMapSize] >> 3);
				
				index += color_leng;
			}
			
			width_		= width;
			height_		= height;
			// This gives 3 for 24-bit data and 1 for 8-bit data, and getPixels uses it to choose
			// the layout.
			numElems_	= bits_per_pixel >> 3;
			offset_		= index;
			if(image_type == Type_FullColor){
				read24(bytes);
			}else{
				read8(bytes);
			}
			return true;
		}
		//-----
		void read24(byte[] bytes)
		{
			// Keeps a reference to the caller's array, as read8 also does, so pixel reads index
			// the original bytes.
			bytes_		= bytes;
		}
		//-----
		void read8(byte[] bytes)
		{
			bytes_		= bytes;
		}
	}
}
