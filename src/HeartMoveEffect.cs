/*
 * Animates a single heart of the reliance gauge. initHeart places it at x = width × id, or at
 * HEART_DOWN_POS_Y for an empty slot, and setScale sets its target size. Update moves the scale
 * toward that target in steps of 0.125 per frame. While the scale shrinks, the heart falls with a
 * velocity that loses about 0.4 every frame. StatusHeartEffect creates these hearts and feeds them
 * their targets.
 */
using UnityEngine;

public class HeartMoveEffect : MonoBehaviour
{
	/// <summary>
	/// Slot index; initHeart multiplies it by the icon width to get the heart's x position.
	/// </summary>
	private int id_ = -1;
	private enum MODE{
		MODE_UP = 0,
		MODE_DOWN = 1,
		MODE_WAIT = 2,
		MODE_MAX,
	}
	private float scale_;
	private MODE mode_;
	/// <summary>
	/// Vertical speed added to y each frame while the heart is in MODE_DOWN.
	/// </summary>
	private float addVec_;
	/// <summary>
	/// Target scale from the previous frame, used to tell whether the target has grown or shrunk.
	/// </summary>
	private float scBackUp_;
	private float tgtScale_;
	protected const float HEART_SCALE = 1.0f;
	protected const float HEART_MAX_SCALE = HEART_SCALE + 0.4375f;
	protected const float HEART_DOWN_POS_Y = -900.0f;
	private Vector3 backupObjPos_ = new Vector3(0,0,0);
	private float backupObjScale_;
	private float ConfidenceIconWidth_ = 29.0f;

	public void callStart(int id, float sc)
	{
		setId(id);
		initHeart(sc, false, ConfidenceIconWidth_);
	}

	void Update()
	{
		float tmpSc = tgtScale_ * HEART_SCALE;
		Vector3 currDrawPos = this.transform.localPosition;
		// When the target grows from below half size, the scale is reset to 0 so the heart pops
		// back in from nothing. The heart's y is also set to 0 and its fall speed cleared.
		if( tmpSc > scBackUp_ ){
			if( HEART_SCALE * 0.5f > scBackUp_ ){
				if ( HEART_SCALE * 0.5f > tmpSc || mode_ == MODE.MODE_DOWN ){
					scale_ = 0.0f;
				}
			}
			currDrawPos.y = 0;
			addVec_ = 0.0f;
		}else if( tmpSc < scBackUp_ ){
			// When the target drops below a tenth, the speed is set to 6.4. The heart first rises,
			// and after about 16 frames of the 0.4 decrease it starts to fall.
			if( HEART_SCALE / 10 > tmpSc ){
				addVec_ = 6.4f;
			}
		}
		scBackUp_ = tmpSc;

		if ( tmpSc == scale_ ){
			addVec_ = 0.0f;
		}else if ( tmpSc > scale_ ){
			// Example: from 0.7 toward 1.0 the scale goes 0.825, then 0.95, then is clamped to
			// 1.0.
			scale_ += 0.125f;
			if ( scale_ > tmpSc ){
				scale_ = tmpSc;
			}
			mode_ = MODE.MODE_UP;
		}else{
			// The scale is reduced only while the target stays above half size; for smaller
			// targets the heart keeps its size and drops out of view instead.
			if ( HEART_SCALE * 0.5f < tmpSc && scale_ > tmpSc ){
				scale_ -= 0.125f;
				if ( tmpSc > scale_ ){
					scale_ = tmpSc;
				}
			}
			mode_ = MODE.MODE_DOWN;
		}
		// Falling stops once y reaches -900, so a dropped heart stays just off the bottom.
		if ( HEART_DOWN_POS_Y < currDrawPos.y && mode_ == MODE.MODE_DOWN )
		{
			currDrawPos.y += addVec_;
			addVec_ -= 0.39999998f;
		}

		// The transform is written only when the position or scale changes.
		if (backupObjPos_ != currDrawPos)
		{
			this.transform.localPosition = currDrawPos;
		}

		backupObjPos_ = currDrawPos;
		if (backupObjScale_ != scale_)
		{
			this.transform.localScale = new Vector3(scale_, scale_, scale_);
		}
		backupObjScale_ = scale_;
	}

	public void initHeart(float sc, bool isDown, float ConfidenceIconWidth)
	{
		mode_ = MODE.MODE_WAIT;
		addVec_ = 0.0f;
		tgtScale_ = sc;
		scale_ = scBackUp_ = tgtScale_ * HEART_SCALE;
		ConfidenceIconWidth_ = ConfidenceIconWidth;
		Vector3 stPos = Vector3.zero;
		stPos.x = (ConfidenceIconWidth_ * id_);
		stPos.z = -0.4f;
		if ( isDown ){
			stPos.y = HEART_DOWN_POS_Y;
		}
		this.transform.localPosition = stPos;
		this.transform.localScale = new Vector3(scale_, scale_, scale_);
	}

	public void setScale(float sc){
		tgtScale_ = sc;
	}

	/// <summary>
	/// A scale above 1.4375 is reported as the normal size 1.0.
	/// </summary>
	public float getScale()
	{
		float retScale = scale_;
		if ( retScale > HEART_MAX_SCALE )
		{
			retScale = HEART_SCALE;
		}
		return retScale;
	}

	private void setId(int id)
	{
		id_ = id;
	}

	public int getid()
	{
		return id_;
	}

}
