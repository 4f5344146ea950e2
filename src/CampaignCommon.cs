/*
 * A notice dialog that fills its title and comment text from the shared dialog database or from
 * given strings, can show one reward card (item or horse) and one corner icon, and reports button
 * presses through a single stored delegate. Start connects the main button, the optional right
 * button and the mask (a UIButton on this same object) to handlers that call that delegate with 1,
 * 0 and -1, and addButton2 adds a runtime button that reports 2. Each set* method stores the
 * delegate first, and most remove the right button. The reward setters store parameter values on
 * the shared database before they look up the title and text. When no card is shown, the comment
 * is moved to DialogPos.
 */
using UnityEngine;

public class CampaignCommon : CategoryIconHolderSimple
{
	public SpriteText title_ = null;
	public SpriteText comment_ = null;
	public SpriteText numItemHorse_ = null;
	public UIButton button_ = null;
	public UIButton buttonRight_ = null;
	public GameObject itemCardPrefab_ = null;
	public GameObject horseCardPrefab_ = null;
	public GameObject saleIconPrefab_ = null;
	public GameObject newIconPrefab_ = null;
	public GameObject getIconPrefab_ = null;

	/// <summary>
	/// Layout constants in this dialog's local space: IconPos is used by createIcon, ItemPos and
	/// ItemScale (80%) by every card, DialogPos for the comment when no card is shown, and
	/// ButtonCenterPos for the main button once the right button is removed.
	/// </summary>
	static readonly Vector3 IconPos = new Vector3(-240.0f, -137.0f, -0.4f);
	static readonly Vector3 ItemPos = new Vector3(-230.0f, -9.0f, -0.2f);
	static readonly Vector3 ItemScale = new Vector3(0.8f, 0.8f, 1.0f);
	static readonly Vector3 DialogPos = new Vector3(0.0f, 30.0f, -0.2f);
	static readonly Vector3 ButtonCenterPos = new Vector3(0.0f, -169.0f, -0.4f);

	/// <summary>
	/// The UIButton on the dialog's own GameObject, found in Start; a click on it reports -1.
	/// </summary>
	private UIButton mask_ = null;
	/// <summary>
	/// Set by every set* method and by subclasses; while it is null, every click handler does
	/// nothing.
	/// </summary>
	protected OnClickDelegate clickDelegate_ = null;

	/// <summary>
	/// buttonNo is 1 for the main button, 0 for the right button, -1 for the mask and 2 for a
	/// button added by addButton2.
	/// </summary>
	public delegate void OnClickDelegate(GameObject dialog, int buttonNo);
	/// <summary>
	/// Left empty here so that subclasses can override it.
	/// </summary>
	protected virtual void Awake()
	{
	}

	protected virtual void Start()
	{
		// Requires a UIButton on this GameObject and an assigned button_; buttonRight_ is
		// optional.
		mask_ = GetComponent<UIButton>();
		button_.SetValueChangedDelegate(this.OnClick);
		if(null != buttonRight_) {
			buttonRight_.SetValueChangedDelegate(this.OnClickRight);
		}
		mask_.SetValueChangedDelegate(this.OnClickMask);

		AudioDB audio = GameContext.instance.mAudioDB;
		// The default OK sound is assigned only when no click sound has already been set on the
		// button.
		if(null == button_.soundOnClick) {
			button_.soundOnClick = audio.get(AudioDB.Category.System, (int)AudioDB.System.ok);
		}

		AudioSource se = audio.get(AudioDB.Category.System, (int)AudioDB.System.kokuchi);
		ObjectUtil.PlayOneShot(se);
	}

	/// <summary>
	/// Safe to repeat: after the first call buttonRight_ is null, so later calls only re-centre the
	/// main button. The Unity boolean test also treats a destroyed object as false.
	/// </summary>
	private void destroyRightButton()
	{
		if(button_) {
			button_.transform.localPosition = ButtonCenterPos;
		}
		if(buttonRight_) {
			Destroy(buttonRight_.gameObject);
			buttonRight_ = null;
		}
	}

