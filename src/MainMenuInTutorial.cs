/*
 * Spins m_wakaba about its y axis at 80 degrees per second, wrapping the angle at 360.
 */
using UnityEngine;

public class MainMenuInTutorial : MonoBehaviour
{
	public	GameObject	m_wakaba;
	private float count_ = 0.0f;
    void Update()
	{
		count_ += Time.deltaTime * 80.0f; 
		if( count_ > 360 ){
			count_ -= 360;
		}
		Vector3 temp = m_wakaba.transform.localEulerAngles;
		temp.y = count_;
		m_wakaba.transform.localEulerAngles = temp;
	}
}
