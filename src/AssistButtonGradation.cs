/*
 * Builds a flat fan-shaped mesh on this object's MeshFilter that marks a target band on a ring,
 * and classifies an angle against that band. On Start, createModel turns race progress into an
 * angle and finds the ring segment that holds it. It then emits one triangle per segment around
 * that segment and stores the band's outer edges in radians. getHitButtonStateRad and the degree
 * getters read those stored edges, so they only give meaningful results after Start has run.
 */
using UnityEngine;

public class AssistButtonGradation : MonoBehaviour
{
    public enum HIT_BUTTON_STATE
    {
        HIT_QUICK,
        HIT_CORRECT,
        HIT_DELAY,
    };

    public GameObject m_assist_button_obj;

    /// <summary>
    /// Band edges in radians, including offsetDegree; written once by createModel.
    /// </summary>
    private float m_startRadian;
    private float m_endRadian;

    //!< どこから始めるか.
    public static float offsetDegree = 90;

    /*!<
        丸め分母の数.
        大きいほど丸くなる.
    */
    public int m_triMax = 32;         //丸めの分母の数、数が小さいほど三角が大きくなる

    //!< 正解で押さなければならない範囲の始点.
    public int m_correctDegreeSectionStartNo = 1;
    //!< 正解で押さなければならない範囲.
    public int m_correctDegreeSectionNo = 1;
    //!< 正解で押さなければならない範囲の終点.
    public int m_correctDegreeSectionEndNo = 1;

    private void Start()
    {
        createModel();
    }

