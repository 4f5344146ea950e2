/*
 * Makes the goal show of a G1 race. RaceBeforeSetting instantiates the manager prefab, sets
 * m_g1Index to the race ID and calls callStart, which instantiates that race's goal object (the
 * goal board and its camera) and returns it; RaceBeforeSetting keeps the returned object and
 * destroys the manager. Races without an object of their own get the first one.
 */
using UnityEngine;

public class G1GoalManager : MonoBehaviour
{
	public GameObject[] m_goal_prefabs;	// G1ごとのゴール演出
	public int m_g1Index;

	public GameObject callStart()
	{
		int index = (0 <= m_g1Index && m_g1Index < m_goal_prefabs.Length) ? m_g1Index : 0;
		GameObject go = Instantiate(m_goal_prefabs[index]) as GameObject;
		go.name = m_goal_prefabs[index].name;
		return go;
	}
}
