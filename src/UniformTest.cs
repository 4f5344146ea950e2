/*
 * Debug screen for jockey silks with two modes, switched by an on-screen button. Mode 0 reads
 * rider rows from the CpuUserData text resource into a hash keyed by id, steps to the previous or
 * next id present, and shows that row's six pattern and colour indices. Mode 1 steps each index
 * directly, with wrap-around. Both modes hold the indices in the m_ fields and push them to the
 * horse's JockeyTextureChange2 through init. That push happens when m_changed is set during the
 * current OnGUI pass, and in mode 0 once more after a reload or a mode switch.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 勝負服の確認用
/// </summary>
public class UniformTest : MonoBehaviour {
	/// <summary>
	/// Indices currently applied; in mode 0 they are overwritten on every pass from the selected
	/// row.
	/// </summary>
	private int m_bodyPatternIndex;
	private int m_bodyColorIndexA;
	private int m_bodyColorIndexB;
	private int m_sleevePatternIndex;
	private int m_sleeveColorIndexA;
	private int m_sleeveColorIndexB;

	public GameObject m_horse_obj;

	/// <summary>
	/// Smallest and largest id read; 0 means unset, so an id of 0 is never kept as a bound.
	/// </summary>
	private int m_min_id;
	private int m_max_id;
	/// <summary>
	/// Set by any edit or navigation during one OnGUI pass and cleared at the start of the next;
	/// init runs only while it is true.
	/// </summary>
	private bool m_changed;
	private int m_check_mode;
	/// <summary>
	/// Id of the row shown in mode 0; stays 0 until the first load picks the smallest id.
	/// </summary>
	private int m_index;
	/// <summary>
	/// Nearest existing ids below and above m_index, or 0 when there is none, which hides that
	/// button.
	/// </summary>
	private int m_prev_id;
	private int m_next_id;
	/// <summary>
	/// Makes mode 0 apply its row once, even if the user never navigates; cleared by Reload and by
	/// the mode button.
	/// </summary>
	private bool m_init_flag;

	/// <summary>
	/// Inclusive upper bounds for edit mode; EditButton wraps past them, so body patterns run 0 to
	/// 65.
	/// </summary>
	private int m_bodyPattern_max = 65;
	private int m_color_max = 34;
	private int m_sleevePattern_max = 66;

	private Hashtable m_cpu_hash = new Hashtable();

	/// <summary>
	/// One row of the CSV: an id, a name, six indices and a comment.
	/// </summary>
	private class CpuData {
		public int id;
		public string name;
		public int m_bodyPatternIndex;
		public int m_bodyColorIndexA;
		public int m_bodyColorIndexB;
		public int m_sleevePatternIndex;
		public int m_sleeveColorIndexA;
		public int m_sleeveColorIndexB;
		public string comment;
	}

	void Start () {
		LoadCSV();
	}

	void Update () {
	}

	/// <summary>
	/// Copies the six indices into the jockey texture changer and then calls its callStart; every
	/// change in both modes goes through here.
	/// </summary>
	private void init() {
		HorseMove horseMove = m_horse_obj.GetComponent<HorseMove>();
		JockeyTextureChange2 jockey = horseMove.mJockeyTextureChange2;
		jockey.m_bodyPatternIndex = m_bodyPatternIndex;
		jockey.m_bodyColorIndexA = m_bodyColorIndexA;
		jockey.m_bodyColorIndexB = m_bodyColorIndexB;
		jockey.m_sleevePatternIndex = m_sleevePatternIndex;
		jockey.m_sleeveColorIndexA = m_sleeveColorIndexA;
		jockey.m_sleeveColorIndexB = m_sleeveColorIndexB;
		jockey.callStart();
	}

	/// <summary>
	/// Each line needs at least nine comma-separated fields, with integers in fields 0 and 2 to 7.
	/// A short line or a bad number throws, a repeated id throws from Hashtable.Add, and names or
	/// comments cannot contain commas.
	/// </summary>
	private void LoadCSV() {
		// Clearing first lets Reload rebuild the table without duplicate-key errors.
		m_cpu_hash.Clear();
		m_min_id = m_max_id = 0;

		TextAsset csv = Resources.Load("CpuUserData") as TextAsset;
		System.IO.StringReader reader = new System.IO.StringReader(csv.text);
		string line;
		while ((line = reader.ReadLine()) != null) {
			string[] values = line.Split(new char[]{','});
			CpuData data = new CpuData();
			data.id = int.Parse(values[0]);
			data.name = values[1];
			data.m_bodyPatternIndex = int.Parse(values[2]);
			data.m_bodyColorIndexA = int.Parse(values[3]);
			data.m_bodyColorIndexB = int.Parse(values[4]);
			data.m_sleevePatternIndex = int.Parse(values[5]);
			data.m_sleeveColorIndexA = int.Parse(values[6]);
			data.m_sleeveColorIndexB = int.Parse(values[7]);
			data.comment = values[8];
			m_cpu_hash.Add(data.id, data);

			// The first row seeds both bounds; for example, ids 3, 1, 7 end with min 1 and max 7.
			if (m_min_id == 0) {
				m_min_id = data.id;
			}
			if (m_max_id == 0) {
				m_max_id = data.id;
			}
			if (data.id < m_min_id) {
				m_min_id = data.id;
			}
			if (m_max_id < data.id) {
				m_max_id = data.id;
			}
		}

		// Keeps the current selection across Reload; only the first load starts at the smallest
		// id.
		if (m_index == 0) {
			m_index = m_min_id;
		}
		m_changed = true;
	}

	void OnGUI() {
		float y = 30f;
		m_changed = false;

		if (GUI.Button(new Rect(10f, y, 90f, 40f), "MODE " + m_check_mode)) {
			// 1 - mode flips between 0 and 1.
			m_check_mode = 1 - m_check_mode;
			m_init_flag = false;
		}

		switch (m_check_mode) {
		case 0:
			if (GUI.Button(new Rect(110f, y, 80f, 50f), "Reload")) {
				LoadCSV();
				m_changed = true;
				m_init_flag = false;
			}
			y += 80f;

			// 前のID
			m_prev_id = m_index;
			// Walks down one id at a time to the nearest id present, giving 0 once it passes
			// m_min_id; for example, with ids 1, 4, 9 and index 9, this gives 4.
			while (true) {
				m_prev_id--;
				if (m_cpu_hash.ContainsKey(m_prev_id)) {
					break;
				}
				if (m_prev_id < m_min_id) {
					m_prev_id = 0;
					break;
				}
			}
			// 次のID
			m_next_id = m_index;
			// Same walk upward, giving 0 once it passes m_max_id; with ids 1, 4, 9 and index 9,
			// this gives 0.
			while (true) {
				m_next_id++;
				if (m_cpu_hash.ContainsKey(m_next_id)) {
					break;
				}
				if (m_max_id < m_next_id) {
					m_next_id = 0;
					break;
				}
			}

			m_changed = false;
			if (m_prev_id != 0) {
				// RepeatButton fires on every pass while held, so holding << or >> keeps stepping
				// through ids.
				if (GUI.Button(new Rect(10f, y, 80f, 50f), m_prev_id.ToString()) || GUI.RepeatButton(new Rect(10f, y + 55f, 80f, 50f), "<<")) {
					m_index = m_prev_id;
					m_changed = true;
				}
			}
			if (m_next_id != 0) {
				if (GUI.Button(new Rect(220f, y, 80f, 50f), m_next_id.ToString()) || GUI.RepeatButton(new Rect(220f, y + 55f, 80f, 50f), ">>")) {
					m_index = m_next_id;
					m_changed = true;
				}
			}

			CpuData cpu = (CpuData)m_cpu_hash[m_index];
			GUI.Label(new Rect(95f, y, 120f, 50f), string.Concat(cpu.id, ":\n", cpu.name), "BOX");

			// Always taken from the row, so switching back to mode 0 replaces values edited in
			// mode 1.
			m_bodyPatternIndex = cpu.m_bodyPatternIndex;
			m_bodyColorIndexA = cpu.m_bodyColorIndexA;
			m_bodyColorIndexB = cpu.m_bodyColorIndexB;
			m_sleevePatternIndex = cpu.m_sleevePatternIndex;
			m_sleeveColorIndexA = cpu.m_sleeveColorIndexA;
			m_sleeveColorIndexB = cpu.m_sleeveColorIndexB;
			if (m_changed) {
				init();
			}

			GUI.Label(new Rect(95f, y += 55f, 120f, 50f), "胴柄\n" + m_bodyPatternIndex, "BOX");
			GUI.Label(new Rect(95f, y += 55f, 120f, 50f), "胴地色\n" + m_bodyColorIndexA, "BOX");
			GUI.Label(new Rect(95f, y += 55f, 120f, 50f), "胴柄色\n" + m_bodyColorIndexB, "BOX");
			GUI.Label(new Rect(95f, y += 55f, 120f, 50f), "袖柄\n" + m_sleevePatternIndex, "BOX");
			GUI.Label(new Rect(95f, y += 55f, 120f, 50f), "袖地色\n" + m_sleeveColorIndexA, "BOX");
			GUI.Label(new Rect(95f, y += 55f, 120f, 50f), "袖柄色\n" + m_sleeveColorIndexB, "BOX");
			GUI.Label(new Rect(10f, y += 55f, 300f, 50f), cpu.comment, "BOX");

			if (!m_init_flag) {
				init();
				m_init_flag = true;
			}
			break;

		case 1:
			// Each editor row is drawn 55 units below the one before it.
			m_bodyPatternIndex = EditButton(m_bodyPatternIndex, y += 55f, "胴柄", m_bodyPattern_max);
			m_bodyColorIndexA = EditButton(m_bodyColorIndexA, y += 55f, "胴地色", m_color_max);
			m_bodyColorIndexB = EditButton(m_bodyColorIndexB, y += 55f, "胴柄色", m_color_max);
			m_sleevePatternIndex = EditButton(m_sleevePatternIndex, y += 55f, "袖柄", m_sleevePattern_max);
			m_sleeveColorIndexA = EditButton(m_sleeveColorIndexA, y += 55f, "袖地色", m_color_max);
			m_sleeveColorIndexB = EditButton(m_sleeveColorIndexB, y += 55f, "袖柄色", m_color_max);
			if (m_changed) {
				init();
			}
			break;
		}
	}

	/// <summary>
	/// Draws a "-", label and "+" row and returns the new value, wrapping at both ends. Below 0
	/// gives maxVal and above maxVal gives 0; for example, with maxVal 34, pressing + on 34 gives
	/// 0. Sets the shared m_changed so OnGUI reapplies the values.
	/// </summary>
	private int EditButton(int val, float y, string name, int maxVal) {
		if (GUI.Button(new Rect(10f, y, 80f, 50f), "-")) {
			val--;
			if (val < 0) {
				val = maxVal;
			}
			m_changed = true;
		}
		GUI.Label(new Rect(95f, y, 120f, 50f), name + "\n" + val, "BOX");
		if (GUI.Button(new Rect(220f, y, 80f, 50f), "+")) {
			val++;
			if (maxVal < val) {
				val = 0;
			}
			m_changed = true;
		}
		return val;
	}
}
