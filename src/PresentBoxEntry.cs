/*
 * One row of the present box list. set stores the present and the owning Scene_Box, writes the
 * title, sender and send time, and fills the item or horse info. It also hooks the row button so a
 * click hands this row to parent_.receive. The received state lives in
 * iconClick_.controlIsEnabled: set enables it, receieved disables it while unhooking and moving
 * the button away, and isReceived reads it back. Horse presents get a texture icon, an optional
 * highlight overlay and base and rarity icon children, while other items get an icon sized from
 * their object info.
 */
using UnityEngine;
using _NetTask;

public class PresentBoxEntry : MonoBehaviour
{
	public SpriteText name_;
	public SpriteText comment_;
	public SpriteText time_;

	public SpriteText sender_;
	public SpriteText horseTime_;

	public UIButton iconClick_;
	public UIButton button_;

	public SimpleSprite icon0_;

	// ボタン非表示用
	private static readonly Vector3 ButtonHidePos = new Vector3(316f, -32f, 1f);
	// SRAベースアイコンの表示位置
	public static readonly Vector3 SRAIconPos = new Vector3(-306.7f, -21.7598f, -1f);
	public static readonly Vector3 SRAIconSize = new Vector3(0.5f, 0.5f, 1f);
	// 馬アイコンのサイズ
	public static readonly Vector3 HorseIconSize = new Vector3(0.9f, 0.9f, 1f);
	// ベースアイコンの座標とサイズ
	private static readonly Vector3 RarityIconPos = new Vector3(-372.7f, 32.2402f, -1f);
	private static readonly Vector3 RarityIconScale = new Vector3(0.7f, 0.7f, 1f);

	// 元になるデータ
	public PresentBox presentBox_ = null;
	// 親スクリプト
	private Scene_Box parent_;

	public void set(PresentBox presentBox, Scene_Box parent)
	{
		presentBox_ = presentBox;
		parent_ = parent;

		// 各項目を更新
		iconClick_.controlIsEnabled = true;
		comment_.Text = MsgParser.getString(presentBox_.mMessage, "TITLE");
		DOCMStringUtil.raceNameAutoScale(comment_.Text, comment_.gameObject, 26);
		sender_.Text = presentBox.mSenderName;
		// This builder is shared, so it is cleared by setting Length to 0 before use, and its
		// content is copied out with ToString at once.
		var b = GameStatic.TempStrBuilder;
		// The stored date is converted from UTC and formatted as year/month/day hour:minute.
		var dt = DOCMTimeUtil.fromUTC(presentBox.mDate);
		b.Length = 0;
		b.Append(dt.ToString("yyyy/MM/dd HH:mm"));
		time_.Text = b.ToString();

		setInfo();

		// ボタンにタッチイベント追加
		button_.SetValueChangedDelegate(OnClick);

		// ボタン音をセット
		AudioDB db = GameContext.instance.mAudioDB;
		button_.soundOnClick = db.get(
			AudioDB.Category.System, (int)AudioDB.System.ok);
	}

	public bool isReceived()
	{
		// This becomes true once receieved has disabled the icon control.
		return !iconClick_.controlIsEnabled;
	}

