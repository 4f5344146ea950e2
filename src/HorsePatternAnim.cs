/*
 * Plays a frame animation by enabling one child renderer at a time, each with harness prefab
 * copies placed under that frame's own child transforms. Start disables every child renderer.
 * callStart must run before callUpdate or RendererClear. It textures each child's body, caches the
 * children as frames, and for each non-null harness prefab slot clones the prefab under every
 * frame, texturing and recording the clones' renderers. callUpdate shows the requested frame and
 * its harness and hides the previous frame's harness; RendererClear hides the frame last recorded.
 */
using UnityEngine;

[AddComponentMenu("DOCM/Horse Pattern Animation")]
public class HorsePatternAnim : MonoBehaviour
{
    /// <summary>
    /// Only body, bridle, shadowroll, tailmane and facemark are read in this file.
    /// </summary>
    public struct HorseTextures
    {
        public Texture saddle;
        public Texture girth;
        public Texture body;
        public Texture zekken;
        public Texture tailmane;
        public Texture bridle;
        public Texture shadowroll;
        public Texture facemark;
    }

    /// <summary>
    /// The frame whose harness renderers were last enabled. callUpdate disables them when the frame
    /// changes.
    /// </summary>
    private int before_crnt_i;
    Renderer[] m_renderers;
    public GameObject[] m_harness_prefab;
    private GameObject[][] m_harness_obj;
    /// <summary>
    /// Indexed by harness slot, then frame, then renderer. Slots for null prefabs stay null.
    /// </summary>
    private Renderer[][][] m_renderer_comp;
    private int m_renderers_num;
    private int crnt_i;

    private void Start()
    {
      foreach(Transform t in transform) {
        t.GetComponent<Renderer>().enabled = false;
      }
    }

    public void callStart(HorseTextures textures)
    {
        int i = 0;

      foreach (Transform child in transform) {
        Renderer r = child.GetComponent<Renderer>();
            // Each child's second material gets the body texture.
            r.materials[1].mainTexture = textures.body;

        i = 0;
      }

      this.m_renderers_num = transform.childCount;
      this.m_renderers = new Renderer[this.m_renderers_num];
      i = 0;
      
      foreach (Transform transform_child in transform)
      {
        this.m_renderers[i] = transform_child.GetComponent<Renderer>();
        this.m_renderers[i].enabled = false;
        i++;
      }

      i = 0;

      // Both arrays keep one slot per prefab entry, and null prefabs only advance i, so slot
      // numbers stay aligned with m_harness_prefab.
      m_harness_obj = new GameObject[m_harness_prefab.Length][];
      m_renderer_comp = new Renderer[m_harness_prefab.Length][][];

      foreach (GameObject daze_harness_comp in m_harness_prefab) {
        if (daze_harness_comp == null) {
          i++;
          continue;
        }
      
      m_harness_obj[i] = new GameObject[m_renderers_num];
      m_renderer_comp[i] = new Renderer[m_renderers_num][];
      for (int r = 0; r < m_renderers_num; ++r)
      {
        int b = 0;
          foreach (Transform child_transform in m_renderers[r].transform) {
              Vector3 pos = child_transform.transform.position;
              Quaternion quat = child_transform.transform.rotation;
              // One clone per grandchild of the frame. m_harness_obj keeps only the last one,
              // while the renderer list gathers renderers from all of them.
              m_harness_obj[i][r] = Instantiate(daze_harness_comp, pos, quat);
              {
                  m_harness_obj[i][r].transform.parent = child_transform.transform;
                  foreach (Transform slave_transform in m_harness_obj[i][r].transform) {
                      Renderer[] child_r = slave_transform.GetComponentsInChildren<Renderer>();
                      int c = m_renderer_comp[i][r] == null ? 0 : m_renderer_comp[i][r].Length;
                      // Grows the list by the renderers found under this child of the clone.
                      // Before the first resize it counts as length 0.
                      System.Array.Resize(ref m_renderer_comp[i][r], c + child_r.Length);
                      foreach (var cr in child_r)
                      {
                          for (int j = 0; j < cr.materials.Length; ++j)
                          {
                              if (j == 0)
                              {
                                  // The slot index picks the first material's texture: 0 bridle, 2
                                  // and 6 shadowroll, 4 tailmane, 5 facemark. Other slots keep the
                                  // prefab's texture.
                                  switch (i)
                                  {
                                      case 0: cr.materials[0].mainTexture = textures.bridle; break;//bridle
                                      case 2: cr.materials[0].mainTexture = textures.shadowroll; break;// shdowroll
                                      case 4: cr.materials[0].mainTexture = textures.tailmane; break;//tailmane
                                      case 5: cr.materials[0].mainTexture = textures.facemark; break;// facemark
                                      case 6: cr.materials[0].mainTexture = textures.shadowroll; break;// shdowroll_facemark

                                  }

                              }
                          }
                          m_renderer_comp[i][r][c] = cr;
                          cr.enabled = false;
                          c++;
                      }
                  }
                  b++;
              }
          }

        }
      i++;
      }
    }