    private void createModel()
    {
        AssistButtonAction ass_act_comp = m_assist_button_obj.GetComponent<AssistButtonAction>();

        //!< 緑上の最大範囲.
        float limit_per = 0.4f;

        //!< 0°になる割合.(割合的には180度と-180度になることがある.)
        float low_per = Mathf.Lerp(0, 180, limit_per);

        //!< -180の場合は、逆方向の360になる割合.
        float high_per = 180;

        //!< 画面の進捗度合い 0:0% 1:100%.
        float dist_per = RaceUtil.getDistPer();

        // Colour shifts from red at 0% progress to yellow at 100%; alpha stays 1 except on the
        // faded edges built below.
        Color my_color = Color.Lerp(Color.red, Color.yellow, dist_per);

        //!< 内分比によって、何°になるか算出する.
        float draw_start_rot = Mathf.Lerp(low_per, high_per, dist_per);

        //!< ドーナツの何番目の箱が目的位置かを探す.
        int idx = 0;
        // Scans segments of 360/m_triMax degrees for the first one containing the target; a shared
        // edge goes to the lower segment. Example with m_triMax 32 and progress 0: segments are
        // 11.25° wide, and 72° lies in 67.5–78.75, so idx is 6. If no segment matches, idx ends at
        // m_triMax.
        for ( int i = 0; i < m_triMax; ++i )
        {
            float start_degree = (float)(360.0f / m_triMax) * i;
            float end_degree = (float)(360.0f / m_triMax) * (i + 1);

            if ( start_degree <= draw_start_rot &&
                 end_degree >= draw_start_rot )
            {
                break;
            }
            ++idx;
        }

        // One triangle (three vertices) per segment: lead-in, correct and trail-out segments.
        // last_idx - start_idx equals this count, so the loop below fills the arrays exactly.
        int itr_cnt = m_correctDegreeSectionStartNo + m_correctDegreeSectionNo + m_correctDegreeSectionEndNo;

        int[] triangles = new int[itr_cnt * 3];
        Vector3[] vertices = new Vector3[itr_cnt * 3];
        Color[] colors = new Color[itr_cnt * 3];

        // With the defaults (1, 1, 1) and idx 6, the band covers segments 5 to 7, so start_idx is
        // 5 and last_idx is 8.
        int start_idx = idx - m_correctDegreeSectionStartNo;
        int last_idx = idx + m_correctDegreeSectionNo + m_correctDegreeSectionEndNo;

        for (int i = 0, itr_idx = start_idx; itr_idx < last_idx; ++itr_idx)
        {
            // Each segment is a triangle from the centre to two rim points at radius 95, all at z
            // 11. Angles are rotated by offsetDegree, so segment 0 starts at 90° rather than 0°.
            float radian = (offsetDegree + (float)(360.0f / m_triMax) * itr_idx) * Mathf.PI / 180;
            float x = 0 + 95 * Mathf.Cos(radian);
            float y = 0 + 95 * Mathf.Sin(radian);

            triangles[i] = i;
            Color my_color_tmp = my_color;
            my_color_tmp.a = 0;
            // Segments outside the correct band get a half-alpha centre. The lead-in segment's
            // first rim vertex and the trail-out segment's second rim vertex are fully
            // transparent, so the band fades out at both ends.
            if ( itr_idx < idx || itr_idx >= (idx + m_correctDegreeSectionNo) )
            {
                colors[i] = Color.Lerp(my_color_tmp, my_color, 0.5f);
            }
            else
            {
                colors[i] = my_color;
            }
            vertices[i++] = new Vector3(0, 0, 11);

            triangles[i] = i;
            if ( itr_idx < idx )
            {
                colors[i] = my_color_tmp;
            }
            else
            {
                colors[i] = my_color;
            }
            vertices[i++] = new Vector3(x, y, 11);

            radian = (offsetDegree + (float)(360.0f / m_triMax) * (itr_idx + 1)) * Mathf.PI / 180;
            x = 0 + 95 * Mathf.Cos(radian);
            y = 0 + 95 * Mathf.Sin(radian);

            triangles[i] = i;
            if ( itr_idx >= (idx + m_correctDegreeSectionNo) )
            {
                colors[i] = my_color_tmp;
            }
            else
            {
                colors[i] = my_color;
            }
            vertices[i++] = new Vector3(x, y, 11);
        }

        // A new Mesh is assigned on each call. Vertices are set before triangles because Unity
        // checks triangle indices against the vertex count.
        Mesh loadMesh = new Mesh();
        GetComponent<MeshFilter>().mesh = loadMesh;
        loadMesh.vertices = vertices;
        loadMesh.triangles = triangles;
        loadMesh.colors = colors;

        // In the example, start is (90 + 11.25·5)° = 146.25° and end is (90 + 11.25·8)° = 180°,
        // both stored as radians.
        m_startRadian = (offsetDegree + (float)(360.0f / m_triMax) * start_idx) * Mathf.PI / 180;  //ラジアンにする
        m_endRadian = (offsetDegree + (float)(360.0f / m_triMax) * last_idx) * Mathf.PI / 180;  //ラジアンにする
    }

    /// <summary>
    /// Compares rad as a plain number against the stored edges, so the caller must pass radians in
    /// the same offset frame, with no wrapping. Below start gives HIT_QUICK, start to end inclusive
    /// gives HIT_CORRECT, and beyond end gives HIT_DELAY.
    /// </summary>
    public HIT_BUTTON_STATE getHitButtonStateRad(float rad)
    {
        HIT_BUTTON_STATE hbs = HIT_BUTTON_STATE.HIT_QUICK;

        float start = m_startRadian;
        float end = m_endRadian;

        if (rad < start)
        {
            hbs = HIT_BUTTON_STATE.HIT_QUICK;
        }
        else if (rad >= start && rad <= end)
        {
            hbs = HIT_BUTTON_STATE.HIT_CORRECT;
        }
        else
        {
            hbs = HIT_BUTTON_STATE.HIT_DELAY;
        }

        return hbs;
    }

    /// <summary>
    /// Converts back to degrees and removes offsetDegree, putting the band in the same frame as the
    /// target angle. The example gives 56.25 here and 90 from getEndDegree.
    /// </summary>
    public float getStartDegree()
    {
        return m_startRadian * Mathf.Rad2Deg - offsetDegree;
    }

    public float getEndDegree()
    {
        return m_endRadian * Mathf.Rad2Deg - offsetDegree;
    }
};
