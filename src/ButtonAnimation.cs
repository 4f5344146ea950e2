using UnityEngine;
using System;

public class ButtonAnimation : MonoBehaviour {

    Renderer m_ren;

	// Use this for initialization
	void Start () {
        m_ren = GetComponent<Renderer>();
	}
	
	// Update is called once per frame
	void Update () {
        float acolor = (float)System.Math.Abs(System.Math.Sin(Time.time * 2.0f)) * 0.2f;
        m_ren.materials[0].color = new Color(acolor, acolor, acolor, 1);
	}
}
