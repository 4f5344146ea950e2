/*
 * Pulses a SpriteText's red channel along a looping AnimationCurve while active_ is set, with
 * green and blue at zero. Turning it off fixes a dark red. After the last key, time wraps to 0.
 */
using System;using UnityEngine;public class FlashingSprite:MonoBehaviour{public AnimationCurve curve_;public bool active_;private SpriteText btn_;private float time_;private Keyframe last_;private Keyframe first_;void Awake(){btn_=this.GetComponent<SpriteText>();}
void Start(){first_=curve_.keys[0];last_=curve_.keys[curve_.keys.Length-1];time_=first_.time;}
public void setAcitve(bool flag){active_=flag;if(!flag){btn_.Color=new Color(0.3294118f,0.0f,0.0f,1f);}}
void Update(){if(!active_)return;btn_.Color=new Color(curve_.Evaluate(time_),0.0f,0.0f,1f);time_+=Time.deltaTime;if(time_>last_.time){time_=0;}}}