	//==============================
	//==============================
	//==============================
	public void setHeartReward(
		OnClickDelegate clickDelegate
	)
	{
		// Runs first, so the dialog shows a single centred button before any text is filled in.
		destroyRightButton();
		clickDelegate_ = clickDelegate;

		CommonDialog.CommonDialogDB commonDialogDB = GameContext.instance.mCommonDialogDB;
		_NetTask.UserData userData =  GameContext.instance.mUserData;
		// Shows half of the reliance maximum, since an integer shift right by one rounds down; for
		// example, 25 becomes "12".
		string num = (OwnerRankExpTable.GetRelianceMax(userData) >> 1).ToString();
		commonDialogDB.setString(CommonDialog.ParamID.Reliance, num);
		CommonDialog.CommonDialogDB.Entry entry;
		// If the entry is missing, the title stays empty, but getText is still called for the
		// body.
		if(commonDialogDB.tryGet(CommonDialog.ID.OwnerGetHeart, out entry)) {
			title_.Text = entry.title_;
		}
		else {
			title_.Text = string.Empty;
		}
		comment_.Text = commonDialogDB.getText(CommonDialog.ID.OwnerGetHeart);
		comment_.transform.localPosition = DialogPos;
	}

	//==============================
	//==============================
	//==============================
	public void setMaxATReward(
		OnClickDelegate clickDelegate
	)
	{
		destroyRightButton();
		clickDelegate_ = clickDelegate;

		CommonDialog.CommonDialogDB commonDialogDB = GameContext.instance.mCommonDialogDB;
		_NetTask.UserData userData =  GameContext.instance.mUserData;
		commonDialogDB.setString(CommonDialog.ParamID.MaxAT, userData.mGamePoint.mAPMax);
		CommonDialog.CommonDialogDB.Entry entry;
		if(commonDialogDB.tryGet(CommonDialog.ID.OwnerGetMaxAT, out entry)) {
			title_.Text = entry.title_;
		}
		else {
			title_.Text = string.Empty;
		}
		comment_.Text = commonDialogDB.getText(CommonDialog.ID.OwnerGetMaxAT);
		comment_.transform.localPosition = DialogPos;
	}

	//==============================
	//==============================
	//==============================
	public void setRewardUnlock(
		CommonDialog.ID id,
		_NetTask.ObjectData objData,
		OnClickDelegate clickDelegate
	)
	{
		// Stores only the item count as a parameter and never shows a card, so the comment always
		// moves to DialogPos.
		destroyRightButton();
		clickDelegate_ = clickDelegate;

		CommonDialog.CommonDialogDB commonDialogDB = GameContext.instance.mCommonDialogDB;
		commonDialogDB.setString(CommonDialog.ParamID.ItemNum, objData.mNum);
		CommonDialog.CommonDialogDB.Entry entry;
		if(commonDialogDB.tryGet(id, out entry)) {
			title_.Text = entry.title_;
		}
		else {
			title_.Text = string.Empty;
		}
		comment_.Text = commonDialogDB.getText(id);
		comment_.transform.localPosition = DialogPos;
	}

