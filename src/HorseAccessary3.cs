/*
 * Dresses a horse model from network horse data. set converts item IDs into local indices.
 * callStart then loads textures, chooses or clears prefabs in m_harness_prefab, applies a bandage
 * material to the horse body and instantiates the remaining prefabs on the head node, at unit
 * local scale and on the head's layer. set or direct field writes must come before callStart. Slot
 * changes are written into m_harness_prefab itself and persist between calls. The body renderers
 * are the children horse1, horse2 and horse3; horse1 is used without a check, while the other two
 * are optional.
 */
using UnityEngine;

public class HorseAccessary3 : MonoBehaviour
{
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
    /// Exclusive upper bound for bandages: 154 or more counts as no bandage, so usable indices run
    /// from 1 to 153.
    /// </summary>
    private const int m_NowBandageIndex = 154;

    public GameObject[] m_harness_prefab;

    private GameObject[] m_harness_obj;

    /// <summary>
    /// Shared mask prefab for masks textured from menko_fix.
    /// </summary>
    public GameObject m_menkoCommon;

    public int m_bridle_index = -1;

    public int m_menko_index = -1;

    public int m_menkoColorA;

    public int m_menkoColorB = 10;

    public int m_cheekpieces_index = -1;

    public int m_fronthair_index = -1;

    public int m_facemark_index = -1;

    public int m_shadowroll_index = -1;

    /// <summary>
    /// Bandage index from set; zero or less means no bandage.
    /// </summary>
    public int m_bandage_index = -1;

    /// <summary>
    /// Slot 1 material for bandage indices 72 to 74.
    /// </summary>
    public Material m_bandageMetalMtrl;

    /// <summary>
    /// Slot 1 material for other bandages; if it is null, no bandage is applied.
    /// </summary>
    public Material m_bandageMtrl;

    /// <summary>
    /// Above 74 an index becomes (index - 75) * 2 + 152, e.g. 75 gives 152; 63 to 74 move up by
    /// one, e.g. 70 gives 71. First-step results are at least 152, so the second step never touches
    /// them.
    /// </summary>
    private int menkoIndex(int index)
    {
        if (index > 74)
        {
            index -= 75;
            index = index * 2 + 152;
        }
        if (index > 62 && index < 75)
        {
            index++;
        }
        return index;
    }

    /// <summary>
    /// Subtracts each item's base ID, e.g. bandage ID 19005 gives 5. An ID equal to its base gives
    /// 0, which callStart treats as none for the mask, bandage and shadow roll.
    /// </summary>
    public void set(_NetTask.HorseData horseData)
    {
        m_facemark_index = horseData.mFaceMarking;
        m_menko_index = horseData.mHorseMaskID - 4000;
        m_bandage_index = horseData.mHorseBandage - 19000;
        m_shadowroll_index = horseData.mHorseShadowRoll - 19950;
    }

