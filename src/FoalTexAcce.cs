/*
 * Loads the foal's body, tail/mane and face-mark textures from the skin and face-mark indices and
 * puts them on the first three material slots of the foal_body_skin child's skinned mesh. Start
 * runs it once with the Inspector values, and SetColor can be called again to change the skin.
 */
using UnityEngine;

public class FoalTexAcce : MonoBehaviour {

	public	int		m_skinIndex = 0;
	public	int		m_facemarkIndex = 0;

	float	crnt;


	private Renderer[]	m_renderers = null;
	private	GameObject[][]	m_harness_obj = null;
	private Renderer[][][] m_renderer_comp = null;


	private GameObject	m_front_hair_prefab = null;
	private GameObject	m_front_hair_obj = null;


	public void SetColor( int skin )
	{
		m_skinIndex = skin;

		Transform neck3 = transform.FindChild( "foal_body_skin" );
		Texture tex = null;

		tex = AssetBundleManager.loadHorseSkin (m_skinIndex);
		SkinnedMeshRenderer skinMR = neck3.GetComponent<SkinnedMeshRenderer>();
		skinMR.materials[0].mainTexture = tex;

		GameStatic.TempStrBuilder.Length = 0;
		// The D2 format pads the index to two digits, so skin 3 builds
		// "Skins/tailmane/horse_03_tailmane". The face-mark path below is built the same way.
		GameStatic.TempStrBuilder.AppendFormat ("Skins/tailmane/horse_{0:D2}_tailmane", m_skinIndex);
		tex = AssetBundleManager.ResourcesLoad( GameStatic.TempStrBuilder.ToString() ) as Texture;
		skinMR.materials[1].mainTexture = tex;

		GameStatic.TempStrBuilder.Length = 0;
		GameStatic.TempStrBuilder.AppendFormat ("Skins/facemark/horse_facemark{0:D2}", m_facemarkIndex);
		tex = AssetBundleManager.ResourcesLoad( GameStatic.TempStrBuilder.ToString() ) as Texture;
		skinMR.materials[2].mainTexture = tex;
	}

	// Use this for initialization
	void Start () {
		SetColor ( m_skinIndex );
	}
}
