/*
 * Spawns a grid of heart icons under content_, one per frame after StandBy sets the count, can
 * start a wake-up animation on them, and clears them on demand, on a timer or on destroy.
 */
using UnityEngine;

public class ResultHeartScript : MonoBehaviour
{
	public GameObject HeartObj;
	public GameObject BigHeartObj;
	public GameObject content_;
	public int mTotalMake = 4;
	private int mTotakFiveMake;
	private int mMakeNum;
	public bool isMake = false;
	public float bias=120.0f;
	public float biasY = 60.0f;
	private float ypos;
	private bool mIsHalf;
	private Vector3 basePosition = Vector3.zero;
	private float removeCount = -1;

	private bool isAnimation;

	public AudioSource se_heart_;
	public AudioSource se_heart_out_;

	// Use this for initialization
	void Start()
	{
		isMake = false;
		ypos = transform.position.y;
	}

	void OnDestroy()
	{
		Remove();
	}
	
	public void StandBy(int total,bool isHalf)
	{
		mTotalMake = total;

		// Six or more hearts fold each five into a big one: total 13 gives 2 big plus 3 small, 5
		// icons; totals up to 5 stay all small.
		if (mTotalMake >= 6) {
			mTotakFiveMake = mTotalMake / 5;
			mTotalMake = mTotakFiveMake + (mTotalMake % 5);
		}
		else
			mTotakFiveMake = 0;

		mIsHalf = isHalf;
		mMakeNum = 0;
		int maxNum = mTotalMake;
		if(maxNum > 5)maxNum=5;
		float bx = bias * (maxNum-1);
		bx *= 0.5f;
		// Rows hold five icons. bx centres the first row, and maxNum/5 is 1 only when it reaches
		// 5, lifting the grid half a row.
		float by = biasY * (maxNum/5);
		by *= 0.5f;
		basePosition = new Vector3(-bx, ypos+by, -1);
		isMake = true;

		if (total > 0) {
			se_heart_.Play();
		}
	}

	public void setRemoveCount(float count)
	{
		removeCount = count;
	}

	// Update is called once per frame
	void Update ()
	{
		if(isMake){
			if(mTotalMake>mMakeNum){
				Vector3 pos = basePosition;
				pos.x += bias*(mMakeNum%5);
				pos.y -= biasY*(mMakeNum/5);
				GameObject newObj=null;
				if (mTotakFiveMake > mMakeNum) {
					newObj=(GameObject)Instantiate(BigHeartObj);
				}
				else {
					newObj=(GameObject)Instantiate(HeartObj);
					
				}
				newObj.transform.parent = content_.transform; 
				newObj.transform.position = pos;
				mMakeNum++;
				// With isHalf, the last icon is drawn at half scale.
				if(mTotalMake==mMakeNum && mIsHalf ){
					newObj.transform.localScale = new Vector3(0.5f,0.5f,0.5f);
				}
			}else{
				isMake = false;
			}
		}

		if (isAnimation) {
			foreach(Transform childHeart in content_.transform){
				if (childHeart){
					HeartWakeupScript hws = childHeart.gameObject.GetComponent<HeartWakeupScript>();
					if(hws){
						hws.setAnimationPos( this.transform.position);
					}
				}
			}
		}

		// A removeCount of 0 or less is off; a positive value counts down in seconds and clears
		// once.
		if (removeCount > 0) {
			removeCount-=Time.deltaTime;
			if(0 > removeCount){
				Remove();
			}
		}
	}

	public bool isActive()
	{
		bool result = false;
		// True while content_ has any child; Destroy in Remove takes effect at the end of the
		// frame, so this stays true during that frame.
		foreach(Transform childHeart in content_.transform){
				result = true;
				break;
		}
		return result;
	}

	public void Remove()
	{
		foreach(Transform childHeart in content_.transform){
			if (childHeart){
				Destroy(childHeart.gameObject);
			}
		}
	}

	public void AnimationStart()
	{
		GetComponent<Animation>().Play();

		isAnimation = true;
		foreach(Transform childHeart in content_.transform){
			if (childHeart){
				HeartWakeupScript hws = childHeart.gameObject.GetComponent<HeartWakeupScript>();
				if(hws){
					hws.setCount(60);
				}
			}
		}
		se_heart_out_.Play();
	}
}
