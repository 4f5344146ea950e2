/*
 * Keeps a camera beside the player's own horse and pointed at it. Each frame it searches for the
 * horse until one is found, then sets the camera position from the horse's position plus fixed
 * offsets. A frame counter raises an end flag, which callers can read with getEnd or reset with
 * setEnd.
 */
using UnityEngine;

public class SideFollowCam : MonoBehaviour
{
    public float m_height = 6.0f;
    public float m_wide = 30.0f;
    public float m_distance = 0;
    /// <summary>
    /// Added to m_height when the height is computed; only its initial value of 0 is ever used.
    /// </summary>
    float m_curr_height = 0;
    int m_count = 0;
    bool m_is_end = false;
    HorseMove m_horse_move_comp = null;
    bool m_is_find_horse = false;
    void Start()
    {
    }

    void Update()
    {
        if(!m_is_find_horse)
        {
            // Scans every HorseMove in the scene each frame until one is found; if more than one
            // reports isMine, the last one in the array wins.
            HorseMove[] horse_move_comp_array = FindObjectsOfType(typeof(HorseMove)) as HorseMove[];
            for(int i = 0; i < horse_move_comp_array.Length; ++i)
            {
                if(horse_move_comp_array[i].isMine())
                {
                    m_horse_move_comp = horse_move_comp_array[i];
                    m_is_find_horse = true;
                }
            }
        }
        if(!m_is_find_horse)
        {
            return;
        }
        m_count++;
        Vector3 pos = m_horse_move_comp.getPos();
        // For example, a horse at (100, 0, 50) with the default values places the camera at (100,
        // 6, 20).
        pos.x += m_distance;
        pos.z += (-1.0f * m_wide);
        pos.y += m_height + m_curr_height;
        transform.position = pos;
        transform.LookAt(m_horse_move_comp.getPos());
        // The flag is raised after 401 followed frames, and the counter then restarts from zero.
        if(m_count > 400)
        {
            m_is_end = true;
            m_count = 0;
        }
    }

    public void setEnd(bool is_end)
    {
        m_is_end =is_end;
    }
    
    public bool getEnd()
    {
        return m_is_end;
    }
}