	//==============================
	//==============================
	//==============================
	public void setRewardItem(
		CommonDialog.ID id,
		_NetTask.ObjectData objData,
		OnClickDelegate clickDelegate
	)
	{
		destroyRightButton();
		clickDelegate_ = clickDelegate;

		// The name stays empty when the object type is unknown, so the ItemName parameter is still
		// overwritten and never left over from an earlier dialog.
		string itemName = string.Empty;
		ObjectParam.ObjectInfo info;
		if(
			GameContext.instance.mObjectParam.TryGetObjectInfo(
				(_NetTask.OBJECT_TYPE)objData.mObjectType,
				out info
			)
		) {
			itemName = info.mName;
		}

		CommonDialog.CommonDialogDB commonDialogDB = GameContext.instance.mCommonDialogDB;
		commonDialogDB.setString(CommonDialog.ParamID.ItemName, itemName);
		commonDialogDB.setString(CommonDialog.ParamID.ItemNum, objData.mNum);
		CommonDialog.CommonDialogDB.Entry entry;
		if(commonDialogDB.tryGet(id, out entry)) {
			title_.Text = entry.title_;
		}
		else {
			title_.Text = string.Empty;
		}
		comment_.Text = commonDialogDB.getText(id);

		// A card is shown only when the lookup produced an info object; otherwise the text is
		// re-centred at DialogPos instead.
		if(info != null) {
			this.setItemCard(info, (int)objData.mNum);
		}
		else {
			comment_.transform.localPosition = DialogPos;
		}
	}


	//==============================
	//==============================
	//==============================
	public void setAchievement(
		AchievementParam.AchievementInfo info,
		OnClickDelegate clickDelegate,
		bool itemCard
	)
	{
		// The right button is removed and the delegate stored even if the early return below is
		// taken.
		destroyRightButton();
		clickDelegate_ = clickDelegate;

		GameContext gameContext = GameContext.instance;

		ObjectParam.ObjectInfo rewardInfo;
		// If the reward object is unknown, the method returns with the title and comment
		// untouched.
		if(!gameContext.mObjectParam.TryGetObjectInfo(info.mRewardObj, out rewardInfo)) {
			return ;
		}

		CommonDialog.CommonDialogDB commonDialogDB = gameContext.mCommonDialogDB;
		commonDialogDB.setString(CommonDialog.ParamID.AchievementName, info.mTitle);
		// Stores the reward object's own parameters, passing false as the second argument.
		commonDialogDB.setParam(rewardInfo, false);
		CommonDialog.CommonDialogDB.Entry entry;
		if(commonDialogDB.tryGet(CommonDialog.ID.UnlockAchieve, out entry)) {
			title_.Text = entry.title_;
		}
		else {
			title_.Text = string.Empty;
		}
		comment_.Text = commonDialogDB.getText(CommonDialog.ID.UnlockAchieve);

		// itemCard chooses between a card with the reward count and text-only layout at DialogPos.
		if(itemCard) {
			this.setItemCard(rewardInfo, info.mRewardNum);
		}
		else {
			comment_.transform.localPosition = DialogPos;
		}
	}
	/// <summary>
	/// Takes the title from the RewardForAchievement entry and the body from RewardForAchievement2,
	/// and always shows the reward card.
	/// </summary>
	public void setAchievementNotice(
		AchievementParam.AchievementInfo info,
		OnClickDelegate clickDelegate
	)
	{
		destroyRightButton();
		clickDelegate_ = clickDelegate;

		GameContext gameContext = GameContext.instance;

		ObjectParam.ObjectInfo rewardInfo;
		if(!gameContext.mObjectParam.TryGetObjectInfo(info.mRewardObj, out rewardInfo)) {
			return ;
		}

		CommonDialog.CommonDialogDB commonDialogDB = gameContext.mCommonDialogDB;

		commonDialogDB.setString(CommonDialog.ParamID.AchievementName, info.mTitle);
		commonDialogDB.setString(CommonDialog.ParamID.ItemName, rewardInfo.mName);
		CommonDialog.CommonDialogDB.Entry entry;
		if(commonDialogDB.tryGet(CommonDialog.ID.RewardForAchievement, out entry)) {
			title_.Text = entry.title_;
		}
		else {
			title_.Text = string.Empty;
		}
		comment_.Text = commonDialogDB.getText(CommonDialog.ID.RewardForAchievement2);

		this.setItemCard(rewardInfo, info.mRewardNum);
	}

