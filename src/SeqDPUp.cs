/*
 * Plays a timed "+N" gain effect for the difference between two DP values, then finishes by
 * handing its own GameObject to a caller-supplied callback or by destroying itself. After start()
 * chooses a state, Update forwards every frame to mode_.Proc, and the State-prefixed methods below
 * match the states set on mode_.
 */
using UnityEngine;

public class SeqDPUp : MonoBehaviour {
	public delegate void OnFinishDelegate(GameObject obj);
	public enum State {
		Init=0,
		DP,
		NotEnough,
	}

	public GameObject dpUpPrefab_;
	private uint prevDp_;
	private uint nextDp_;
	private OnFinishDelegate onFinishDelegate_;

	private const float TrainDPUpTime = 2.0f;
	private static readonly Vector3 DPEffectPos = new Vector3( 0, 0, -20f);

	private float count_;

	Util.Mode<SeqDPUp, State> mode_;

	void Awake() {
		// Until start() is called the object sits in Init, which does nothing each frame.
		prevDp_ = nextDp_ = 0;
		onFinishDelegate_ = null;
		mode_ = new Util.Mode<SeqDPUp, State>(this);
		mode_.Set(State.Init);
	}

	void Update() {
		mode_.Proc();
	}

	void OnDestroy() {
	}

	public void start(
		uint prevDp,
		uint nextDp,
		OnFinishDelegate onFinishDelegate
		) {
		prevDp_ = prevDp;
		nextDp_ = nextDp;
		onFinishDelegate_ = onFinishDelegate;
		// An equal or lower value skips the effect and closes on the next Proc. Checking it here
		// also keeps nextDp_-prevDp_ from wrapping below zero as a uint in DP_Init.
		if( prevDp >= nextDp ) {
			mode_.Set(State.NotEnough);
		} else {
			mode_.Set(State.DP);
		}
	}

	/// <summary>
	/// With a callback, ownership of the GameObject passes to the caller, who must dispose of it.
	/// </summary>
	private void close() {
		if( onFinishDelegate_ != null ) {
			onFinishDelegate_(this.gameObject);
		} else {
			Destroy( this.gameObject );
		}
	}
	//Init
	void Init_Init() {
	}
	//DP
	void DP_Init() {
		GameObject go = GameObject.Instantiate( dpUpPrefab_ ) as GameObject;
		go.transform.parent = this.transform;
		go.transform.localPosition = DPEffectPos;
		// prevDp 10 and nextDp 15 display "+5".
		go.GetComponent<TrainXPUp>().setText( (int)(nextDp_-prevDp_) );
		count_ = 0;
	}
	void DP_Proc() {
		count_ += Time.deltaTime;
		// Closes on the first frame after more than 2 seconds have passed.
		if( count_ > TrainDPUpTime ) {
			close();
		}
	}
	void DP_Term() {
	}
	//NotEnough
	void NotEnough_Proc() {
		close();
	}
}
