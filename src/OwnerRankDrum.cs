/*
 * Plays the owner-rank change animation: the bar is placed at the old grade, then an up or down
 * drum clip plays with timed sound effects, and an OK button appears once the clip finishes. set
 * must be called before Start runs, because Start picks the clip and branch from the stored
 * grades. skip jumps straight to the clip's final pose.
 */
using UnityEngine;
public class OwnerRankDrum : MonoBehaviour
{
	public UIButton buttonOK_;
	public GameObject bar_;
	public GameObject fukidashiUP_;
	public GameObject fukidashiDOWN_;
	public GameObject umakoUP_;
	public GameObject umakoDOWN_;
	public GameObject fireworks_;
	public GameObject effect1_;
	public GameObject effect2_;
	public AudioSource seAtStop_;
	public AudioSource seRankUp_;
	public AudioSource seDrumMove_;
	public AudioSource seRankDown_;

	private _NetTask.OWNER_GRADE prev_;
	private _NetTask.OWNER_GRADE next_;
	private string animClipName_;

	private enum State
	{
		Proc,
		Stop,
	}
	private State state_;

	private bool seAtStopPlayed_ = false;
	private bool seRankUpPlayed_ = false;

	public void set( _NetTask.OWNER_GRADE prev, _NetTask.OWNER_GRADE next )
	{
		prev_ = prev;
		next_ = next;
		Vector3 pos = bar_.transform.localPosition;
		// Each grade step is 200 units, so grade 1 sits at y 0 and grade 3 at y -400.
		pos.y = - 200f * ( (int)prev_ - 1 );
		bar_.transform.localPosition = pos;
	}

	public void skip()
	{
		// This only acts while the clip is playing. Stopping it, enabling the state at its full
		// length and sampling applies the clip's end pose at once. The OK button is then shown, as
		// the normal ending would do.
		if( GetComponent<Animation>().isPlaying )
		{
			GetComponent<Animation>().Stop();
			AnimationClip clip = GetComponent<Animation>().GetClip( animClipName_ );
			GetComponent<Animation>()[animClipName_].enabled = true;
			GetComponent<Animation>()[animClipName_].time = clip.length;
			GetComponent<Animation>().Sample();
			GetComponent<Animation>()[animClipName_].enabled = false;
			buttonOK_.gameObject.SetActive( true );
		}
	}

	private void Start()
	{
		buttonOK_.soundOnClick = GameContext.instance.mAudioDB.get( AudioDB.Category.System, (int)AudioDB.System.ok ); // 基本ボタン
		buttonOK_.gameObject.SetActive( false );

		// Equal grades fall into the down clip and the down branch.
		animClipName_ = ( prev_ < next_ ? "AnimDrumUp" : "AnimDrumDown" );
		float seDrumMoveDelay;
		if( prev_ < next_ )
		{
			Instantiate( fireworks_ ); // 打ち上げ花火
			fukidashiUP_.SetActive( true );
			fukidashiDOWN_.SetActive( false );
			umakoDOWN_.SetActive( false );
			seDrumMoveDelay = 0.68027210f;
		}
		else
		{
			fukidashiUP_.SetActive( false );
			fukidashiDOWN_.SetActive( true );
			umakoUP_.SetActive( false );
			seDrumMoveDelay = 1.36054421f;
			seRankDown_.volume = 0.8f;
			seRankDown_.PlayDelayed( 2.4943311f );
		}
		GetComponent<Animation>().Play( animClipName_ );
		seDrumMove_.volume = 0.8f;
		seDrumMove_.PlayDelayed( seDrumMoveDelay );
	}

	private void Update()
	{
		// ランク速度遅延SE
		if( ! seAtStopPlayed_ && effect1_.activeSelf )
		{
			seAtStopPlayed_ = true;
			ObjectUtil.PlayOneShot( seAtStop_, 0.8f );
			seDrumMove_.Stop();
		}
		// ランクアップSE
		if( prev_ < next_ )
		{
			if( ! seRankUpPlayed_ && effect2_.activeSelf )
			{
				seRankUpPlayed_ = true;
				ObjectUtil.PlayOneShot( seRankUp_, 0.8f );
			}
		}

		switch( state_ )
		{
			case State.Proc:
				// OKボタン
				if( ! GetComponent<Animation>().isPlaying )
				{
					buttonOK_.gameObject.SetActive( true );
				}
				break;
			case State.Stop:
				break;
		}
	}
}