    public int getFrameMax()
    {
        return this.m_renderers_num;
    }

    /// <summary>
    /// The frame wraps by the frame count. Example: with 10 frames, frame 13 becomes 3.
    /// </summary>
    public Renderer callUpdate(Vector3 pos, Quaternion quat, int frame)
    {
      this.crnt_i = frame;
      int i = 0;

      if(crnt_i >= getFrameMax()) {
        crnt_i %= getFrameMax();
      }

      this.m_renderers[this.crnt_i].enabled = true;
      this.m_renderers[this.crnt_i].transform.position = pos;
      this.m_renderers[this.crnt_i].transform.rotation = quat;
      i = this.crnt_i;
      int harnessIndex = 0;
      // Null prefab slots only advance harnessIndex, so it keeps matching the slots built in
      // callStart.
      foreach (GameObject harnessPrefab in this.m_harness_prefab)
      {
        if (harnessPrefab == null)
        {
          harnessIndex++;
        }
        else
        {
          for (int j = 0; j < this.m_renderer_comp[harnessIndex][i].Length; j++)
          {
            this.m_renderer_comp[harnessIndex][i][j].enabled = true;
          }
          harnessIndex++;
        }
      }
      // Only the harness renderers of the previous frame are disabled here. Its body renderer
      // stays on.
      if (this.crnt_i != this.before_crnt_i) {
          i = this.before_crnt_i;
          harnessIndex = 0;
          foreach (GameObject harnessPrefab in this.m_harness_prefab) {
              if (harnessPrefab == null) {
                  harnessIndex++;
              } else {
                  for (int k = 0; k < this.m_renderer_comp[harnessIndex][i].Length; k++) {
                      this.m_renderer_comp[harnessIndex][i][k].enabled = false;
                  }
                  harnessIndex++;
              }

          }
      } 
      before_crnt_i = crnt_i;

      return this.m_renderers[this.crnt_i];
    }

    /// <summary>
    /// Disables the body and harness renderers of the last shown frame, then records the current
    /// frame as the previous one.
    /// </summary>
    public void RendererClear()
    {
      this.m_renderers[this.before_crnt_i].enabled = false;
      int frameIndex = this.before_crnt_i;
      int harnessIndex = 0;
      foreach (GameObject harnessPrefab in this.m_harness_prefab)
      {
        if (harnessPrefab == null)
        {
          harnessIndex++;
        }
        else
        {
          for (int i = 0; i < this.m_renderer_comp[harnessIndex][frameIndex].Length; i++)
          {
            this.m_renderer_comp[harnessIndex][frameIndex][i].enabled = false;
          }
          harnessIndex++;
        }
      }
      this.before_crnt_i = this.crnt_i;
    }
}
