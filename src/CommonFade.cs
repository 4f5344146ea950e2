/*
 * When started, fades the renderer's first material from transparent white to opaque white. stop
 * snaps the material to white, fades it back to transparent, then destroys the object. The Lerp
 * rate is the elapsed seconds, so each fade lasts just over one second.
 */
using UnityEngine;
using System.Collections;

public class CommonFade : MonoBehaviour {

	private const float FadeTime = 1.0f;
	private const float InvFadeTime = 1.0f;

	private static readonly Color Transparent = new Color( 1, 1, 1, 0 );

	void Start()
	{
		StartCoroutine( this.fade(Transparent , Color.white, false ) );
	}

	
	private System.Collections.IEnumerator fade( Color from, Color to, bool destroy )
	{
		float count_ = 0;
		float rate = 0;
		
		while( true ){
			rate = count_ * FadeTime;
			
			this.GetComponent<Renderer>().materials[0].color = Color.Lerp( from, to, rate );
			
			count_ += Time.deltaTime;
			if( count_ > InvFadeTime ){
				if( destroy ){
					Destroy( this.gameObject );
				}
				break;
			}
			yield return 0;
		}
	}

	public void stop()
	{
		this.StopAllCoroutines();
		this.GetComponent<Renderer>().material.color = Color.white;
		StartCoroutine( this.fade( Color.white, Transparent ,true ) );
	}
}
