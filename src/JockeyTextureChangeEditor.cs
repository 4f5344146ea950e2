/*
 * Builds a jockey's outfit texture by pasting generated regions over a base TGA image, then puts
 * the result on the jockey renderers, and does this again whenever an Inspector value changes.
 * callStart loads the base image and overwrites three regions of its pixel array: the body rows
 * from a two-colour pattern, the cap block from a cap image, and mirrored sleeves from a second
 * two-colour pattern. Each part is a TextAsset holding raw TGA bytes, parsed by the nested TGA
 * reader. A region whose images fail to parse keeps the base pixels, and the finished array
 * becomes one mipmapped RGB24 texture shared by up to three child renderers.
 */
using UnityEngine;
using System;
using System.Text;

public class JockeyTextureChangeEditor : MonoBehaviour
{
    public void callStart() 
    {
        TextAsset tex_asset = (TextAsset)AssetBundleManager.ResourcesLoad("jockeyb", typeof(TextAsset));
        TGA tex_body2 = new TGA();
        // If the base image does not parse, the method returns before any texture is created or
        // assigned, so the renderers keep what they had.
        if (false == tex_body2.init(tex_asset.bytes))
        {
            return;
        }

        Color[] body_texPixels = tex_body2.getPixels();
        int tex_width = tex_body2.Width;
        int tex_height  = tex_body2.Height;
        // Region sizes come from the base image and the part images are read with the same
        // coordinates: for a 256×256 base, width_half is 128, width_quarter 64 and height_quarter
        // 64.
        int width_half = (int)(tex_width * 0.5f);
        int width_quarter = (int)(width_half * 0.5f);
        int height_half = (int)(tex_height * 0.5f);
        int height_quarter = (int)(height_half * 0.5f);

        // Indices are clamped only from above, to 65 for the body pattern and 34 for each colour,
        // so larger values fall back to the last asset.
        if (m_bodyPatternIndex > 65) m_bodyPatternIndex = 65;
        if (m_bodyColorIndexA > 34) m_bodyColorIndexA = 34;
        if (m_bodyColorIndexB > 34) m_bodyColorIndexB = 34;

        // The shared builder is cleared before every format, and {0:D2} zero-pads, so index 7
        // gives jocky_wear_pattern07b.
        StringBuilder sb = GameStatic.TempStrBuilder;
        sb.Length = 0;
        string sFormatBody = sb.AppendFormat("Skins/wear_pattern/jocky_wear_pattern{0:D2}b", m_bodyPatternIndex).ToString();
        sb.Length = 0;
        string sFormatColA = sb.AppendFormat("Skins/wear_color/jocky_wear_color{0:D2}b", m_bodyColorIndexA).ToString();
        sb.Length = 0;
        string sFormatColB = sb.AppendFormat("Skins/wear_color/jocky_wear_color{0:D2}b", m_bodyColorIndexB).ToString();
        
        TextAsset tex_body_asset = (TextAsset)AssetBundleManager.ResourcesLoad(sFormatBody, typeof(TextAsset));
        TextAsset tex_col_asset = (TextAsset)AssetBundleManager.ResourcesLoad(sFormatColA, typeof(TextAsset));
        TextAsset tex_colb_asset = (TextAsset)AssetBundleManager.ResourcesLoad(sFormatColB, typeof(TextAsset));

        TGA tex_body = new TGA();
        TGA tex_col = new TGA();
        TGA tex_colb = new TGA();
        // All three images must parse, or the body rows keep the base pixels; the && stops at the
        // first failure.
        if (tex_body.init(tex_body_asset != null ? tex_body_asset.bytes : null) && tex_col.init(tex_col_asset != null ? tex_col_asset.bytes : null) && tex_colb.init(tex_colb_asset != null ? tex_colb_asset.bytes : null))
        {
            Color32 col = Color.clear;
            for (int y = 0; y < height_quarter; ++y)
            {
                for (int x = 0; x < tex_width; ++x)
                {
                    // The pattern is read as one byte per pixel: 0xFF takes colour A at the same
                    // coordinate and any other value takes colour B, which makes a two-colour
                    // mask.
                    if (tex_body.get8(x + (y * tex_body.Width)) == 0xFF)
                    {
                        tex_col.get24(ref col, x, y);
                    }
                    else
                    {
                        tex_colb.get24(ref col, x, y);
                    }

                    // Pattern row y lands on row y + height_quarter, so with height_quarter 64 the
                    // body fills array rows 64 to 127 across the full width.
                    int pixIdx = (y + height_quarter) * tex_width + x;
                    body_texPixels[pixIdx] = col;
                }
            }
        }

        // Cap files are numbered from one: index 0 loads jocky_helmet_cap01b, and the clamp at 7
        // makes cap08b the highest.
        if (m_capIndex > 7) m_capIndex = 7;
        sb.Length = 0;
        sFormatBody = sb.AppendFormat("Skins/cap/jocky_helmet_cap{0:D2}b", m_capIndex + 1).ToString();
        
        TextAsset tex_cap_asset = (TextAsset)AssetBundleManager.ResourcesLoad(sFormatBody, typeof(TextAsset));

        TGA tex_cap = new TGA();
        if (tex_cap.init(tex_cap_asset.bytes))
        {
            Color32 cap_col = Color.clear;
            for (int y = 0; y < height_quarter; ++y)
            {
                // The cap fills the right half of the first height_quarter rows; for width 256,
                // columns 128 to 255 read cap columns 0 to 127.
                for (int x = width_half; x < tex_width; ++x)
                {
                    int pixIdx = y * tex_width + x;
                    tex_cap.get24(ref cap_col, x - width_half, y);
                    body_texPixels[pixIdx] = cap_col;
                }
            }
        }

        if (m_sleevePatternIndex > 66) m_sleevePatternIndex = 66;
        if (m_sleeveColorIndexA > 34) m_sleeveColorIndexA = 34;
        if (m_sleeveColorIndexB > 34) m_sleeveColorIndexB = 34;

        sb.Length = 0;
        sFormatBody = sb.AppendFormat("Skins/sleeve_pattern/jocky_sleeve_pattern{0:D2}b", m_sleevePatternIndex).ToString();
        sb.Length = 0;
        sFormatColA = sb.AppendFormat("Skins/sleeve_color/jocky_sleeve_color{0:D2}b", m_sleeveColorIndexA).ToString();
        sb.Length = 0;
        sFormatColB = sb.AppendFormat("Skins/sleeve_color/jocky_sleeve_color{0:D2}b", m_sleeveColorIndexB).ToString();
        tex_body_asset = (TextAsset)AssetBundleManager.ResourcesLoad(sFormatBody, typeof(TextAsset));
        tex_col_asset = (TextAsset)AssetBundleManager.ResourcesLoad(sFormatColA, typeof(TextAsset));
        tex_colb_asset = (TextAsset)AssetBundleManager.ResourcesLoad(sFormatColB, typeof(TextAsset));

        // The same three readers are initialised again on the sleeve images, and if any of them
        // fails the whole sleeve step is skipped.
        if (tex_body.init(tex_body_asset != null ? tex_body_asset.bytes : null) && tex_col.init(tex_col_asset != null ? tex_col_asset.bytes : null) && tex_colb.init(tex_colb_asset != null ? tex_colb_asset.bytes : null))
        {
            Color32 col = Color.clear;
            for (int x = 0; x < width_quarter; ++x)
            {
                for (int y = 0; y < height_quarter; ++y)
                {
                    if (tex_body.get8(x + (y * tex_body.Width)) == 0xFF)
                    {
                        tex_col.get24(ref col, x, y);
                    }
                    else
                    {
                        tex_colb.get24(ref col, x, y);
                    }
                    // Each sleeve pixel is written twice, at column x and mirrored at width_half -
                    // x - 1. With width_half 128, x 0 goes to columns 0 and 127 and x 63 to
                    // columns 63 and 64, so a quarter-width image fills the left half of the cap
                    // rows symmetrically.
                    int pixIdx_o = y * tex_width;
                    int pixIdx_r = pixIdx_o + width_half - x - 1;
                    pixIdx_o = pixIdx_o + x;

                    body_texPixels[pixIdx_o] = col;
                    body_texPixels[pixIdx_r] = col;

                }
            }
        }

        // The last argument asks for a mipmap chain. Apply uploads the pixels and rebuilds the
        // mips, and SetPixels alone would not reach the screen.
        if (m_tex_body != null)
        {
            DestroyImmediate(m_tex_body);
        }
        m_tex_body = new Texture2D(tex_width, tex_height, TextureFormat.RGB24, true);
        m_tex_body.wrapMode = TextureWrapMode.Repeat;
        m_tex_body.filterMode = FilterMode.Bilinear;

        m_tex_body.SetPixels(body_texPixels);
        m_tex_body.Apply();

        // Child jockey1 with a Renderer must exist because its lookup is used without a check;
        // jockey2 and jockey3 are optional, and all three get the same texture object.
        Transform slave_obj = this.transform.Find("jockey1");
        Renderer body_renderer = slave_obj.GetComponent<Renderer>();
        body_renderer.materials[0].mainTexture = m_tex_body;

        slave_obj = this.transform.Find("jockey2");
        if (slave_obj)
        {
            body_renderer = slave_obj.GetComponent<Renderer>();
            body_renderer.materials[0].mainTexture = m_tex_body;
        }
        slave_obj = this.transform.Find("jockey3");
        if (slave_obj)
        {
            body_renderer = slave_obj.GetComponent<Renderer>();
            body_renderer.materials[0].mainTexture = m_tex_body;
        }
    }
    public int m_capIndex;
    public int m_bodyColorIndexA;
    public int m_bodyColorIndexB;
    public int m_bodyPatternIndex;
    public int m_sleeveColorIndexA;
    public int m_sleeveColorIndexB;
    public int m_sleevePatternIndex;

