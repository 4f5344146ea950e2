/*
 * Interpolates networked race-horse state so it moves smoothly between sync packets.
 * recvSyncParameters reads one packet, estimates per-second rates for position and the three
 * distances, and measures how far the local state is from the received state projected to local
 * time. calcInterporationOnFrame is called every frame: it moves positions and distances along
 * those rates, and it blends in the remaining position error a fraction at a time. init must run
 * first, because it creates the HorsePos entries that the other methods write into. Indices below
 * RaceParam.RACE_HORSE_NUM carry full state; indices 16 to 21 carry only position and rem_dis.
 */
using UnityEngine;

/// <summary>
/// Holds the interpolated state of one horse, which is copied to and from the plugin's per-horse
/// output.
/// </summary>
public class HorsePos
{
    public float x;
    public float y;
    public float z;
    public float ry;
    public float stamina;
    public float run_dis;
    public float now_dis;
    public float rem_dis;
    public int rocket_start;
    public int motion;
    public int tactics_area;
    public int now_line;

    public HorsePos() {}

    /// <summary>
    /// Copies all twelve fields, overwriting the whole horse entry.
    /// </summary>
    public void applyTo(PluginImport.RaceProcOut.Horse horse) {
        horse.x = this.x;
        horse.y = this.y;
        horse.z = this.z;
        horse.ry = this.ry;
        horse.stamina = this.stamina;
        horse.run_dis = this.run_dis;
        horse.now_dis = this.now_dis;
        horse.rem_dis = this.rem_dis;
        horse.rocket_start = this.rocket_start;
        horse.motion = this.motion;
        horse.tactics_area = this.tactics_area;
        horse.now_line = this.now_line;
    }

    /// <summary>
    /// Writes only the position and rem_dis, so the other fields of the target keep their own
    /// values.
    /// </summary>
    public void applyPosAndRem(PluginImport.RaceProcOut.Horse horse) {
        horse.x = this.x;
        horse.y = this.y;
        horse.z = this.z;
        horse.rem_dis = this.rem_dis;
    }

    /// <summary>
    /// Leaves out x, y, z and now_line; the starting position is set through initPos instead.
    /// </summary>
    public void copyFrom(PluginImport.RaceProcOut.Horse horse) {
        this.ry = horse.ry;
        this.stamina = horse.stamina;
        this.run_dis = horse.run_dis;
        this.now_dis = horse.now_dis;
        this.rem_dis = horse.rem_dis;
        this.rocket_start = horse.rocket_start;
        this.motion = horse.motion;
        this.tactics_area = horse.tactics_area;
    }
}

/// <summary>
/// Call order for implementations: init, then initPos and initHorse per horse, then
/// recvSyncParameters whenever a packet arrives and calcInterporationOnFrame once per frame.
/// </summary>
public abstract class InterporationLogic
{	
	public abstract void init();
    public abstract void initPos(int i, Vector3 pos);
    public abstract void initHorse(int i, PluginImport.RaceProcOut.Horse horse);
    public abstract void recvSyncParameters(PhotonStream stream);
    public abstract HorsePos[] calcInterporationOnFrame(int frame);

    /// <summary>
    /// Frame number carried by the most recently received sync packet.
    /// </summary>
    public int syncFrameCnt {get; protected set;}
    public VFRCalc m_vfr_calc {get; set;}
}

public class InterporationLogic2 : InterporationLogic
{
	/// <summary>
	/// Starts at 0, so the first packet's interval is measured from frame 0.
	/// </summary>
	int m_last_recv_frame = 0;
	float m_last_inter = 0;

	const int MAX_NUM_OF_HORSE = 22;

	double prevT;
	float calcT;

	int mLastFrame;
	/// <summary>
	/// Position errors shorter than this are applied at once; longer ones are kept and faded in.
	/// init replaces it with the config value when that value is nonzero.
	/// </summary>
	float configReplacePosMagnitude = 80;
	/// <summary>
	/// Share of the remaining position error applied each frame.
	/// </summary>
	float configInterporationRate = 0.05f;

	/// <summary>
	/// Last received positions, used to estimate velocity from consecutive packets.
	/// </summary>
	Vector3[] m_last_recv_pos = new Vector3[MAX_NUM_OF_HORSE];
	Vector3[] m_curr_pos = new Vector3[MAX_NUM_OF_HORSE];
	Vector3[] m_vel = new Vector3[MAX_NUM_OF_HORSE];
	Vector3[] m_last_vel = new Vector3[MAX_NUM_OF_HORSE];
	Vector3[] m_next_vel = new Vector3[MAX_NUM_OF_HORSE];
	/// <summary>
	/// Position error that has not been applied yet; each frame applies part of it and shrinks it.
	/// </summary>
	Vector3[] m_diff_pos = new Vector3[MAX_NUM_OF_HORSE];

