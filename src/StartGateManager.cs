/*
 * On the start gate prefab. RaceBeforeSetting places the gate where the race engine says and then
 * calls callStart with the race's ID (up to 30; -1 for the others); the gate shows the dressing
 * of that race (m_race_dressing[raceId], when the prefab has one) and hides the other dressings.
 */
using UnityEngine;

public class StartGateManager : MonoBehaviour
{
	public GameObject[] m_race_dressing;	// レースごとのゲート装飾

	public void callStart(int raceId)
	{
		if (m_race_dressing == null) {
			return;
		}
		for (int i = 0; i < m_race_dressing.Length; ++i) {
			if (m_race_dressing[i] != null) {
				m_race_dressing[i].SetActive(i == raceId);
			}
		}
	}
}
