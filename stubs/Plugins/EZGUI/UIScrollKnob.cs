// Stands in for the EZ GUI plug-in: UIScrollKnob, the knob of a UISlider.
public class UIScrollKnob : UIButton
{
}
