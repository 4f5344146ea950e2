/*
 * Plays the drum system sound while a UISlider is dragged, once each time the value has moved more
 * than tick_ from where the last sound played.
 */
using UnityEngine;

public class SESlider : MonoBehaviour {
	
	UISlider slider_;
	float tick_;
	float prevPos_;
	
	AudioSource se_;

	public void setTick( int numItems )
	{
		if( numItems > 0 ){
			// Odd counts are rounded up to even: 5 items give a tick of 1/6, and 4 give 1/4. Zero
			// or a negative count gives 1, so a move must then exceed 1.
			if( (numItems&1) == 1 ){
				numItems = numItems+1;
			}
			tick_ = 1.0f/numItems;
		}else{
			tick_ = 1.0f;
		}
	}

	void Awake()
	{
		tick_ = 0.1f;
	}

	void Start ()
	{
		// AudioDB's System category must already be created by Start, or there is no array to read
		// the sound from.
		se_ = GameContext.instance.mAudioDB.get( AudioDB.Category.System, (int)AudioDB.System.drum );
	
		slider_ = GetComponent<UISlider>();
		prevPos_ = slider_.Value;
		slider_.AddValueChangedDelegate(new EZValueChangedDelegate(OnSliderChanged));
	}
	
	void OnSliderChanged(IUIObject obj)
	{
		float diff = Mathf.Abs(prevPos_ - slider_.Value);
		if( diff > tick_ ){
			// magic:AudioDB.System.drum
			ObjectUtil.PlayOneShot( se_ );
			prevPos_ = slider_.Value;
		}
	}
}
