/*
 * Builds a quad mesh at Start and rewrites its four vertices every frame into a strip from m_from
 * to m_twrd. The strip is widened along the cross product of the arrow and the direction to the
 * camera, so it lies across the line of sight. Each end gets its own width, scaled by its distance
 * from the camera, so that both ends keep a similar on-screen thickness. The object needs a
 * MeshFilter.
 */
using UnityEngine;

public class AnimTest : MonoBehaviour {
    public GameObject m_from;
    public GameObject m_twrd;
    public Camera m_camera;
    public float m_width = 0.1f;

    Vector3[] newVertices = new Vector3[]
    {
        new Vector3(0.0f,0.0f,0.0f),
        new Vector3(1.0f,0.0f,0.0f),
        new Vector3(1.0f,1.0f,0.0f),
        new Vector3(0.0f,1.0f,0.0f)
    };
    /// <summary>
    /// All UVs are zero, so the whole quad samples a single texel.
    /// </summary>
    Vector2[] newUV = new Vector2[]{
        new Vector2(0,0),
        new Vector2(0,0),
        new Vector2(0,0),
        new Vector2(0,0),
    };
    int[] newTriangles = new int[]{
        0,1,2,
        0,2,3
        };
    void Start()
    {
        Mesh mesh = new Mesh();
        GetComponent<MeshFilter>().mesh = mesh;

        mesh.vertices = newVertices;
        mesh.uv = newUV;
        mesh.triangles = newTriangles;
    }

    void Update()
    {
        Matrix4x4 mat = transform.localToWorldMatrix;
        Vector3 _from = m_from.transform.position;
        Vector3 _twrd = m_twrd.transform.position;
        Vector3 _cam_pos = m_camera.transform.position;

        // 始点 -> 終点
        Vector3 arrow = (_twrd - _from);
        // 始点 -> カメラ位置
        Vector3 arrow_cam = _cam_pos - _from;
        // 終点 -> カメラ位置
        Vector3 tip_cam = _cam_pos - _twrd;

        bool simple = false;
        if (simple)
        {
            // 矢印方向とカメラ位置で外積をとり、幅を決定する。
            Vector3 arrow_vect_width = Vector3.Cross(arrow, arrow_cam).normalized * m_width;

            Vector3[] points = new Vector3[]
                {
                    /* 始点側の頂点 */
                    _from + arrow_vect_width,
                    _from - arrow_vect_width,
                    /* 終点側の頂点 */
                    _twrd - arrow_vect_width,
                    _twrd + arrow_vect_width,
                };

            Mesh mesh = GetComponent<MeshFilter>().mesh;
            mesh.vertices = points;
        }
        else
        {
            // 近距離補正

            // 近距離補正は始点側と終点側で別々のアングル幅を算出し、
            // カメラ距離から算出するアングル幅との最大値をとる。
            float tanHfov = Mathf.Tan((m_camera.fieldOfView / 2.0f) * Mathf.Deg2Rad);
            // tanHfov times the distance is half the visible height at that distance, because
            // Unity's fieldOfView is vertical; dividing by 320 makes m_width a count of 1/320ths
            // of that half-height. With a field of view of 60 and a distance of 10, the
            // half-height is about 5.77, one unit is about 0.018, and an m_width of 0.1 offsets
            // each edge by about 0.0018.
            float camFromMagnitude = arrow_cam.magnitude;
            float dpppFrom = tanHfov * camFromMagnitude;
            float dispUnitFrom = dpppFrom / 320.0f;
            float dispAngleToBaseFrom = m_width * dispUnitFrom;

            float camTipMagnitude = tip_cam.magnitude;
            float dpppTip = tanHfov * camTipMagnitude;
            float dispUnitTip = dpppTip / 320.0f;
            float dispAngleToBaseTip = m_width * dispUnitTip;
            
            // 矢印方向とカメラ位置で外積をとり、幅を決定する。
            Vector3 arrow_cam_vect_width = Vector3.Cross(arrow, arrow_cam).normalized * dispAngleToBaseFrom;
            Vector3 arrow_cam_vect_width_tip = Vector3.Cross(arrow, tip_cam).normalized * dispAngleToBaseTip;

            Matrix4x4 w = transform.worldToLocalMatrix;

            // The vertices run around the quad (from+, from-, tip-, tip+) so that triangles 0,1,2
            // and 0,2,3 cover it without overlap.
            Vector3[] points = new Vector3[]
                {
                    /* 始点側の頂点 */
                    w.MultiplyPoint(_from + arrow_cam_vect_width),
                    w.MultiplyPoint(_from - arrow_cam_vect_width),
                    /* 終点側の頂点 */
                    w.MultiplyPoint(_twrd - arrow_cam_vect_width_tip),
                    w.MultiplyPoint(_twrd + arrow_cam_vect_width_tip),
                };

            Mesh mesh = GetComponent<MeshFilter>().mesh;
            mesh.vertices = points;

            // Draws, for one frame in the Scene view, a vertical line at the tip whose length is
            // that end's half-height.
            Debug.DrawLine(_twrd, _twrd + new Vector3(0,dpppTip,0));
        }
    }
}
