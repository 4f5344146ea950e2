/*
 * Builds the tack and mask pieces on a horse's head. callStart turns the index fields into loaded
 * textures and adjusts which prefabs in m_harness_prefab are used. It then instantiates each
 * remaining prefab at the head node and puts the matching texture on the first material of its
 * renderers. The index fields must be set before callStart; -1, the default for most of them,
 * means that piece gets no texture. A prefab's position in m_harness_prefab decides its texture,
 * so the order is fixed: 0 bridle, 1 mask, 2 shadow roll, 3 ear, 4 front hair, 5 face mark, 6
 * cheek pieces.
 */
using UnityEngine;

public class HorseAccessary : MonoBehaviour
{
    /// <summary>
    /// Textures gathered by callStart. A null field gives that slot's piece a null main texture,
    /// except the mask, which is only applied when non-null.
    /// </summary>
    public struct HorseAcceTextures
    {
        public Texture bridle;

        public Texture cheekpieces;

        public Texture ear;

        public Texture fronthair;

        public Texture facemark;

        public Texture shadowroll;

        public Texture menko;
    }

    /// <summary>
    /// Prefabs indexed by piece slot. callStart writes into this array itself, so the slots it
    /// replaces or clears stay that way for later calls.
    /// </summary>
    public GameObject[] m_harness_prefab;

    /// <summary>
    /// Instances created by callStart, in the same order as m_harness_prefab; slots whose prefab
    /// was null stay null.
    /// </summary>
    private GameObject[] m_harness_obj;

    /// <summary>
    /// Dedicated mask prefab put in slot 1 when m_menko_index is 73; the next two fields cover 74
    /// and 75.
    /// </summary>
    public GameObject m_menko073;

    public GameObject m_menko074;

    public GameObject m_menko075;

    /// <summary>
    /// Shared mask prefab for every other positive m_menko_index; its texture is picked by index
    /// range.
    /// </summary>
    public GameObject m_menkoCommon;

    /// <summary>
    /// -1 skips loading; other values are zero-padded into the asset name.
    /// </summary>
    public int m_bridle_index = -1;

    /// <summary>
    /// Mask index; zero or less means no mask.
    /// </summary>
    public int m_menko_index = -1;

    public int m_menkoColorA;

    public int m_menkoColorB = 10;

    public int m_cheekpieces_index = -1;

    public int m_fronthair_index = -1;

    public int m_facemark_index = -1;

    public int m_shadowroll_index = -1;

