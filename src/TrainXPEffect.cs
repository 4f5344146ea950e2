/*
 * Animates one particle that spins, drifts upward, pulses in size and shrinks to nothing over
 * life_ seconds, then destroys itself.
 */
using UnityEngine;

public class TrainXPEffect : MonoBehaviour {
	public float life_;
	public float rot_;
	public float scale_;
	public float speed_;
	private float time_;
	private float invLife_;
	private float r_;

	// Use this for initialization
	void Start () {
		time_ = 0;
		r_ = 0;
		// Clamps the lifetime so invLife_ never divides by zero or a negative.
		if( life_ <= 0.0001f ) {
			life_ = 0.1f;
		}
		invLife_ = 1.0f / life_;
	}
	
	// Update is called once per frame
	void Update () {
		// The cosine has a period of one second, so the pulse swings between 0.7 and 1.3. At time
		// 0.5 with life 2, s = 0.7 × 0.75 × scale_.
		float s = ( Mathf.Cos( time_ * Mathf.PI * 2.0f ) * 0.3f + 1.0f );
		float c = invLife_ * ( life_ - time_ ) * scale_;
		s *= c;
		// Quaternion.Euler takes degrees, so r_ grows by π·rot_ degrees per second.
		r_ += Time.deltaTime * Mathf.PI * rot_;
		Quaternion r = Quaternion.Euler( 0, 0, r_ );
		transform.localRotation = r;
		transform.localScale = new Vector2( s, s );
		Vector3 v = transform.localPosition;
		v.y += speed_ * Time.deltaTime;
		transform.localPosition = v;
		time_ += Time.deltaTime;
		if( life_ <= time_ ) {
			Destroy( this.gameObject );
		}
	}
}
