/*
 * Shows a "+N" gain panel. It plays a sound, slides the text panel from the parent's position to
 * its authored position, and spawns sparkle objects before and after the panel appears. It
 * destroys itself after totalTime_.
 */
using UnityEngine;


public class TrainXPUp : MonoBehaviour {
	public string Text {
		set {
			text_.Text = value;
		}
	}
	public void setText( int upxp ) {
		// 25 becomes "+25".
		string text = "+" + upxp.ToString();
		text_.Text = text;
	}

	public SpriteText text_;
	public GameObject effectPrefab_;
	public GameObject textPanelPrefab_;
	public GameObject xpget_03_;
	public float totalTime_;
	public float speed_;
	private float time_;
	public float effectInterval_;

	Vector3 plateBase;
	Vector3 plateTgtPos;

	bool	isKiraKira=false;

	public GameObject[] kirakiraObj;
	public GameObject StarPrefab;
	private int makeWait;

	void Start () {
		time_ = 0;
		AudioSource se = xpget_03_.GetComponent<AudioSource>();
		// Moves the sound object to the scene root with AudioDelayDelete so it can outlive this
		// effect.
		ObjectUtil.PlayOneShot( se );
		xpget_03_.AddComponent< AudioDelayDelete >();
		SceneRoot.addChild( xpget_03_ );
		{	//枠組み位置
			// The panel's authored position becomes the slide target. The panel then starts hidden
			// at the parent's position.
			plateTgtPos = textPanelPrefab_.transform.position;
			textPanelPrefab_.SetActive( false );
			textPanelPrefab_.transform.position = this.transform.parent.position;
		}
		plateBase = this.transform.parent.position;
	}

	void Update () {
		time_ += Time.deltaTime;
		if( totalTime_ <= time_ ) {
			// Destroy is deferred, so the rest of this frame's update still runs.
			Destroy(this.gameObject);
		}
		{	//枠組み位置
			// For the first 0.15 seconds the panel stays hidden and sparkles spawn. After that it
			// shows and eases toward its target.
			if (time_ > 0.15f)
			{
				textPanelPrefab_.SetActive(true);
				plateBase = plateTgtPos;

				if ( isKiraKira == false ) {
					kirakiraMake();
					isKiraKira = true;
				}
			}
			else{
				makeWait ++;
				// Fires on every fourth frame, when makeWait is 4, 8, 12 and so on.
				if( (makeWait &3) == 0 )
				{
					GameObject go = GameObject.Instantiate( kirakiraObj[0] ) as GameObject;
					go.transform.parent = this.transform;
					popupKirakiraScript tt = go.GetComponent< popupKirakiraScript >();
					tt.mPos = new Vector3(StarPrefab.transform.position.x, StarPrefab.transform.position.y, -1.0f);
				}
			}
			
			Vector3 gap = plateBase - textPanelPrefab_.transform.position;
			// Moves 10% of the remaining distance each frame, an ease-out that depends on frame
			// rate.
			gap*=0.1f;
			textPanelPrefab_.transform.position += gap;
		}
}

	void kirakiraMake()
	{
		// Spawns 24 sparkles that alternate between kirakiraObj[0] and kirakiraObj[1], so the
		// array needs at least two entries.
		for( int n=0; n < 24; n ++ ) {
			int kindex = n%2;
			
			GameObject go = GameObject.Instantiate( kirakiraObj[kindex] ) as GameObject;
			
			go.transform.parent = StarPrefab.transform;
		}
	}
}
