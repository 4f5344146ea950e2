/*
 * Drives material colours from the local scale of child transforms so an animation can tint
 * materials. Start maps each child not named "Root" to every renderer whose first material is
 * named after it. Each Update then sets _Color alpha from scale x and the _Emission grey level
 * from scale y. Start moves the object up 10000 units and the first Update moves it back.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("DOCM/RebuildMaterialAnimations")]
public class RebuildMaterialAnimations : MonoBehaviour
{
	public string m_prefix;

	Transform[] m_nulls;
	List<Material>[] m_mats;
	Renderer[] m_rens;
	int m_max;
	bool m_flag;

	void Update()
	{
		Color ncolor = Color.white;
		Color ecolor = Color.white;
		for (int i = 0; i < m_max; i++)
		{
			// Scale x 0.25 gives alpha 0.75.
			ncolor.a = 1.0f - m_nulls[i].localScale.x;
			for (int matIndex = 0; matIndex < m_mats[i].Count; matIndex++)
			{
				m_mats[i][matIndex].SetColor("_Color", ncolor);
			}

			ecolor.r = ecolor.g = ecolor.b = m_nulls[i].localScale.y;
			ecolor.a = 0f;
			for (int matIndex = 0; matIndex < m_mats[i].Count; matIndex++)
			{
				m_mats[i][matIndex].SetColor("_Emission", ecolor);
			}
		}

		if (!m_flag)
		{
			transform.Translate(0, -10000, 0);
			m_flag = true;
		}
	}

	void Start()
	{
		m_flag = false;
		// Keeps the animation sampling even while the object is off screen.
		GetComponent<Animation>().cullingType = AnimationCullingType.AlwaysAnimate;
		transform.Translate(0, 10000, 0);
		Renderer[] ret = GetComponentsInChildren<Renderer>();
		m_nulls = new Transform[transform.childCount];
		int nullCount = 0;
		for (int i = 0; i < transform.childCount; i++)
		{
			if (transform.GetChild(i).name != "Root")
			{
				m_nulls[nullCount] = transform.GetChild(i);
				nullCount++;
			}
		}
		m_max = nullCount;
		m_mats = new List<Material>[m_max];

		for (int i = 0; i < m_max; i++)
		{
			List<Material> mats = new List<Material>();
			string name = m_nulls[i].name;
			// A child named "NULL_A" with prefix "M_" matches a first material named "M_A
			// (Instance)".
			name = name.Replace("NULL_", m_prefix);
			name += " (Instance)";
			foreach (Renderer r in ret)
			{
				if (r.materials[0].name == name)
				{
					mats.Add(r.materials[0]);
				}
			}
			m_mats[i] = mats;
		}
	}
}