	float[] m_last_run_dis = new float[MAX_NUM_OF_HORSE];
	float[] m_last_now_dis = new float[MAX_NUM_OF_HORSE];
	float[] m_last_rem_dis = new float[MAX_NUM_OF_HORSE];

	/// <summary>
	/// Per-second rates of change for the distances, derived from the last two packets.
	/// </summary>
	float[] m_run_dis_vel = new float[MAX_NUM_OF_HORSE];
	float[] m_now_dis_vel = new float[MAX_NUM_OF_HORSE];
	float[] m_rem_dis_vel = new float[MAX_NUM_OF_HORSE];

	float[] m_run_dis = new float[MAX_NUM_OF_HORSE];
	float[] m_now_dis = new float[MAX_NUM_OF_HORSE];
	float[] m_rem_dis = new float[MAX_NUM_OF_HORSE];

	/// <summary>
	/// Returned to the caller every frame; its entries stay null until init runs.
	/// </summary>
	HorsePos[] m_sync_horse = new HorsePos[MAX_NUM_OF_HORSE];

	public override void init()
	{
		// A config value of zero means "not set" and keeps the default.
		NetRaceConfig config = GameContext.instance.mNetRaceConfig;
		if(config.mReplacePosMagnitude != 0) {
			configReplacePosMagnitude = config.mReplacePosMagnitude;
		}
		if(config.mInterporationRate != 0) {
			configInterporationRate = config.mInterporationRate;
		}
		Debug.Log("replacePosMagnitude=" + configReplacePosMagnitude + ", interporationRate=" + configInterporationRate);
		for(int i=0; i<MAX_NUM_OF_HORSE; i++)
		{
			m_sync_horse[i] = new HorsePos();
		}
	}

	public override void initPos(int i, Vector3 pos)
	{		
		// Setting both arrays together means the first velocity is measured from this point and
		// the error starts at zero.
		m_last_recv_pos[i] = m_curr_pos[i] = pos;
	}

	public override void initHorse(int i, PluginImport.RaceProcOut.Horse horse)
	{
		m_sync_horse[i].copyFrom(horse);
	}

	public override HorsePos[] calcInterporationOnFrame(int frame)
	{
		// Frames are taken as 60 per second, e.g. frame 120 after frame 115 gives deltaT 5/60 ≈
		// 0.083 s.
		float deltaT = (frame - mLastFrame) / 60.0f;
		mLastFrame = frame;
		// Local clock in seconds, read by recvSyncParameters to project received state to the
		// present.
		calcT = frame / 60.0f;

		// Delta diff_pos, inc = Fade(diff_pos, fadeRate);
		// pos += vel * deltaTime + inc;
		// diff_pos -= inc;
		for(int i = 0; i < RaceParam.RACE_HORSE_NUM; i++) {
			m_curr_pos[i] += m_vel[i] * deltaT;
			// With rate 0.05, each frame applies 5% of the remaining error and keeps 95%, so after
			// 20 frames about 0.95^20 ≈ 36% is still pending.
			m_curr_pos[i] += m_diff_pos[i] * configInterporationRate;
			m_diff_pos[i] *= (1.0f - configInterporationRate);
			m_sync_horse[i].x = m_curr_pos[i].x;
			m_sync_horse[i].y = m_curr_pos[i].y;
			m_sync_horse[i].z = m_curr_pos[i].z;
			// Distances only advance along their rates; their jumps are applied in
			// recvSyncParameters.
			m_sync_horse[i].run_dis += m_run_dis_vel[i] * deltaT;
			m_sync_horse[i].now_dis += m_now_dis_vel[i] * deltaT;
			m_sync_horse[i].rem_dis += m_rem_dis_vel[i] * deltaT;
		}
		// Indices 16 to 21 get the same position blending but only rem_dis, matching what the
		// packet carries for them.
		for(int i = 16; i < 22; i++) {
			m_curr_pos[i] += m_vel[i] * deltaT;
			m_curr_pos[i] += m_diff_pos[i] * configInterporationRate;
			m_diff_pos[i] *= (1.0f - configInterporationRate);
			m_sync_horse[i].x = m_curr_pos[i].x;
			m_sync_horse[i].y = m_curr_pos[i].y;
			m_sync_horse[i].z = m_curr_pos[i].z;
			m_sync_horse[i].rem_dis += m_rem_dis_vel[i] * deltaT;
		}
		// Returns the same array instance each call, so callers see later updates in it.
		return m_sync_horse;
	}

