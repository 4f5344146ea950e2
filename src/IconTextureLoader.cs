/*
 * Loads the pictures of items and horses from the resources. An item's icon is the texture the
 * object table names (ObjectInfo.mIconTexName); CP comes as a pack whose picture goes by the
 * amount. The loadIcon forms with out parameters also give the part of the texture to draw (the
 * whole of it), its size in pixels and the material to draw it with (none: the sprite keeps its
 * own). Without an ObjectInfo there is no icon: null, and the sizes are 0.
 * The horse parts are the body by fur colour and the face mark; the rarity, power and pedigree
 * (SRA) marks are prefabs under Rarity/, made anew on each call for the caller to place.
 */
using UnityEngine;

public class IconTextureLoader
{
	private const string CPTFormat			= "CPT{0}";			// CPパック、枚数ごと
	private const string UmakoChoco			= "umako_choco";
	private const string UmaoCookie			= "umao_cookie";
	private const string FoodDummy			= "food_water";		// 水
	private const string UmakoFormat		= "umao_{0:D3}";
	private const string GatchaIconFormat	= "gatcha_icon{0:D2}";
	private const string HorseBaseFormat	= "horse_base{0:D2}";
	private const string HorseMarkFormat	= "horse_mark{0:D2}";
	private const string RarityIconFormat	= "Rarity/rarity{0}";
	private const string SRAIconFormat		= "Rarity/sra{0}";
	private const string PowerIcon			= "Rarity/icon";
	private const string RarityDir			= "Rarity/";

	// ---- items
	public static Texture2D loadItem(string name)
	{
		return Resources.Load(name, typeof(Texture2D)) as Texture2D;
	}

	public static Texture2D loadItem(ObjectParam.ObjectInfo info)
	{
		return (null != info) ? loadItem(info.mIconTexName) : null;
	}

	public static Texture2D loadCPT(uint num)
	{
		return loadItem(string.Format(CPTFormat, num));
	}

	public static Texture2D loadIcon(ObjectParam.ObjectInfo info)
	{
		Rect uvRect;
		float width, height;
		Material material;
		return loadIcon(info, out uvRect, out width, out height, 0u, out material);
	}

	/// num: the amount, for the icons that go by it (CP)
	public static Texture2D loadIcon(ObjectParam.ObjectInfo info, out Rect uvRect, out float width, out float height, uint num, out Material material)
	{
		Texture2D texture = null;
		if (null != info) {
			texture = (_NetTask.OBJECT_TYPE.CP == info.mObjectType && 0 < num) ? loadCPT(num) : loadItem(info);
		}
		material = null;
		if (null == texture) {
			uvRect = new Rect(0f, 0f, 1f, 1f);
			width = height = 0f;
			return null;
		}
		width = texture.width;
		height = texture.height;
		uvRect = ObjectUtil.pixelToUV(texture.width, texture.height, texture.width, texture.height);
		return texture;
	}

	public static Texture2D loadIcon(_NetTask.ObjectData obj, out Rect uvRect, out float width, out float height, out Material material)
	{
		ObjectParam.ObjectInfo info;
		GameContext.instance.mObjectParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)obj.mObjectType, out info);
		return loadIcon(info, out uvRect, out width, out height, obj.mNum, out material);
	}

	/// The icon on the sprite, shrunk to fit the sprite's present size.
	public static void setIconSizeLimited(SimpleSprite sprite, ObjectParam.ObjectInfo info, uint num = 0)
	{
		Rect uvRect;
		float width, height;
		Material material;
		Texture2D texture = loadIcon(info, out uvRect, out width, out height, num, out material);
		setSizeLimited(sprite, texture, uvRect, width, height, material);
	}

	public static void setIconSizeLimited(SimpleSprite sprite, _NetTask.ObjectData obj)
	{
		Rect uvRect;
		float width, height;
		Material material;
		Texture2D texture = loadIcon(obj, out uvRect, out width, out height, out material);
		setSizeLimited(sprite, texture, uvRect, width, height, material);
	}

	private static void setSizeLimited(SimpleSprite sprite, Texture2D texture, Rect uvRect, float width, float height, Material material)
	{
		if (null == texture) {
			return;
		}
		if (null != material) {
			sprite.SetMaterial(material);
		}
		ObjectUtil.setTextureToSpriteSizeLimited(sprite, texture, uvRect, width, height);
	}

	public static void setIcon(SimpleSprite sprite, _NetTask.ObjectData obj)
	{
		Rect uvRect;
		float width, height;
		Material material;
		Texture2D texture = loadIcon(obj, out uvRect, out width, out height, out material);
		if (null != texture) {
			ObjectUtil.setTextureToSprite(sprite, texture, uvRect);
		}
	}

	public static void setTexture2D(SimpleSprite sprite, string name)
	{
		ObjectUtil.setTextureToSprite(sprite, loadItem(name));
	}

	public static Texture2D loadUmakoChoco()
	{
		return loadItem(UmakoChoco);
	}

	public static Texture2D loadUmaoCookie()
	{
		return loadItem(UmaoCookie);
	}

	public static Texture2D loadFoodDummyIcon()
	{
		return loadItem(FoodDummy);
	}

	public static Texture2D loadUmako(int umako, out Rect uvRect)
	{
		Texture2D texture = loadItem(string.Format(UmakoFormat, umako));
		uvRect = new Rect(0f, 0f, 1f, 1f);
		return texture;
	}

	public static Texture2D loadGatchaIcon(_NetTask.GatchaInfo info)
	{
		return loadItem(string.Format(GatchaIconFormat, info.mIconType));
	}

	// ---- horses
	public static Texture2D loadHorseBase(byte furColor)
	{
		return loadItem(string.Format(HorseBaseFormat, furColor));
	}

	public static Texture2D loadHorseMark(byte faceMarking)
	{
		return loadItem(string.Format(HorseMarkFormat, faceMarking));
	}

	public static GameObject loadHorseIconObject(_NetTask.HorseData horse)
	{
		return createObject(string.Format(SRAIconFormat, horse.mItemRarity));
	}

	public static GameObject loadHorseRarityIcon(_NetTask.HorseData horse)
	{
		return createObject(string.Format(RarityIconFormat, ObjectUtil.getHorseRarity(horse)));
	}

	/// SLE+ and above have their own power icons.
	public static bool checkLoadHorsePowerIcon(_NetTask.HorseData horse)
	{
		return DOCMParam.checkSLEPlusHorseLevel(horse);
	}

	public static GameObject loadHorsePowerIcon(_NetTask.HorseData horse)
	{
		return createObject(PowerIcon);
	}

	public static GameObject loadHorsePowerIconSLEPlus(_NetTask.HorseData horse)
	{
		return createObject(RarityDir + DOCMParam.getHorseLevelGlyph(horse));
	}

	private static GameObject createObject(string path)
	{
		return Object.Instantiate(Resources.Load(path)) as GameObject;
	}
}