    Texture2D m_tex_body;
    /// <summary>
    /// Unity calls OnValidate on script load and on each Inspector change, so every edit builds and
    /// assigns a new texture.
    /// </summary>
    void OnValidate()
    {        
        callStart();
    }

    /// <summary>
    /// init checks the 18-byte header and finds where pixel data starts; the accessors then index
    /// the caller's byte array directly, keeping a reference to it rather than a copy.
    /// </summary>
    class TGA
    {
        const byte Type_None = 0;
        const byte Type_IndexColor = 1;
        const byte Type_FullColor = 2;
        const byte Type_Gray = 3;
        const byte Type_IndexColorRLE = 9;
        const byte Type_FullColorRLE = 10;
        const byte Type_GrayRLE = 11;

        const int Offset_IDLeng = 0;
        const int Offset_ColorMapType = 1;
        const int Offset_ImageType = 2;
        const int Offset_ColorMapOriginL = 3;
        const int Offset_ColorMapOriginH = 4;
        const int Offset_ColorMapLengL = 5;
        const int Offset_ColorMapLengH = 6;
        const int Offset_ColorMapSize = 7;
        const int Offset_OriginXL = 8;
        const int Offset_OriginXH = 9;
        const int Offset_OriginYL = 10;
        const int Offset_OriginYH = 11;
        const int Offset_WidthL = 12;
        const int Offset_WidthH = 13;
        const int Offset_HeightL = 14;
        const int Offset_HeightH = 15;
        const int Offset_BitPerPixel = 16;
        const int Offset_Discripter = 17;

