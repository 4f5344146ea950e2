/*
 * Shows a memento title banner and fades it out. setUp shows or hides the panel and resets the
 * timers. update, called each frame, waits 3 s and then lowers the alpha of the background and
 * both texts from 1 to 0 over one second; while hidden it does nothing.
 */
using System;

[Serializable()]
public class maskPanel
{

	public UnityEngine.GameObject mMaskPanel;
	public SpriteText maskScript;			
	public SpriteText maskRareScript;		

	private bool mIsDisp;
	private float mCount;
	private float mWait;

	public void setUp(bool isDisp)
	{
		mMaskPanel.SetActive(isDisp);
		mIsDisp = isDisp;
		mCount = 1.0f;
		mWait = 3.0f;

	}
	
	public void update()
	{
		if (mIsDisp)
		{
			mWait -= UnityEngine.Time.deltaTime;
			if (0.0f > mWait)
			{
				mCount -= UnityEngine.Time.deltaTime;
				//배경판 사라지도록
				if (0.0f > mCount)
				{
					mCount = 0.0f;
				}
			}
			
			// Alpha follows mCount, which is clamped at 0 and stays at 1 during the 3 s wait.
			float	_alpha = mCount;
			UIAutoSprite _mask = mMaskPanel.GetComponent<UIAutoSprite>();
			UnityEngine.Color	_maskColor = _mask.Color;
			_maskColor.a = _alpha;
			_mask.SetColor(_maskColor);
			//글자들 사라지도록
			SpriteText _maskScript = maskScript.GetComponent<SpriteText>();
			UnityEngine.Color _maskColor0 = _maskScript.Color;
			_maskColor0.a = _alpha;
			_maskScript.SetColor(_maskColor0);

			SpriteText _maskRareScript = maskRareScript.GetComponent<SpriteText>();
			UnityEngine.Color _maskColor1 = _maskRareScript.Color;
			_maskColor1.a = _alpha;
			_maskRareScript.SetColor(_maskColor1);
		}
	}
}
