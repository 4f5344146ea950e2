/*
 * Flies a food icon from a 2D UI position to a point in the 3D camera's world over
 * FoodCardAnimTime seconds. The sprite shrinks as it travels, and the finish delegate fires when
 * the time is up. set turns the 2D start point into a 3D world point. Update then moves along a
 * ballistic path in 3D and projects each point back onto the 2D GUI camera.
 */
using UnityEngine;
using _NetTask;

public class FeedFoodCard3D : MonoBehaviour {
	private const float FoodCardAnimTime = 0.7f;
	/// <summary>
	/// This is the reciprocal of FoodCardAnimTime, 1 / 0.7.
	/// </summary>
	private const float InvFoodCardAnimTime = 1.4285715f;
	/// <summary>
	/// The start point is placed this far beyond the 3D camera's near clip plane.
	/// </summary>
	private const float FoodCardAnimNearOffset = 20.0f;
	private const float MaxScale = 3.0f;
	
	public SimpleSprite icon_;
	
	public delegate void OnFinishDelegate(ObjectData food);
	
	private Vector3 startPos_;
	private Vector3 targetPos_;
	private Vector3 vstart_;
	
	private float count_;
	
	private float lengthZ_;
	private float invLengthZ_;
	
	private OnFinishDelegate onFinishDelegate_ ;
	
	private ObjectData food_;
	
	/// <summary>
	/// This acceleration is applied as G·t² rather than ½G·t², and reset chooses vstart_ to match.
	/// </summary>
	static readonly Vector3 G = new Vector3(0.0f, -32.6f, 0.0f);
	
	public void set(FeedFoodCard food, Vector3 initPos, Vector3 target, OnFinishDelegate onFinishDelegate)
	{
		targetPos_ = target;
		
		onFinishDelegate_ = onFinishDelegate;
		
		food_ = food.food_;
		if (null!=food.texture_) {
			icon_.gameObject.SetActive(true);
			ObjectUtil.setTextureToSprite(icon_, food.texture_);
		}
		else {
			icon_.gameObject.SetActive(false);
		}
		
		Camera camera3d = UIManager.instance.uiCameras[1].camera;
		Camera camera2d = UIManager.instance.uiCameras[0].camera;
		
		// The viewport coordinates are remapped from 0..1 to -1..1 around the centre. For example,
		// x 0.75 becomes 0.5 and y 0.5 becomes 0. The z value is doubled too but is overwritten
		// below.
		Vector3 viewPos = camera2d.WorldToViewportPoint(initPos);
		viewPos.x -= 0.5f;
		viewPos.y -= 0.5f;
		viewPos *= 2.0f;
		
		float t = Mathf.Tan(camera3d.fieldOfView * 0.5f * Mathf.Deg2Rad);
		float near = camera3d.nearClipPlane + FoodCardAnimNearOffset;
		
		// These are the half-width and half-height of the perspective frustum at distance near.
		// Multiplying by them gives camera-local x and y at that depth.
		float length_x = near * t * camera3d.aspect;
		float length_y = near * t;
		
		viewPos.y *= length_y;
		viewPos.x *= length_x;
		
		viewPos.z = near;
		
		startPos_ = camera3d.transform.localToWorldMatrix.MultiplyPoint(viewPos);
		
		reset();
	}
	
	void reset()
	{
		Vector3 viewPos;
		calcGUIPos(out viewPos, startPos_);
		
		transform.localScale = new Vector3(MaxScale, MaxScale, 1.0f);
		transform.position = viewPos;
		
		lengthZ_ = Mathf.Abs(targetPos_.z - startPos_.z);
		
		invLengthZ_ = 1.0f / lengthZ_;
		
		// Solves for the start velocity so that p(T) = vstart·T + G·T² + start equals targetPos_
		// at T = 0.7. The term (target − start)/T cancels the displacement, and −G·T cancels the
		// gravity term.
		vstart_ = (targetPos_ - startPos_) * InvFoodCardAnimTime - G * FoodCardAnimTime ;
		
		count_ = 0.0f;
	}
	
	private void calcScale(Vector3 worldPos, out float scalex, out float scaley)
	{
		float dis = Mathf.Abs(worldPos.z - startPos_.z);
		// Lerp clamps its fraction, so the scale goes from 3.0 at the start depth to 0.8 at the
		// target depth. Halfway in z it is 3 + (0.8 − 3)·0.5 = 1.9.
		float s = Mathf.Lerp(MaxScale, 0.8f, dis * invLengthZ_); //1-t^2 相当に近い。
		scalex = s;
		scaley = s;
	}
	
	private void calcGUIPos(out Vector3 GUIPos, Vector3 worldPos)
	{
		Camera camera3d = UIManager.instance.uiCameras[1].camera;
		Camera camera2d = UIManager.instance.uiCameras[0].camera;
		
		Vector3 viewPos = camera3d.WorldToViewportPoint(worldPos);
		viewPos.x -= 0.5f;
		viewPos.y -= 0.5f;
		viewPos *= 2.0f;
		
		// Maps the -1..1 viewport range onto the orthographic 2D camera's half extents. The result
		// has z fixed at 5.
		float length_x = camera2d.orthographicSize * camera2d.aspect;
		float length_y = camera2d.orthographicSize;
		
		viewPos.y *= length_y;
		viewPos.x *= length_x;
		
		viewPos.z = 5.0f;
		
		
		GUIPos = viewPos;
	}
	
	void Update () {
		
		count_ += Time.deltaTime;
		
		// Once the time is reached, the delegate gets the stored food (null for a dummy card) and
		// the object destroys itself. No last position is drawn.
		if (FoodCardAnimTime <= count_) {
			if (null != onFinishDelegate_) {
				onFinishDelegate_(food_);
			}
			Destroy(gameObject);
			return;
		}
		
		Vector3 viewPos = (vstart_ + G * count_) * count_ + startPos_;
		Vector3 GUIPos;
		calcGUIPos(out GUIPos, viewPos);
		
		float scalex , scaley ;
		calcScale(viewPos,out scalex, out scaley);
		
		transform.localScale = new Vector3(scalex,scaley,1.0f);
		transform.position = GUIPos;
		
	}
}