        const int TGA_HEADER_SIZE = 18;

        int width_;
        int height_;
        /// <summary>
        /// numElems_ is bytes per pixel (1 or 3), and offset_ is where pixel data begins, past the
        /// header, the ID field and the colour map.
        /// </summary>
        int numElems_;
        byte[] bytes_;
        int offset_;

        private static UInt16 getU16(byte low, byte high)
        {
            // The value is combined low byte first: low 0x00 and high 0x01 give 256.
            return (UInt16)((high << 8) | low);
        }

        public int Width { get { return width_; } }

        public int Height { get { return height_; } }

        public Color[] getPixels()
        {
            int pixelNum = width_ * height_;
            Color[] pixels = new Color[pixelNum];

            // One byte per pixel becomes grey with alpha equal to that byte, so 0x80 gives mid
            // grey at about half opacity.
            if (numElems_ == 1)
            {
                int idx = offset_;
                for (int i = 0; i < pixelNum; ++i)
                {
                    pixels[i] = new Color32(bytes_[idx], bytes_[idx], bytes_[idx], bytes_[idx]);
                    ++idx;
                }
            }
            else
            {
                int idx = offset_;
                for (int i = 0; i < pixelNum; ++i)
                {
                    // Bytes are stored blue, green, red, so they are swapped into r, g, b; alpha
                    // is always opaque.
                    pixels[i].r = (1.0f / 255) * bytes_[idx + 2];
                    pixels[i].g = (1.0f / 255) * bytes_[idx + 1];
                    pixels[i].b = (1.0f / 255) * bytes_[idx];
                    pixels[i].a = 1.0f;
                    idx += 3;
                }
            }

            return pixels;
        }

