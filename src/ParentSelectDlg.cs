/*
 * A dialog for choosing one sire and one dam: Start labels the child radio buttons with horse
 * names, and Update records each frame which button is selected in each group.
 */
using UnityEngine;

public class ParentSelectDlg : MonoBehaviour {
	public delegate void ClickHandler(GameObject gob);
	public _NetTask.HorseData[] mSire;
	public _NetTask.HorseData[] mDam;

	public ClickHandler OnClickYes;
	public ClickHandler OnClickNo;

	public int mSireIndex = 0;
	public int mDamIndex = 0;

	private UIRadioBtn[] mSireBtns;
	private UIRadioBtn[] mDamBtns;

	public string Text_Dlg
	{	
		set
		{
			Transform textObj = transform.Find( "Text_Dlg" );
			SpriteText t = textObj.GetComponent< SpriteText >();
			t.Text = value;
		}
	}

	// Use this for initialization
	void Start ()
	{
		// Each button array is sized by its horse array, so every button in a group needs a
		// matching horse entry.
		mSireBtns = new UIRadioBtn[mSire.Length];
		mDamBtns = new UIRadioBtn[mDam.Length];
		UIRadioBtn[] btns = GetComponentsInChildren< UIRadioBtn >(true);
		int sireCnt = 0;
		int damCnt = 0;
		for(int i=0;i<btns.Length;i++)
		{
			// Radio group 1 takes sire names in child order; any other group takes dam names, e.g.
			// three group-1 buttons use mSire[0] to mSire[2].
			if( btns[i].radioGroup == 1 )
			{
				btns[i].Text = mSire[ sireCnt ].mName;
				mSireBtns[ sireCnt ] = btns[i];
				sireCnt++;
			}
			else
			{
				btns[i].Text = mDam[ damCnt ].mName;
				mDamBtns[ damCnt ] = btns[i];
				damCnt++;
			}
		}
	}

	// Update is called once per frame
	void Update () {
		// Stays -1 when no sire button is on; otherwise it is the first checked button's position,
		// which is also that horse's index in mSire.
		int sireIndex = -1;
		for( int i=0;i<mSireBtns.Length;i++)
		{
			UIRadioBtn btn = mSireBtns[i];
			if( btn.Value )
			{
				sireIndex = i;
				break;
			}
		}
		mSireIndex = sireIndex;
	
		int damIndex = -1;
		for( int i=0;i<mDamBtns.Length;i++ )
		{
			UIRadioBtn btn = mDamBtns[i];
			if( btn.Value )
			{
				damIndex = i;
				break;
			}
		}
		mDamIndex = damIndex;
	}
}
