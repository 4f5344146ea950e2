/*
 * Drives a horse's six-ability panel: progress bars, leg-type, taste and career labels, and arrow
 * icons that preview how an item would change each ability. Each bar's fill is an ability value
 * scaled by DOCMParam.InvMaxAbility, taken from a training result, from horse data or from a
 * single index and value. setAbilityUpEffect looks up the item's per-ability add values and
 * chooses an up, down or stop icon for each bar. The icons live in upIcons_, one slot per bar:
 * they are created on first use, hidden and reused after that, and destroyed in OnDestroy.
 */
using UnityEngine;
using System.Text;

public class FeedHorseAbility : MonoBehaviour
{
	private const float ArrowWidth = 20;
	private const float ArrowHeight = 35.0f;
	private const float UpIconXOffset = 166;
		 
	
	/// <summary>
	/// Bars are indexed 0 to 5 in the order Start, Corner, Box, Compe, Tenac, Agility, and every
	/// setter writes them in that order.
	/// </summary>
	public UIAutoSprite[] progressAbility_;
	public GameObject	trainIconPrefab_;
	/// <summary>
	/// Slot i holds the icon for bar i, or null until createTrainIcon first needs it.
	/// </summary>
	private GameObject[] upIcons_;
	public Vector3 leftTop_;
	
	public GameObject barEffectPrefab_;
	
	public SpriteText legType_;
	public SpriteText taste_;
	public SpriteText career_;
	
	/// <summary>
	/// Arrow length multipliers, indexed by the clamped step computed in createAbilityUpEffect.
	/// </summary>
	private static readonly float[] Ratio = new float[] { 0.0f, 0.3f, 1.0f, 1.5f };
	
	private void Awake() {
		// Allocating here lets disableUpIcons and createTrainIcon index the array without a null
		// check.
		this.upIcons_ = new GameObject[6];
		for(int i = 0;i < 6;++i) {
			this.upIcons_[i] = null;	
		}
	}

	public void set(TrainingResult.Result result) {
		setAbility(result);
	}
	
	
	public void setAbility(TrainingResult.Result result)
	{		
		this.progressAbility_[0].TruncateRight(DOCMParam.InvMaxAbility * (float)result.prevStart_);
		this.progressAbility_[1].TruncateRight(DOCMParam.InvMaxAbility * (float)result.prevCorner_);
		this.progressAbility_[2].TruncateRight(DOCMParam.InvMaxAbility * (float)result.prevBox_);
		this.progressAbility_[3].TruncateRight(DOCMParam.InvMaxAbility * (float)result.prevCompe_);
		this.progressAbility_[4].TruncateRight(DOCMParam.InvMaxAbility * (float)result.prevTenac_);
		this.progressAbility_[5].TruncateRight(DOCMParam.InvMaxAbility * (float)result.prevAgility_);
	}

	public void setNextAbility(TrainingResult.Result result)
	{
		// Shows the value after training: previous value plus the gain.
		this.progressAbility_[0].TruncateRight(DOCMParam.InvMaxAbility * (float)(result.prevStart_+result.start_));
		this.progressAbility_[1].TruncateRight(DOCMParam.InvMaxAbility * (float)(result.prevCorner_+result.corner_));
		this.progressAbility_[2].TruncateRight(DOCMParam.InvMaxAbility * (float)(result.prevBox_+result.box_));
		this.progressAbility_[3].TruncateRight(DOCMParam.InvMaxAbility * (float)(result.prevCompe_+result.compe_));
		this.progressAbility_[4].TruncateRight(DOCMParam.InvMaxAbility * (float)(result.prevTenac_+result.tenac_));
		this.progressAbility_[5].TruncateRight(DOCMParam.InvMaxAbility * (float)(result.prevAgility_+result.agility_));
	}
	
	
	public void setAbility(_NetTask.HorseData horseData)
	{
		this.progressAbility_[0].TruncateRight(DOCMParam.InvMaxAbility * horseData.mStart);
		this.progressAbility_[1].TruncateRight(DOCMParam.InvMaxAbility * horseData.mCorner);
		this.progressAbility_[2].TruncateRight(DOCMParam.InvMaxAbility * horseData.mBox);
		this.progressAbility_[3].TruncateRight(DOCMParam.InvMaxAbility * horseData.mCompe);
		this.progressAbility_[4].TruncateRight(DOCMParam.InvMaxAbility * horseData.mTenac);
		this.progressAbility_[5].TruncateRight(DOCMParam.InvMaxAbility * horseData.mAgility);
	}

	public void setAbility(int index, int value)
	{
		// index must be 0 to 5, or the array access throws.
		this.progressAbility_[index].TruncateRight(DOCMParam.InvMaxAbility*value);
	}
	
	
					
	public void setLegType(byte legType)
	{
		this.legType_.Text = DOCMStringUtil.getLegTypeStr((DOCMParam.LEG_TYPE)legType);
	}
	
	public void setTaste(ulong uniqueId)
	{
		this.taste_.Text = DOCMStringUtil.getTaste(uniqueId);
	}
	
	public void setCareer(byte raceCount, byte winCount)
	{
		StringBuilder sb = GameStatic.getTempStrBuilder();
		// Each number is right-aligned to width 2, so 5 races and 2 wins give " 5戦 2勝".
		sb.AppendFormat("{0,2}戦{1,2}勝", raceCount,winCount);
		this.career_.Text = sb.ToString();
	}
	
