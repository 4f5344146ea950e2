/*
 * Plays a one-second elastic "punch" scale on icon_ and spawns burst effects the first time its
 * scale passes 1.4. startEffect resets the timer and scale, activates the object and starts the
 * coroutine, which ends by restoring the icon's scale.
 */
using UnityEngine;
using System.Collections;

public class FarmStalkBreedIcon : MonoBehaviour
{
	//----------------------------------------------------------------
	// 定数
	//----------------------------------------------------------------

	const float EffectTime = 1.0f; // sec.
	static readonly Vector3 EffectPos = new Vector3( 0.0f, 0.0f, -0.2f );
	
	//----------------------------------------------------------------
	// メンバ
	//----------------------------------------------------------------

	public GameObject effect0Prefab_;
	public GameObject effect1Prefab_;

	public GameObject icon_;

	float count_;
	Vector3 startScale_;
	Vector3 scale_;

	bool effectCreated_;
	
	// Use this for initialization
	void Start () {
	
	}
	
	public void startEffect()
	{
		count_ = 0.0f;
		startScale_ = Vector3.one;
		scale_ = startScale_;

		transform.localScale = startScale_;

		effectCreated_ = false;

		gameObject.SetActive(true);
		
		StartCoroutine(updateEffect());
	}
	
	public IEnumerator updateEffect()
	{
		while( true )
		{
			// The offset is computed before count_ advances, so the first frame shows scale 1.
			float s = punch( 1.5f, count_ );
			scale_.x = startScale_.x + s;
			scale_.y = startScale_.y + s;
			scale_.z = startScale_.z + s;
			icon_.transform.localScale = scale_;
			
			if( (false == effectCreated_) && (scale_.x > 1.4f) )
			{
				effectCreated_ = true;
				createEffect();
			}

			count_ += Time.deltaTime;
			if( count_ > EffectTime )
			{
				icon_.transform.localScale = startScale_;
				yield break;
			}
			
			yield return 0;
		}
	}

	/// <summary>
	/// punch clamps time to 0..1 and returns a sine with a 0.3 s period whose size halves every 0.1
	/// s.
	/// </summary>
	public static float punch( float amplitude, float time )
	{
		time = Mathf.Clamp01(time);
		float period = 0.3f;
		return amplitude * Mathf.Pow( 2.0f, -10.0f * time ) * Mathf.Sin( time * 2.0f * Mathf.PI / period );
	}

	void createEffect()
	{
		Color col = new Color( 1.0f, 1.0f, 0.0f );

		// Ten effect0 clones with red 1, blue 0 and a random green between 20/255 and 160/255.
		for( int i=0; i<10; i++ )
		{
			col.g = UnityEngine.Random.Range( 20.0f/255.0f, 160.0f/255.0f );

			var go = Instantiate(effect0Prefab_) as GameObject;
			go.GetComponent<SimpleSprite>().SetColor(col);
			go.transform.parent = this.transform;
			go.transform.localPosition = EffectPos;
		}
		
		// Then five effect1 clones with green 1 and a random red; all clones sit at EffectPos
		// under this object.
		col.g = 1.0f;
		
		for( int i=0; i<5; i++ )
		{
			col.r = UnityEngine.Random.Range( 20.0f/255.0f, 160.0f/255.0f );
			
			var go = Instantiate(effect1Prefab_) as GameObject;
			go.GetComponent<SimpleSprite>().SetColor(col);
			go.transform.parent = this.transform;
			go.transform.localPosition = EffectPos;
		}
	}
}
