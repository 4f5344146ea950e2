/*
 * Runs a timed fade sequence on the plane's material color, measured from Start. Alpha falls for
 * the first 1.5 s and rises after 3.5 s. At 5 s the farm, sky and horse are shifted 100000 units
 * up and the plane is made opaque, then it fades again until the object destroys itself after 6.5
 * s. Start also applies m_skin to the horse.
 */
using UnityEngine;

public class RetireHorseBehaviour : MonoBehaviour {
	float m_time;

	public GameObject m_music;
	public GameObject m_plane;
	public GameObject m_horse;
	public GameObject m_farm;
	public GameObject m_sky;
	Renderer m_ren;
	Color m_col;
	HiHorseTexAcce m_tex;
	public int m_skin;
	/// <summary>
	/// 0 until the 5 s step runs, then 1 for the rest of the sequence.
	/// </summary>
	int m_flag;

	// Use this for initialization
	void Start () {
		m_time = Time.time;
		m_ren = m_plane.GetComponent<Renderer>();
		m_col = Color.white;

		m_tex = m_horse.GetComponent<HiHorseTexAcce>();
		m_tex.setHorseColor(m_skin, 0, 0);
	}

	public GameObject GetMusic()
	{
		// The caller owns the returned music object, which is added under SceneRoot and starts
		// playing at once.
		var obj = Instantiate(m_music) as GameObject;
		SceneRoot.addChild(obj);
		obj.GetComponent<AudioSource>().Play();
		return obj;
	}
	
	// Update is called once per frame
	void Update () {
		if(Time.time - m_time < 1.5)
		{
			// Alpha changes per frame, not per second, so fade speed depends on frame rate.
			m_col.a -= 0.06f;
			m_ren.material.SetColor("_Color", m_col);
		}
		if(Time.time - m_time > 3.5 && m_flag == 0)
		{
			m_col.a += 0.06f;
			m_ren.material.SetColor("_Color", m_col);
		}
		if( Time.time - m_time > 5f && m_flag == 0 )
		{
			m_flag = 1;
			m_farm.transform.Translate(new Vector3(0.0f, 100000.0f, 0.0f));
			m_sky.transform.Translate(new Vector3(0.0f, 100000.0f, 0.0f));
			m_horse.transform.Translate(new Vector3(0.0f, 100000.0f, 0.0f));
			// Reset to opaque so the final fade starts from full alpha.
			m_col.a = 1.0f;
		}
		if(m_flag == 1)
		{
			m_col.a -= 0.04f;
			m_ren.material.SetColor("_Color", m_col);
		}
		if(Time.time - m_time > 6.5)
		{
			DestroyObject(this.gameObject);
		}
	}
}
