/*
 * Counts the frames elapsed since a recorded start at a fixed 60 per second. It reads
 * PhotonNetwork.time when connected and not local-only, and Time.time otherwise.
 */
using UnityEngine;

public class VFRCalc
{
	double m_start_time;
	const float EXPECT_FPS = 60.0f;
	double m_current_time = -1;
	bool localOnly;

	public VFRCalc() { }
	public VFRCalc(bool local_only)
	{
		localOnly = local_only;
	}

	public double getStartTime() { return m_start_time; }
	public void setStartTime(double tm) { m_start_time = tm; }
	public void setCurrentTime(double tm) { m_current_time = tm; }
	public double getCurrentTime() { return m_current_time; }

	public void init()
	{
		if(!localOnly && PhotonNetwork.connected)
		{
			m_start_time = PhotonNetwork.time;
		}
		else
		{
			m_start_time = Time.time;
		}
	}

	public int getExpectFrame()
	{
		double current_time = m_current_time;
		// A negative m_current_time, such as the initial -1, means the clock is read now; for
		// example, 1.5 seconds after init gives 90.
		if(current_time < 0)
		{
			if(!localOnly && PhotonNetwork.connected)
			{
				current_time = PhotonNetwork.time;
			}
			else
			{
				current_time = Time.time;
			}
		}

		double diff = current_time - m_start_time;
		double diff_frame = diff * 60.0;
		return Mathf.RoundToInt((float)diff_frame);
	}
}