	void OnDestroy() {
		destoryUpIcons();
	}
	
	public void setAbilityUpEffect(_NetTask.HorseData horseData, _NetTask.ObjectData data)
	{
		// Icons from the previous item are hidden first, so stale arrows disappear even when this
		// call returns early.
		disableUpIcons();
		
		if(null == data) {
			return;	
		}
		AddParams.AddParamInfo addParam;
		if(false == GameContext.instance.mAddParams.TryGetAddParamInfo((_NetTask.OBJECT_TYPE)data.mObjectType, out addParam)) {
			return;
		}
		
		for(int i = 0;i < 6;++i) {
			// A positive gain on an ability already at 127 or more shows the stop icon instead of
			// an up arrow. A zero gain leaves that bar's icon hidden.
			if(0 < addParam.mAddParam[i] && 127 <= DOCMParam.getHorseAbility(i, horseData)) {
				createAbilityStopEffect(i);
			}
			else if(0 < addParam.mAddParam[i]) {
				createAbilityUpEffect(i, addParam.mAddParam[i]);
			}
			else if(addParam.mAddParam[i] < 0) {
				createAbilityDownEffect(i);
			}
		}
		 
	}    
	
	public void destoryUpIcons() {
		if(null != upIcons_) {
			for(int i = 0;i < upIcons_.Length;++i) {
				// Unlike disableUpIcons, this destroys the objects, so later calls must create
				// them again.
				ObjectUtil.destroyGameObject(ref upIcons_[i]);	
			}	
		}
	}
                               
	private void disableUpIcons() {
		for(int i = 0; i < upIcons_.Length;++i) {
			if(null != upIcons_[i]) {
				upIcons_[i].SetActive(false);
			}
		}
	}
	
	private void createTrainIcon(int index) {
		if(null == upIcons_[index]) {
			upIcons_[index] = (GameObject)GameObject.Instantiate(trainIconPrefab_);
			// Parenting to this panel makes the setInitPos coordinates local to the panel.
			upIcons_[index].transform.parent = transform;
		}
		else {
			upIcons_[index].SetActive(true);
		}					
	}
	
	private void createBarEffect(int index) {
		GameObject obj = (GameObject)GameObject.Instantiate(barEffectPrefab_);
		obj.transform.parent = transform;
		Vector3 pos = progressAbility_[index].transform.localPosition;
		// Moves the effect 0.1 toward negative z from the bar, the same z offset the icons use.
		pos.z -= 0.1f;
		obj.transform.localPosition = pos;
	}
	
	private void createAbilityDownEffect(int index) {
		createTrainIcon(index);
		TrainingIcon icon = upIcons_[index].GetComponent<TrainingIcon>();
		// Down arrows have a fixed length of 35 × 0.8 = 28, whatever the size of the loss.
		icon.length_ = ArrowHeight * 0.8f;
		icon.setState(1);
		icon.reset();
		
		icon.setInitPos(new Vector3(UpIconXOffset, progressAbility_[index].transform.localPosition.y, -0.1f));
	}
	
	private void createAbilityUpEffect(int index, int value) {
		createTrainIcon(index);
	
		TrainingIcon icon = upIcons_[index].GetComponent<TrainingIcon>();
			if(value < 0) {
				value = 0;
			}
			else {
				// Halves the gain, rounding up, and caps it at 3. A gain of 1 gives step 1, so the
				// length is 28 × 0.3 = 8.4. A gain of 4 gives step 2, so the length is 28. A gain
				// of 6 gives step 3, so the length is 42.
				value = (value + 1) >> 1;
				if(value > 3) {
					value = 3;
				}
			}
					
		icon.length_ = ArrowHeight * 0.8f * Ratio[value];
		icon.setState(0);
		
		icon.setInitPos(new Vector3(UpIconXOffset, progressAbility_[index].transform.localPosition.y, -0.1f));
		icon.reset();
		
		createBarEffect(index);
	}
	
	private void createAbilityStopEffect(int index) {
		createTrainIcon(index);
		
		TrainingIcon icon = upIcons_[index].GetComponent<TrainingIcon>();
		// length_ is not set here, so it keeps whatever value it had before.
		icon.setState(2);
		
		icon.setInitPos(new Vector3(UpIconXOffset, progressAbility_[index].transform.localPosition.y, -0.1f));
		icon.reset();
		
		createBarEffect(index);
	}
	
	/// <summary>
	/// レースページ用の数値コピー関数
	/// Do not use on other copy.
	/// </summary>
	/// <param name='result'>
	/// Result.
	/// </param>
	public void copy(TrainingResult.Result result) {
		
		// Shows the post-training values, then creates one bar effect over each bar, sized to that
		// bar. These effects are not stored in upIcons_.
		setNextAbility(result);
		
		for(int i = 0; i < 6;++i) {
			GameObject bar = (GameObject)GameObject.Instantiate(barEffectPrefab_);
			
			bar.transform.parent = transform;
			
			bar.transform.localPosition = progressAbility_[i].transform.localPosition;
			
			TrainAbilityBarEffect comp = bar.GetComponent<TrainAbilityBarEffect>();
			
			comp.width_ = progressAbility_[i].width;
			comp.height_ = progressAbility_[i].height;
		}
		
	}
	
}
