using UnityEngine;
using System.Collections;
using System.Text;
using UnityEngine.UI;
using PhotonHashtable = ExitGames.Client.Photon.Hashtable;


[AddComponentMenu("DOCM/Horse Texture Change2")]
public class HorseTextureChange2 : MonoBehaviour
{
	Texture2D	m_tex_body;
	Texture2D   m_tex_other;
	Texture2D	m_tex_tail;
	public int  m_raceGradeIndex;
	public int	m_skinIndex;
    public int  m_zekkenIndex;
    public int  m_saddleIndex;
    public int  m_beltIndex;
	public Material	m_horse_body_aniso_prefab;
	public Material m_horse_body_diffuse_prefab;
	public bool m_random;
	Material	m_horse_body_aniso;
	Renderer	m_horse1_renderer;
	//-----
	void	buildHarness()
	{
	}
	public static bool disableSpecular()
	{
		return false;
	}
//--
	public void callStart()
	{
		bool no_specular = HorseTextureChange2.disableSpecular();
		StringBuilder sb	= GameStatic.TempStrBuilder;
		//----
		const int size				= 128;
        const int saddle_offset_x   = 96;
        const int girth_offset_x    = 64;
		m_tex_body = AssetBundleManager.loadHorseSkin(m_skinIndex);
        sb.Length = 0;
        sb.AppendFormat("Skins/tailmane/horse_{0:D2}_tailmane", m_skinIndex);

		//--- 標準テクスチャ
		var horse1			= transform.Find("horse1");
		var horse2			= transform.Find("horse2");
		if(horse1			== null){return;}
		var horse1_renderer	= horse1.GetComponent<Renderer>();
        if (horse1_renderer == null){return;}
        m_tex_tail = AssetBundleManager.ResourcesLoad(sb.ToString()) as Texture2D;

		horse1_renderer.materials[0].mainTexture = m_tex_body;
		if(horse2)
		{
		}
		else
		{
			if(horse1_renderer.materials.Length == 2)
			{
				horse1_renderer.materials[1].mainTexture = m_tex_tail;
				return;
			}
			horse1_renderer.materials[3].mainTexture = m_tex_tail;

			if (horse1_renderer.materials[2].name == "harness_set_transp (Instance)")
			{
				return;	// ハーネスはいらな～い
			}
		}
		//--- 標準テクスチャ
		m_tex_other		= new Texture2D(size, size, TextureFormat.RGBA32, false);
		horse1_renderer.materials[2].mainTexture = m_tex_other;
		horse1_renderer.materials[3].mainTexture = m_tex_tail;
		m_horse1_renderer	= horse1_renderer;
	
		m_horse_body_aniso	= GameObject.Instantiate(m_horse_body_aniso_prefab);
		m_horse_body_aniso.mainTexture	= m_tex_body;
		
		if(horse2)
		{
			horse1_renderer = horse2.GetComponent<Renderer>();
			if(horse1_renderer)
			{
				horse1_renderer.materials[0].mainTexture = m_tex_body;
				//----
				horse1_renderer.materials[2].mainTexture = m_tex_other;
				horse1_renderer.materials[3].mainTexture = m_tex_tail;
			}
		}
		var horse3 = transform.Find("horse3");
		if(horse3)
		{
			horse1_renderer = horse3.GetComponent<Renderer>();
			if(horse1_renderer)
			{
				horse1_renderer.materials[0].mainTexture = m_tex_body;
				//----
				horse1_renderer.materials[2].mainTexture = m_tex_other;
				horse1_renderer.materials[3].mainTexture = m_tex_tail;
			}
		}
		//--- ツッコミ防止
		if(m_zekkenIndex <= 0)
        {
            m_zekkenIndex = 1;
        }
        if (m_zekkenIndex > 16)
        {
            m_zekkenIndex = 16;
        }
        //----
		var name	= this.name;
        string zekken_name;
		sb.Length = 0;
		sb.AppendFormat("Skins/zekken/tack_zekken{0:D2}_{1:D2}", m_raceGradeIndex, m_zekkenIndex);
		zekken_name = sb.ToString();
#if UNITY_EDITOR
		Debug.LogWarning("-------------" + name + "---------------" + zekken_name);
#endif
        var tex_zekken = AssetBundleManager.ResourcesLoad(zekken_name) as Texture2D;
        var list = tex_zekken.GetPixels(0, 0, tex_zekken.width, tex_zekken.height);
		m_tex_other.SetPixels(0, 0, tex_zekken.width, tex_zekken.height, list);

		//--- サドル
		if(m_random)
		{
			int	saddle_index= UnityEngine.Random.Range(0, 32);
			m_saddleIndex = m_beltIndex = saddle_index;
		}
        sb.Length = 0;
        sb.AppendFormat("Skins/saddle/tack_saddle{0:D2}", m_saddleIndex);
        var tex_saddle = AssetBundleManager.ResourcesLoad(sb.ToString()) as Texture2D;

        list = tex_saddle.GetPixels(0, 0, tex_saddle.width, tex_saddle.height);
        m_tex_other.SetPixels(saddle_offset_x, 0, tex_saddle.width, tex_saddle.height, list);

        if (m_beltIndex > 31) {
            m_beltIndex = 31;
        }
        sb.Length = 0;
        sb.AppendFormat("Skins/girth/tack_girth_belt{0:D2}", m_beltIndex);
        var tex_belt = AssetBundleManager.ResourcesLoad(sb.ToString()) as Texture2D;

        list = tex_belt.GetPixels(0, 0, tex_belt.width, tex_belt.height);
        m_tex_other.SetPixels(girth_offset_x, 0, tex_belt.width, tex_belt.height, list);

        m_tex_other.Apply();

	}
	public void setGlossLow()
	{
		m_horse_body_aniso.SetFloat("_Gloss", 0.1f);
	}
	public void swapAniso()
	{
		if(m_horse1_renderer == null){return;}
		
		var list	= m_horse1_renderer.materials;
		var temp	= list[0];
		list[0]		= m_horse_body_aniso;
		m_horse_body_aniso	= temp;
		
		m_horse1_renderer.materials = list;
	}
}
