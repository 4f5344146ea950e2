/*
 * Plays a shadow animation by showing one child renderer at a time, where each child is one frame.
 * callStart caches and hides the children. The caller then passes a frame from 0 to getFrameMax()
 * - 1 to callUpdate, which shows that child one unit above the given position with the given
 * rotation and hides the child shown last.
 */
using UnityEngine;


[AddComponentMenu("DOCM/Horse Shadow Animation")]
public class HorseShadowAnim : MonoBehaviour
{

    private int before_crnt_i;

    private Renderer[] m_renderers;
    private int m_renderers_num;

    void Start()
    {

        foreach (Transform child in transform)
        {
            child.GetComponent<Renderer>().enabled = false;
        }
    }

    public void callStart()
    {
        int i = 0;
        m_renderers_num = transform.childCount;
        m_renderers = new Renderer[m_renderers_num];
        i = 0;
        foreach (Transform child in transform)
        {
            m_renderers[i] = child.GetComponent<Renderer>();
            m_renderers[i].enabled = false;
            ++i;
        }
    }

    public int getFrameMax()
    {
        return m_renderers_num;
    }

    public void callUpdate(Vector3 pos, Quaternion quat, int frame)
    {
        int i = frame;
        m_renderers[i].enabled = true;
        Vector3 pos_up = pos;
        pos_up.y += 1;
        m_renderers[i].transform.position = pos_up;
        m_renderers[i].transform.rotation = quat;


        if (i != before_crnt_i)
        {
            m_renderers[before_crnt_i].enabled = false;
        }

        before_crnt_i = i;
    }
}
