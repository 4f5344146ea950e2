/*
 * Dresses a horse model using index fields that must be set before callStart. It loads a body skin
 * and a tail/mane texture, and builds a 128×128 texture by copying the zekken at x 0, the girth
 * belt at x 64 and the saddle at x 96. The three textures go to materials 0, 1 and 2 of the child
 * "horse_lod0/horse 1". If that child or its renderer is missing, it returns after loading the
 * textures but before assigning or composing them.
 */
using UnityEngine;

[AddComponentMenu("DOCM/Horse Texture Change")]
public class HorseTextureChange : MonoBehaviour {

    public void callStart()
    {
        const int otherTexSize = 128;
        // Zero-pads to two digits, so 7 becomes "07".
        string str = string.Format("{0:D2}", this.m_skinIndex);

        m_tex_body = AssetBundleManager.loadHorseSkin(m_skinIndex);
        m_tex_tail = (Texture2D)AssetBundleManager.ResourcesLoad("Skins/tailmane/horse_" + str + "_tailmane");
        // An RGBA32 texture without mipmaps. Its pixels outside the copied regions are not set
        // here.
        m_tex_other = new Texture2D(otherTexSize, otherTexSize, TextureFormat.RGBA32, false);

        const int space_girth = 64;
        const int space_saddle = 96;
        Transform trans = base.transform.Find("horse_lod0/horse 1");
        if (trans == null)
        {
            return;
        }
        Renderer horseRenderer = trans.GetComponent<Renderer>();
        if (horseRenderer == null)
        {
            return;
        }

        horseRenderer.materials[0].mainTexture = m_tex_body;
        horseRenderer.materials[1].mainTexture = m_tex_other;
        horseRenderer.materials[2].mainTexture = this.m_tex_tail;

        {
            // 0 becomes 1 and anything above 16 becomes 16. Example: grade 2 and zekken 5 load
            // "Skins/zekken/tack_zekken02_05".
            if (m_zekkenIndex == 0) { m_zekkenIndex = 1; }
            if (m_zekkenIndex > 16)  { m_zekkenIndex = 16; }
            str = string.Format("{0:D2}", m_zekkenIndex);
            string str_grade_idx = string.Format("{0:D2}", m_raceGradeIndex);
            Texture2D tempTex = (Texture2D)AssetBundleManager.ResourcesLoad("Skins/zekken/tack_zekken" + str_grade_idx +"_"+ str);
            // Copies pixel by pixel into the composite at its origin. Later copies overwrite
            // earlier ones where the regions overlap.
            for (int x = 0; x < tempTex.width; x++)
            {
                for (int y = 0; y < tempTex.height; y++)
                {
                    Color c = tempTex.GetPixel(x, y);
                    m_tex_other.SetPixel(x, y, c);
                }
            }
        }

        {
            str = string.Format("{0:D2}", this.m_saddleIndex);
            Texture2D tempTex = (Texture2D)AssetBundleManager.ResourcesLoad("Skins/saddle/tack_saddle" + str);
            for (int x = 0; x < tempTex.width; x++)
            {
                for (int y = 0; y < tempTex.height; y++)
                {
                    Color c = tempTex.GetPixel(x, y);
                    // The saddle starts 96 pixels in from the left.
                    m_tex_other.SetPixel(space_saddle + x, y, c);
                }
            }
        }

        {
            // Belt indices above 31 become 31.
            if (m_beltIndex > 31)
            {
                m_beltIndex = 31;
            }
            str = string.Format("{0:D2}", this.m_beltIndex);
            Texture2D tempTex = (Texture2D)AssetBundleManager.ResourcesLoad("Skins/girth/tack_girth_belt" + str);
            for (int x = 0; x < tempTex.width; x++)
            {
                for (int y = 0; y < tempTex.height; y++)
                {
                    Color c = tempTex.GetPixel(x, y);
                    m_tex_other.SetPixel(space_girth + x, y, c);
                }
            }
        }

        // Uploads the SetPixel changes. Without this call, the material would not show them.
        m_tex_other.Apply();
    }

    Texture2D m_tex_body;
    Texture2D m_tex_other;
    Texture2D m_tex_tail;
    /// <summary>
    /// These index fields select the asset paths used in callStart.
    /// </summary>
    public int m_raceGradeIndex;
    public int m_skinIndex;
    public int m_zekkenIndex;
    public int m_saddleIndex;
    public int m_beltIndex;
}
