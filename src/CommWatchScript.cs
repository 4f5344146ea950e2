/*
 * Drives a gauge from mPer. It rotates the gauge by 360 degrees times the clamped fraction, fades
 * a tint in as the fraction falls below one half, and pulses the tint's green channel while the
 * fraction is above zero.
 */
using UnityEngine;

public class CommWatchScript : MonoBehaviour {

	public GameObject mGauge;
	public GameObject[] mGaugeSprite;
	public Material[] mMaterial;
	int totalMaterial;

	float mSin;
	public float mPer = 1.0f;
	Vector3 gaugePos = Vector3.zero;
	
	public Color mColor = Color.red;
	
	// Use this for initialization
	void Start () {
        totalMaterial = mGaugeSprite.Length;
		for(int i=0;totalMaterial>i;i++)
		{
			mMaterial[i] = mGaugeSprite[i].GetComponent<Renderer>().material;
		}
	}
	
	// Update is called once per frame
	void Update () {
		float p = mPer;
		float d = 0;
		if(p>1.0f) p = 1.0f;
		if(0.0f>p) p = 0.0f;
		
		// アルファはみせる時が50%からの時点だからゲージ量が５０％以降で１以下で見せる
		if(p>0.5f)
		{
			gaugePos.z = -1.6f;
		}else{
			gaugePos.z = -1.4f;
			// Alpha rises from 0 at one half to 1 when the gauge is empty; for example, p = 0.25
			// gives 0.5.
			d = (0.5f-p)*2.0f;
		}
		mColor.a = d;
		
		if(0.0f>=p)
		{
			mColor.g = 0.0f;
		}else{
			mSin += 0.19634955f;
			mColor.g = (Mathf.Sin(mSin)+1.0f)*0.125f;
		}

		for(int i=0;totalMaterial>i;i++)
		{
			mMaterial[i].SetColor("_Color",mColor);
		}

		mGauge.transform.localPosition = gaugePos;


		mGauge.transform.eulerAngles = new Vector3(0.0f,0.0f,360.0f*p);
		
	}
	public void setGauge(float per)
	{
		mPer = per;
	}
}
