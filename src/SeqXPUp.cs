/*
 * Plays the experience gain sequence: a "+N" effect for the XP difference, then, if the owner rank
 * computed from the totals went up, a level-up dialog with a sound and a two-frame icon animation.
 * Input is locked while the gain effect runs. start() converts both XP totals to ranks with
 * OwnerRankExpTable and picks the state, and Update drives the state through mode_.Proc. The
 * optional pre and after callbacks run when the dialog opens and when it is dismissed. close()
 * ends every path.
 */
using UnityEngine;

public class SeqXPUp : MonoBehaviour {
	public delegate void OnFinishDelegate(GameObject obj);
    public delegate void OnLevelUp();
	public enum State {
		Init=0,
		XP,
		Level,
		Error,
		NotEnough,
	}

	public GameObject xpUpPrefab_;
	public Texture2D umako06_;
	public Texture2D umako07_;
	public GameObject owner_rank_up_;
	private uint prevExp_;
	private uint nextExp_;
	private uint prevLevel_;
	private uint nextLevel_;
	private OnFinishDelegate onFinishDelegate_;
	private OnLevelUp onLevelUpPre_;
	private OnLevelUp onLevelUpAfter_;

	private const float TrainXPUpTime = 2.0f;
	private const float UmakoAnimTime = 0.7f;
	private static readonly Vector3 XPEffectPos = new Vector3( 0, 0, -20f);

	private float count_;

	private Rect rect_;
	private Texture2D currentTexture_;
	private CommonDialog levelDialog_;

	Util.Mode<SeqXPUp, State> mode_;
	private GameObject se_;

	void Awake() {
		prevExp_ = nextExp_ = 0;
		prevLevel_ = nextLevel_ = 0;
		onFinishDelegate_ = null;
        onLevelUpPre_ = null;
        onLevelUpAfter_ = null;
		mode_ = new Util.Mode<SeqXPUp, State>(this);
		mode_.Set(State.Init);
	}

	void Update() {
		mode_.Proc();
	}

	public void start(
		uint prevExp,
		uint nextExp,
		OnFinishDelegate onFinishDelegate,
        OnLevelUp pre,
		OnLevelUp after
		) {
		prevExp_ = prevExp;
		nextExp_ = nextExp;
		// The ranks are computed up front because XP_Proc compares them to decide whether the
		// Level state follows.
		prevLevel_ = OwnerRankExpTable.GetRank(prevExp_);
		nextLevel_ = OwnerRankExpTable.GetRank(nextExp_);
		onFinishDelegate_ = onFinishDelegate;
		onLevelUpPre_ = pre;
		onLevelUpAfter_ = after;
		if( prevExp >= nextExp ) {
			mode_.Set(State.NotEnough);
		} else {
			mode_.Set(State.XP);
		}
	}

	private void close() {
		if( onFinishDelegate_ != null ) {
			onFinishDelegate_(this.gameObject);
		} else {
			Destroy( this.gameObject );
		}
	}

	public State getState() {
		return mode_.Get();
	}

	//Init
	void Init_Init() {
	}
	//XP
	void XP_Init() {
		UIManager.instance.LockInput();
		if( null != xpUpPrefab_ ) {
			GameObject go = GameObject.Instantiate( xpUpPrefab_ ) as GameObject;
			go.transform.parent = this.transform;
			go.transform.localPosition = XPEffectPos;
			go.GetComponent<TrainXPUp>().setText( (int)(nextExp_-prevExp_) );
			count_ = 0;
		} else {
			// With no prefab, count_ starts at the limit, so the first XP_Proc adds deltaTime,
			// goes past 2.0 and moves on at once.
			count_ = TrainXPUpTime;
		}
	}
	void XP_Proc() {
		count_ += Time.deltaTime;
		if( count_ > TrainXPUpTime ) {
			if( nextLevel_ > prevLevel_ ) {
				mode_.Set(State.Level);
			} else {
				close();
			}
			// Runs whether Level or close() was chosen. Destroy in close() is deferred to the end
			// of the frame, so the unlock still happens.
			UIManager.instance.UnlockInput();
		}
	}
	void XP_Term() {
	}
	//Level
	void Level_Init() {
		CommonDialog.CommonDialogDB db = GameContext.instance.mCommonDialogDB;
		db.setString(
				CommonDialog.ParamID.PrevOwnerLevel,
				prevLevel_.ToString()
			);
		db.setString(
				CommonDialog.ParamID.NextOwnerLevel,
				nextLevel_.ToString()
			);
				
		// The UV rect covers the whole umako06_ texture. It is reused for umako07_, which assumes
		// both textures share a layout.
		rect_ = ObjectUtil.pixelToUV( umako06_.width, umako06_.height, umako06_.width, umako06_.height);
		db.setTexture( umako06_, rect_,
				umako06_.width, umako06_.height, null
			);
		currentTexture_ = umako06_;
		GameObject go = db.createDialog( 
				CommonDialog.ID.OwnerLevelUp,
				OnClickLevel,
				true,
				-22.0f, false, true
			);
		go.transform.parent = this.transform;
		levelDialog_ = go.GetComponent<CommonDialog>();
		ObjectUtil.setTextureToSprite( levelDialog_.icon_, currentTexture_, rect_ );

		se_ = Instantiate( owner_rank_up_ ) as GameObject;
		se_.transform.parent = this.transform;
		AudioFadeEffect afe = se_.AddComponent<AudioFadeEffect>();
		afe.play();
		count_ = 0;
		// Sends the current total EXP from user data, not nextExp_, to the leaderboard.
		NativeObserver.instance.LeaderboardSendOwnerEXP( (int)GameContext.instance.mUserData.mGamePoint.mEXP );
		if (onLevelUpPre_ != null) {
			onLevelUpPre_();
		}
	}
	void Level_Proc() {
		count_ += Time.deltaTime;
		// Subtracting the interval keeps any overshoot. With a 0.75 second gap, 0.05 carries over,
		// so the swaps stay on a 0.7 second rhythm.
		if( count_ > UmakoAnimTime && null != levelDialog_ ) {
			count_ -= UmakoAnimTime;
			// Alternates between the two textures on each interval.
			currentTexture_ = currentTexture_==umako06_ ? umako07_ : umako06_;
			ObjectUtil.setTextureToSprite( levelDialog_.icon_, currentTexture_, rect_ );
		}
	}
	void Level_Term() {
		currentTexture_ = null;
		levelDialog_ = null;
	}
	private void OnClickLevel( GameObject dialog, int buttonNo ) {
		// Negative button numbers are ignored, leaving the dialog open.
		if( 0 <= buttonNo ) {
			if ( null != se_ ) {
				// Stops the level-up sound before the scene changes.
				se_.GetComponent< AudioFadeEffect >().stopOverScene();
			}
			if (onLevelUpAfter_ != null) {
				onLevelUpAfter_();
			}
			Destroy( dialog );
			close();
		}
	}

	//Error
	void Error_Init() {
		// Shows a connection error. Dismissing it closes the sequence the same way as a finished
		// one.
		CommonError.createDialog( CommonError.Error.Connect, OnClickError );
	}
	private void OnClickError( GameObject dialog, int buttonNo ) {
		if( 0 <= buttonNo ) {
			Destroy(dialog);
			close();
		}
	}
	//NotEnough
	void NotEnough_Proc() {
		close();
	}
}
