/*
 * Opens and swaps horse information popups for breeding cards, keeping one regular popup object in
 * retireInfoPopup_ and one SRA popup in sraRetireInfoPopup_. createInfoPopUp looks at the parent
 * of the tapped UI object and opens the retire popup or the SRA popup for that card's horse.
 * Opening either one hides the other. The retire and active popups share a single field and switch
 * into each other through their change callbacks, which destroy the current object before building
 * the other kind.
 */
using UnityEngine;

public class BreedingInfoManage : MonoBehaviour
{
	public GameObject retireInfoPopupPrefab_;
	public GameObject activeInfoPopupPrefab_;
	public GameObject sraRetireInfoPopupPrefab_; /**< SRA  StatusUI */

	/// <summary>
	/// Holds either a retire popup or an active popup, whichever was built last; both creation
	/// paths write this one field.
	/// </summary>
	protected GameObject retireInfoPopup_;
	protected GameObject sraRetireInfoPopup_; /**<SRAの繁殖情報*/

	private void disableRetireInfoPopup ()
	{
		if      (null != retireInfoPopup_) {
			retireInfoPopup_.SetActive (false);
		}
	}
	
	private void disableSraRetireInfoPopup ()
	{
		if(null != sraRetireInfoPopup_) {
			sraRetireInfoPopup_.SetActive(false);
		}
	}
	
	/// <summary>
	/// Closing the retire popup only hides it, so the next open can reactivate and reuse the same
	/// object.
	/// </summary>
	private void onRetireInfoCloseDelegate ()
	{
		disableRetireInfoPopup ();
	}
	
	/// <summary>
	/// The active popup is destroyed rather than hidden, because createRetireInfoPopup would
	/// otherwise reactivate an object lacking a RetireInfoPopup component.
	/// </summary>
	private void onActiveInfoCloseDelegate ()
	{
		ObjectUtil.destroyGameObject (ref retireInfoPopup_);
	}

	private void onSraRetireInfoCloseDelegate ()
	{
		disableSraRetireInfoPopup ();
	}

	/// <summary>
	/// Reuse assumes the field holds a retire popup; onChangeRetire guarantees this by destroying
	/// the field before calling here.
	/// </summary>
	private void createRetireInfoPopup (_NetTask.HorseData horse)
	{
		if (null == retireInfoPopup_) {
			// 初期化
			retireInfoPopup_ = (GameObject)Instantiate (retireInfoPopupPrefab_);
			retireInfoPopup_.transform.parent = transform;
		} else {
			retireInfoPopup_.SetActive (true);
		}

		// 情報
		RetireInfoPopup retireInfoPopup = retireInfoPopup_.GetComponent <RetireInfoPopup> ();
		retireInfoPopup.set (horse, null, null, onRetireInfoCloseDelegate, false);
		retireInfoPopup.onChangeDelegate_ = onChangeActive;

		disableSraRetireInfoPopup();
	}
	
	private void createActiveInfoPopup (_NetTask.HorseData horse)
	{
		if (null == retireInfoPopup_) {
			// 初期化
			retireInfoPopup_ = (GameObject)Instantiate (retireInfoPopupPrefab_);
			retireInfoPopup_.transform.parent = transform;
		} else {
			retireInfoPopup_.SetActive (true);
		}
	
		// Whatever the field holds is destroyed and replaced with a fresh instance of
		// activeInfoPopupPrefab_.
		ObjectUtil.destroyGameObject(ref retireInfoPopup_);
		// 情報
		retireInfoPopup_ = (GameObject)Instantiate (activeInfoPopupPrefab_);
		retireInfoPopup_.transform.parent = transform;
		HorseInfoPopup activeInfoPopup = retireInfoPopup_.GetComponent <HorseInfoPopup> ();
		// The lock button is hidden on this popup.
		activeInfoPopup.buttonLock_.gameObject.SetActive (false);
		activeInfoPopup.set (horse, false, false, false);
		activeInfoPopup.closeDelegate_ = onActiveInfoCloseDelegate;
		activeInfoPopup.onChangeDelegate_ = onChangeRetire;
		
		disableSraRetireInfoPopup();
	}

	private void createSraRetireInfoPopup (_NetTask.HorseData horse)
	{
		if (null == sraRetireInfoPopup_) {
			// 初期化
			sraRetireInfoPopup_ = (GameObject)Instantiate (sraRetireInfoPopupPrefab_);
			sraRetireInfoPopup_.transform.parent = transform;
		} else {
			sraRetireInfoPopup_.SetActive (true);
		}

		// 情報
		MainMenuSRARetirePopup retireInfoPopup = sraRetireInfoPopup_.GetComponent <MainMenuSRARetirePopup> ();
		retireInfoPopup.set (horse, onSraRetireInfoCloseDelegate);

		disableRetireInfoPopup();
	}

	/// <summary>
	/// The parent is checked for BreedingHorseCard first, then BreedingSRACard; if it has neither,
	/// no popup opens.
	/// </summary>
	protected void createInfoPopUp (IUIObject obj)
	{
		// 親
		GameObject p = obj.transform.parent.gameObject;

		BreedingHorseCard c = p.GetComponent <BreedingHorseCard> ();
		if (null != c) {
			createRetireInfoPopup (c.HorseData);
			return;
		}

		// SRA
		BreedingSRACard sraCard = p.GetComponent<BreedingSRACard> ();
		if (null != sraCard) {
			createSraRetireInfoPopup (sraCard.HorseData);
			return;
		}
	}

	/// <summary>
	/// Both change callbacks tear down the current popup before building the other kind, so the
	/// shared field never points at an object of the wrong type.
	/// </summary>
	void onChangeRetire (_NetTask.HorseData horseData) 
	{
		ObjectUtil.destroyGameObject (ref retireInfoPopup_);
		createRetireInfoPopup(horseData);
	}

	void onChangeActive (_NetTask.HorseData horseData) 
	{
		ObjectUtil.destroyGameObject (ref retireInfoPopup_);
		createActiveInfoPopup(horseData);
	}

}
