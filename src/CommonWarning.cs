/*
 * Warning popup that looks up its message in the CommonText table by KeyID and can show one action
 * button, for shop, farm or gatcha, below the text. set reuses the existing button object when the
 * type is unchanged, replaces it when the type differs, and hides it for ButtonType.None. Clicking
 * the button sends a GameContext message carrying the menu id, then calls the caller's delegate
 * with the shop flag.
 */
using UnityEngine;

public class CommonWarning : MonoBehaviour
{
	public enum KeyID {
		FriendList,								// オファー希望者未確認
		FriendSign,								// 友達からのサイン未確認
		ActiveList,								// 現役馬未確認
		RetireList,								// 引退馬未確認
		ShopNew,								// ショップ新アイテム
		DepoFacility,							// 倉庫アイテムなし（施設）
		DepoItem,								// 倉庫アイテムなし（アイテム）
		DepoActive,								// 倉庫現役馬なし
		DepoRetire,								// 倉庫引退馬なし
		DepoFood,								// 倉庫飼い葉なし
		DepoMenko,								// 倉庫免許書なし
		WarnMail,								// 手紙アイテムなし
		WarnSearch,								// 馬検アイテムなし
		WarnGatcha,								// ガチャ用アイテムなし
        WarnRace,                               // 競争免許書なし
        WarnDisableIAP,                         // 課金できない
        WarnInProcessIAP,                       // 課金Taskが動いてる
        DepoBandage,							// 倉庫包帯なし
        DepoShadow,								// 倉庫保湿クリームなし
	}
	/// <summary>
	/// Indexed by (int)KeyID, so the entries must stay in enum order. Each KeyID needs a string
	/// here, or the lookup in set goes out of range.
	/// </summary>
	public readonly static string[] MessageKey = {
		"WarnFriendList", "WarnFriendSign", "WarnActiveList", "WarnRetireList", "WarnShopNew", 
		"WarnDepoFacility", "WarnDepoItem", "WarnDepoActive", "WarnDepoRetire", "WarnDepoFood", 
		"WarnDepoMenko", "WarnMail", "WarnSearch", "WarnGatcha","WarnRace","WarnDisableIAP","WarnInProcessIAP", "WarnDepoBandage", "WarnDepoShadow"
	};
	
	/// <summary>
	/// Local position of the spawned button, relative to this panel.
	/// </summary>
	static readonly Vector3 ButtonPos = new Vector3(0, -100, -0.2f);
	
	public enum ButtonType {
		None,
		Shop,
		Farm,
		Gatcha,
	}
	
	/// <summary>
	/// Receives the shop_ flag that set stored.
	/// </summary>
	public delegate void OnClickButton(bool shop);

	public SpriteText text_;
	public GameObject shopButtonPrefab_;
	public GameObject gatchaButtonPrefab_;
	public GameObject farmButtonPrefab_;
	
	/// <summary>
	/// Sent as the message payload when the button is clicked.
	/// </summary>
	private int menuId_;
	private bool shop_;
	
	private ButtonType buttonType_;
	private GameObject button_;
	private OnClickButton onClickDelegate_;
	
	/// <summary>
	/// The text is always replaced. The callback, menu id and shop flag are overwritten on every
	/// call, even when no button is shown.
	/// </summary>
	public void set(KeyID keyID, OnClickButton onClickDelegate,  ButtonType button, int menuId, bool shop)
	{
		string warnMes = GameStatic.instance.getTable(GameStatic.TableID.CommonText).get(MessageKey[(int)keyID]);
		text_.Text = warnMes;
		menuId_ = menuId;
		onClickDelegate_ = onClickDelegate;
		shop_ = shop;
		if(ButtonType.None != button) {
			// A button of another type is destroyed, so the block below builds a fresh one from
			// the matching prefab.
			if(buttonType_ != button) {
				ObjectUtil.destroyGameObject(ref button_);
			}
			buttonType_ = button;
			// A button of the same type that set hid earlier for None is simply shown again and
			// keeps its existing wiring.
			if(null != button_) {
				button_.SetActive(true);
			}
			if(null == button_) {
				// The shop prefab is the fallback for any value the switch does not list.
				GameObject prefab = shopButtonPrefab_;
				switch(button) {
				case ButtonType.Shop:	prefab = shopButtonPrefab_;	break;
				case ButtonType.Farm:	prefab = farmButtonPrefab_;	break;
				case ButtonType.Gatcha:	prefab = gatchaButtonPrefab_;	break;
				}
				
				button_ = GameObject.Instantiate(prefab) as GameObject;
				button_.transform.parent = transform;
				button_.transform.localPosition = ButtonPos;
				UIButton shopButton = button_.GetComponent<UIButton>();
				shopButton.SetValueChangedDelegate(OnClick);

                AudioSource systemSE = GameContext.instance.mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);

                shopButton.soundOnClick = systemSE;
            }
		}else if(null != button_) {
			button_.SetActive(false);
		}
	}

	/// <summary>
	/// With shop_ true it sends Param0, otherwise Gatcha, each with menuId_. The delegate runs
	/// after the message and is skipped when it is null.
	/// </summary>
	private void OnClick(IUIObject obj)
	{
		if(shop_) {
			GameContext.instance.sendMessage(GameContext.MessageID.Param0, menuId_);
		} else {
			GameContext.instance.sendMessage(GameContext.MessageID.Gatcha, menuId_);
		}
		if(null != onClickDelegate_) {
			onClickDelegate_(shop_);
		}
	}
}
