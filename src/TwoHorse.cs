/*
 * Flips between two horse images like a turning card. changeStart shows horseOne and arms the
 * loop. Each frame, Update advances changeTime and cangeScale narrows or widens the visible
 * image's x scale. Every second the flag omote switches which image is shown. stop ends the loop
 * and restores both images at defaultScale.
 */
using UnityEngine;

public class TwoHorse : MonoBehaviour {
	public GameObject horseOne;
	public GameObject horseTwo;
	
	private bool fg = false; 
	private float changeTime=0.0f;
	private bool omote = false;
	private float x = 0.0f;
	/// <summary>
	/// The flip itself always uses a y scale of 0.8; defaultScale only applies in changeStart and
	/// stop.
	/// </summary>
	private Vector3 defaultScale = new Vector3(0.8f,0.8f,1.0f);
	private float changeObject = 1.6f;
	// Use this for initialization
	void Start () 
	{
		
	}
	
	public void setDefaultScale(Vector3 scale)
	{
		defaultScale = scale;
	}

	public void changeStart()
	{
		omote = true;
		horseOne.transform.localScale = defaultScale;
		horseTwo.transform.localScale = new Vector3(0.0f,0.8f,1.0f);
		horseTwo.SetActive(false);
		// Starting at 0.5 begins mid-cycle, so horseOne first appears at its full 0.8 width and
		// then narrows.
		changeTime = 0.5f;
		fg = true;
	}
	
	public void stop()
	{
		fg = false;
		horseOne.SetActive(true);
		horseTwo.SetActive(true);
		horseOne.transform.localScale = defaultScale;
		horseTwo.transform.localScale = defaultScale;
	}
	
	private void cangeScale(float changeTiming)
	{
		if(omote)
		{
			horseOne.SetActive(true);
			horseTwo.SetActive(false);
			if(changeTime <= 0.5f)
			{	
				x = changeTiming;
			}
			else
			{	
				x = changeObject - changeTiming;
			}
			horseOne.transform.localScale = new Vector3(x,0.8f,1.0f);
		}
		else
		{
			horseOne.SetActive(false);
			horseTwo.SetActive(true);
			if(changeTime <= 0.5f)
			{	
				x = changeTiming;
			}
			else
			{	
				x = changeObject - changeTiming;
			}
			horseTwo.transform.localScale = new Vector3(x,0.8f,1.0f);
		}

	}
	
	// Update is called once per frame
	void Update ()
	{
		if(fg)
		{
			changeTime += Time.deltaTime;
			if(changeTime <= 1.0f)
			{
				// changeTiming is 1.6 times changeTime, so x rises from 0 to 0.8 over the first
				// half-second and falls back to 0 by 1.0; for example, changeTime 0.25 gives 0.4,
				// and 0.75 gives 1.6 - 1.2 = 0.4.
				cangeScale(changeObject*changeTime);	
			}
			else
			{
				// Past one second the cycle restarts from 0 and the other image takes over,
				// growing from zero width; the frame that crosses 1.0 does not rescale anything.
				changeTime = 0.0f;
				if(omote)
				{
					x=0.0f;
					omote = false;
				}
				else
				{
					x=0.0f;
					omote = true;
				}
			}
		}

		
	}
}
