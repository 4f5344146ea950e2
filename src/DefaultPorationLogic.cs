/*
 * Smooths the positions and course distances of up to 22 horses between network updates.
 * recvSyncParameters reads one snapshot from a PhotonStream and derives each horse's velocity from
 * the previous snapshot. It also stores, in m_diff_pos, the gap between the predicted position and
 * the shown position. calcInterporationOnFrame, called once per rendered frame, moves each horse
 * by its velocity over the elapsed network time and feeds in a fraction of that gap. init must run
 * before initHorse or the frame update, since it creates the HorsePos objects that both of them
 * write to.
 */
using UnityEngine;

public class DefaultPorationLogic : InterporationLogic
{
	/// <summary>
	/// Sets the array size; the loops cover indices 0 to RACE_HORSE_NUM - 1 with full data, and
	/// indices 16 to 21 with position and remaining distance only.
	/// </summary>
	const int MAX_NUM_OF_HORSE = 22;
	int m_last_recv_frame = 0;
	float m_last_inter = 0;
	int m_sync_cnt = 0;

	/// <summary>
	/// The share of the remaining offset applied each frame: at 0.05, an offset of 2 units moves
	/// 0.1 on the first frame and 1.9 stays, so 0.95^n of it remains after n frames.
	/// </summary>
	public float m_interpolation_rate = 0.05f;

	Vector3[] m_last_recv_pos = new Vector3[MAX_NUM_OF_HORSE];
	Vector3[] m_curr_pos = new Vector3[MAX_NUM_OF_HORSE];
	Vector3[] m_vel = new Vector3[MAX_NUM_OF_HORSE];
	Vector3[] m_last_vel = new Vector3[MAX_NUM_OF_HORSE];
	Vector3[] m_next_vel = new Vector3[MAX_NUM_OF_HORSE];
	Vector3[] m_diff_pos = new Vector3[MAX_NUM_OF_HORSE];

	float[] m_last_run_dis = new float[MAX_NUM_OF_HORSE];
	float[] m_last_now_dis = new float[MAX_NUM_OF_HORSE];
	float[] m_last_rem_dis = new float[MAX_NUM_OF_HORSE];

	float[] m_run_dis_vel = new float[MAX_NUM_OF_HORSE];
	float[] m_now_dis_vel = new float[MAX_NUM_OF_HORSE];
	float[] m_rem_dis_vel = new float[MAX_NUM_OF_HORSE];

	float[] m_run_dis = new float[MAX_NUM_OF_HORSE];
	float[] m_now_dis = new float[MAX_NUM_OF_HORSE];
	float[] m_rem_dis = new float[MAX_NUM_OF_HORSE];

	HorsePos[] m_sync_horse = new HorsePos[MAX_NUM_OF_HORSE];

	public override void init()
	{
		for(int i=0; i<MAX_NUM_OF_HORSE; i++)
		{
			m_sync_horse[i] = new HorsePos();
		}
	}

	public override void initPos(int i, Vector3 pos)
	{		
		// Seeding both arrays makes the first received snapshot measure its velocity and offset
		// from this start point rather than from the origin.
		m_last_recv_pos[i] = m_curr_pos[i] = pos;
	}

	public override void initHorse(int i, PluginImport.RaceProcOut.Horse horse)
	{
		m_sync_horse[i].copyFrom(horse);
	}

	double prevT;
	float calcT;
	public override HorsePos[] calcInterporationOnFrame(int frame)
	{
		// Elapsed time comes from Photon's network clock, and prevT holds the previous call's
		// time; calcT is the time since the calculator's start time and is used by
		// recvSyncParameters to project snapshots forward.
		double t = PhotonNetwork.time;
		float deltaT = (float)(t - prevT);
		prevT = t;
		calcT = (float)(t - m_vfr_calc.getStartTime());
		// Delta diff_pos, inc = Fade(diff_pos, fadeRate);
		// pos += vel * deltaTime + inc;
		// diff_pos -= inc;
		for(int i = 0; i < RaceParam.RACE_HORSE_NUM; i++) {
			m_curr_pos[i] += m_vel[i] * deltaT;
			m_curr_pos[i] += m_diff_pos[i] * m_interpolation_rate;
			m_diff_pos[i] *= (1.0f - m_interpolation_rate);
			m_sync_horse[i].x = m_curr_pos[i].x;
			m_sync_horse[i].y = m_curr_pos[i].y;
			m_sync_horse[i].z = m_curr_pos[i].z;
			// Distances advance by their per-second rates taken from the last snapshot.
			m_sync_horse[i].run_dis += m_run_dis_vel[i] * deltaT;
			m_sync_horse[i].now_dis += m_now_dis_vel[i] * deltaT;
			m_sync_horse[i].rem_dis += m_rem_dis_vel[i] * deltaT;
		}
		for(int i = 16; i < 22; i++) {
			m_curr_pos[i] += m_vel[i] * deltaT;
			m_curr_pos[i] += m_diff_pos[i] * m_interpolation_rate;
			m_diff_pos[i] *= (1.0f - m_interpolation_rate);
			m_sync_horse[i].x = m_curr_pos[i].x;
			m_sync_horse[i].y = m_curr_pos[i].y;
			m_sync_horse[i].z = m_curr_pos[i].z;
			m_sync_horse[i].rem_dis += m_rem_dis_vel[i] * deltaT;
		}
		// m_sync_cnt counts frames onward from the last snapshot's frame number, which
		// recvSyncParameters sets.
		m_sync_cnt += 1;
		return m_sync_horse;
	}