    public void callStart(int furcolor)
    {
        // Starts with every texture null, so only pieces whose index is set receive one.
        HorseAcceTextures value = default(HorseAcceTextures);
        if (m_bridle_index != -1)
        {
            // D2 pads to two digits, so index 7 loads tack_bridle07.
            string bridleNo = $"{m_bridle_index:D2}";
            value.bridle = (Texture)AssetBundleManager.ResourcesLoad("Skins/bridle/tack_bridle" + bridleNo);
        }
        if (m_cheekpieces_index != -1)
        {
            string cheekpiecesNo = $"{m_cheekpieces_index:D2}";
            value.cheekpieces = (Texture)AssetBundleManager.ResourcesLoad("Skins/shadowroll/tack_shadowroll" + cheekpiecesNo);
        }
        // With no mask, the ear texture is the horse skin for furcolor.
        if (m_menko_index <= 0)
        {
            value.ear = AssetBundleManager.loadHorseSkin(furcolor);
        }
        else
        {
            // Indices 73 to 75 keep the ear slot and load its skin; any other positive index
            // clears slot 3, so no ear piece is instantiated.
            if (m_menko_index == 73 || m_menko_index == 74 || m_menko_index == 75)
            {
                value.ear = AssetBundleManager.loadHorseSkin(furcolor);
            }
            else
            {
                m_harness_prefab[3] = null;
            }
            if (m_menko_index == 73)
            {
                // A null mask texture makes case 1 below skip the assignment, so the dedicated
                // prefab keeps its own texture.
                value.menko = null;
                m_harness_prefab[1] = m_menko073;
            }
            else if (m_menko_index == 74)
            {
                value.menko = null;
                m_harness_prefab[1] = m_menko074;
            }
            else if (m_menko_index == 75)
            {
                value.menko = null;
                m_harness_prefab[1] = m_menko075;
            }
            else
            {
                m_harness_prefab[1] = m_menkoCommon;
                // The three range checks below do not overlap; an index in none of them, such as
                // 100, leaves value.menko null, so the common prefab keeps its own texture.
                string path = string.Empty;
                if (m_menko_index >= 152 && m_menko_index <= 246)
                {
                    // No padding here: index 152 loads tack_menko_color152.
                    path = "Skins/menko_gotouchi/tack_menko_color" + m_menko_index;
                    value.menko = (Texture)AssetBundleManager.ResourcesLoad(path);
                }
                if (m_menko_index > 0 && m_menko_index <= 63)
                {
                    // Two-digit padding, e.g. 5 loads tack_menko_fix05.
                    string fixNo = $"{m_menko_index:D2}";
                    path = "Skins/menko_fix/tack_menko_fix" + fixNo;
                    value.menko = (Texture)AssetBundleManager.ResourcesLoad(path);
                }
                if (m_menko_index >= 64 && m_menko_index <= 72)
                {
                    // Three-digit padding, e.g. 64 loads tack_menko_color064.
                    string otherNo = $"{m_menko_index:D3}";
                    path = "Skins/menko_other/tack_menko_color" + otherNo;
                    value.menko = (Texture)AssetBundleManager.ResourcesLoad(path);
                }
            }
        }
        if (m_facemark_index != -1)
        {
            string facemarkNo = $"{m_facemark_index:D2}";
            value.facemark = (Texture)AssetBundleManager.ResourcesLoad("Skins/facemark/horse_facemark" + facemarkNo);
        }
        if (m_shadowroll_index != -1)
        {
            string shadowrollNo = $"{m_shadowroll_index:D2}";
            value.shadowroll = (Texture)AssetBundleManager.ResourcesLoad("Skins/shadowroll/tack_shadowroll" + shadowrollNo);
        }
        // harnessIndex follows the position in m_harness_prefab, skipped null slots included, so
        // it names the piece for the switch below.
        int harnessIndex = 0;
        m_harness_obj = new GameObject[m_harness_prefab.Length];
        GameObject[] prefabs = m_harness_prefab;
        foreach (GameObject prefab in prefabs)
        {
            if (prefab == null)
            {
                // Advance even when skipping so the next prefab keeps its slot number.
                harnessIndex++;
                continue;
            }
            // Each piece is created at the head node's world position and rotation, then parented
            // to it so it follows the head.
            Transform headPosi = this.transform.Find("model/_0UMA_NULL/model_posi/horse_model/_0UMA_BODY_NULL/base_null/chest_jnt/neck1_jnt/neck2_jnt/neck3_jnt/neck4_jnt/neck5_jnt/neck6_jnt/head_jnt/head_posi");
            Vector3 position = headPosi.position;
            Quaternion rotation = headPosi.rotation;
            m_harness_obj[harnessIndex] = Object.Instantiate<GameObject>(prefab, position, rotation);
            m_harness_obj[harnessIndex].transform.parent = headPosi.transform;
            Renderer[] renderers = m_harness_obj[harnessIndex].transform.GetComponentsInChildren<Renderer>();
            foreach (Renderer renderer in renderers)
            {
                int materialIndex = 0;
                // Walks every material, but only index 0 is textured; the others keep the prefab's
                // textures.
                while (materialIndex < renderer.materials.Length)
                {
                    if (materialIndex == 0)
                    {
                        // Slots past 6 match no case and keep their prefab textures.
                        switch (harnessIndex)
                        {
                            case 0:
                                renderer.materials[0].mainTexture = value.bridle;
                                break;
                            case 1:
                                // Unity's bool conversion is false for a null texture, so a
                                // missing mask texture leaves the prefab's own.
                                if ((bool)value.menko)
                                {
                                    renderer.materials[0].mainTexture = value.menko;
                                }
                                break;
                            case 2:
                                renderer.materials[0].mainTexture = value.shadowroll;
                                break;
                            case 3:
                                renderer.materials[0].mainTexture = value.ear;
                                break;
                            case 4:
                                renderer.materials[0].mainTexture = value.fronthair;
                                break;
                            case 5:
                                renderer.materials[0].mainTexture = value.facemark;
                                break;
                            case 6:
                                renderer.materials[0].mainTexture = value.cheekpieces;
                                break;
                        }
                    }
                    int nextIndex = materialIndex + 1;
                    materialIndex = nextIndex;
                }
            }
            harnessIndex++;
        }
    }
}
