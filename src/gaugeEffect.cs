/*
 * Animates a vertical gauge toward the fraction getSendNum/needNum. moveGauge stores the target
 * rounded to two places and whether it rises or falls. Update then grows or shrinks the object's y
 * scale for at most moveSpeed seconds, snaps it to the target, and asks the MixHorse given to
 * setData for the up or down sound effect.
 */
using UnityEngine;
using System;

public class gaugeEffect : MonoBehaviour
{
	Vector3		gaugeScale =  new Vector3(1.0f,1.0f,1.0f);
	double		gaugeNum = 0.0;
	double		nextGaugeNum = 0.0;
	float		moveSpeed = 1.0f;
	bool		moveFlag = false;
	bool		oneceFlag = false;
	MixHorse	data=null;
	float		addNum;
	float		moveTime = 0;
	bool		addFg=false;
	// Use this for initialization
	void Start ()
	{
		Vector3 init = new Vector3(1.0f,0.0f,1.0f);
		gaugeNum = 0.0;
		nextGaugeNum = 0.0;
		gaugeScale = init;
		moveFlag = false;
		gameObject.transform.localScale=init;
	}
	
	public void setData(MixHorse horseData)
	{
		data = horseData;
	}
	
	public void moveGauge(int getSendNum, int needNum){
	
 		// For example, 1 of 3 gives 0.33 and 2 of 3 gives 0.67; a needNum of 0 makes the double
 		// division yield infinity or NaN rather than throw.
 		nextGaugeNum = Math.Round((double)getSendNum / (double)needNum,2,MidpointRounding.AwayFromZero);
		addNum = (float)nextGaugeNum - (float)gaugeNum;

		if(addNum > 0)
		{
			addFg = true;
		}
		else
		{
			addFg = false;
		}
		
		// The target is recorded at once, so a later call measures its change from here even if
		// the current animation has not finished.
		gaugeNum = nextGaugeNum;
		
		moveTime = 0.0f;
		moveFlag = true;
	}
	
	// Update is called every frame, if the MonoBehaviour is enabled.
	void Update ()
	{
		if(moveFlag)
		{
			moveTime += Time.deltaTime;
			
			// The increment grows with elapsed time, so the gauge speeds up as it moves; for
			// example, addNum 0.5 at moveTime 0.1 adds 0.05 that frame.
			gaugeScale.y += addNum*moveTime;
			//代入
			gameObject.transform.localScale = gaugeScale;

			
			//加算
			if(addFg)
			{
				//終了
				 if(moveTime >= moveSpeed || gaugeScale.y >= (float)nextGaugeNum)			//移動が終了時
				{
					// Finishes when the target is reached or moveSpeed (one second) has passed,
					// and snaps to the exact target in either case.
					gaugeScale.y = (float)nextGaugeNum;
					//最終的に代入
					gameObject.transform.localScale = gaugeScale;
					
					if(data != null)
					{
						data.paramUpSE();
					}
					moveFlag = false;
				}

			}
			else
			{
				//終了
				 if(moveTime >= moveSpeed || gaugeScale.y <= (float)nextGaugeNum)			//移動が終了時
				{
					// The down sound plays only if the scale differs from the target at the moment
					// the animation finishes.
					if(data != null && gaugeScale.y != nextGaugeNum)
					{
						data.paramDownSE();
					}	
					
					gaugeScale.y = (float)nextGaugeNum;
					//最終的に代入
					gameObject.transform.localScale = gaugeScale;
					moveFlag = false;
				}
			}
		}
		
	}
}
