/*
 * Drives a power meter of red, blue, green and blank bars, plus a strip of rank markers. Start
 * sizes each colored bar from its match group's mHorsePowTo and sizes the blank bar from the red
 * one. A coroutine then sets the rank textures and initFlag. changePower sets a blank width target
 * and, when the rank changes, a strip x target. Update moves both toward their targets for about
 * one second, then snaps them and shows bars by rank.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RankMaterview : MonoBehaviour {

	public AutoSprite powerRed;
	public AutoSprite powerBlue;
	public AutoSprite powerGreen;
	public AutoSprite powerBlank;
	public AutoSprite rank1;
	public AutoSprite rank2;
	public AutoSprite rank3;
	public GameObject ranks;
	public Transform ranksTransform;
	public Vector3 ranksPos;
	
	private float ranksNext;
	
	public Scene_VsDataHorseEntry scene;
	/// <summary>
	/// Width per power point, so a group with mHorsePowTo 10 gets a 300-wide bar.
	/// </summary>
	private float oncePowerWidth = 30;
	private int redMax;
	private int greenMax;
	private int blueMax;
	private float time;
	private GameStatic gsx;
	private List<_NetTask.DMatchGroup> groupeList;
	private float blankDefault = 14;
	private bool initFlag = false;
	public bool changeFlag = false;
	private bool moveFlag = false;
	private int horseAverageOld;
	private int horseAverageNew;
	private float powerMoveSpeed = 1f;
	private float ranksMoveSpeed = 1f;
	
	private float widthNext;
	private float widthNow;
	private float widthDifference;
	private int nextAverage;
	private int fromAverage;
	
	/// <summary>
	/// Strip x targets indexed by the value getRank returns, so only ranks 0 to 2 fit.
	/// </summary>
	private List<float> rankPos_x;
	private float movePosValue;
	private float movePosValueNow;
	private float moveTime;
	
	
	
	void Start () {
		gsx = GameStatic.instance;
		groupeList = new List<_NetTask.DMatchGroup>();
		rankPos_x = new List<float>{-445,-555,-665};
		
		groupeList = gsx.vsDataParam.MGroup;
		
		for (int i = 0; i < groupeList.Count; i++) {
			_NetTask.DMatchGroup saisuuGroup = groupeList[i];
			
			// Group 1 feeds red, 2 blue and 3 green. Any other group number is ignored, which
			// leaves that bar's max at 0 and its bar unsized.
			switch (saisuuGroup.mGroup){
				case 1:
					redMax = (int)saisuuGroup.mHorsePowTo;
					powerRed.SetSize(redMax*oncePowerWidth,88);
					break;
				case 2:
					blueMax = (int)saisuuGroup.mHorsePowTo;
					powerBlue.SetSize(blueMax*oncePowerWidth,88);
					break;
				case 3:
					greenMax = (int)saisuuGroup.mHorsePowTo;
					powerGreen.SetSize(greenMax*oncePowerWidth,88);
					break;
			}
		}
		ranksPos = ranksTransform.position;
		
		powerBlank.SetSize(redMax*oncePowerWidth+blankDefault,88);
		widthNow = redMax*oncePowerWidth;
		movePosValueNow = -670;
		Debug.Log("*************init_setwidth ="+(redMax*oncePowerWidth).ToString());
		StartCoroutine(initMater());
	}
	
	IEnumerator initMater(){
		// Waits only for a non-empty list, then reads its first three entries.
		while(scene.rankTexture_List.Count == 0){
			yield return null;	
		}
		rank1.GetComponent<Renderer>().material.mainTexture = scene.rankTexture_List[0];
		rank2.GetComponent<Renderer>().material.mainTexture = scene.rankTexture_List[1];
		rank3.GetComponent<Renderer>().material.mainTexture = scene.rankTexture_List[2];
		initFlag = true;
	}
	
	public void changePower(int average){
		
		// The previous target decides whether the rank changed; it is 0 before the first call.
		fromAverage = nextAverage;
		
		if(gsx.vsDataParam.getRank(fromAverage) != gsx.vsDataParam.getRank(average)){
			changeRank(gsx.vsDataParam.getRank(fromAverage),gsx.vsDataParam.getRank(average));
		}				
		nextAverage = average;
	
		// Blank width is the red width less the average's share, e.g. redMax 10 and average 4 give
		// 300 - 120 = 180.
		widthNext = calcSetWidth(average);
		widthDifference = getDifferenceWidth(widthNext);
		
		// Restarts the one-second animation and shows all bars; setMultiActive hides some of them
		// when it ends.
		time=0;
		changeFlag = true;
		powerGreen.gameObject.SetActive(true);
		powerBlue.gameObject.SetActive(true);
		powerRed.gameObject.SetActive(true);
	}
	
	private void changeRank(int rank_from,int rank_to){
		
		moveTime = 0;
		
		ranksNext = rankPos_x[rank_to];
		Debug.Log("befor="+movePosValueNow.ToString()+":after="+ranksNext.ToString());
		
		movePosValue = 0; 
		// Signed distance to the target, e.g. from -670 to -555 gives +115, which is covered over
		// ranksMoveSpeed seconds.
		if(movePosValueNow > ranksNext){
			movePosValue = System.Math.Abs(movePosValueNow - ranksNext)*-1;
		}else{
			movePosValue = System.Math.Abs(ranksNext - movePosValueNow);
		}
		Debug.Log("movePosValue="+movePosValue.ToString());
		moveFlag = true;
	}
	
	private void setRanksWidth(float width){
		ranksPos.x += width;
		movePosValueNow += width;
		ranksTransform.position = ranksPos;
	}
	
	private float calcSetWidth(int average){
		
		float setWidth = 0;
		setWidth = redMax * oncePowerWidth - average * oncePowerWidth;
		return setWidth;
	}
	
	private float getDifferenceWidth(float widthNext){
		float widthDifference = 0;
		if(widthNow < widthNext){
			widthDifference = widthNext - widthNow;
		}else{
			widthDifference = widthNow - widthNext;	
		}
		return widthDifference;
	}
	
	private void setMultiActive(int average){
		
		int rank = 0;
		// getRank is zero-based, so the +1 makes it 1 to 3; any other value leaves the bars as
		// they are.
		rank = gsx.vsDataParam.getRank(average)+1;
		switch(rank){
		case 1:
			powerGreen.gameObject.SetActive(true);
			powerBlue.gameObject.SetActive(true);
			powerRed.gameObject.SetActive(true);
			break;
		case 2:
			powerGreen.gameObject.SetActive(true);
			powerBlue.gameObject.SetActive(true);
			powerRed.gameObject.SetActive(false);
			break;
		case 3:
			powerGreen.gameObject.SetActive(true);
			powerBlue.gameObject.SetActive(false);
			powerRed.gameObject.SetActive(false);
			break;
		}
		
	}
	
	private void setWidth(float width){
		powerBlank.SetSize(width+blankDefault,88);
	}
	
	
	// Update is called once per frame
	void Update () {
		if(initFlag){
			if(changeFlag){
				time += Time.deltaTime;
				
				if(widthNow < widthNext){
					// With powerMoveSpeed 1, moving widthDifference per second covers the gap in
					// about one second.
					widthNow += widthDifference*(powerMoveSpeed*Time.deltaTime);
					setWidth(widthNow);
				}else if(widthNow > widthNext){
					widthNow -= widthDifference*(powerMoveSpeed*Time.deltaTime);
					setWidth(widthNow);
				}else{
					
				}
				
				// powerMoveSpeed doubles as the duration, and snapping here removes any frame-step
				// overshoot.
				if(time>=powerMoveSpeed){
					setWidth(widthNext);
					setMultiActive(nextAverage);
					changeFlag = false;
				}
			}
		}
		
		if(moveFlag){
			moveTime += Time.deltaTime;
			// setRanksWidth adds the same per-frame step to movePosValueNow, so later distances
			// start from it.
			setRanksWidth(movePosValue*(ranksMoveSpeed*Time.deltaTime));
			if(moveTime >= ranksMoveSpeed){
				
				// Snaps the strip and the tracker to the exact target so frame timing errors do
				// not build up across moves.
				movePosValueNow = ranksNext;
				ranksPos.x = ranksNext;
				ranksTransform.position = ranksPos;
				moveFlag = false;
			}
		}
	}
}
