/*
 * Swaps the shared mesh of a child's SkinnedMeshRenderer among three meshes, according to the
 * distance from a position the caller passes in to the race camera. The caller drives it through
 * callUpdate or forces a level with setLod. Start must have run first so that the renderer is
 * cached.
 */
using UnityEngine;

[AddComponentMenu("DOCM/LevelOfDetailAdvanced")]
public class LevelOfDetailAdvanced : MonoBehaviour
{
    public enum LOD_LEVEL
    {
        LOD0,
        LOD1,
        LOD2,
        LODMAX		        // MAX
    };
	
    public Mesh mesh0;
    public Mesh mesh1;
    public Mesh mesh2;
    public GameObject m_skin;
    public bool isHorse;

    private SkinnedMeshRenderer m_ren;
    public LOD_LEVEL LOD;
    public Camera m_camera;
    
    public float DistanceLOD1 = 100.0f;
    public float DistanceLOD2 = 1000.0f;

    void Start()
    {
        m_ren = this.m_skin.GetComponent("SkinnedMeshRenderer") as SkinnedMeshRenderer;
    }

    public void callUpdate(Vector3  pos)
    {
        // Each instance looks the camera up by object name only while its field is unset; if that
        // object is missing, the call does nothing this frame.
        if (!m_camera)
        {
            GameObject cameraObj = GameObject.Find("RaceCameraCorePrefab");
            if (cameraObj)
            {
               
                m_camera = GameObject.Find("RaceCameraCorePrefab").GetComponent<Camera>();
            }
            else
            {
                return;
            }
        }

        float mdl = Vector3.Distance(pos, m_camera.transform.position);
        // Each branch acts only on a change of level. LOD starts at its serialized value, LOD0 by
        // default, so a runner that begins near keeps the renderer's current mesh until it crosses
        // a threshold and comes back.
        if (mdl < DistanceLOD1 && LOD != LOD_LEVEL.LOD0)
        {
            this.setMesh(LOD_LEVEL.LOD0);
        }
        else if (mdl >= DistanceLOD1 && mdl < DistanceLOD2 && LOD != LOD_LEVEL.LOD1)
        {
            this.setMesh(LOD_LEVEL.LOD1);
          
        }
        else if (mdl >= DistanceLOD2 && LOD != LOD_LEVEL.LOD2)
        {
            this.setMesh(LOD_LEVEL.LOD2);
        }
    }
    private void setMesh(LOD_LEVEL lod_buff)
    {
        LOD = lod_buff;
        switch (lod_buff)
        {
            case LOD_LEVEL.LOD0:  
                this.m_ren.sharedMesh = mesh0;
                break;
            case LOD_LEVEL.LOD1: 
                this.m_ren.sharedMesh = mesh1;
                break;
            case LOD_LEVEL.LOD2:
                this.m_ren.sharedMesh = mesh2; 
                break;
        }
    }
    public LOD_LEVEL getLodLevel()
    {
        return LOD;
    }
    public void setLod(LOD_LEVEL lev)
    {
        if (lev != LOD)
        {
            setMesh(lev);
        }
    }
}
