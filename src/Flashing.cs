/*
 * Fades a UIButton's alpha along a looping AnimationCurve while active_ is set, and turning it off
 * restores full opacity. After the last key, time wraps to 0, not to the first key's time.
 */
using System;using UnityEngine;public class Flashing:MonoBehaviour{public AnimationCurve curve_;public bool active_;private UIButton btn_;private float time_;private Keyframe last_;private Keyframe first_;void Awake(){btn_=GetComponent<UIButton>();}
void Start(){first_=curve_.keys[0];last_=curve_.keys[curve_.keys.Length-1];time_=first_.time;}
public void setAcitve(bool flag){active_=flag;if(!flag){btn_.Color=new Color(1.0f,1.0f,1.0f,1);}}
void Update(){if(!active_)return;btn_.Color=new Color(1.0f,1.0f,1.0f,curve_.Evaluate(time_));time_+=Time.deltaTime;if(time_>last_.time){time_=0;}}}