    public void callStart(int furcolor)
    {
        HorseAcceTextures value = default(HorseAcceTextures);
        if (m_bridle_index != -1)
        {
            string bridleNo = $"{m_bridle_index:D2}";
            value.bridle = (Texture)AssetBundleManager.ResourcesLoad("Skins/bridle/tack_bridle" + bridleNo);
        }
        if (m_cheekpieces_index != -1)
        {
            string cheekpiecesNo = $"{m_cheekpieces_index:D2}";
            value.cheekpieces = (Texture)AssetBundleManager.ResourcesLoad("Skins/shadowroll/tack_shadowroll" + cheekpiecesNo);
        }
        if (m_menko_index <= 0)
        {
            value.ear = AssetBundleManager.loadHorseSkin(furcolor);
        }
        else
        {
            // Cleared first, so only the menko_fix branch can set a mask texture.
            value.menko = null;
            // Shared prefab with an unpadded menko_fix texture, e.g. 80 loads tack_menko_fix80.
            if (m_menko_index < 72 || (m_menko_index >= 75 && m_menko_index <= 122) || m_menko_index >= 162)
            {
                m_harness_prefab[1] = m_menkoCommon;
                string menkoPath = string.Empty;
                menkoPath = "Skins/menko_fix/tack_menko_fix" + m_menko_index;
                value.menko = (Texture)AssetBundleManager.ResourcesLoad(menkoPath);
            }
            // Loads a whole mask prefab. Index 300 and up passed both tests, so the special prefab
            // still receives the fix texture loaded above.
            if ((m_menko_index >= 123 && m_menko_index <= 161) || (m_menko_index >= 72 && m_menko_index <= 74) || m_menko_index >= 300)
            {
                string specialPath = string.Empty;
                specialPath = "Skins/menko_special/s_menko_" + m_menko_index;
                m_harness_prefab[1] = (AssetBundleManager.LoadFromAdditonalOrResources(specialPath) as GameObject);
            }
            // If slot 1's root renderer casts no shadows, the ear keeps its slot and gets the coat
            // skin; otherwise slot 3 is cleared.
            if (!m_harness_prefab[1].GetComponent<Renderer>().castShadows)
            {
                value.ear = AssetBundleManager.loadHorseSkin(furcolor);
            }
            else
            {
                m_harness_prefab[3] = null;
            }
        }
        if (m_facemark_index != -1)
        {
            string facemarkNo = $"{m_facemark_index:D2}";
            value.facemark = (Texture)AssetBundleManager.ResourcesLoad("Skins/facemark/horse_facemark" + facemarkNo);
        }
        // Any negative value removes the face mark prefab in slot 5.
        if (m_facemark_index < 0)
        {
            m_harness_prefab[5] = null;
        }
        // Index 1 maps to tack_shadowroll00; zero or less clears slot 2.
        if (m_shadowroll_index > 0)
        {
            string shadowrollNo = $"{m_shadowroll_index - 1:D2}";
            value.shadowroll = (Texture)AssetBundleManager.ResourcesLoad("Skins/shadowroll/tack_shadowroll" + shadowrollNo);
        }
        else
        {
            m_harness_prefab[2] = null;
        }
        Transform horse1 = this.transform.Find("horse1");
        Transform horse2 = this.transform.Find("horse2");
        Transform horse3 = this.transform.Find("horse3");
        // For no bandage, if horse1 has exactly four materials, slot 1 becomes slot 0's material
        // and the array is shared by every body present; with any other count, nothing changes.
        if (m_bandage_index <= 0 || m_bandage_index >= m_NowBandageIndex || m_bandageMtrl == null)
        {
            Material[] materials = horse1.GetComponent<Renderer>().materials;
            if (materials.Length == 4)
            {
                materials[1] = materials[0];
                horse1.GetComponent<Renderer>().sharedMaterials = materials;
                if ((bool)horse2)
                {
                    horse2.GetComponent<Renderer>().sharedMaterials = materials;
                }
                if ((bool)horse3)
                {
                    horse3.GetComponent<Renderer>().sharedMaterials = materials;
                }
            }
        }
        else
        {
            Material[] bandageMaterials = horse1.GetComponent<Renderer>().materials;
            // Indices 72 to 74 use the metal material; all others use the plain one.
            if (m_bandage_index >= 72 && m_bandage_index <= 74)
            {
                bandageMaterials[1] = m_bandageMetalMtrl;
                horse1.GetComponent<Renderer>().materials = bandageMaterials;
                if ((bool)horse2)
                {
                    horse2.GetComponent<Renderer>().materials = bandageMaterials;
                }
                if ((bool)horse3)
                {
                    horse3.GetComponent<Renderer>().materials = bandageMaterials;
                }
            }
            else
            {
                bandageMaterials[1] = m_bandageMtrl;
                horse1.GetComponent<Renderer>().materials = bandageMaterials;
                if ((bool)horse2)
                {
                    horse2.GetComponent<Renderer>().materials = bandageMaterials;
                }
                if ((bool)horse3)
                {
                    horse3.GetComponent<Renderer>().materials = bandageMaterials;
                }
            }
            // Three-digit padding, e.g. 12 loads tack_bandage_fix012.
            string bandageNo = $"{m_bandage_index:D3}";
            // Sets the texture on element 1 of each renderer's own materials array, read again
            // after assignment.
            Material[] currentMaterials = horse1.GetComponent<Renderer>().materials;
            Texture bandageTexture = (Texture)AssetBundleManager.ResourcesLoad("Skins/bandage/tack_bandage_fix" + bandageNo);
            currentMaterials[1].mainTexture = bandageTexture;
            if ((bool)horse2)
            {
                currentMaterials = horse2.GetComponent<Renderer>().materials;
                currentMaterials[1].mainTexture = bandageTexture;
            }
            if ((bool)horse3)
            {
                currentMaterials = horse3.GetComponent<Renderer>().materials;
                currentMaterials[1].mainTexture = bandageTexture;
            }
        }
        // harnessIndex follows the array position, null slots included, and picks the texture.
        int harnessIndex = 0;
        m_harness_obj = new GameObject[m_harness_prefab.Length];
        GameObject[] prefabs = m_harness_prefab;
        foreach (GameObject prefab in prefabs)
        {
            if (prefab == null)
            {
                harnessIndex++;
                continue;
            }
            // Pieces spawn at the head node's pose and are parented to it.
            Transform headPosi = this.transform.Find("model/_0UMA_NULL/model_posi/horse_model/_0UMA_BODY_NULL/base_null/chest_jnt/neck1_jnt/neck2_jnt/neck3_jnt/neck4_jnt/neck5_jnt/neck6_jnt/head_jnt/head_posi");
            Vector3 position = headPosi.position;
            Quaternion rotation = headPosi.rotation;
            m_harness_obj[harnessIndex] = Object.Instantiate<GameObject>(prefab, position, rotation);
            m_harness_obj[harnessIndex].transform.parent = headPosi.transform;
            // Setting transform.parent keeps the world scale, which changes the local scale under
            // a scaled head; resetting it to one makes the piece take on the head's scale.
            m_harness_obj[harnessIndex].transform.localScale = Vector3.one;
            // Moves the piece onto the head node's layer so layer-based camera or light filtering
            // treats it like the head; true is passed through to ComponentUtils.SetLayer.
            ComponentUtils.SetLayer(m_harness_obj[harnessIndex], headPosi.gameObject.layer, true);
            Renderer[] renderers = m_harness_obj[harnessIndex].transform.GetComponentsInChildren<Renderer>();
            foreach (Renderer renderer in renderers)
            {
                int materialIndex = 0;
                // Only material 0 of each renderer gets a texture; the rest keep their prefab
                // textures.
                while (materialIndex < renderer.materials.Length)
                {
                    if (materialIndex == 0)
                    {
                        switch (harnessIndex)
                        {
                            case 0:
                                renderer.materials[0].mainTexture = value.bridle;
                                break;
                            case 1:
                                // With no mask texture, the prefab keeps its own.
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
