/*
 * Drives a facility detail popup. setFacilityParam lays out up to six rows of blinking masks with
 * training icons for the stats a training facility raises, and setRemoveButton or set_personal
 * decide whether the depot button shows. Button handlers only record the choice in flags. A caller
 * reads isDecide, then isDepot or isClose, and calls setActive to clear the flags and show or hide
 * the popup. Update fades every existing mask from opaque to transparent, repeating once per
 * second.
 */
using System;
using UnityEngine;

public class MainMenuFacilityPopup : MonoBehaviour
{
	private const float MaskYOffset = 17f;

	private const float UpIconXOffset = 50f;

	private const float UpIconScale = 0.5f;

	private const float MaskAnimTime = 1f;

	/// <summary>
	/// This is the local position of the first row's mask; each later row sits MaskYOffset lower.
	/// </summary>
	private static readonly Vector3 MaskTopPos = new Vector3(-156f, -62.9f, -0.2f);

	public Vector3 iconLocalPosition_;

	public SpriteText name_;

	public SpriteText level_;

	public SpriteText comment_;

	public UIButton close_;

	public UIButton toDepot_;

	public GameObject upAbility_;

	public GameObject upMaskPrefab_;

	public GameObject trainIconPrefab_;

	public Material replaceMaterial_;

	public ObjectParam.OBJECT_CATEGORY[] canRemoveCategory;

	[HideInInspector]
	public GameObject[] upMasks_;

	[HideInInspector]
	public GameObject[] upIcons_;

	public GameObject DepotButtonObj;

	private float animCount_;

	private bool _isDecide;

	private bool _isClose;

	private bool _isDepot;

	private bool mCanRemove;

	private void Awake()
	{
		this.close_.SetValueChangedDelegate(new EZValueChangedDelegate(this.OnClickClose));
		if (this.toDepot_ != null)
		{
			this.toDepot_.SetValueChangedDelegate(new EZValueChangedDelegate(this.OnClickToDepot));
		}
		this.DepotButtonObj.SetActive(false);
		this.upAbility_.SetActive(false);
		// There is one slot per stat in AddParamInfo.mAddParam, and a slot is null while its row
		// is not shown.
		this.upMasks_ = new GameObject[6];
		this.upIcons_ = new GameObject[6];
	}

	private void Start()
	{
		this.animCount_ = 1f;
		AudioDB expr_16 = GameContext.instance.mAudioDB;
		this.close_.soundOnClick = expr_16.get(AudioDB.Category.System, (int)AudioDB.System.window_close_b);
		if (this.toDepot_ != null)
		{
			this.toDepot_.soundOnClick = expr_16.get(AudioDB.Category.System, (int)AudioDB.System.ok);
		}
	}

	private void Update()
	{
		if (this.upMasks_ == null)
		{
			return;
		}
		float r = this.animCount_;
		Color color = Color.white;
		color.a = r;
		GameObject[] masks = this.upMasks_;
		for (int i = 0; i < masks.Length; i++)
		{
			GameObject mask = masks[i];
			if (mask != null)
			{
				UIButton button = mask.GetComponent<UIButton>();
				button.SetColor(color);
			}
		}
		// animCount_ falls from 1 toward 0 and wraps by adding 1, and its value is used as the
		// masks' alpha. For example, 0.02 with a 0.05 frame becomes 0.97.
		this.animCount_ -= Time.deltaTime;
		if (this.animCount_ < 0f)
		{
			this.animCount_ += 1f;
		}
	}

	/// <summary>
	/// mCanRemove becomes true if info's category matches any entry of canRemoveCategory, and stays
	/// false for an empty array. setActive reapplies the stored result.
	/// </summary>
	public void setRemoveButton(ObjectParam.ObjectInfo info)
	{
		this.mCanRemove = false;
		int categoryCount = this.canRemoveCategory.Length;
		int index = 0;
		while (categoryCount > index)
		{
			if (info.mObjectCategory == this.canRemoveCategory[index])
			{
				this.mCanRemove = true;
			}
			index++;
		}
		this.DepotButtonObj.SetActive(this.mCanRemove);
	}

	/// <summary>
	/// Hides the depot button whatever info holds.
	/// </summary>
	public void set_personal(ObjectParam.ObjectInfo info)
	{
		this.mCanRemove = false;
		this.DepotButtonObj.SetActive(this.mCanRemove);
	}

	private GameObject createMask()
	{
		// The mask is parented to the popup, so it moves with it.
		GameObject mask = UnityEngine.Object.Instantiate<GameObject>(this.upMaskPrefab_);
		UIButton button = mask.GetComponent<UIButton>();
		button.SetMaterial(this.replaceMaterial_);
		mask.transform.parent = base.transform;
		return mask;
	}

