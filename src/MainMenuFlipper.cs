/*
 * Flips between a status panel and a tutorial panel. The panel becoming current slides to the
 * lower position on a spring curve, and the other slides to the upper position on a linear curve.
 * Input is locked when the animations start and unlocked when the lower animation completes.
 */
using UnityEngine;

public class MainMenuFlipper : MonoBehaviour
{
	public GameObject flipStatus_;
	public GameObject flipTutrial_;

	// 裏返す速さ変更用にまとめて用意している
	const float DurationToUpper = 0.25f;
	const float DurationToLower = 0.5f;
	static readonly Vector3 UpperPos = new Vector3( 0.0f , 364f , -6f );
	static readonly Vector3 LowerPos = new Vector3( 0.0f , 278f , -8f );

	public enum FlipMenu{
		Status ,
		Tutorial ,
	}

	// 現在どっちを表示しているか
	FlipMenu	currentFlipMenu_;
	/// <summary>
	/// Setting a different value calls flipStatusMenu once; with only two states, one flip always
	/// reaches the requested one.
	/// </summary>
	public FlipMenu CurrentFlipMenu{
		get{
			return currentFlipMenu_;
		}
		set{
			if( currentFlipMenu_ != value ){
				flipStatusMenu();
			}
		}
	}
	
	void Awake()
	{
		currentFlipMenu_ = FlipMenu.Status;
	}
    public void set( GameObject nextUpper , GameObject nextLower )
	{
		// Each panel takes its final z before moving, so the depth order is right for the whole
		// animation while x and y animate.
		Vector3 pos;
		// まずは表示位置をセット
		pos = nextUpper.transform.localPosition;
		pos.z = UpperPos.z;
		nextUpper.transform.localPosition = pos;
		pos = nextLower.transform.localPosition;
		pos.z = LowerPos.z;
		nextLower.transform.localPosition = pos;
		// 表示
		AnimatePosition.Do(
			nextUpper ,
			EZAnimation.ANIM_MODE.To ,
			UpperPos ,
			EZAnimation.GetInterpolator( EZAnimation.EASING_TYPE.Linear )	,
			DurationToUpper								,
			0.0f										,
			null										,
			null
		);
		// Only the longer, lower animation has the completion callback, so input stays locked
		// until both moves have finished.
		AnimatePosition.Do(
			nextLower ,
			EZAnimation.ANIM_MODE.To ,
			LowerPos ,
			EZAnimation.GetInterpolator( EZAnimation.EASING_TYPE.Spring )	,
			DurationToLower								,
			0.0f										,
			null										,
			CompletionDelegate
		);
		// 押せなくする
		UIManager.instance.LockInput();
	}
	private void CompletionDelegate( EZAnimation anim  )
	{
		// 押せるように
		UIManager.instance.UnlockInput();
	}

	public void flipStatusMenu()
	{
		if( currentFlipMenu_ == FlipMenu.Status ){
			currentFlipMenu_ = FlipMenu.Tutorial;
			set( flipStatus_ , flipTutrial_ );
		}else{
			currentFlipMenu_ = FlipMenu.Status;
			set( flipTutrial_ , flipStatus_ );
		}
	}
}
