/*
 * Animates three arrow sprites as a repeating chase. startEffect shows all arrows transparent,
 * lights arrow 2, plays a sound and starts a coroutine. Every 0.25 s the coroutine lights the
 * previous arrow, in the order 2, 1, 0, 2 and so on, with another sound, while every frame fades
 * each arrow. endEffect stops the coroutine and hides the arrows, and Start hides them at first.
 */
using UnityEngine;
using System.Collections;

public class FarmStalkBreedArrow : MonoBehaviour
{
	//----------------------------------------------------------------
	// 定数
	//----------------------------------------------------------------

	static readonly Color Transparent = new Color32( 255, 255, 255, 0 );
	
	const float StepTime = 0.25f;
	/// <summary>
	/// Alpha removed each frame rather than per second, so a fully lit arrow fades out over 20
	/// frames.
	/// </summary>
	const float StepValue = 0.05f;
	
	//----------------------------------------------------------------
	// メンバ
	//----------------------------------------------------------------
	
	public SimpleSprite[] arrows_ = new SimpleSprite[3];
	public GameObject se_yajirushi_;

	float[] transparent_ = new float[3];

	float count_;
	int index_;
	AudioSource se_;

	void Start()
	{
		setActive( false );
	}

	public void startEffect()
	{
		count_ = 0.0f;
		index_ = 2;
		for( int i=0; i<3; i++ )
		{
			arrows_[i].SetColor( Transparent );
			arrows_[i].gameObject.SetActive(true);
			transparent_[i] = 0.0f;
		}

		transparent_[2] = 1.0f;

		se_ = se_yajirushi_.GetComponent<AudioSource>();
		ObjectUtil.PlayOneShot( se_ );
		
		StartCoroutine(updateEffect());
	}
	
	public IEnumerator updateEffect()
	{
		while( true )
		{
			count_ += Time.deltaTime;

			if( count_ > StepTime )
			{
				// Subtracting instead of resetting keeps the leftover time, so steps stay on a
				// 0.25 s rhythm.
				count_ -= StepTime;
				index_ --;
				if( index_ < 0 )
				{
					index_ = 2;
				}

				transparent_[index_] = 1.0f;
				
				ObjectUtil.PlayOneShot( se_ );
			}

			for( int i=0; i<3; i++ )
			{
				Color col = Transparent;
				// The alpha is applied before fading, so a newly lit arrow shows at full opacity
				// for one frame.
				col.a = transparent_[i];
				arrows_[i].SetColor( col );

				transparent_[i] = Mathf.Clamp01( transparent_[i] - StepValue );
			}

			yield return 0;
		}
	}

	public void endEffect()
	{
		StopAllCoroutines();
		setActive( false );
	}

	public void setActive( bool enable )
	{
		for( int i=0; i<3; i++ )
		{
			arrows_[i].gameObject.SetActive(enable);
		}
	}
	
	/// <summary>
	/// Colors set here last only until the running coroutine sets them again on its next frame.
	/// </summary>
	public void setColor( Color color )
	{
		for( int i=0; i<3; i++ )
		{
			arrows_[i].SetColor( color );
		}
	}
}
