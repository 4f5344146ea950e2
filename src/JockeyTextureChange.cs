/*
 * Builds a per-instance jockey body texture and assigns it to the first material of a child
 * renderer. It copies a base texture, then paints three regions from numbered skin textures: the
 * body pattern fills the second quarter of rows across the full width, and the bottom quarter
 * holds the sleeves in the left half and the cap in the right half. callStart does all of this and
 * may be called again, because the previous copy is destroyed first. OnDestroy releases the
 * texture and the material copies.
 */
using UnityEngine;
using UnityEngine.UI;



[AddComponentMenu("DOCM/Jockey Texture Change")]
public class JockeyTextureChange : MonoBehaviour
{
	Texture2D	m_tex_body;
	Material[]	m_body_materials;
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
		var tex_body	= AssetBundleManager.ResourcesLoad("jockey") as Texture2D;
		
		if (m_tex_body != null)
		{
			Destroy(m_tex_body);
		}
		// Instantiate makes a separate texture, so the pixel writes below change only this copy
		// and not the loaded asset.
		m_tex_body		= GameObject.Instantiate(tex_body);
		//----
		int width		= m_tex_body.width;
		int height	= m_tex_body.height;
		// For a 512x512 texture, wwidth is 256, hwidth 128, wheight 256 and hheight 128, with
		// integer division rounding down for odd sizes.
		int wwidth	= width / 2;
		int hwidth	= wwidth / 2;
		int wheight	= height / 2;
		int hheight	= wheight / 2;
        if (m_bodyPatternIndex > 63)
		{
            m_bodyPatternIndex = 63;
		}
        if (m_bodyColorIndexA > 31)
		{
            m_bodyColorIndexA = 31;
		}
        if (m_bodyColorIndexB > 31)
		{
            m_bodyColorIndexB = 31;
		}

		int j;
		int i;
        
		// D2 pads to two digits, so index 5 loads jocky_wear_pattern05.
		var pattern_name = string.Format("{0:D2}", m_bodyPatternIndex);
		var color_name_a = string.Format("{0:D2}", m_bodyColorIndexA);
		var color_name_b = string.Format("{0:D2}", m_bodyColorIndexB);
        var tex_pattern	= AssetBundleManager.ResourcesLoad("Skins/wear_pattern/jocky_wear_pattern" + pattern_name) as Texture2D;
        var tex_colorA	= AssetBundleManager.ResourcesLoad("Skins/wear_color/jocky_wear_color" + color_name_a) as Texture2D;
        var tex_colorB	= AssetBundleManager.ResourcesLoad("Skins/wear_color/jocky_wear_color" + color_name_b) as Texture2D;
		for(j = 0;j < width;j++)
		{
			for(i = 0;i < hheight;i++)
			{
				var colpat	= tex_pattern.GetPixel(j, i);
				var colA	= tex_colorA.GetPixel(j, i);
				var colB	= tex_colorB.GetPixel(j, i);
				// A pattern pixel whose red is exactly 1 selects colour A and any other value
				// selects colour B. The result is written hheight rows higher, for example rows
				// 128 to 255 for a 512 texture.
				if(colpat.r == 1.0f)
				{
					m_tex_body.SetPixel(j, i + hheight, colA);
				}
				else
				{
					m_tex_body.SetPixel(j, i + hheight, colB);
				}
			}
		}
		
		//----
        if (m_capIndex > 7)
		{
            m_capIndex = 7;
		}
		
		// Cap files are numbered from one, so index 0 loads cap01 and the clamped maximum 7 loads
		// cap08.
		pattern_name	= string.Format("{0:D2}", m_capIndex + 1);
		var tex_cap		= AssetBundleManager.ResourcesLoad("Skins/cap/jocky_helmet_cap" + pattern_name) as Texture2D;
		for(j = wwidth;j < width;j++)
		{
			for(i = 0;i < hheight;i++)
			{
				// The cap image is read from its own column 0 while it fills the right half.
				var col_cap	= tex_cap.GetPixel(j - wwidth, i);
				m_tex_body.SetPixel(j, i, col_cap);
			}
		}
		//----
        if (m_sleevePatternIndex > 63)
		{
            m_sleevePatternIndex = 63;
		}
        if (m_sleeveColorIndexA > 31)
		{
            m_sleeveColorIndexA = 31;
        }
        if (m_sleeveColorIndexB > 31)
		{
            m_sleeveColorIndexB = 31;
        }

        pattern_name = string.Format("{0:D2}", m_sleevePatternIndex);
		color_name_a = string.Format("{0:D2}", m_sleeveColorIndexA);
		color_name_b = string.Format("{0:D2}", m_sleeveColorIndexB);
        tex_pattern	= AssetBundleManager.ResourcesLoad("Skins/sleeve_pattern/jocky_sleeve_pattern" + pattern_name) as Texture2D;
        tex_colorA	= AssetBundleManager.ResourcesLoad("Skins/sleeve_color/jocky_sleeve_color" + color_name_a) as Texture2D;
        tex_colorB	= AssetBundleManager.ResourcesLoad("Skins/sleeve_color/jocky_sleeve_color" + color_name_b) as Texture2D;
		for(j = 0;j < hwidth;j++)
		{
			for(i = 0;i < hheight;i++)
			{
				var colpat	= tex_pattern.GetPixel(j, i);
				var colA	= tex_colorA.GetPixel(j, i);
				var colB	= tex_colorB.GetPixel(j, i);
				if(colpat.r == 1.0f)
				{
					m_tex_body.SetPixel(j, i, colA);
					// Each sleeve pixel is written twice, at j and j + hwidth, so both quarters of
					// the left half get the same sleeve.
					m_tex_body.SetPixel(j + hwidth, i, colA);
				}
				else
				{
					m_tex_body.SetPixel(j, i, colB);
					m_tex_body.SetPixel(j + hwidth, i, colB);
				}
			}
		}
		
        m_tex_body.Apply();
        
        var body1				= transform.Find("jockey_lod0/jockey 1");
        Renderer body_renderer	= body1.GetComponent<Renderer>();
               
		// Renderer.materials returns per-renderer material copies, which are kept so OnDestroy can
		// destroy them.
		m_body_materials = body_renderer.materials;
		m_body_materials[0].mainTexture = m_tex_body;

        tex_pattern = null;
        tex_colorA = null;
        tex_colorB = null;

        tex_cap = null;
	}

	void OnDestroy()
	{
		if (m_body_materials != null)
		{
			foreach (var mat in m_body_materials)
			{
				if (mat != null)
				{
					Destroy(mat);
				}
			}
		}
		if (m_tex_body != null)
		{
			Destroy(m_tex_body);
		}
	}
}
