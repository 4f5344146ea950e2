/*
 * Vector3 counterpart of HomingFloat: proc stores the target, copies the current state into
 * m_pre_data, then moves now one damped step toward the target with RaceUtil.convergeVector and
 * the rates from setRate.
 */
using UnityEngine;

public class HomingVector
{
		public HomingVector ()
		{
				m_data.reset ();
				m_pre_data.reset ();
		}
	
		public void setRate (float s, float i)
		{
				m_data.s = s;
				m_data.i = i;
		}
	
		public void reset (Vector3 v)
		{
				m_data.now = m_data.tgt = v;
				m_data.df = new Vector3 (0.0f, 0.0f, 0.0f);
		}
	
		public void proc (Vector3 tgt)
		{
				m_data.tgt = tgt;
		
				// Only the first proc after construction snaps now onto the target; reset sets now
				// and tgt but leaves flag as it is, so it does not retrigger this snap.
				if (!m_data.flag) {
						m_data.now = m_data.tgt;
						m_data.flag = true;
				}
		
				m_pre_data = m_data;

				RaceUtil.convergeVector (m_data.tgt, ref m_data.now, ref m_data.df, m_data.s, m_data.i);
		}
	
		public DATA getData ()
		{
				return m_data;
		}
	
		public DATA getPreData ()
		{
				return m_pre_data;
		}
	
		public struct DATA
		{
				public Vector3 now;
				public Vector3 tgt;
				public Vector3 df;
				public float s;
				public float i;
				public bool flag;
		
				public void reset ()
				{
						now = tgt = df = new Vector3 (0.0f, 0.0f, 0.0f);
						s = i = 0.0f;
						flag = false;
				}
		}
	
		private DATA m_data;
		private DATA m_pre_data;
}
