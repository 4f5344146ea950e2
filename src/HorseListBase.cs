/*
 * Shows at most one detail popup at a time, kept in horseInfo_ and parented under this object. The
 * popup type depends on what is being shown: a retired horse, a gacha race horse, any other horse,
 * or an item. target_ remembers which horse the open popup belongs to, so showing the same horse
 * again closes the popup instead of reopening it. Popups close through closeInfo. OnDestroy
 * destroys any open popup and unloads assets.
 */
using UnityEngine;

public class HorseListBase : MonoBehaviour
{
   	protected const int NumEachColumn = 5;

	public GameObject horseInfoPrefab_;
	public GameObject retireInfoPrefab_;
	public GameObject sraActiveInfoPrefab_;
	public GameObject sraRetireInfoPrefab_;
	public GameObject objectPopupPrefab_;

	private GameObject horseInfo_ = null;
	private _NetTask.HorseData target_;

	protected GameObject categoryIconObject_;

	protected virtual void Awake()
	{
	}

	protected virtual void Start()
	{
	}

	protected virtual void OnDestroy()
	{
		ObjectUtil.destroyGameObject(ref horseInfo_);
		GameContext.unloadAssets();
	}

	/// <summary>
	/// The detailed active popup can switch itself to the retire view. onChangeRetire replaces it
	/// with a retire popup built from the same horse data.
	/// </summary>
	void createRealActiveInfo(_NetTask.HorseData horseData)
	{
		horseInfo_ = (GameObject)Instantiate(horseInfoPrefab_);
		var horse = horseInfo_.GetComponent<HorseInfoPopup>();
		horse.set(horseData, false, false, true);
		horse.closeDelegate_ = closeInfo;
		horse.onChangeDelegate_ = onChangeRetire;
		horseInfo_.transform.parent = transform;
		ObjectUtil.setLocalPosZ(horseInfo_, -5f);
	}

	void createRealRetireInfo(_NetTask.HorseData horseData)
	{
		horseInfo_ = (GameObject)Instantiate(retireInfoPrefab_);
		var horse = horseInfo_.GetComponent<RetireInfoPopup>();
		horse.set(horseData, null, null, closeInfo, true);
		horse.onChangeDelegate_ = onChangeActive;
		horseInfo_.transform.parent = transform;
		ObjectUtil.setLocalPosZ(horseInfo_, -5f);
	}

	void onChangeRetire(_NetTask.HorseData horseData)
	{
		// The old popup is destroyed before the new one is created, which keeps horseInfo_
		// pointing at a single popup.
		ObjectUtil.destroyGameObject(ref horseInfo_);
		createRealRetireInfo(horseData);
	}

	void onChangeActive(_NetTask.HorseData horseData)
	{
		ObjectUtil.destroyGameObject(ref horseInfo_);
		createRealActiveInfo(horseData);
	}

	void createHorseInfo(_NetTask.HorseData horseData)
	{
		// A horse with mRetired equal to 1 gets the SRA retire popup, and a gacha race horse gets
		// the detailed active popup. Every other horse gets the SRA active popup.
		if (horseData.mRetired == 1)
		{
			horseInfo_ = (GameObject)Instantiate(sraRetireInfoPrefab_);
			var horse = horseInfo_.GetComponent<MainMenuSRARetirePopup>();
			horse.set(horseData, closeInfo);
			horseInfo_.transform.parent = transform;
			ObjectUtil.setLocalPosZ(horseInfo_, -5f);
		}
		else if (horseData.IsGatchaRaceHorse())	// ガチャ配布限定馬なら不完全PopUpを出す
		{
			createRealActiveInfo(horseData);
		}
		else
		{
			horseInfo_ = (GameObject)Instantiate(sraActiveInfoPrefab_);
			var horse = horseInfo_.GetComponent<MainMenuSRAActivePopup>();
			horse.set(horseData, closeInfo);
			horseInfo_.transform.parent = transform;
			ObjectUtil.setLocalPosZ(horseInfo_, -5f);
		}
		target_ = horseData;
	}

	public void showInfo(_NetTask.HorseData horse)
	{
		// If no popup is open, one is created. An open item popup is always replaced. A popup for
		// the same horse object is closed, acting as a toggle, and a popup for any other horse is
		// replaced.
		if (horseInfo_ == null)
		{
			createHorseInfo(horse);
		}
		else if(horseInfo_.GetComponent<MainMenuObjectPopup>() != null)
		{
			ObjectUtil.destroyGameObject(ref horseInfo_);
			createHorseInfo(horse);
		}
		else if (horse == target_)
		{
			closeInfo();
		}
		else
		{
			ObjectUtil.destroyGameObject(ref horseInfo_);
			createHorseInfo(horse);
		}
	}

	void createItemInfo(_NetTask.ObjectData obj)
	{
		horseInfo_ = (GameObject)Instantiate(objectPopupPrefab_);
		var item =  horseInfo_.GetComponent<MainMenuObjectPopup>();
		item.set(obj, closeInfo);
		horseInfo_.transform.parent = transform;
		ObjectUtil.setLocalPosZ(horseInfo_, -5f);
	}

	public void showInfo(_NetTask.ObjectData obj)
	{
		if (horseInfo_ == null)
		{
			createItemInfo(obj);
		}
		else
		{
			// An item popup belongs to no horse, so target_ is cleared. Passing the same object
			// that is already shown closes the popup, while a different item reuses the open item
			// popup through set.
			target_ = null;
			MainMenuObjectPopup item = horseInfo_.GetComponent<MainMenuObjectPopup>();
			if (item == null)
			{
				ObjectUtil.destroyGameObject(ref horseInfo_);
				createItemInfo(obj);
			}
			else
			{
				_NetTask.ObjectData data = item.Data;
				if (obj == data)
				{
					closeInfo();
				}
				else
				{
					item.set(obj, closeInfo);
				}
			}
		}
	}

	public void closeInfo()
	{
		ObjectUtil.destroyGameObject(ref horseInfo_);
		target_ = null;
	}

	public CategoryIconHolder getShopComponent()
	{
		return ((null != categoryIconObject_) ? categoryIconObject_.GetComponent<CategoryIconHolder>() : null);
	}
}
