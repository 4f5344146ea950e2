using UnityEngine;

public class VsReward : MonoBehaviour {
	//任意の順位
	public SpriteText rankNum;
	//ランクごとの会員優待
	public SpriteText rankRewardText;
	//横文字
	public SpriteText saturdayText;
	//特別報酬ありか
	public GameObject specialReward;
	//特別報酬ありか
	private bool awardFlag;

	//挑戦券一枚のエントリー料
	public SpriteText entryRewardText;

	public SpriteText nowRankRewardText;

	/// <summary>
	/// 奥にある"黒い枠"
	/// </summary>
	public GameObject bg;

	// Use this for initialization
	void Start () {
	}

	/// <summary>
	/// 初期表示処理
	/// </summary>
	public void setInit(_NetTask.DMatchReward reward){
		//任意のランク
		rankNum.text = reward.mRankFrom.ToString() + "位～" + reward.mRankTo.ToString () + "位";

		//会員優待
		rankRewardText.text = reward.mRewardObj[0].mNum.ToString();

		//エントリー料はObjectData配列から求める
		entryRewardText.text = getEntryReward (reward.mRewardObj).ToString ();

		//横文字
		saturdayText.Text = GameStatic.instance.vsDataParam.getRewardTypeString(reward.mRewardType);

		//特別賞品が場合は表示
		specialReward.SetActive (awardFlag);
	}

	private int getEntryReward(_NetTask.ObjectData[] rewardList){
		int numTokens = 0;
		for (int i = 0; i < rewardList.Length; i++) {
			//配列の末端にputChallengeTokenが入る
			//うしろからひとつずつ参照
			_NetTask.ObjectData data = rewardList[rewardList.Length-i-1];
			if(data.mObjectType == 11){
				//超えることはない想定
				numTokens += (int)data.mNum;
			}else if(data.mObjectType != 0){
				//中身が入っていたら、特別賞品ありと判断
				awardFlag = true;
			}
		}
		return numTokens;
	}

	// Update is called once per frame
	void Update () {
	}
}
