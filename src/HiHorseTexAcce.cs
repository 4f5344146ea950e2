/*
 * Dresses a horse model. setHorseColor stores the skin, face-mark and hair indices, then textures
 * material slots on the body_skin renderer. It then spawns a front-hair prefab under the head
 * joint and textures that hair by skin index. A second call destroys the hair from the first call
 * before it spawns a new one, and OnDestroy removes the last one.
 */
using UnityEngine;

public class HiHorseTexAcce : MonoBehaviour {

	public	int		m_skinIndex = 0;
	public	int		m_facemarkIndex = 0;
	public	int		m_hairIndex = 0;
	float	crnt;


	private Renderer[]	m_renderers = null;

	public	GameObject[]	m_harness_prefab = null;
	private	GameObject[][]	m_harness_obj = null;
	private Renderer[][][] m_renderer_comp = null;


	private GameObject	m_front_hair_prefab = null;
	private GameObject	m_front_hair_obj = null;

	private Transform m_nullTran;

	public void setHorseColor ( int _skinIndex,int _facemarkIndex, int _hairIndex )
	{

		m_skinIndex = _skinIndex;
		m_facemarkIndex = _facemarkIndex;
		m_hairIndex = _hairIndex;


		Transform	body_skin = transform.FindChild( "body_skin" );
		// With no body_skin child the call stops after storing the indices, so no textures change
		// and no hair is spawned.
		if ( body_skin == null ) {
			return;
		}

		Renderer body_r = body_skin.GetComponent<Renderer>();
		body_r.materials[0].mainTexture = AssetBundleManager.loadHorseSkin (m_skinIndex);

		{
			// A negative face-mark index leaves the current texture in slot 3. Slot 0 always gets
			// the skin texture.
			if ( m_facemarkIndex >= 0 )
			{
				GameStatic.TempStrBuilder.Length = 0;
				GameStatic.TempStrBuilder.AppendFormat ("Skins/facemark/horse_facemark{0:D2}", m_facemarkIndex);
				string path = GameStatic.TempStrBuilder.ToString ();
				body_r.materials [3].mainTexture = AssetBundleManager.ResourcesLoad (path) as Texture;
			}
		}

	{
			GameStatic.TempStrBuilder.Length = 0;
			GameStatic.TempStrBuilder.AppendFormat ("Skins/tailmane/horse_{0:D2}_tailmane", m_skinIndex);
			Texture mane_tex = AssetBundleManager.ResourcesLoad (GameStatic.TempStrBuilder.ToString ()) as Texture;
			// Slots 4 and 5 share one tail/mane texture chosen by skin index. Skin 7 loads
			// "Skins/tailmane/horse_07_tailmane".
			body_r.materials [4].mainTexture = mane_tex;
			body_r.materials [5].mainTexture = mane_tex;
		}

   
		GameStatic.TempStrBuilder.Length = 0;
		GameStatic.TempStrBuilder.AppendFormat ("Hair/front_hair{0:D2}", m_hairIndex);
		m_front_hair_prefab = AssetBundleManager.ResourcesLoad( GameStatic.TempStrBuilder.ToString()) as GameObject;
		// If no prefab exists for this hair index, front_hair00 is used instead. Index 12 with no
		// "Hair/front_hair12" asset loads the default.
		if( m_front_hair_prefab == null )
		{
			m_front_hair_prefab = AssetBundleManager.ResourcesLoad( "Hair/front_hair00" ) as GameObject;
		}


		Transform	hair_set = transform.FindChild( "model/_0UMA_NULL/model_posi/horse_model/_0UMA_BODY_NULL/base_null/chest_jnt/neck1_jnt/neck2_jnt/neck3_jnt/neck4_jnt/neck5_jnt/neck6_jnt/head_jnt" );

		// Destroying the earlier instance keeps at most one front-hair object per horse across
		// repeated calls.
		if( m_front_hair_obj ) {
			Destroy( m_front_hair_obj );
		}
		m_front_hair_obj = Instantiate( m_front_hair_prefab );
		m_front_hair_obj.transform.parent = hair_set.transform;
		m_front_hair_obj.transform.localPosition = new Vector3 (0, 0, 0);
		m_front_hair_obj.transform.localRotation = Quaternion.identity;	
		// body_r now points at the hair's renderer. Its texture follows the skin index, not the
		// hair index.
		body_r = m_front_hair_obj.GetComponent<Renderer>();
		GameStatic.TempStrBuilder.Length = 0;
		GameStatic.TempStrBuilder.AppendFormat ("Skins/hair/horse_{0:D2}_hair", m_skinIndex);
		body_r.materials[0].mainTexture = AssetBundleManager.ResourcesLoad( GameStatic.TempStrBuilder.ToString()) as Texture;

	}


	void OnDestroy() {
		if( m_front_hair_obj != null ) {
			Destroy( m_front_hair_obj );
			m_front_hair_obj = null;//パーツが固定ではない場合
		}
	}
}