	private GameObject createUpIcon()
	{
		GameObject icon = UnityEngine.Object.Instantiate<GameObject>(this.trainIconPrefab_);
		icon.transform.parent = base.transform;
		icon.transform.localScale = new Vector3(MainMenuFacilityPopup.UpIconScale, MainMenuFacilityPopup.UpIconScale);
		TrainingIcon trainingIcon = icon.GetComponent<TrainingIcon>();
		trainingIcon.length_ = 14f;
		return icon;
	}

	private void OnClickToDepot(IUIObject obj)
	{
		this.playSE(AudioDB.Category.System, (int)AudioDB.System.ok);
		this._isDecide = true;
		this._isDepot = true;
	}

	private void OnClickClose(IUIObject obj)
	{
		this.playSE(AudioDB.Category.System, (int)AudioDB.System.cancel);
		this._isDecide = true;
		this._isClose = true;
	}

	/// <summary>
	/// The flags are cleared on every show or hide, so an earlier choice is not read again. When
	/// showing, the depot button follows mCanRemove.
	/// </summary>
	public void setActive(bool isActive)
	{
		this._isDecide = false;
		this._isDepot = false;
		this._isClose = false;
		base.gameObject.SetActive(isActive);
		if (isActive)
		{
			this.DepotButtonObj.SetActive(this.mCanRemove);
		}
	}

	public bool isDecide()
	{
		return this._isDecide;
	}

	public bool isDepot()
	{
		return this._isDepot;
	}

	public bool isClose()
	{
		return this._isClose;
	}

	public void setName(string str)
	{
		this.name_.Text = str;
	}

	public void setLevel(string str)
	{
		this.level_.Text = str;
	}

	public void setComment(string str)
	{
		this.comment_.Text = str;
	}

	/// <summary>
	/// Returns with nothing changed if the type has no ObjectInfo, or if a training facility has no
	/// AddParamInfo. For any other category, the panel is hidden and all six slots are destroyed.
	/// </summary>
	public void setFacilityParam(_NetTask.FacilityData facilityData)
	{
		GameContext instance = GameContext.instance;
		ObjectParam.ObjectInfo objectInfo;
		if (!instance.mObjectParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)facilityData.mType, out objectInfo))
		{
			return;
		}
		ObjectParam.OBJECT_CATEGORY mObjectCategory = objectInfo.mObjectCategory;
		if (mObjectCategory != ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_TRAINING_FACILITY)
		{
			this.upAbility_.SetActive(false);
			for (int i = 0; i < 6; i++)
			{
				ObjectUtil.destroyGameObject(ref this.upMasks_[i]);
				ObjectUtil.destroyGameObject(ref this.upIcons_[i]);
			}
			return;
		}
		AddParams.AddParamInfo addParamInfo;
		if (!GameContext.instance.mAddParams.TryGetAddParamInfo((_NetTask.OBJECT_TYPE)facilityData.mType, out addParamInfo))
		{
			return;
		}
		Vector3 maskPos = MainMenuFacilityPopup.MaskTopPos;
		int slot = 0;
		// Row j always uses slot j, placed at y = -62.9 - 17j; for example, row 2 sits at -96.9. A
		// stat above zero keeps or creates its mask and icon, and any other value destroys both.
		for (int j = 0; j < 6; j++)
		{
			if (0 < addParamInfo.mAddParam[j])
			{
				GameObject gameObject = this.upMasks_[slot];
				if (null == gameObject)
				{
					// Position is set only when the mask is created; a reused mask already sits on
					// its row because the slot equals the row.
					this.upMasks_[slot] = this.createMask();
					this.upMasks_[slot].transform.localPosition = maskPos;
				}
				gameObject = this.upIcons_[slot];
				if (null == gameObject)
				{
					this.upIcons_[slot] = this.createUpIcon();
				}
				TrainingIcon trainingIcon = this.upIcons_[slot].GetComponent<TrainingIcon>();
				Vector3 pos = maskPos;
				pos.x += MainMenuFacilityPopup.UpIconXOffset;
				// The icon starts 50 units right of its mask and restarts each time the popup is
				// filled.
				trainingIcon.setInitPos(pos);
				trainingIcon.reset();
			}
			else
			{
				ObjectUtil.destroyGameObject(ref this.upMasks_[slot]);
				ObjectUtil.destroyGameObject(ref this.upIcons_[slot]);
			}
			maskPos.y -= MainMenuFacilityPopup.MaskYOffset;
			slot++;
		}
		this.upAbility_.SetActive(true);
	}

	private void playSE(AudioDB.Category category, int id)
	{
		GameContext.instance.mAudioDB.get(category, id).Play();
	}
}
