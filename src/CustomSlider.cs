/*
 * Resizes the knob of a UIScrollList's slider so its width reflects the share of the content that
 * is visible, along the axis chosen by vertical_.
 */
using UnityEngine;

[RequireComponent(typeof(UIScrollList))]
public class CustomSlider : MonoBehaviour {
  public const float minKnobSize_ = 20.0f;
  public bool vertical_ = false;

  public void setSliderSize(){
        UIScrollList scroll = GetComponent<UIScrollList>();
        UISlider slider = scroll.slider;

        if(null != slider){
            // An empty list gets a zero-size knob; otherwise calcKnobSize supplies the size, and
            // half of it is kept as the knob's stop distance from the edges.
            float size = (0 >= scroll.Count)?(0):(calcKnobSize(scroll, slider));
            
            UIScrollKnob knob =  slider.GetKnob();
            if(null != knob){
                knob.SetSize(size, knob.height);
            }
            slider.knobSize = new Vector2(size, slider.knobSize.y);
            slider.stopKnobFromEdge = size * 0.5f;

            slider.SetSize(slider.width, slider.height);
        }
  }

  float calcKnobSize(UIScrollList scroll, UISlider slider){
    float scrollAreaSize = vertical_ ? scroll.viewableArea.y : scroll.viewableArea.x;
    if( scroll.ContentExtents < scrollAreaSize ){
      return 0.0f;
    }
    // E.g. width 200, visible 100 and content 400 give 50; results clamp to at least 20 and at
    // most the slider width, and content shorter than the view gives 0.
    float result = slider.width * scrollAreaSize / scroll.ContentExtents;
    if( result < minKnobSize_ ){
      result = minKnobSize_;
    }
    else if( slider.width <= result ){
      result = slider.width;
    }
    return result;
  }
}
