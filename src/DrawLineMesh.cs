/*
 * Draws a line segment as a flat quad of four vertices that is turned each frame to face a camera.
 * init() builds the mesh once with placeholder vertices, setLinePos() stores the two end points,
 * and drawLineMesh() rebuilds the vertices from those end points and the camera position.
 */
using UnityEngine;

public class DrawLineMesh : MonoBehaviour
{
    /// <summary>
    /// Requires m_mesh_obj to carry a MeshFilter. The huge fixed bounds are needed because
    /// drawLineMesh replaces vertices without recalculating bounds.
    /// </summary>
    public void init(float width, Camera camera)
    {
        this.m_camera = camera;
        this.m_width = width;
        Color[] colors = new Color[4];
        for (int i = 0; i < 4; i++)
        {
            colors[i] = Color.white;
        }

        this.mesh_ = new Mesh();
        this.m_mesh_obj.GetComponent<MeshFilter>().mesh = this.mesh_;
        this.mesh_.vertices = this.newVertices;
        this.mesh_.triangles = this.newTriangles;
        this.mesh_.colors = colors;
        Bounds bounds = default(Bounds);
        bounds.center = Vector3.zero;
        bounds.size = new Vector3(10000f, 10000f, 10000f);
        this.mesh_.bounds = bounds;
    }

    /// <summary>
    /// Only stores the points; they appear once drawLineMesh() runs.
    /// </summary>
    public void setLinePos(Vector3 from, Vector3 twrd)
    {
        this.m_from = from;
        this.m_twrd = twrd;
    }

    public void setEnabled(bool enabled)
    {
        MeshRenderer meshRenderer = this.m_mesh_obj.GetComponent<MeshRenderer>();
        if (meshRenderer.enabled != enabled)
        {
            meshRenderer.enabled = enabled;
        }
    }

    /// <summary>
    /// The cross product of the line direction and the vector to the camera gives a side direction
    /// that faces the camera. For example, from (0,0,0) to (1,0,0) with the camera at (0,0,-5)
    /// gives a side direction of (0,1,0); with a width of 0.2 the offset is (0,0.1,0). If the
    /// camera lies on the line, the cross product is zero and the quad collapses.
    /// </summary>
    public void drawLineMesh()
    {
        Vector3 position = this.m_camera.transform.position;
        Vector3 lineDir = this.m_twrd - this.m_from;
        Vector3 toCamera = position - this.m_from;
        Vector3 sideOffset = Vector3.Cross(lineDir, toCamera).normalized * this.m_width * 0.5f;
        Vector3[] vertices = new Vector3[]
        {
            this.m_from + sideOffset,
            this.m_from - sideOffset,
            this.m_twrd - sideOffset,
            this.m_twrd + sideOffset
        };
        this.mesh_.vertices = vertices;
    }

    public GameObject m_mesh_obj;

    private Mesh mesh_;

    private Vector3 m_from = Vector3.zero;

    private Vector3 m_twrd = Vector3.zero;

    private Camera m_camera;

    private float m_width;

    private Vector3[] newVertices = new Vector3[]
    {
        new Vector3(0f, 0f, 0f),
        new Vector3(1f, 0f, 0f),
        new Vector3(1f, 1f, 0f),
        new Vector3(0f, 1f, 0f)
    };

    /// <summary>
    /// The two triangles (0,2,1) and (0,3,2) cover the quad; drawLineMesh fills the vertices in the
    /// same corner order.
    /// </summary>
    private int[] newTriangles = new int[]
    {
        0,
        2,
        1,
        0,
        3,
        2
    };
}
