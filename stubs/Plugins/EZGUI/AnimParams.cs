// Stands in for the EZ GUI plug-in: AnimParams, the settings of one animation of a transition.
public class AnimParams
{
	public float delay;
	public float duration;
	public bool pingPong;
	public bool restartOnRepeat;
	public float repeatDelay;
	public float floatVal;
	public EZTransition transition;		// told (OnAnimEnd) when the animation ends
}