        public void get24(ref Color32 color, int x, int y)
        {
            color.a = 0xff;
            // Pixels are row-major at three bytes each: for width 128, (x 2, y 1) starts at
            // offset_ + 390.
            int point = (y * width_ + x) * 3 + offset_;
            color.r = bytes_[point + 2];
            color.g = bytes_[point + 1];
            color.b = bytes_[point + 0];
        }

        public void get24(ref Color32 color, int index)
        {
            index = index * 3 + offset_;
            color.a = 0xff;
            color.r = bytes_[index + 2];
            color.g = bytes_[index + 1];
            color.b = bytes_[index + 0];
        }

        public byte get8(int x, int y)
        {
            int point = (y * width_ + x) * 3;
            return bytes_[offset_ + point];
        }

        public byte get8(int index)
        {
            return bytes_[offset_ + index];
        }
        

        public bool init(byte[] bytes)
        {
            // Every rejection returns false before any field is set, so the reader keeps its
            // previous image.
            if (bytes == null || bytes.Length < TGA_HEADER_SIZE)
            {
                return false;
            }


            int width = TGA.getU16(bytes[Offset_WidthL], bytes[Offset_WidthH]);
            int height = TGA.getU16(bytes[Offset_HeightL], bytes[Offset_HeightH]);
            int bitPerPixel = bytes[Offset_BitPerPixel];
            byte type = bytes[Offset_ImageType];

            // Only uncompressed true-colour (type 2) and grey (type 3) are accepted; indexed and
            // run-length types return false.
            if (type != Type_FullColor && type != Type_Gray)
            {
                return false;
            }

            if (bitPerPixel != 24 && bitPerPixel != 8)
            {
                return false;
            }

            int offset = TGA_HEADER_SIZE;
            if (bytes[Offset_IDLeng] > 0)
            {
                offset += bytes[Offset_IDLeng];
            }

            // A colour map is skipped by its entry count times its entry bits divided by 8, so 256
            // entries of 24 bits add 768 bytes.
            if (bytes[Offset_ColorMapType] == 1)
            {
                int mapLen = TGA.getU16(bytes[Offset_ColorMapLengL], bytes[Offset_ColorMapLengH]);
                mapLen *= bytes[Offset_ColorMapSize] >> 3;
                offset += mapLen;
            }

            width_ = width;
            height_ = height;
            // 24 bits gives 3 and 8 gives 1; getPixels chooses its decoding from this value, not
            // from the image type.
            numElems_ = bitPerPixel >> 3;
            offset_ = offset;

            if (type == Type_FullColor)
            {
                read24(bytes);
            }
            else
            {
                read8(bytes);
            }

            return true;
        }

        private void read24(byte[] bytes)
        {
            bytes_ = bytes;
        }

        private void read8(byte[] bytes)
        {
            bytes_ = bytes;
        }
    }
}
