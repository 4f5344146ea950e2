/*
 * Flashes the sprite's blue channel: floor(sin(14t)+1) gives 0 or 1, and 2 only at the exact sine
 * peak.
 */
using UnityEngine;
using System;

public class LimitBreakManager : MonoBehaviour
{

    UIAutoSprite m_s;


    public void Start()
    {
        m_s = GetComponent<UIAutoSprite>();
    }

    public void Update()
    {
        Color col = m_s.Color;
        col.b = (UInt32)Math.Floor(Math.Sin(Time.time * 14) + 1);
        m_s.Color = col;

    }
}
