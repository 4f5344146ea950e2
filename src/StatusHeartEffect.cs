/*
 * Draws the reliance gauge as a row of hearts, with two points per heart. Start sizes its arrays
 * from MaxConfidence, which is 32 during a race replay and the rank maximum otherwise. It then
 * creates moving normal hearts over a row of gray background hearts. resetParam jumps the display
 * to a value. setTgtParam sets a new target and plays step sounds, and Update moves the shown
 * value 0.375 per frame toward that target. Yellow hearts preview an upcoming increase.
 */
using System.Collections;
using UnityEngine;

public class StatusHeartEffect : MonoBehaviour
{
	public GameObject heartNormalPrefab_;
	public GameObject heartFlashPrefab_;
	public GameObject heartGrayPrefab_;
	public GameObject heartYellowPrefab_;

	public int MaxConfidence;
	private uint tgtParam_;
	private float param_;
	private GameObject[] heartNormalObj_;
	private GameObject[] heartGrayObj_;
	private HeartMoveEffect[] heartNormalComp_;
	/// <summary>
	/// Hearts available under the current maximum; resetParam changes it, while the arrays keep the
	/// size set in Start.
	/// </summary>
	private uint maxHeartNum_;
	private GameObject[] feedAdd_;
	public float ConfidenceIconWidth_ = 29.0f;

	void Start()
	{
		GameContext gameContext = GameContext.instance;
		MaxConfidence = gameContext.mRaceReplayDataID != 0 ? 32 : OwnerRankExpTable.GetRelianceMax(gameContext.mUserData); 
		// Two points per heart, so a maximum of 32 gives 16 hearts.
		maxHeartNum_ = (uint)MaxConfidence / 2;
		heartNormalObj_ = new GameObject[maxHeartNum_];
		heartGrayObj_ = new GameObject[maxHeartNum_];
		heartNormalComp_ = new HeartMoveEffect[maxHeartNum_];
		
		// Uses Unity's object-to-bool check; feedAdd_ exists only when a yellow prefab is
		// assigned, and every yellow method returns early without it.
		if (false != heartYellowPrefab_)
		{
			feedAdd_ = new GameObject[maxHeartNum_];
		}
		
		tgtParam_ = (uint)MaxConfidence;
		param_ = tgtParam_;

		startHeartCreate(heartNormalPrefab_, heartNormalObj_, heartNormalComp_);
		startHeartCreate(heartGrayPrefab_, heartGrayObj_, null);
		callHeartObjActive();
	}
	
	public void resetParam(uint param, uint paramMax)
	{
		// The value is clamped to paramMax, and gray hearts past paramMax / 2 are hidden by
		// callGrayHeartObjActive.
		tgtParam_ = paramMax < param ? paramMax : param;
		param_ = tgtParam_;
		maxHeartNum_ = paramMax / 2;
		callHeartObjActive();
		callGrayHeartObjActive();
		callCurrHeartForceSetting();
	}

	public void setTgtParam(uint param)
	{
		param = (MaxConfidence < param) ? (uint)MaxConfidence : param;

		// Sounds start only on a real change and only while the object is active, because Unity
		// cannot start a coroutine on an inactive object.
		if (tgtParam_ != param && this.gameObject.activeInHierarchy)
		{
			StartCoroutine(playSE(tgtParam_, param));
		}
		tgtParam_ = param;
	}
	
	private void callHeartObjActive()
	{
		for (int heartNum = MaxConfidence / 2, i = 0; i < heartNum; i++){
			if ( null != heartNormalObj_[i] ){
				heartNormalObj_[i].SetActive(true);
			}
		}
	}

	private void callGrayHeartObjActive()
	{
		for (int heartNum = MaxConfidence / 2, i = 0; i < heartNum; i++){
			if ( maxHeartNum_ <= (uint)i ){
				heartGrayObj_[i].SetActive(false);
			}else{
				heartGrayObj_[i].SetActive(true);
			}
		}
	}

	private void callCurrHeartForceSetting()
	{
		int heartNum = MaxConfidence / 2;
		// Pairs of points give full hearts, an odd point gives a 0.7-scale heart, and the
		// remaining slots are placed at the lowered position. For example, a value of 5 gives full
		// hearts 0 and 1, a small heart 2, and the rest down.
		uint s = tgtParam_ % 2;
		uint drawNum = tgtParam_ / 2;
		int index = 0;
		for (index = 0; index < drawNum; index++){
			getHeartComp(index).initHeart(1.0f, false, ConfidenceIconWidth_);
		}
		if ( 0 < s ){
			getHeartComp(index).initHeart(0.7f, false, ConfidenceIconWidth_);
			index++;
		}
		if ( index < heartNum ){
			for ( ; index < heartNum; index++){
				getHeartComp(index).initHeart(1.0f, true, ConfidenceIconWidth_);
			}
		}
	}

	private HeartMoveEffect getHeartComp(int i)
	{
		return heartNormalComp_[i];
	}

	void Update()
	{
		int heartNum = MaxConfidence / 2;
		// The shown value approaches the target by 0.375 per frame and is clamped so it never
		// overshoots.
		if ( (float)tgtParam_ < param_ ){
			param_ -= 0.375f;
			if ( tgtParam_ > param_ ){
				param_ = tgtParam_;
			}
		}
		else if ( tgtParam_ > param_ ){
			param_ += 0.375f;
			if ( param_ > tgtParam_ ){
				param_ = tgtParam_;
			}
		}
		// Converts points to heart units before each heart's scale is worked out.
		float chParam = param_ * 0.5f;
		for( int i = 0; i < heartNum; i++){
			float sc = getScale(i, chParam);
			getHeartComp(i).setScale(sc);
		}
	}

