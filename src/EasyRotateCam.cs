/*
 * Orbits the camera around the player's horse for a fixed number of frames, then raises an end
 * flag that stays set until setEnd(false), which CameraMng reads to cut to the other camera.
 */
using UnityEngine;
using DG.Tweening;

public class EasyRotateCam : MonoBehaviour {

	public float m_height = 6.0f;
	public float m_wide = 2.0f;

	int m_count = 0;

	bool m_is_end = false;
	
	HorseMove m_horse_move_comp;
	
	bool m_is_find_horse;

	// Use this for initialization
	void Start () {
		
	}

	// Update is called once per frame
	void Update () {

		if( !m_is_find_horse )
		{
			// Runs every frame until a HorseMove reporting isMine is found; if several do, the
			// last one in the array is kept.
			HorseMove[] hmvs = FindObjectsOfType(typeof(HorseMove)) as HorseMove[];
			foreach (HorseMove hm in hmvs){
				if( hm.isMine() )
				{
					m_horse_move_comp = hm;
					m_is_find_horse = true;
				}
			}
		}
		
		if( !m_is_find_horse )
		{
			return;
		}

		m_count++;

		Vector3 pos = transform.position;
		pos = m_horse_move_comp.getPos();
		// The angle advances 0.01 rad per frame, so with m_wide 2 and m_count 100 the offset is
		// about (1.68, m_height, 1.08). The end is raised when m_count reaches 201, about 2 rad of
		// arc, so the duration depends on frame rate.
		pos.x += m_wide * Mathf.Sin(m_count*0.01f);
		pos.z += m_wide * Mathf.Cos(m_count*0.01f);
		pos.y += m_height;
		transform.position = pos;
		transform.LookAt (m_horse_move_comp.getPos());
		if( m_count > 200 ){
			m_is_end = true;
			m_count = 0;
		}
	}

	public void setEnd(bool is_end)
	{
		m_is_end = is_end;
	}

	public bool getEnd()
	{
		return m_is_end;
	}
}