	public override void recvSyncParameters(PhotonStream stream)
	{
		// Values must be read in exactly the order the sender wrote them; a single mismatch shifts
		// every later field.
		int frame = (int)stream.ReceiveNext();
		// Time between packets, e.g. frames 100 then 106 give dt 0.1 s.
		float dt = (frame - m_last_recv_frame) / 60.0f;
		m_last_recv_frame = frame;
		m_last_inter = dt;
		syncFrameCnt = m_last_recv_frame;

		Vector3 pos = Vector3.zero;		
		for(int i = 0; i < RaceParam.RACE_HORSE_NUM; i++) {
			pos.x = (float)stream.ReceiveNext();
			pos.y = (float)stream.ReceiveNext();
			pos.z = (float)stream.ReceiveNext();
			// ry and stamina arrive as 16-bit half floats packed into shorts.
			m_sync_horse[i].ry = System.HalfHelper.ShortToSingle((short)stream.ReceiveNext());
			m_sync_horse[i].stamina = System.HalfHelper.ShortToSingle((short)stream.ReceiveNext());
			
			float run_dis = (float)stream.ReceiveNext();
			float now_dis = (float)stream.ReceiveNext();;
			float rem_dis = (float)stream.ReceiveNext();;
			m_sync_horse[i].rocket_start = (byte)stream.ReceiveNext();
			m_sync_horse[i].motion = (byte)stream.ReceiveNext();
			m_sync_horse[i].tactics_area = (byte)stream.ReceiveNext();
			m_sync_horse[i].now_line = (byte)stream.ReceiveNext();

			// Velocity is the displacement since the last packet divided by dt.
			Vector3 vel = (pos - m_last_recv_pos[i]) / dt;
			m_last_vel[i] = m_next_vel[i];
			m_next_vel[i] = m_vel[i] = vel;
			m_last_recv_pos[i] = pos;

			// diff = A + V(n+1, t)*(T+1 - t) - pos[n+1]
			float time = (frame + 1) / 60.0f;
			// Moves the received position along vel to local time calcT, then subtracts the
			// current local position to get the error.
			m_diff_pos[i] = pos + (calcT - time) * vel - m_curr_pos[i];

			float magnitude = m_diff_pos[i].magnitude;
			// Small errors are applied at once; larger ones stay in m_diff_pos and are blended in
			// over the following frames.
			if(magnitude < configReplacePosMagnitude) {
				m_curr_pos[i] += m_diff_pos[i];
				m_diff_pos[i] = Vector3.zero;
			}
			
			// calc run_dis
			m_run_dis_vel[i] = (run_dis - m_last_run_dis[i]) / dt;
			m_now_dis_vel[i] = (now_dis - m_last_now_dis[i]) / dt;
			m_rem_dis_vel[i] = (rem_dis - m_last_rem_dis[i]) / dt;

			m_last_run_dis[i] = run_dis;
			m_last_now_dis[i] = now_dis;
			m_last_rem_dis[i] = rem_dis;

			// When the projected distance is more than 30 away from the local value, it is set to
			// the projected value and its rate is zeroed until the next packet.
			float diff_run_dis = run_dis + (calcT - time) * m_run_dis_vel[i] - m_sync_horse[i].run_dis;
			if(Mathf.Abs(diff_run_dis) > 30) {
				m_sync_horse[i].run_dis += diff_run_dis;
				m_run_dis_vel[i] = 0;
			}
			float diff_now_dis = now_dis + (calcT - time) * m_now_dis_vel[i] - m_sync_horse[i].now_dis;
			if(Mathf.Abs(diff_now_dis) > 30) {
				m_sync_horse[i].now_dis += diff_now_dis;
				m_now_dis_vel[i] = 0;
			}
			float diff_rem_dis = rem_dis + (calcT - time) * m_rem_dis_vel[i] - m_sync_horse[i].rem_dis;
			if(Mathf.Abs(diff_rem_dis) > 30) {
				m_sync_horse[i].rem_dis += diff_rem_dis;
				m_rem_dis_vel[i] = 0;
			}
		}

		// Each of these horses sends position and rem_dis, four values in total.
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
			// For these indices the rule is reversed: errors over 100 are applied at once, and
			// over 500 the velocity is also cleared. Smaller errors are blended in.
			if(magnitude > 100) {
				m_curr_pos[i] += m_diff_pos[i];
				m_diff_pos[i] = Vector3.zero;
				
				if(magnitude > 500) {
					m_vel[i] = Vector3.zero;
				}
			}
			float diff_rem_dis = rem_dis + (calcT - time) * m_rem_dis_vel[i] - m_sync_horse[i].rem_dis;
			if(Mathf.Abs(diff_rem_dis) > 30) {
				// Takes the received rem_dis directly, without projecting it.
				m_sync_horse[i].rem_dis = rem_dis;
				m_rem_dis_vel[i] = 0;
			}
		}
	}
}