	public override void recvSyncParameters(PhotonStream stream)
	{
		// Values must be read in the exact order and types the sender wrote them. That order is
		// the frame number, then for each horse x, y, z, ry and stamina (as half-floats in
		// shorts), three distances and four bytes. Last come x, y, z and the remaining distance
		// for indices 16 to 21.
		int frame = (int)stream.ReceiveNext();
		// Frame numbers count at 60 per second, e.g. frames 120 and 126 give dt = 0.1 s.
		float dt = (frame - m_last_recv_frame) / 60.0f;
		m_last_recv_frame = frame;
		m_sync_cnt = m_last_recv_frame;
		m_last_inter = dt;
		syncFrameCnt = m_sync_cnt;

		Vector3 pos = Vector3.zero;		
		for(int i = 0; i < RaceParam.RACE_HORSE_NUM; i++) {
			pos.x = (float)stream.ReceiveNext();
			pos.y = (float)stream.ReceiveNext();
			pos.z = (float)stream.ReceiveNext();
			m_sync_horse[i].ry = System.HalfHelper.ShortToSingle((short)stream.ReceiveNext());
			m_sync_horse[i].stamina = System.HalfHelper.ShortToSingle((short)stream.ReceiveNext());
			
			float run_dis = (float)stream.ReceiveNext();
			float now_dis = (float)stream.ReceiveNext();;
			float rem_dis = (float)stream.ReceiveNext();;
			m_sync_horse[i].rocket_start = (byte)stream.ReceiveNext();
			m_sync_horse[i].motion = (byte)stream.ReceiveNext();
			m_sync_horse[i].tactics_area = (byte)stream.ReceiveNext();
			m_sync_horse[i].now_line = (byte)stream.ReceiveNext();

			// Velocity is the move since the last snapshot divided by dt; a move of 1.5 units in
			// 0.1 s gives 15 units per second.
			Vector3 vel = (pos - m_last_recv_pos[i]) / dt;
			m_last_vel[i] = m_next_vel[i];
			m_next_vel[i] = m_vel[i] = vel;
			m_last_recv_pos[i] = pos;

			// diff = A + V(n+1, t)*(T+1 - t) - pos[n+1]
			float time = (frame + 1) / 60.0f;
			// The target is the snapshot position projected from time (frame + 1) / 60 to calcT
			// along vel; the gap between it and the shown position is then faded in frame by
			// frame.
			m_diff_pos[i] = pos + (calcT - time) * vel - m_curr_pos[i];

			float magnitude = m_diff_pos[i].magnitude;
			// A gap over 100 units snaps at once; over 500, the velocity is also zeroed, so the
			// horse stays put until the next snapshot.
			if(magnitude > 100) {
				m_curr_pos[i] += m_diff_pos[i];
				m_diff_pos[i] = Vector3.zero;
				
				if(magnitude > 500) {
					m_vel[i] = Vector3.zero;
				}
			}
			
			// calc run_dis
			m_run_dis_vel[i] = (run_dis - m_last_run_dis[i]) / dt;
			m_now_dis_vel[i] = (now_dis - m_last_now_dis[i]) / dt;
			m_rem_dis_vel[i] = (rem_dis - m_last_rem_dis[i]) / dt;

			m_last_run_dis[i] = run_dis;
			m_last_now_dis[i] = now_dis;
			m_last_rem_dis[i] = rem_dis;

			// Each distance is projected to calcT the same way as the position; a gap over 30
			// makes the stored value jump and stops its rate.
			float diff_run_dis = run_dis + (calcT - time) * m_run_dis_vel[i] - m_run_dis[i];
			if(Mathf.Abs(diff_run_dis) > 30) {
				m_run_dis[i] += diff_run_dis;
				m_run_dis_vel[i] = 0;
			}
			float diff_now_dis = now_dis + (calcT - time) * m_now_dis_vel[i] - m_now_dis[i];
			if(Mathf.Abs(diff_now_dis) > 30) {
				m_now_dis[i] += diff_now_dis;
				m_now_dis_vel[i] = 0;
			}
			float diff_rem_dis = rem_dis + (calcT - time) * m_rem_dis_vel[i] - m_rem_dis[i];
			if(Mathf.Abs(diff_rem_dis) > 30) {
				m_rem_dis[i] += diff_rem_dis;
				m_rem_dis_vel[i] = 0;
			}
		}

		for(int i = 16; i < 22; i++) {
			pos.x = (float)stream.ReceiveNext();
			pos.y = (float)stream.ReceiveNext();
			pos.z = (float)stream.ReceiveNext();
			float rem_dis = (float)stream.ReceiveNext();
			m_rem_dis_vel[i] = (rem_dis - m_last_rem_dis[i]) / dt;
			m_last_rem_dis[i] = rem_dis;
			
			Vector3 vel = (pos - m_last_recv_pos[i]) / dt;
			m_last_vel[i] = m_next_vel[i];
			m_next_vel[i] = m_vel[i] = vel;
			m_last_recv_pos[i] = pos;

			float time = (frame + 1) / 60.0f;
			m_diff_pos[i] = pos + (calcT - time) * vel - m_curr_pos[i];
			float magnitude = m_diff_pos[i].magnitude;
			if(magnitude > 100) {
				m_curr_pos[i] += m_diff_pos[i];
				m_diff_pos[i] = Vector3.zero;
				
				if(magnitude > 500) {
					m_vel[i] = Vector3.zero;
				}
			}
			float diff_rem_dis = rem_dis + (calcT - time) * m_rem_dis_vel[i] - m_rem_dis[i];
			if(Mathf.Abs(diff_rem_dis) > 30) {
				// Here the remaining distance is reset straight to the received value.
				m_rem_dis[i] = rem_dis;
				m_rem_dis_vel[i] = 0;
			}
		}
	}
}
