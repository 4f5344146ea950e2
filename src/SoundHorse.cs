/*
 * A thin wrapper over this object's AudioSource. AddSource only sets the clip, and PlayRandom then
 * plays whatever clip is set.
 */
using UnityEngine;

public class SoundHorse : MonoBehaviour
{
	AudioClip m_a;

	public void Init()
	{
	}

	public void StopSoundHorse()
	{
		GetComponent<AudioSource>().Stop();
	}

	public void PlaySoundHorse(AudioClip a)
	{
		GetComponent<AudioSource>().clip = a;
		GetComponent<AudioSource>().Play();
	}

	public void AddSource(AudioClip a)
	{
		GetComponent<AudioSource>().clip = a;
	}

	public void PlayRandom()
	{
		GetComponent<AudioSource>().Play();
	}
}
