/*
 * Switches a runner between three detail levels by its distance to the race camera. At the far
 * level it turns off an attached emitter object and the Animation component, and nearer levels
 * turn them back on. The camera is a static field shared by all instances and set by SetCamera, so
 * Update does nothing until some instance has found it.
 */
using UnityEngine;

[AddComponentMenu("DOCM/LevelOfDetail")]
public class LevelOfDetail : MonoBehaviour
{
    public enum LOD_LEVEL
    {
        LOD0,
        LOD1,
        LOD2,
        LODMAX				// MAX
    };
	

    
    
    private static Camera m_camera = null;
    

    public float DistanceLOD1 = 100.0f; 	
    public float DistanceLOD2 = 1000.0f;
    public bool isHorse = true;
    LOD_LEVEL LOD;

    private Animation m_anim;
    private LOD_LEVEL m_before_level;
    public GameObject m_emit;

    void Start()
    {
        m_anim = GetComponent<Animation>();
    }

    public void SetCamera()
    {
        
        if (!m_camera)
        {
            GameObject cameraObj = GameObject.Find("RaceCameraCorePrefab");
            if (cameraObj)
            {
               
                m_camera = cameraObj.GetComponent<Camera>();
            }
            else
            {
                return;
            }
        }
    }
    
    
    public void Update()
    {
        Vector3 meshpos = transform.position;

        if (!m_camera)
        {
            return;
        }
        
        float mdl = Vector3.Distance(meshpos, m_camera.transform.position);
        
        // With the default distances, 50 units gives LOD0, 500 gives LOD1 and 1500 gives LOD2. The
        // near and far branches act only on a change of level, while the middle band applies its
        // settings again every frame.
        if (mdl < DistanceLOD1 && LOD != LOD_LEVEL.LOD0)
        {
            m_emit.SetActive(true);
            LOD = LOD_LEVEL.LOD0;
            m_anim.enabled = true;
        }
        else if (mdl >= DistanceLOD1 && mdl < DistanceLOD2)
        {
            m_emit.SetActive(true);
            LOD = LOD_LEVEL.LOD1;
            m_anim.enabled = true;
            
        }
        else if (mdl >= DistanceLOD2 && LOD != LOD_LEVEL.LOD2)
        {
            m_emit.SetActive(false);
            LOD = LOD_LEVEL.LOD2;
            m_anim.enabled = false;
        }
    }
    public LOD_LEVEL getLodLevel()
    {
        return LOD;
    }
}
