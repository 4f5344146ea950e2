/*
 * Helpers that every screen shares: ending tasks and objects through a reference that is cleared,
 * enabling buttons, putting textures on sprites, placing objects, masks, sounds, and the rules on
 * object types. An item horse's object type is OBJECT_TYPE.HORSE plus its item horse id, so the
 * two convert by adding or taking away that base; the kind of an object (item horse, ticket,
 * food, facility, decoration) is the category that the object table gives it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using _NetTask;

public class ObjectUtil
{
	public delegate void OnFinishDelegate();
	public delegate void OnResultDelegate(bool result);
	public delegate uint GetHarnessTypeId(HorseData horse);

	private static readonly Color DisableColor = new Color(0.5f, 0.5f, 0.5f, 1f);

	/// Stored nickname values and the object types of their names, from the nickname choices.
	private static readonly ushort[] NickPrefixValues = { 0, 256, 512, 1024 };
	private static readonly ushort[] NickPrefixTypes = { 128, 384, 768, 2511 };
	private static readonly ushort[] NickSafixValues = { 128, 384, 768, 2511 };
	private static readonly ushort[] NickSafixTypes = { 256, 512, 1024, 3998 };

	/// Training horses whose effect lasts 8 hours.
	private const uint LongEffectTime = 28800;

	// ---- ending things
	public static void destroyGameObject(ref GameObject obj)
	{
		if (obj != null) {
			UnityEngine.Object.Destroy(obj);
			obj = null;
		}
	}

	/// Ends the object that carries the component.
	public static void destroyGameObject<T>(ref T component) where T : Component
	{
		if (component != null) {
			UnityEngine.Object.Destroy(component.gameObject);
			component = null;
		}
	}

	public static void destroyTask<T>(ref T task) where T : TaskBase
	{
		if (task != null) {
			task.Term();
			task = null;
		}
	}

	public static void swap<T>(ref T lhs, ref T rhs)
	{
		T temp = lhs;
		lhs = rhs;
		rhs = temp;
	}

	// ---- buttons
	/// Tints the button grey when disabled.
	public static void setButtonColor(bool enable, AutoSpriteControlBase button)
	{
		button.SetColor(enable ? Color.white : DisableColor);
	}

	public static void enableButton(bool enable, AutoSpriteControlBase button)
	{
		button.controlIsEnabled = enable;
		setButtonColor(enable, button);
	}

	/// As enableButton, and the button's label greys with it.
	public static void enableButton2(bool enable, AutoSpriteControlBase button)
	{
		enableButton(enable, button);
		foreach (SpriteText text in button.GetComponentsInChildren<SpriteText>()) {
			text.Color = enable ? Color.white : DisableColor;
		}
	}

	/// Only stops the button from taking taps; it keeps its look (the chosen tab of a row).
	public static void enableButton3(bool enable, AutoSpriteControlBase button)
	{
		button.controlIsEnabled = enable;
	}

	// ---- sprites and textures
	public static Rect pixelToUV(int width, int height, int texWidth, int texHeight)
	{
		float w = (float)width / texWidth;
		float h = (float)height / texHeight;
		return new Rect(0f, 1f - h, w, h);
	}

	public static Rect pixelToUV(uint width, uint height, uint texWidth, uint texHeight)
	{
		return pixelToUV((int)width, (int)height, (int)texWidth, (int)texHeight);
	}

	/// The whole texture on the sprite.
	public static void setTextureToSprite(SimpleSprite sprite, Texture2D texture)
	{
		setTextureToSprite(sprite, texture, new Rect(0f, 0f, 1f, 1f));
	}

	/// Part of a texture on the sprite.
	public static void setTextureToSprite(SimpleSprite sprite, Texture2D texture, Rect uvRect)
	{
		sprite.SetTexture(texture);
		sprite.SetUVs(uvRect);
	}

	/// Part of a texture on the sprite, at the given size.
	public static void setTextureToSprite(SimpleSprite sprite, Texture2D texture, Rect uvRect, float width, float height)
	{
		setTextureToSprite(sprite, texture, uvRect);
		sprite.SetSize(width, height);
	}

	/// The whole texture at its own pixel size.
	public static void setTextureWidthSpriteSize(SimpleSprite sprite, Texture2D texture)
	{
		setTextureToSprite(sprite, texture);
		sprite.SetSize(texture.width, texture.height);
	}

	/// The whole texture at the sprite's height, as wide as the texture's shape makes it.
	public static void setTextureWidthSpriteSizeVS(SimpleSprite sprite, Texture2D texture)
	{
		setTextureToSprite(sprite, texture);
		sprite.SetSize(sprite.height * texture.width / texture.height, sprite.height);
	}

	/// Part of a texture, shrunk to fit the sprite's present size and never enlarged.
	public static void setTextureToSpriteSizeLimited(SimpleSprite sprite, Texture2D texture, Rect uvRect, float width, float height)
	{
		setTextureToSprite(sprite, texture, uvRect);
		float scale = Mathf.Min(1f, Mathf.Min(sprite.width / width, sprite.height / height));
		sprite.SetSize(width * scale, height * scale);
	}

	public static Texture2D createIconTexture(int width, int height)
	{
		return new Texture2D(width, height, TextureFormat.RGBA32, false);
	}

	/// A texture from PNG or JPEG bytes.
	public static Texture2D createIconTexture(byte[] bytes)
	{
		Texture2D texture = createIconTexture(2, 2);
		texture.LoadImage(bytes);
		texture.wrapMode = TextureWrapMode.Clamp;
		return texture;
	}

	public static Texture2D createBannerTexture(byte[] bytes)
	{
		return createIconTexture(bytes);
	}

	// ---- placing
	public static void setLocalPosX(GameObject obj, float x)
	{
		Vector3 pos = obj.transform.localPosition;
		pos.x = x;
		obj.transform.localPosition = pos;
	}

	public static void setLocalPosY(GameObject obj, float y)
	{
		Vector3 pos = obj.transform.localPosition;
		pos.y = y;
		obj.transform.localPosition = pos;
	}

	public static void setLocalPosZ(GameObject obj, float z)
	{
		Vector3 pos = obj.transform.localPosition;
		pos.z = z;
		obj.transform.localPosition = pos;
	}

	/// The dark plane laid over the GUI while a tutorial points at something.
	public static GameObject createMask2D()
	{
		return UnityEngine.Object.Instantiate(AssetBundleManager.ResourcesLoad("Mask2DPrefab") as GameObject);
	}

	/// The dark plane laid over the 3D map.
	public static GameObject createMask3D()
	{
		return UnityEngine.Object.Instantiate(AssetBundleManager.ResourcesLoad("Mask3DPrefab") as GameObject);
	}

	public static GameObject create3DMask(Transform parent)
	{
		GameObject mask = createMask3D();
		mask.transform.parent = parent;
		mask.transform.localPosition = Vector3.zero;
		return mask;
	}

	// ---- sound
	public static void PlayOneShot(AudioSource source)
	{
		if (source != null) {
			source.PlayOneShot(source.clip);
		}
	}

	public static void PlayOneShot(AudioSource source, float volume)
	{
		if (source != null) {
			source.PlayOneShot(source.clip, volume);
		}
	}

	// ---- object types
	private static ObjectParam.OBJECT_CATEGORY getCategory(int type)
	{
		ObjectParam.ObjectInfo info;
		if (GameContext.instance.mObjectParam.TryGetObjectInfo((OBJECT_TYPE)type, out info)) {
			return info.mObjectCategory;
		}
		return ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_NONE;
	}

	public static bool isItemHorse(int itemID)
	{
		return getCategory(itemID) == ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_ITEM_HORSE;
	}

	public static bool isGatchaTicket(int type)
	{
		return getCategory(type) == ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_GATCHA_TICKET;
	}

	public static bool isRaceTicket(int type)
	{
		return getCategory(type) == ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_RACE_TICKET;
	}

	public static bool isFeed(int type)
	{
		return getCategory(type) == ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_FOOD;
	}

	/// Training and other facilities, parkings, horse buses, the ranking and grow centres.
	public static bool isFacility(int type)
	{
		ObjectParam.OBJECT_CATEGORY category = getCategory(type);
		return (ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_TRAINING_FACILITY <= category && category <= ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_HORSE_BUS && category != ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_SELL_LAND)
			|| category == ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_RANKING_CENTER
			|| category == ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_HORSE_GROW_CENTER;
	}

	public static bool isDecoration(int type)
	{
		ObjectParam.OBJECT_CATEGORY category = getCategory(type);
		return ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_DECORATION_AP_EFF <= category && category <= ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_DECORATION_OTHER;
	}

	public static uint itemIDToItemHorseID(int itemID)
	{
		return (uint)(itemID - (int)OBJECT_TYPE.HORSE);
	}

	public static OBJECT_TYPE itemHorseIDToItemID(uint itemHorseID)
	{
		return (OBJECT_TYPE)itemHorseIDToItemIDUInt32(itemHorseID);
	}

	public static uint itemHorseIDToItemIDUInt32(uint itemHorseID)
	{
		return itemHorseID + (uint)OBJECT_TYPE.HORSE;
	}

	/// The horse that an item horse object gives, or null.
	public static HorseData getHorseDataFromItemID(int itemID)
	{
		HorseData horse;
		if (isItemHorse(itemID) && GameContext.instance.mItemHorseDataParam.TryGetItemHorseData(itemIDToItemHorseID(itemID), out horse)) {
			return horse;
		}
		return null;
	}

	/// An item horse that runs races (rather than one that trains).
	public static bool isGatchaRaceHorse(int itemID, ItemHorseDataParam param, out HorseData horse)
	{
		horse = null;
		return isItemHorse(itemID) && param.TryGetItemHorseData(itemIDToItemHorseID(itemID), out horse) && horse.IsGatchaRaceHorse();
	}

	public static bool isLongEffectTimeActiveItemHorse(HorseData horse)
	{
		return horse.mTrainingEffTime == LongEffectTime;
	}

	/// An item horse's rarity, else the rank that the horse's abilities give it.
	public static int getHorseRarity(HorseData horse)
	{
		return (0 != horse.mItemRarity) ? horse.mItemRarity : DOCMParam.GetHorseRarity(horse);
	}

	public static int CompObjectDataInt(ObjectData v0, ObjectData v1)
	{
		return v0.mObjectType.CompareTo(v1.mObjectType);
	}

	/// The object type of the name part that a stored nickname value shows.
	public static ushort getNickNameType(ushort value, bool prefix)
	{
		ushort[] values = prefix ? NickPrefixValues : NickSafixValues;
		int index = Array.IndexOf(values, value);
		return (0 <= index) ? (prefix ? NickPrefixTypes : NickSafixTypes)[index] : value;
	}

	public static uint getMaskId(HorseData horse)
	{
		return horse.mHorseMaskID;
	}

	public static uint getBandageId(HorseData horse)
	{
		return horse.mHorseBandage;
	}

	public static uint getShadowId(HorseData horse)
	{
		return horse.mHorseShadowRoll;
	}

	// ---- item and horse views
	public static string getItemRelianceAdd(int value)
	{
		return "信頼度+" + value;
	}

	public static void setItemRelianceAddString(SpriteText text, int value)
	{
		text.Text = getItemRelianceAdd(value);
	}

	/// One star a rarity step.
	public static void setItemRarity(SpriteText text, ObjectParam.ObjectInfo info)
	{
		text.Text = new string('★', Math.Max(0, info.mRarity));
	}

	public static void getHorseTexture(out Texture2D texBase, out Texture2D texMark, HorseData horse)
	{
		texBase = IconTextureLoader.loadHorseBase(horse.mFurColor);
		texMark = IconTextureLoader.loadHorseMark(horse.mFaceMarking);
	}

	public static void setHorseIcon(SimpleSprite spriteBase, SimpleSprite spriteMark, HorseData horse)
	{
		Texture2D texBase, texMark;
		getHorseTexture(out texBase, out texMark, horse);
		setTextureToSprite(spriteBase, texBase);
		setTextureToSprite(spriteMark, texMark);
	}

	/// The card frame of a horse: retired, long-training and item horses have their own, a bred
	/// horse the second-generation frames, the others the frame of their rank.
	public static void setHorseCardTexture(SimpleSprite card, HorseData horse, Texture2D[] cardTextures, Texture2D[] card2HTextures,
		Texture2D[] cardRealTextures, Texture2D[] cardRetireTextures, Texture2D cardUmaoTexture, Texture2D cardLongTexture)
	{
		int rarity = getHorseRarity(horse);
		Texture2D texture;
		if (0 != horse.mRetired) {
			texture = pick(cardRetireTextures, rarity);
		} else if (0 != horse.mItemRarity && isLongEffectTimeActiveItemHorse(horse)) {
			texture = cardLongTexture;
		} else if (0 != horse.mItemRarity && itemHorseIDToItemID(horse.mItemHorseID) == OBJECT_TYPE.OBJECT_T6438) {
			texture = cardUmaoTexture;
		} else if (0 != horse.mItemRarity || horse.IsGatchaRaceHorse()) {
			texture = pick(cardRealTextures, rarity);
		} else if (0 != horse.mSireID) {
			texture = pick(card2HTextures, rarity);
		} else {
			texture = pick(cardTextures, rarity);
		}
		setTextureToSprite(card, texture);
	}

	private static Texture2D pick(Texture2D[] textures, int index)
	{
		return textures[Mathf.Clamp(index, 0, textures.Length - 1)];
	}

	public static void copy(FetchRaceInitDataRepPacket dst, FetchNetRaceInitDataRepPacket src)
	{
		dst.mServerResult = src.mServerResult;
		dst.mUniqueRaceNumber = src.mRaceDataID;
		dst.mRaceInitData = src.mRaceInitData;
		dst.mPlayerType = src.mPlayerType;
		dst.mTargetTime = src.mTargetTime;
		dst.mTargetUserID = src.mTargetUserID;
		dst.mTargetRank = src.mTargetRank;
		dst.mMyRecord = src.mMyRecord;
		dst.mMyRecordHorseName = src.mMyRecordHorseName;
		dst.mFriendRecord = src.mFriendRecord;
		dst.mNationalRecord = src.mNationalRecord;
		dst.mAverageTime = src.mAverageTime;
		dst.mRaceUserData = src.mRaceUserData;
	}

	/// Reversible scrambling of the files that the game writes: each byte is xored with a key
	/// stream that the byte's position selects.
	public static class Cryptography
	{
		private static readonly byte[] Key = System.Text.Encoding.ASCII.GetBytes("DOCMRaceResult");

		public static void encrypt(byte[] bytes)
		{
			for (int i = 0; i < bytes.Length; ++i) {
				bytes[i] ^= (byte)(Key[i % Key.Length] + i);
			}
		}

		public static void decrypt(byte[] bytes)
		{
			encrypt(bytes);
		}
	}

	/// Entries of a scroll list kept for reuse: push takes them back, pop hands one out or makes a
	/// new one from the prefab.
	public class GameObjectCache
	{
		private GameObject prefab_;
		private Transform parent_;
		private Stack<GameObject> objects_ = new Stack<GameObject>();

		public GameObjectCache(GameObject prefab, Transform parent)
		{
			prefab_ = prefab;
			parent_ = parent;
		}

		public void push(GameObject obj)
		{
			obj.SetActive(false);
			obj.transform.parent = parent_;
			objects_.Push(obj);
		}

		/// Takes every entry out of the list.
		public void push(UIScrollList scroll)
		{
			List<GameObject> items = new List<GameObject>();
			for (int i = 0; i < scroll.Count; ++i) {
				items.Add(scroll.GetItem(i).gameObject);
			}
			scroll.ClearList(false);
			foreach (GameObject obj in items) {
				push(obj);
			}
		}

		public GameObject pop()
		{
			if (0 < objects_.Count) {
				GameObject obj = objects_.Pop();
				obj.SetActive(true);
				return obj;
			}
			return UnityEngine.Object.Instantiate(prefab_) as GameObject;
		}
	}
}