	//==============================
	//==============================
	//==============================
	public void setDailyMission(
		DailyMissionParam.OneMissionInfo info,
		OnClickDelegate clickDelegate,
		bool itemCard
	)
	{
		destroyRightButton();
		clickDelegate_ = clickDelegate;

		// The reward type drives only the card here; the title and body are fixed literals plus
		// the mission title in brackets.
		GameContext gameContext = GameContext.instance;

		ObjectParam.ObjectInfo rewardInfo;
		if(
			!gameContext.mObjectParam.TryGetObjectInfo(
				(_NetTask.OBJECT_TYPE)info.mReward.mObjectType,
				out rewardInfo
			)
		) {
			return ;
		}

		CommonDialog.CommonDialogDB commonDialogDB = gameContext.mCommonDialogDB;
		commonDialogDB.setParam(rewardInfo, false);
		title_.Text = "ミッション達成！";
		comment_.Text =
	"おめでとうございます！\n\n"
	+"以下のミッションを\nクリアしました！\n\n"
	+"【" + info.mMissionTitle + "】";

		if(itemCard) {
			this.setItemCard(rewardInfo, (int)info.mReward.mNum);
		}
		else {
			comment_.transform.localPosition = DialogPos;
		}
	}
	/// <summary>
	/// Uses only the first reward, so info.mReward must have at least one element.
	/// </summary>
	public void setDailyMissionNotice(
		_NetTask.MissionInfo info,
		OnClickDelegate clickDelegate
	)
	{
		destroyRightButton();
		clickDelegate_ = clickDelegate;

		GameContext gameContext = GameContext.instance;

		ObjectParam.ObjectInfo rewardInfo;
		if(
			!gameContext.mObjectParam.TryGetObjectInfo(
				(_NetTask.OBJECT_TYPE)info.mReward[0].mObjectType,
				out rewardInfo
			)
		) {
			return ;
		}

		CommonDialog.CommonDialogDB commonDialogDB = gameContext.mCommonDialogDB;

		commonDialogDB.setString(CommonDialog.ParamID.AchievementName, info.mMissionTitle);
		commonDialogDB.setString(CommonDialog.ParamID.ItemName, rewardInfo.mName);
		CommonDialog.CommonDialogDB.Entry entry;
		if(commonDialogDB.tryGet(CommonDialog.ID.RewardForAchievement, out entry)) {
			title_.Text = entry.title_;
		}
		else {
			title_.Text = string.Empty;
		}
		comment_.Text = commonDialogDB.getText(CommonDialog.ID.RewardForAchievement2);

		this.setItemCard(rewardInfo, (int)info.mReward[0].mNum);
	}

