using UnityEngine;

public class Potential : MonoBehaviour {

	public GameObject[] speedShoes_;	// 蹄鉄スピード
	public GameObject[] staminaShoes_;	// 蹄鉄スタミナ
	public GameObject[] sharpShoes_;	// 蹄鉄瞬発力
	public GameObject[] gutShoes_;		// 蹄鉄根性
	
	/////////////////////////////////////////////////////////////////
	/// 初回起動
	/////////////////////////////////////////////////////////////////
	void Start () {
		_NetTask.HorseData mHorseData = GameContext.instance.mCurrHorseData;
		
		if(mHorseData != null){
			// 上昇：true 無視：false
			bool isUpSpeed 	= DOCMParam.IsPotentialBoosted (mHorseData, DOCMParam.POTENTIAL_BOOST.POTENTIAL_BOOST_SPEED);
			bool isUpStamina 	= DOCMParam.IsPotentialBoosted (mHorseData, DOCMParam.POTENTIAL_BOOST.POTENTIAL_BOOST_STAMINA);
			bool isUpSharp 	= DOCMParam.IsPotentialBoosted (mHorseData, DOCMParam.POTENTIAL_BOOST.POTENTIAL_BOOST_SHARPNESS);
			bool isUpGut 		= DOCMParam.IsPotentialBoosted (mHorseData, DOCMParam.POTENTIAL_BOOST.POTENTIAL_BOOST_GUTS);

			HorseInfoPopup.setPotential (DOCMParam.GetPotentialDigital (mHorseData, (int)DOCMParam.POTENTIAL_TYPE.POTENTIAL_TYPE_SPEED), speedShoes_ , isUpSpeed , DOCMParam.GetPotentialval (mHorseData, (int)DOCMParam.POTENTIAL_TYPE.POTENTIAL_TYPE_SPEED));
			HorseInfoPopup.setPotential (DOCMParam.GetPotentialDigital (mHorseData, (int)DOCMParam.POTENTIAL_TYPE.POTENTIAL_TYPE_STAMINA), staminaShoes_ , isUpStamina , DOCMParam.GetPotentialval (mHorseData, (int)DOCMParam.POTENTIAL_TYPE.POTENTIAL_TYPE_STAMINA));
			HorseInfoPopup.setPotential (DOCMParam.GetPotentialDigital (mHorseData, (int)DOCMParam.POTENTIAL_TYPE.POTENTIAL_TYPE_SHARPNESS), sharpShoes_ , isUpSharp , DOCMParam.GetPotentialval (mHorseData, (int)DOCMParam.POTENTIAL_TYPE.POTENTIAL_TYPE_SHARPNESS));
			HorseInfoPopup.setPotential (DOCMParam.GetPotentialDigital (mHorseData, (int)DOCMParam.POTENTIAL_TYPE.POTENTIAL_TYPE_GUTS), gutShoes_ , isUpGut , DOCMParam.GetPotentialval (mHorseData, (int)DOCMParam.POTENTIAL_TYPE.POTENTIAL_TYPE_GUTS));
		}

		destroy();
	}
	
	/////////////////////////////////////////////////////////////////
	/// 破棄
	/////////////////////////////////////////////////////////////////
	private void destroy(){
		Destroy (this);
	}
}
