/*
 * Makes several groups of GameObjects take turns being visible, one icon per group at a time. init
 * builds the empty groups, and it must run before setIcon fills them by index. proc has to be
 * called repeatedly by the owner, and it rotates every group once 0.4 seconds have passed since
 * the last shift.
 */
using UnityEngine;
using System.Collections.Generic;

public class IconBlinkCtrl : MonoBehaviour
{
    float m_before_time;
    float m_interTime = 0.4f;

    List<List<GameObject>> m_lists = new List<List<GameObject>>();

    public void init(int listNum)
    {
        for (int i = 0; i < listNum; ++i)
        {
            List<GameObject> list = new List<GameObject>();
            m_lists.Add(list);
        }
        m_before_time = Time.time;
    }

    public void startBlink()
    {
        m_before_time = Time.time;
        shiftList();
    }

    public void setIcon( int id, ref GameObject iconObj )
    {
        m_lists[id].Add( iconObj );
    }

	public void proc () 
    {
        float now = Time.time - m_before_time;

        if (now > m_interTime)
        {
            shiftList();
            m_before_time = Time.time;
        }
	}

    /// <summary>
    /// A group with 0 or 1 icons is left as it is. Otherwise the head is shown, the rest are
    /// hidden, and the head moves to the back, so [A,B,C] shows A and becomes [B,C,A].
    /// </summary>
    private void shiftList()
    {
        for (int i = 0; i < m_lists.Count; ++i)
        {
            List<GameObject> list = m_lists[i];
            if (list.Count > 1)
            {
                GameObject topObj = list[0];
                list.RemoveAt(0);

                for (int icon = 0; icon < list.Count; ++icon)
                {
                    list[icon].SetActive(false);
                }
                topObj.SetActive(true);

                list.Add(topObj);
            }
        }
      
    }
}