	//==============================
	//==============================
	//==============================
	public void set(
		int itemID,
		int num,
		int msgID,
		string title,
		string text,
		string uri,
		OnClickDelegate clickDelegate
	)
	{
		// This method keeps the right button whenever uri is non-empty; uri is not used otherwise.
		clickDelegate_ = clickDelegate;

		title_.Text = title;

		if(string.IsNullOrEmpty(uri)) {
			this.destroyRightButton();
		}

		// itemID 0 means text only: no card and no icon. Any other ID shows a horse card, or an
		// item card if the ID is found in the object table.
		if(itemID == 0) {
			comment_.transform.localPosition = DialogPos;
			comment_.Text = text;
		}
		else {
			comment_.Text = text;
			if(ObjectUtil.isItemHorse(itemID)) {
				_NetTask.HorseData horse = ObjectUtil.getHorseDataFromItemID(itemID);
				this.setHorseCard(horse, num);
			}
			else {
				ObjectParam.ObjectInfo info;
				if(GameContext.instance.mObjectParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)itemID, out info)) {
					this.setItemCard(info, num);
				}
			}
			// Adds the corner icon chosen by msgID's dialog entry; this happens only when itemID
			// is non-zero.
			this.setCommon(msgID);
		}
	}

	//==============================
	//==============================
	//==============================
	public void setWithTextButton(
		int itemID,
		int num,
		string title,
		string text,
		string textButton,
		OnClickDelegate clickDelegate
	)
	{
		// Same card rules as set, but the right button is always removed, the main button is
		// relabelled, and no icon is added.
		clickDelegate_ = clickDelegate;

		title_.Text = title;
		button_.Text = textButton;

		comment_.Text = text;

		this.destroyRightButton();

		if(itemID == 0) {
			comment_.transform.localPosition = DialogPos;
		}
		else if(ObjectUtil.isItemHorse(itemID)) {
			_NetTask.HorseData horse = ObjectUtil.getHorseDataFromItemID(itemID);
			this.setHorseCard(horse, num);
		}
		else {
			ObjectParam.ObjectInfo info;
			if(GameContext.instance.mObjectParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)itemID, out info)) {
				this.setItemCard(info, num);
			}
		}
	}

	//==============================
	//==============================
	//==============================
	protected GameObject setItemCard(_NetTask.ObjectData objData, Vector3 pos)
	{
		// Returns the card so the caller can attach its own click handler. Horse IDs use the horse
		// prefab and the dialog's numItemHorse_ label; other IDs use the item card.
		GameObject go;
		if(ObjectUtil.isItemHorse(objData.mObjectType)) {
			go = Instantiate(horseCardPrefab_) as GameObject;
			_NetTask.HorseData horse = ObjectUtil.getHorseDataFromItemID(objData.mObjectType);
			go.GetComponent<DepotItem>().set(horse, this, false);
			// The horse count is hidden for one or fewer; for example, mNum 1 shows nothing and
			// mNum 3 shows the formatted 3.
			this.numItemHorse_.Text = objData.mNum<=1 ? string.Empty : DOCMStringUtil.getItemNumString(objData.mNum, true);
		}
		else {
			go = Instantiate(itemCardPrefab_) as GameObject;
			go.GetComponent<DepotItem>().set(objData, this);
		}
		go.transform.parent = this.transform;
		go.transform.localPosition = pos;
		go.transform.localScale = ItemScale;
		return go;
	}
	/// <summary>
	/// Always places the card at ItemPos and writes the count on the card's own number_ label.
	/// </summary>
	protected void setItemCard(ObjectParam.ObjectInfo info, int num)
	{
		GameObject go = Instantiate(itemCardPrefab_) as GameObject;
		DepotItem item = go.GetComponent<DepotItem>();
		item.set(info, this);
		// Zero or negative counts hide the count, while a count of 1 is shown; horse cards hide 1
		// as well.
		int itemNum = num <= 0 ? 0 : num;
		item.number_.Text = itemNum <= 0 ? string.Empty : DOCMStringUtil.getItemNumString((uint)num, true);
		go.transform.parent = this.transform;
		go.transform.localPosition = ItemPos;
		go.transform.localScale = ItemScale;
	}

	//==============================
	//==============================
	//==============================
	protected void setHorseCard(_NetTask.HorseData horse, int num)
	{
		// The count goes to the dialog's numItemHorse_ label and is hidden when num is 1 or less.
		GameObject go = Instantiate(horseCardPrefab_) as GameObject;
		DepotItem item = go.GetComponent<DepotItem>();
		item.set(horse, this, false);
		int itemNum = num <= 1 ? 0 : num;
		numItemHorse_.Text = itemNum <= 0 ? string.Empty : DOCMStringUtil.getItemNumString((uint)num, true);
		go.transform.parent = this.transform;
		go.transform.localPosition = ItemPos;
		go.transform.localScale = ItemScale;
	}

	//==============================
	//==============================
	//==============================
	protected void createIcon(int id)
	{
		// id 1 shows the get icon, 2 the new icon and 3 the sale icon; any other value, or an
		// unassigned prefab, adds nothing.
		GameObject prefab = null;
		switch(id) {
		case 1: prefab = getIconPrefab_; break;
		case 2: prefab = newIconPrefab_; break;
		case 3: prefab = saleIconPrefab_; break;
		}
		if(null != prefab) {
			GameObject go = Instantiate(prefab) as GameObject;
			go.transform.parent = this.transform;
			go.transform.localPosition = IconPos;
		}
	}

	//==============================
	//==============================
	//==============================
	private void setCommon(int msgID)
	{
		// msgID is cast to a dialog ID, and the entry's label_ picks the icon; an unknown ID adds
		// no icon.
		CommonDialog.CommonDialogDB cdb = GameContext.instance.mCommonDialogDB;

		CommonDialog.CommonDialogDB.Entry entry;
		if(cdb.tryGet((CommonDialog.ID)msgID, out entry)) {
			createIcon(entry.label_);
		}
	}

	//==============================
	//==============================
	//==============================
	protected void OnClick(IUIObject obj)
	{
		// The main button reports 1.
		if(clickDelegate_ != null) {
			clickDelegate_(this.gameObject, 1);/*SrtCommon.RETB.YES*/
		}
	}

	//==============================
	//==============================
	//==============================
	protected void OnClickRight(IUIObject obj)
	{
		// The right button reports 0.
		if(clickDelegate_ != null) {
			clickDelegate_(this.gameObject, 0);/*SrtCommon.RETB.NO*/
		}
	}

	//==============================
	//==============================
	//==============================
	protected void OnClickMask(IUIObject obj)
	{
		// A tap on the mask reports -1, so callers can tell it apart from a real button.
		if(clickDelegate_ != null) {
			clickDelegate_(this.gameObject, -1);
		}
	}

	//==============================
	//==============================
	//==============================
	protected void OnClickButton2(IUIObject obj)
	{
		// The runtime button from addButton2 reports 2.
		if(clickDelegate_ != null) {
			clickDelegate_(this.gameObject, 2);
		}
	}

	//==============================
	//==============================
	//==============================
	public void addButton2(string name)
	{
		// Builds a third button at runtime by copying the main button's text material and
		// settings; buttonRight_ must still exist, because it is moved last.
		GameObject go = new GameObject("Button2");
		go.transform.parent = this.transform;
		GameObject txt = new GameObject("text");
		txt.transform.parent = go.transform;
		txt.transform.localPosition = new Vector3(0.0f, 0.0f, -0.1f);
		go.layer = txt.layer = GameStatic.GUILayer;

		MeshRenderer meshRenderer = txt.AddComponent<MeshRenderer>();
		meshRenderer.sharedMaterial = button_.spriteText.GetComponent<Renderer>().sharedMaterial;
		SpriteText spriteText = txt.AddComponent<SpriteText>();
		spriteText.Copy(button_.spriteText);
		spriteText.Text = name;

		UIButton button = go.AddComponent<UIButton>();
		button.spriteText = spriteText;
		button.Copy(button_);
		button.Text = name;

		// Clears any invoke target copied from button_, so only OnClickButton2 runs for this
		// button.
		button.scriptWithMethodToInvoke = null;
		button.methodToInvoke = string.Empty;
		button.SetValueChangedDelegate(this.OnClickButton2);
		button.soundOnClick = GameContext.instance.mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);

		// x starts from zero, not from the main button's current x. With a width of 150, the main
		// button goes to -165, the new one to 10 and the right one to 185, each 175 apart.
		Vector3 pos = Vector3.zero;
		pos.y = button_.transform.localPosition.y;
		pos.z = button_.transform.localPosition.z;
		float offset = button_.width + 25.0f;
		pos.x -= (button_.width + 15.0f);
		button_.transform.localPosition = pos;
		pos.x += offset;
		button.transform.localPosition = pos;
		pos.x += offset;
		buttonRight_.transform.localPosition = pos;
	}
}
