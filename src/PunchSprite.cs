/*
 * Adds a colour offset to a sprite and fades it in and out along a rise-and-fall curve, then
 * restores the base colour when the animation ends. Both Start overloads feed the full Start,
 * which stores the sprite, base colour and offset and registers the animation.
 */
using UnityEngine;
using System;

public class PunchSprite : EZAnimation
{
	protected Color start;
	
	protected Color magnitude;
	
	protected SpriteRoot sprite;
	
	protected Color temp;
	
	protected float factor;
	
	public PunchSprite()
	{
		type = EZAnimation.ANIM_TYPE.PunchSprite;
	}
	
	public override object GetSubject()
	{
		return sprite;
	}
	
	public override void _end()
	{
		if(sprite!=null)
		{
			// Putting back the base colour means a stopped punch leaves no tint behind.
			sprite.SetColor (start);
		}
		
		base._end ();
	}
	
	protected override void WaitDone()
	{
		base.WaitDone();
		
		// Re-read here so the punch starts from the colour the sprite has when the delay ends.
		start = sprite.color;
	}
	
	protected override void DoAnim()
	{
		if(sprite==null)
		{
			_stop();
					return;
		}
		
		// Maps progress 0..1 to -1..1 and squares it; after the flip below, progress 0 gives 0,
		// 0.5 gives 1 and 1 gives 0 again.
		factor = 2f * timeElapsed / interval - 1f;
		factor *= factor;
		
		// flip it around so it starts at 0, goes to 1, then back to 0
		factor = 1f - factor;
		
		temp.r = start.r + magnitude.r * factor;
		temp.g = start.g + magnitude.g * factor;
		temp.b = start.b + magnitude.b * factor;
		temp.a = start.a + magnitude.a * factor;

		sprite.SetColor (temp);
	}
	
	public static PunchSprite Do(SpriteRoot sub, Color mag, float dur,float delay,
						 EZAnimation.CompletionDelegate startDel,
						EZAnimation.CompletionDelegate del)
	{
		PunchSprite ps = (PunchSprite)EZAnimator.instance.GetAnimation (EZAnimation.ANIM_TYPE.PunchSprite);
		ps.Start (sub, mag, dur, delay, startDel, del);
		return ps;
	}
	
	public override bool Start(GameObject sub,AnimParams parms)
	{
		if(sub==null)
			return false;
		
		sprite = (SpriteRoot)sub.GetComponent(typeof(SpriteRoot));
		if(sprite==null)
			return false;
		
		pingPong = parms.pingPong;
		restartOnRepeat = parms.restartOnRepeat;
		repeatDelay = parms.repeatDelay;
		// Transition settings only set the alpha strength; red, green and blue always get an
		// offset of 1.
		Color val = Color.white;
		val.a = parms.floatVal;
	
		Start(sprite,sprite.color,val,
				parms.duration,parms.delay,null,
				new EZAnimation.CompletionDelegate(parms.transition.OnAnimEnd));
	
		return true;	
	}
	
	public void Start(SpriteRoot sprite, Color mag, float dur,float delay,
						 EZAnimation.CompletionDelegate startDel,
						EZAnimation.CompletionDelegate del)
	{
		if (sprite == null) {
			return;
		}
			
		Start (sprite, sprite.color, mag, dur, delay, startDel, del);
	}

	public void Start(SpriteRoot sprt, Color begin, Color mag, float dur,float delay,
						 EZAnimation.CompletionDelegate startDel,
						EZAnimation.CompletionDelegate del)
	{
		sprite = sprt;
		start = begin;
		
		// A negative channel becomes a random value between 1 and its size, so -3 gives 1 to 3;
		// alpha is never randomised.
		if(mag.r<0) mag.r = UnityEngine.Random.Range(1f,-mag.r);
		if(mag.g<0) mag.g = UnityEngine.Random.Range(1f,-mag.g);
		if(mag.b<0) mag.b = UnityEngine.Random.Range(1f,-mag.b);
		
		magnitude = mag;
		
		m_mode = ANIM_MODE.By;
		duration = dur;
		m_wait = delay;
		completedDelegate = del;
		startDelegate = startDel;
		
		StartCommon();
		EZAnimator.instance.AddAnimation(this);
	}
}
