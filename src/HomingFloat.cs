/*
 * Smooths a float toward a target: each proc stores the target, copies the current state into
 * m_pre_data, then advances now one damped step through RaceUtil.convergeFloat using the rates
 * from setRate.
 */
using UnityEngine;

public class HomingFloat
{
		public HomingFloat ()
		{
				m_data.reset ();
				m_pre_data.reset ();
		}
	
		public void setRate (float s, float i)
		{
				m_data.s = s;
				m_data.i = i;
		}
	
		public void reset (float v)
		{
				m_data.now = m_data.tgt = v;
				m_data.df = 0.0f;
		}
	
		public void proc (float tgt)
		{
				m_data.tgt = tgt;
		
				// Only the first proc after construction snaps now onto the target, so smoothing
				// starts there rather than at zero; reset leaves flag untouched.
				if (!m_data.flag) {
						m_data.now = m_data.tgt;
						m_data.flag = true;
				}
		
				m_pre_data = m_data;
				RaceUtil.convergeFloat (m_data.tgt, ref m_data.now, ref m_data.df, m_data.s, m_data.i);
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
				public float now;
				public float tgt;
				public float df;
				public float s;
				public float i;
				public bool flag;
		
				public void reset ()
				{
						now = tgt = df = 0.0f;
						s = i = 0.0f;
						flag = false;
				}
		}
	
		private DATA m_data;
		private DATA m_pre_data;
}
