/*
 * Tracks how many of one item the player has chosen (itemNum) against the stock in useitem.mNum.
 * The plus, all-plus and minus handlers keep the count between zero and that stock. Update redraws
 * a "count/stock" label every frame, and once the count reaches the stock it shows the noItem
 * marker instead.
 */
using UnityEngine;

public class MixHorseCard : MonoBehaviour
{
	public GameObject		noItem;
	public SpriteText		numText_ng;
	public SpriteText		numText_ok;
	
	public DepotItem 		cardHorse;
	public _NetTask.ObjectData		useitem;
	public bool			horseObject;
	
	public int				itemNum = 0;
	public int				limitNum;
	public SimpleSprite		cardTex;
	public UIButton			btn_;

	void Start()
	{
		if(btn_ != null)
		{
			AudioDB audio = GameContext.instance.mAudioDB;
			AudioSource source = audio.get(AudioDB.Category.System, (int)AudioDB.System.kettei);
			btn_.soundOnClick = source;
		}
	}
	
	public void onClickPlusButton(IUIObject obj)
	{
		// The count stops at the stock, so repeated presses at 5 of 5 do nothing.
		if(itemNum < useitem.mNum)
		{
			itemNum++;
		}
	}	

	public void onClickAllPlusButton(IUIObject obj)
	{
		if(itemNum != useitem.mNum)
		{
			// Jumps straight to the full stock in one step; for example, 2 of 5 adds 3.
			int num = (int)useitem.mNum - itemNum;
			itemNum += num;
		}
	}
	
	public void onClickMinusButton(IUIObject obj)
	{		
		if(itemNum > 0)
		{			
			itemNum--;
		}
	}
	void Update()
	{
		if(useitem != null)
		{
			// For example, a count of 2 with a stock of 5 shows "2/5" in numText_ok, while 5 of 5
			// takes the branch below and writes "5/5" to numText_ng.
			if(useitem.mNum>itemNum)
			{
				noItem.SetActive(false);
				numText_ok.gameObject.SetActive(true);
				numText_ok.Text = itemNum+"/"+useitem.mNum;
			}
			else
			{
				noItem.SetActive(true);
				numText_ok.gameObject.SetActive(false);
				numText_ng.Text = itemNum+"/"+useitem.mNum;
			}
		}
	}
	
}
