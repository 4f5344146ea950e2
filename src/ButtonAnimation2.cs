using UnityEngine;
using System;

public class ButtonAnimation2 : MonoBehaviour
{

    UIButton m_ren;

    public bool flash = false;

    // Use this for initialization
    void Start()
    {
        m_ren = GetComponent<UIButton>();
    }

    // Update is called once per frame
    void Update()
    {
        if (flash)
        {
            float acolor = (float)System.Math.Abs(System.Math.Sin(Time.time * 2.0f)) * 1.0f;
            m_ren.SetColor(new Color(1, 1, 1, acolor));
        }
    }
}
