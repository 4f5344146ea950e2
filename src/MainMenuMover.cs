/*
 * Slides four panels apart (Out) or back together (In) over Total seconds and then destroys
 * itself. createInstace lets only one mover exist at a time. It adds the component to a new
 * object, so Awake locks UI input before set stores the panels' starting positions and picks the
 * curve. Update unlocks input once the time runs out. OnDestroy clears the static handle so a new
 * mover can be created.
 */
using UnityEngine;

public class MainMenuMover : MonoBehaviour
{
	public enum Mode{
		None,
		Out,
		In,
	}

	const	float	Total = 0.3f;

	const	float	Length = 210.0f;

	public GameObject	left_;
	public GameObject	right_;
	public GameObject	top_;
	public GameObject	bottom_;
	Vector3	posLeft_;
	Vector3	posRight_;
	Vector3	posTop_;
	Vector3	posBottom_;
	/// <summary>
	/// Seconds since the move started; it is also the curve's time axis.
	/// </summary>
	float	count_;
	Mode	mode_;
	/// <summary>
	/// Offset curve from 0 to ±Length over Total seconds; it stays null while mode_ is None.
	/// </summary>
	AnimationCurve	anim_;

	void Awake(){
		left_ = null;
		right_ = null;
		top_ = null;
		bottom_ = null;
		count_ = 0;
		mode_ = Mode.None;
		anim_ = null;
		if( UIManager.Exists() ){
			UIManager.instance.LockInput();
		}
	}
	void OnDestroy(){
		instance_ = null;
	}
    void Update()
	{
		if( mode_ == Mode.None ) return;
		count_ += Time.deltaTime;
		// Each panel is offset from its captured start along its own direction: left and bottom
		// subtract, right and top add. At 0.15 s the symmetric ease curve gives about 105 units.
		float vel = anim_.Evaluate( count_ );
		Vector3	pos;
		pos = posLeft_;
		pos.x -= vel;
		left_.transform.localPosition = pos;
		
		pos = posRight_;
		pos.x += vel;
		right_.transform.localPosition = pos;
				
		pos = posTop_;
		pos.y += vel;
		top_.transform.localPosition = pos;
		
		pos = posBottom_;
		pos.y -= vel;
		bottom_.transform.localPosition = pos;

		// Input is unlocked before destroying, since Awake locked it.
		if( count_ > Total ){
			if( UIManager.Exists() ){
				UIManager.instance.UnlockInput();
			}
			Destroy( gameObject );
		}		
    }
	public void set( Mode mode , GameObject left,GameObject right,GameObject top,GameObject bottom )
	{
		mode_ = mode;
		left_ = left;
		right_ = right;
		top_ = top;
		bottom_ = bottom;
		
		posLeft_ = left_.transform.localPosition;
		posRight_ = right_.transform.localPosition;
		posTop_ = top_.transform.localPosition;
		posBottom_ = bottom_.transform.localPosition;
		switch(mode){
		case Mode.Out:
			// The In curve is negative, so the same signs in Update pull the panels inward.
			anim_ = AnimationCurve.EaseInOut( 0.0f , 0 , Total , Length );
			break;
		case Mode.In:
			anim_ = AnimationCurve.EaseInOut( 0.0f , 0 , Total , -Length );
			break;
		}
	}
	private static GameObject instance_ = null;
	public static bool exist()
	{
		return ( null != instance_ );
	}	
	public static void createInstace( GameObject parent , Mode mode , GameObject left,GameObject right,GameObject top,GameObject bottom )
	{
		// A second request is ignored while a mover exists, which keeps input locking paired
		// one-to-one.
		if( null != instance_ ) return;
		GameObject obj = new GameObject();
		obj.transform.parent = parent.transform;
		MainMenuMover	script = obj.AddComponent<MainMenuMover>();
		script.set( mode , left , right , top , bottom );
		instance_ = obj;
	}
}