	/// <summary>
	/// Plays one sound per heart that changes. Example going up: from 3 to 8, the difference 5
	/// halves to 2, and an odd start adds 1, giving 3 sounds. The first sound plays at once, then
	/// one more every time over 0.4 s passes until the count is reached; a count of 0 still plays
	/// one.
	/// </summary>
	private IEnumerator playSE(uint prev, uint next)
	{
		AudioSource se;
		AudioDB audioDB = GameContext.instance.mAudioDB;
		uint count;
		if (prev < next)
		{
			se = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.reliance_up);
			count = next - prev;
			count >>= 1;
			if ((prev & 1) == 1)
			{
				count++;
			}
		}
		else
		{
			se = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.reliance_down);
			count = prev - next;
			count >>= 1;
			if ((next & 1) == 1)
			{
				count++;
			}
		}

		float time = 0;
		ObjectUtil.PlayOneShot(se);
		for (uint i = 1; i < count; )
		{
			if (time > 0.4F)
			{
				time = 0;
				ObjectUtil.PlayOneShot(se);
				i++;
			}
			time += Time.deltaTime;
			yield return 0;
		}
	}

	private void startHeartCreate(GameObject heartPrefab, GameObject []heartObj, HeartMoveEffect[] heartComp)
	{
		for (int heartNum = MaxConfidence / 2, i = 0; i < heartNum; i++)
		{
			Vector3 pos = Vector3.zero;
			heartObj[i] = (GameObject)GameObject.Instantiate(heartPrefab);
			// Normal hearts get their x from HeartMoveEffect.callStart via their index, while gray
			// hearts are offset here directly and sit a little further back in z.
			heartObj[i].transform.parent = this.transform;
			if (heartComp != null)
			{
				pos.z -= 0.4f;
				heartComp[i] = heartObj[i].AddComponent(typeof(HeartMoveEffect)) as HeartMoveEffect;
				heartObj[i].transform.localPosition = pos;
				heartComp[i].callStart(i, 1.0f);
			}
			else
			{
				pos.z -= 0.2f;
				pos.x += (ConfidenceIconWidth_ * i);
				heartObj[i].transform.localPosition = pos;
			}
			
		}
	}

	/// <summary>
	/// Full hearts up to the whole part of param, a 0.7 heart for any fractional remainder, and 0
	/// beyond it. Example: at 2.3, hearts 0 and 1 are 1.0, heart 2 is 0.7 and heart 3 is 0.
	/// </summary>
	private float getScale(int i, float param)
	{
		float sc = 0;
		if ( param > i ){
			sc = param - i;
			if ( sc > 1.0f ){
				sc = 1.0f;
			}
			if ( 1.0f > sc){
				sc = 0.7f;
			}
		}
		return sc;
	}

	private GameObject getYellow(uint index)
	{
		// Yellow hearts are created on first use and reused afterwards.
		if (null == feedAdd_[index])
		{
			feedAdd_[index] = (GameObject)GameObject.Instantiate(heartYellowPrefab_);
		}
		return feedAdd_[index];
	}
	
	private void setYellow(uint index, float scale, GameObject obj)
	{
		obj.transform.parent = this.transform;
		Vector3 pos = Vector3.zero;
		pos.x += (ConfidenceIconWidth_ * index);
		pos.z = -0.3f;
		obj.transform.localPosition = pos;
		obj.transform.localScale = new Vector3(scale, scale, scale);
		obj.SetActive(true);
	}

	public void disableFeedAdd()
	{
		if (null == feedAdd_)
		{
			return;
		}

		for (int i = 0; i < feedAdd_.Length; i++)
		{
			if (false != feedAdd_[i])
			{
				feedAdd_[i].SetActive(false);
			}
		}
	}

	public void setYellow(uint add)
	{
		if (null == feedAdd_)
		{
			return;
		}

		// Any previous preview is hidden first, so only the new range stays visible.
		disableFeedAdd();

		// No preview is shown when the gauge is full or nothing is added.
		if ((MaxConfidence <= tgtParam_) || add <= 0)
		{
			return;
		}

		int heartNum = MaxConfidence / 2;
		// Even value plus one point: a single half heart goes at the next empty slot.
		if (((tgtParam_ & 1) == 0x0) && (add == 1))
		{
			GameObject obj = getYellow(tgtParam_ >> 1);
			setYellow(tgtParam_ >> 1, 0.7f, obj);
			return;
		}

		// Otherwise yellow fills from the current heart up to the new total, clamped to the
		// maximum. Example: 4 plus 3 gives 7, so slot 2 is full and slot 3 is at 0.7. From an odd
		// 5 plus 2, slot 2 is covered full and slot 3 is at 0.7.
		uint _tgtParam_ = tgtParam_ + add;
		if (MaxConfidence < _tgtParam_)
		{
			_tgtParam_ = (uint)MaxConfidence;
		}

		uint s = _tgtParam_ % 2;
		uint drawNum = _tgtParam_ / 2;
		uint index = tgtParam_ / 2;
		for (; index < drawNum; index++)
		{
			GameObject obj = getYellow(index);
			setYellow(index, 1.0f, obj);
		}
		if ( 0 < s ){
			GameObject obj = getYellow(index);
			setYellow(index, 0.7f, obj);
		}
	}

	/// <summary>
	/// Unlike disableFeedAdd, which only hides them, this destroys the yellow hearts; getYellow
	/// rebuilds them when they are next needed.
	/// </summary>
	public void clearYellow()
	{
		if (null == feedAdd_)
		{
			return;
		}

		for (int i = 0; i < feedAdd_.Length; i++)
		{
			ObjectUtil.destroyGameObject(ref feedAdd_[i]);
		}
	}
}
