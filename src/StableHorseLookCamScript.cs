/*
 * Turns and moves the main camera around a horse using the device compass. Each frame the camera
 * eases its look point toward the horse's head or body and aims at it. It then shifts from its
 * starting position by an angle taken from the heading change since Start. The compass is turned
 * on in Start and off in OnDestroy.
 */
using UnityEngine;


public class StableHorseLookCamScript : MonoBehaviour
{
    //! ターゲット.
    public	Transform		mTransform;
	public	Transform		mHeadTransform;
	
	Vector3 mCamPos = new Vector3 (0,0,0);
	Vector3 mCamTgtPos = new Vector3 (0,0,0);
	Vector3 mCamBasePos = new Vector3 (0,0,0);
	float	neckPos;
	public float	magInput;
	public float	magneticValue;
	public float	magVal;
	public float	magAngle;
	public float	BaseAngle;
	public float	useAngle;
	public float	magHead;
	public float	subVal;
	
	Vector3 mHorseTgtPos = new Vector3 (0,0,0);
	Vector3 mHorsePos = new Vector3 (0,0,0);

	public float	mul		   = -1.0f;	
	public float	mCamSpeed	= 0.05f;
	public float	mCamBaseSpeed	= 0.5f;
	//--------------------------------------
	void Awake (){
    }
    //--------------------------------------
	void Start()
	{
		mCamPos = Camera.main.transform.position;
		mCamTgtPos = mCamPos;
		mCamBasePos = mCamPos;
		mHorsePos = mTransform.position;
		mHorseTgtPos = mHorsePos;
		neckPos = mHorsePos.y;
		
		Input.compass.enabled = true;
		magneticValue = Input.compass.magneticHeading;
		magAngle = 45;
	}
	//--------------------------------------
	void Update()
	{
		//	首のターゲット位置
		if ( magHead > 30 && 330 > magHead)
		{//	首を向いていたら
			// Uses the previous frame's magHead, which is 0 on the first frame, so the view starts
			// on the body.
			mHorseTgtPos = mHeadTransform.position;
		}
		else
		{//	尻尾向いていたら
			mHorseTgtPos = mTransform.position;
		}

		//	馬の位置の更新を少し遅らせる
		mHorsePos += (mHorseTgtPos - mHorsePos) * mCamSpeed;
		//	カメラと馬の位置を比較して、カメラの向き
		Vector3 temp  = new Vector3 (mHorsePos.x - mCamPos.x,
                                     mHorsePos.y - mCamPos.y,
			                         mHorsePos.z - mCamPos.z);
		//	回転情報
		Quaternion aQ = Quaternion.LookRotation(temp);
		
		Camera.main.transform.rotation = aQ;

		magHead = Input.compass.magneticHeading;
		magHead = magHead - magneticValue;
		while ( magHead > 360 )
		{
			magHead -= 360;
		}
		while (0 > magHead )
		{
			magHead += 360;
		}
		// Folds the back half forward: 200 becomes 340 and 120 becomes 60.
		if (magHead > 180 )
		{
			if (270 > magHead)
			{
				magHead = 360 - (magHead - 180);
			}
		}
		else
		{
			if (magHead > 90 )
			{
				magHead = 90 - (magHead - 90);
			}
		}
		// Limits the heading to 45 either side, then shifts it to 0 to 90; 300 becomes 315 then 0,
		// so useAngle heads toward -45.
		float clampedHead = (magHead + 360) % 360;
		if ( clampedHead > 180 )
		{
			if ( 315 > clampedHead )
			{
				clampedHead = 315;
			}
		}
		else
		{
			if ( clampedHead > 45 )
			{
				clampedHead = 45;
			}
		}
		clampedHead = (clampedHead + 45 + 360) % 360;
		magAngle += (clampedHead - magAngle) * 0.05f;
		
		useAngle = magAngle - 45;	//	-45 〜 45
		
        	//行列情報の取得(これをかけると取得可能)
		Matrix4x4 mat =  new Matrix4x4();
		mat.SetTRS(Vector3.zero,aQ,Vector3.one);
		
		//	カメラの目の位置
		float diff = neckPos - mHorsePos.y;
		// The offset is in camera space: useAngle moves sideways, and with mul at -1 a look point
		// above the starting height moves the camera back.
		Vector3 tem2 = mat.MultiplyVector( new Vector3(useAngle, 0,-diff * mul));

		//	マジックナンバー注意.
		mCamTgtPos = mCamBasePos + tem2;
		// Moves the camera half the remaining distance each frame.
		mCamPos += (mCamTgtPos - mCamPos ) * mCamBaseSpeed;
		
		Camera.main.transform.position = mCamPos;
	}
	//--------------------------------------
	//--------------------------------------
	void OnDestroy()
	{
		Input.compass.enabled = false;
	}
	
}
