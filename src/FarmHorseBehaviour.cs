/*
 * On Start, finds the child "horse_high_Prefab", gives it a random coat and face marking, and
 * starts a clamped grazing clip on layer 1. Update2 is a coroutine that, while m_title is set,
 * waits until half a second before m_clip ends, cross-fades a random reaction clip into the queue,
 * and then tracks that clip for the next wait.
 */
using System;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

public class FarmHorseBehaviour : MonoBehaviour
{
	public bool m_title = true;

	private float m_time = 0.0f;
	private AnimationClip m_clip = null;

	public void Start()
	{
		m_time = (float)DateTime.Now.Second;
		// The seed is the wall-clock second, so only 60 distinct colour sequences can occur.
		Random.seed = (int)m_time;

		GameObject hiHorseObj = this.gameObject.transform.Find("horse_high_Prefab").gameObject;
		hiHorseObj.GetComponent<Animation>().Stop();
		
		HiHorseTexAcce hiHorseTex = hiHorseObj.GetComponent("HiHorseTexAcce") as HiHorseTexAcce;
		hiHorseTex.setHorseColor(Random.Range(0, 13), Random.Range(0, 4), 1);
		
		hiHorseObj.GetComponent<Animation>()["commu_eat_grass"].wrapMode = WrapMode.ClampForever;
		hiHorseObj.GetComponent<Animation>()["commu_eat_grass"].layer = 1;
		hiHorseObj.GetComponent<Animation>().Play("commu_eat_grass");
		// The weight is set after Play, and at 0.01 the grazing layer barely moves the pose.
		hiHorseObj.GetComponent<Animation>()["commu_eat_grass"].weight = 0.01f;

		m_time = Time.time;
	}
	
    public void Update()
	{
	}

	public IEnumerator Update2()
	{
		if (m_title) 
		{
			while(true)
			{
				yield return new WaitForSeconds(m_clip.length - 0.5f);
				
				// The default reaction fills four of the six slots, so it is picked with
				// probability 4/6.
				string[] anims =
				{
					"training_perfect",
					"training_success",
					"commu_reaction_default",
					"commu_reaction_default",
					"commu_reaction_default",
					"commu_reaction_default"
				};
				int size = 6;
				int index = Random.Range(0, size);
				
				GameObject horse = this.gameObject.transform.Find("horse_high_Prefab").gameObject;
				
				horse.GetComponent<Animation>().CrossFadeQueued(anims[index], 0.3f);
				m_clip = horse.GetComponent<Animation>()[anims[index]].clip;
			}
		}
	}
}