	// "中身"の状態に合わせてアイテム・馬の情報を切り替える
	private void setInfo()
	{
		int itemid = presentBox_.mObject.mObjectType;
		// 馬プレゼントかどうか
		if (ObjectUtil.isItemHorse(itemid))
		{
			// For horse presents, the item ID itself yields the HorseData used for the name, time,
			// textures and icons.
			var horseDum = ObjectUtil.getHorseDataFromItemID(itemid);

			// タイム用の文字列
			horseTime_.Text = DOCMStringUtil.getHorseTimeString(horseDum);

			// 馬名を表示する
			var textHorseName = GameStatic.getTempStrBuilder();
			textHorseName.Append(horseDum.mName);
			// For example, a count of 3 appends " x3" to the name.
			textHorseName.AppendFormat(" x{0}", presentBox_.mObject.mNum.ToString());
			name_.Text = textHorseName.ToString();

			// 馬のテクスチャを取得
			Texture2D texture, textureHl;
			ObjectUtil.getHorseTexture(out texture, out textureHl, horseDum);

			// 馬のアイコンテクスチャを適用
			ObjectUtil.setTextureToSprite(icon0_, texture);
			icon0_.transform.localScale = HorseIconSize;
			// ハイライト用テクスチャがある時
			if (textureHl)
			{
				// The highlight is a copy of icon0_ placed as its child at z -0.2, so it draws in
				// front of the base texture.
				var iconHl = GameObject.Instantiate(icon0_.gameObject) as GameObject;
				iconHl.transform.parent = icon0_.transform;
				iconHl.transform.localPosition = new Vector3(0f, 0f, -0.2f);
				ObjectUtil.setTextureToSprite(iconHl.GetComponent<SimpleSprite>(), textureHl);
			}

			// ベースアイコンにもテクスチャを適用
			setSRAIcon(horseDum);
			setRarityIcon(horseDum);
		}
		else
		{
			// アイテム情報を取得
			ObjectParam.ObjectInfo info;
			if (!GameContext.instance.mObjectParam.TryGetObjectInfo(
				(OBJECT_TYPE)itemid, out info))
			{
				// If the object type has no info, the method returns and leaves the name, time and
				// icon unchanged.
				return;
			}

			// タイム用の文字列
			horseTime_.Text = string.Empty;

			// アイテム名を表示する
			var textItemName = GameStatic.getTempStrBuilder();
			textItemName.Append(info.mName);
			textItemName.AppendFormat(" x{0}", presentBox_.mObject.mNum.ToString());
			name_.Text = textItemName.ToString();

			// アイテムの場合
			IconTextureLoader.setIconSizeLimited(icon0_, info);
		}
	}

	// 受け取りずみにして各種タッチを無効化、または表示しそのものを無効化とする
	public void receieved()
	{
		// Repeated calls return here without touching the button again.
		if (isReceived()) return;
		button_.RemoveValueChangedDelegate(OnClick);
		button_.transform.localPosition = ButtonHidePos;
		iconClick_.controlIsEnabled = false;
	}

	// オブジェクト生成
	private GameObject createObject(GameObject prefab, Vector3 pos)
	{
		var obj = GameObject.Instantiate(prefab) as GameObject;
		obj.transform.parent = this.transform;
		obj.transform.localPosition = pos;
		return obj;
	}

	private void OnClick(IUIObject obj)
	{
		// The parent scene decides what receiving does with this row.
		parent_.receive(this);
	}

	private GameObject setSRAIcon(HorseData horseData)
	{
		// ベースになるアイコン背景をロード
		var icon = IconTextureLoader.loadHorseIconObject(horseData);
		icon.transform.parent = this.transform;
		icon.transform.localPosition = SRAIconPos;
		icon.transform.localScale = SRAIconSize;
		return icon;
	}

	// レア度アイコン
	private GameObject setRarityIcon(HorseData horseData)
	{
		GameObject icon;
		// Gacha race horses get the SLE Plus icon with its own position and scale when
		// checkLoadHorsePowerIcon allows it, and the regular power icon otherwise. All other
		// horses get the rarity icon. setInfo does not use the returned object.
		if (horseData.IsGatchaRaceHorse())
		{
			// SLEプラス用アイコンをロード
			if (IconTextureLoader.checkLoadHorsePowerIcon(horseData))
			{
				icon = IconTextureLoader.loadHorsePowerIconSLEPlus(horseData);
				icon.transform.parent = this.transform;
				icon.transform.localPosition =
					new Vector3(-373f, 37f, -1f);
				icon.transform.localScale = new Vector3(0.9f, 0.8f, 1f);
			}
			else
			{
				// SLEプラス馬以外のアイコンをロード
				icon = IconTextureLoader.loadHorsePowerIcon(horseData);
				icon.transform.parent = this.transform;
				icon.transform.localPosition = RarityIconPos;
				icon.transform.localScale = RarityIconScale;
			}
		}
		else
		{
			// 生産馬用のアイコンをロード
			icon = IconTextureLoader.loadHorseRarityIcon(horseData);
			icon.transform.parent = this.transform;
			icon.transform.localPosition = RarityIconPos;
			icon.transform.localScale = RarityIconScale;
		}
		return icon;
	}

	private void onClickHorseSell(IUIObject obj)
	{
	}
}
