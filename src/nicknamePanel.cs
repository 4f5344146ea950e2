/*
 * Types out an owner nickname one character at a time, with shake, spark effects and sound scaled
 * by a rarity level. restart must be called after text and both rarity fields are set; it centres
 * the text, clears progress and chooses the level. proc is called each frame: level 0 just shows
 * the whole text, while levels 1 and 2 wait briefly and then reveal characters.
 */
using UnityEngine;
using System;

[Serializable()]
public class nicknamePanel
{
	public GameObject nicknameEffectPrefab;

	public string text;
	private string mText;
	public SpriteText nameScrpt;

	public GameObject namePanelObj;
	private float mCount = 0.0f;
	private int mID = 0;
	private int mRepeatCount = 0;

	private Vector3 mSpritePos;
	private Vector3 mLocalScale;
	private Vector3 mScale;

	private bool isInit = false;

	private float quake = 4.0f;

	private float quakeRot;

	private float mWait;
	private float mCenterBias;

	private float countLimit = 0.05f;

	/// <summary>
	/// Rarities supplied by the owner panel; restart turns them into mRarity.
	/// </summary>
	public int mRarityprefix = 0;
	public int mRaritysafix = 0;
	int mRarity;
	
	nicknamePanel() 
	{
		mText = string.Empty;
		mCount = 0;
		mID = 0;
		isInit = false;
	}

	/// <summary>
	/// Levels 1 and 2 wait 0.25 s, then add one character each time more than countLimit (0.05 s)
	/// has built up, so a 6-character name completes about 0.3 s after the wait.
	/// </summary>
	public void proc()
	{
		switch (mRarity)
		{
		case 0:		//通常
			nameScrpt.Text = text;
			break;
		case 1:		//キラ
			{
				if (0.25f > mWait)
				{
					mWait += Time.deltaTime;
					return;
				}
				
				if (!isInit)
				{
					// The resting position is captured on the first active frame and every frame
					// starts from it, so the shake offset below lasts only for the frame a
					// character appears.
					mSpritePos = namePanelObj.transform.position;
					isInit = true;
				}
				Vector3 tPos = mSpritePos;
				
				mCount += Time.deltaTime;
				if (mCount > countLimit)
				{
					mID += 1;
					if (text.Length >= mID)
					{
						mText = text.Substring(0, mID);
						mCount = 0;
						
						nameScrpt.Text = mText;
						float wtext = nameScrpt.GetWidth( mText );
						
						// Level 1 spawns 6 effects per character with count 0.25; level 2 spawns
						// 12 with count 1.25.
						for (int ii = 0; ii < 6; ii ++)
						{
							GameObject effect = GameObject.Instantiate(nicknameEffectPrefab) as GameObject;
							effect.transform.parent = nameScrpt.transform;
							effect.GetComponent<NicknameEffectScript>().mWbias = wtext;
							effect.GetComponent<NicknameEffectScript>().mCount = 0.25f;
						}
						
						// The shake moves the panel by quake (4 units) in a random direction.
						quakeRot = UnityEngine.Random.value * Mathf.PI * 2.0f;
						tPos.x += Mathf.Sin(quakeRot) * quake;
						tPos.y += Mathf.Cos(quakeRot) * quake;
						
						// The sound plays on odd character counts: the 1st, 3rd, 5th and so on.
						if ((mID & 1) == 1)
						{
							RaceBeforeSetting.instance.RaceSEManager.play(RaceSEAudioManager.SE.Race);
						}
					}
					else
					{
						// Once the whole text is shown, mID keeps growing and mRepeatCount cycles
						// through 0..10; the displayed text no longer changes.
						mCount = 0;
						mRepeatCount += 1;
						if (mRepeatCount > 10)
						{
							mRepeatCount = 0;
						}
					}
				}
				
				namePanelObj.transform.position = tPos;
        	}
        	break;
        case 2:		//激キラ
        	{
            	if (0.25f > mWait)
				{
					mWait += Time.deltaTime;
					return;
				}
				
				if (!isInit)
				{
					mSpritePos = namePanelObj.transform.position;
					isInit = true;
				}
				
				Vector3 tPos = mSpritePos;
				
				mCount += Time.deltaTime;
				if (mCount > countLimit)
				{
					mID += 1;
					if (text.Length >= mID)
					{
						mText = text.Substring(0, mID);
						mCount = 0;
						
						nameScrpt.Text = mText;
						float wtext = nameScrpt.GetWidth( mText );
						for (int ii = 0; ii < 12; ii ++)
						{
							GameObject effect = GameObject.Instantiate(nicknameEffectPrefab) as GameObject;
							effect.transform.parent = nameScrpt.transform;
							effect.GetComponent<NicknameEffectScript>().mWbias = wtext;
							effect.GetComponent<NicknameEffectScript>().mCount = 1.25f;
						}
						
						quakeRot = UnityEngine.Random.value * Mathf.PI * 2.0f;
						tPos.x += Mathf.Sin(quakeRot) * quake;
						tPos.y += Mathf.Cos(quakeRot) * quake;
						
						if ((mID & 1) == 1)
						{
							RaceBeforeSetting.instance.RaceSEManager.play(RaceSEAudioManager.SE.Race);
						}
					}
					else
					{
						mCount = 0;
						mRepeatCount += 1;
						if (mRepeatCount > 10)
						{
							mRepeatCount = 0;
						}
					}
				}
				
				namePanelObj.transform.position = tPos;	
			}    
            break;
		}
	}
	
	/// <summary>
	/// text must hold at least one character, since Substring(0,1) throws on an empty string.
	/// </summary>
	public void restart()
	{
		//初文字目のみチェック
        string firstText = text.Substring(0,1);
        //獲得文字の横幅/2をとってオフセットとする
        mCenterBias = nameScrpt.GetWidth(text) * 0.5f;
        
        //スケール値を乗じたオフセットを計算する
        float scaleX = nameScrpt.transform.localScale.x;
        // The offset is half the text width times the x scale, e.g. width 200 at scale 0.5 sets
        // the local x to -50.
        mCenterBias *= scaleX;
        
		mID = 0;
		mCount = 0;
		mWait = 0f;
		mText = string.Empty;
		nameScrpt.Text = mText;
		
        // センタリングする為にオフセット分ずらす
		Vector3	pos = nameScrpt.transform.localPosition;
        pos.x = -mCenterBias;
		nameScrpt.transform.localPosition = pos;
		isInit = false;
		
        // ランク判定
        mRarity = 0;
        
        // Either rarity at 7 or more gives level 2 and at 5 or more gives level 1, otherwise 0;
        // e.g. prefix 6 with suffix 3 gives level 1.
        if( mRarityprefix >= 7 || mRaritysafix >= 7 ) {
            mRarity = 2;
        }else if( mRarityprefix >= 5 || mRaritysafix >= 5 ) {
            mRarity = 1;
        }
    }
}
