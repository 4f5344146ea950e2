using UnityEngine;
using System;

public class entryHorseAnim : MonoBehaviour {
    SimpleSprite m_ren;

	// Use this for initialization
	void Start () {
        m_ren = GetComponent<SimpleSprite>();
	}
	
	// Update is called once per frame
	void Update () {
        float a = (float)Math.Abs(Math.Sin(Time.time * 2) * 1);
        m_ren.SetColor(new Color(1, 1, 1, a));

	}
}
