/*
 * Fills four arrays of horseshoe objects with the current horse's speed, stamina, sharpness and
 * guts potential, then removes itself. Start reads the horse from GameContext, asks DOCMParam for
 * each stat's boost flag, digital value and raw value, and passes them to
 * HorseInfoPopup.setPotential.
 */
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
		// With no current horse the shoe arrays are left untouched, but the component still
		// removes itself below.
		_NetTask.HorseData mHorseData = GameContext.instance.mCurrHorseData;
		
		if(mHorseData != null){
			// 上昇：true 無視：false
			bool isUpSpeed 	= DOCMParam.IsPotentialBoosted (mHorseData, DOCMParam.POTENTIAL_BOOST.POTENTIAL_BOOST_SPEED);
			bool isUpStamina 	= DOCMParam.IsPotentialBoosted (mHorseData, DOCMParam.POTENTIAL_BOOST.POTENTIAL_BOOST_STAMINA);
			bool isUpSharp 	= DOCMParam.IsPotentialBoosted (mHorseData, DOCMParam.POTENTIAL_BOOST.POTENTIAL_BOOST_SHARPNESS);
			bool isUpGut 		= DOCMParam.IsPotentialBoosted (mHorseData, DOCMParam.POTENTIAL_BOOST.POTENTIAL_BOOST_GUTS);

			// The index given to GetPotentialDigital and GetPotentialval selects the stat, 0 for
			// speed up to 3 for guts, and must match the shoe array and boost flag on the same
			// line.
			HorseInfoPopup.setPotential (DOCMParam.GetPotentialDigital (mHorseData, 0), speedShoes_ , isUpSpeed , DOCMParam.GetPotentialval (mHorseData, 0));
			HorseInfoPopup.setPotential (DOCMParam.GetPotentialDigital (mHorseData, 1), staminaShoes_ , isUpStamina , DOCMParam.GetPotentialval (mHorseData, 1));
			HorseInfoPopup.setPotential (DOCMParam.GetPotentialDigital (mHorseData, 2), sharpShoes_ , isUpSharp , DOCMParam.GetPotentialval (mHorseData, 2));
			HorseInfoPopup.setPotential (DOCMParam.GetPotentialDigital (mHorseData, 3), gutShoes_ , isUpGut , DOCMParam.GetPotentialval (mHorseData, 3));
		}

		destroy();
	}
	
	/////////////////////////////////////////////////////////////////
	/// 破棄
	/////////////////////////////////////////////////////////////////
	private void destroy(){
		// Destroy(this) removes only this component, so the GameObject and the shoes configured in
		// Start stay in place.
		Destroy (this);
	}
}
