/*
 * Each frame, turns the legacy ParticleEmitter's emission on when m_breath is at least 1. In
 * automatic mode m_breath is redrawn from 0 to 2 every frame, so emission flickers on in about
 * half of the frames.
 */
using System;
using UnityEngine;

public class HorseBreathController : MonoBehaviour
{
	public GameObject m_emitter;
	public  float m_breath;
	public bool m_automatic;

	public void Update()
	{
		ParticleEmitter emitter = m_emitter.GetComponent("ParticleEmitter") as ParticleEmitter;
		
		if (m_automatic)
		{
			m_breath = UnityEngine.Random.value * 2.0f;
		}
		
		if (m_breath >= 1.0f)
		{
			emitter.emit = true;
		}else{
			emitter.emit = false;
		}
	}
}
