/*
 * Builds and fills an "item obtained" dialog from a shared prefab, for plain objects, horses or
 * reward grants. The static createInstance overloads load the prefab once, instantiate it at (0,
 * DefaultPosY, z) and hand the new component's data to one of the private set overloads. Those
 * overloads resolve message text and icons through the CommonDialogDB and ObjectParam tables held
 * by GameContext. They funnel into two workers, one for objects with an ObjectInfo and one for
 * horses, and both wire the buttons, choose a background and start the sound and the rarity
 * animation. Button taps report back through the stored OnClickButton delegate with a Return value
 * cast to int, and CommonDialogDB parameters are written to the shared database just before the
 * text is fetched, so that order must be kept.
 */
using System.Collections;
using static ObjectParam;
using static CommonDialog;
using UnityEngine;

public class ItemGetDialog : MonoBehaviour
{
    /// <summary>
    /// Vertical position given to every dialog the factories create; the z coordinate comes from
    /// each caller.
    /// </summary>
    public const float DefaultPosY = 40;
    /// <summary>
    /// Added to the image icon's local y for horses only, so a horse icon ends up 3 units below
    /// where the prefab places it.
    /// </summary>
    public const float ItemHorseIconOffsetY = -3;
    /// <summary>
    /// Added to the image icon's local x for every non-food object; food icons keep their prefab
    /// position.
    /// </summary>
    public const float ItemIconOffsetX = 14;

    private static readonly Vector3 SRAIconPos = new Vector3(50, -35, -0.6f);

    /// <summary>
    /// Bit flags passed as vsBonusType to the reward factory; they can be combined, and the factory
    /// tests PerfectWin, then Win, then Lose and takes the first one set.
    /// </summary>
    public const int VSBonusType_None = 0x0;
    public const int VSBonusType_PerfectWin = 0x1;
    public const int VSBonusType_Win = 0x2;
    public const int VSBonusType_Lose = 0x4;
    public const int VSBonusType_ContinueWin = 0x8;

    /// <summary>
    /// Values passed as buttonNo to the click delegate: OK from the main button, Close from the
    /// close button, Mask from the mask handler, and Close also when an object cannot be looked up
    /// and the dialog reports itself closed without being filled.
    /// </summary>
    public enum Return
    {
        Mask = -1,
        Cancel = 0,
        OK,
        Close,
    }

    /// <summary>
    /// Normal keeps the prefab's material backgrounds, Rich hides them and shows the rich
    /// background, Black gives them the black materials and turns the message text white.
    /// </summary>
    public enum BackType
    {
        Normal = 0,
        Rich,
        Black,
    }

    public UIButton button1_ = null;
    public UIButton close_ = null;
    public SpriteText text_ = null;
    public SpriteText title_ = null;
    public SpriteText richTitle_ = null;
    public SimpleSprite categoryIcon_ = null;
    public SimpleSprite imageIcon_ = null;
    public SimpleSprite markIcon_ = null;
    public SimpleSprite base_ = null;
    public SpriteText nameText_ = null;
    public SpriteText category_ = null;
    public SpriteText categoryHorse_ = null;
    public SpriteText numText_ = null;
    public SpriteText rarity_ = null;
    public SimpleSprite collisionMask_ = null;
    public Texture2D foodIcon_ = null;
    public Texture2D pointIcon_ = null;
    public Texture2D facilityIcon_ = null;
    public Texture2D landIcon_ = null;
    public Texture2D decoIcon_ = null;
    public Texture2D itemIcon_ = null;
    public Texture2D nicknameIcon_ = null;
    public Texture2D harnessIcon_ = null;
    public Texture2D bandageIcon_ = null;
    public Texture2D shadowIcon_ = null;
    public Texture2D itemBase_ = null;
    /// <summary>
    /// Card frame texture sets handed together to ObjectUtil.setHorseCardTexture, which picks the
    /// frame for a horse.
    /// </summary>
    public Texture2D[] CardTextures_;
    public Texture2D[] Card2HTextures_;
    public Texture2D[] CardRealTextures_;
    public Texture2D[] CardRetireTextures_;
    public Texture2D CardUmaoTexture_;
    public Texture2D CardLongTexture_;
    public Material blackMaterialA_ = null;
    public Material blackMaterialB_ = null;
    public GameObject bgMaterialA_ = null;
    public GameObject bgMaterialB_ = null;
    public GameObject bgRich_ = null;
    public GameObject specialHorseIcon_ = null;
    public GameObject paramObject_ = null;
    /// <summary>
    /// Prefab shared by all instances, loaded lazily by initialize; while it is null every factory
    /// returns null.
    /// </summary>
    private static GameObject itemGetDialogPrefab_ = null;
    /// <summary>
    /// Extra caption, shown only when is_repletion is true; the reward factory writes is_repletion
    /// and repletion_string_text on the new instance before calling set, because set reads them.
    /// </summary>
    public GameObject repletion = null;
    public SpriteText repletion_text = null;
    public bool is_repletion = false;
    public string repletion_string_text = null;

    /// <summary>
    /// Receives the dialog's GameObject and a Return value cast to int.
    /// </summary>
    public delegate void OnClickButton(GameObject dialog, int buttonNo);

    /// <summary>
    /// Stored by the worker set overloads and by the failed-lookup path; it may be null, which the
    /// button handlers check for.
    /// </summary>
    private OnClickButton onClickButtonDelegate_;

    /// <summary>
    /// Main button handler, registered in set; calls ItemGetAnimation.stopSE before reporting OK.
    /// </summary>
    public void OnClickButton1(IUIObject obj)
    {
        GetComponent<ItemGetAnimation>().stopSE();

        if (null != onClickButtonDelegate_)
        {
            onClickButtonDelegate_(gameObject, (int)Return.OK);
        }
    }

    /// <summary>
    /// Reports Close after stopping the sound; registered only when the dialog is created with a
    /// close button, otherwise that button is hidden.
    /// </summary>
    public void OnClickClose(IUIObject obj)
    {
        GetComponent<ItemGetAnimation>().stopSE();

        if (null != onClickButtonDelegate_)
        {
            onClickButtonDelegate_(gameObject, (int)Return.Close);
        }
    }

    /// <summary>
    /// Reports Mask and, unlike the two button handlers, does not stop the sound; the collision
    /// mask is only switched on or off by this class.
    /// </summary>
    public void OnClickMask(IUIObject obj)
    {
        if (null != onClickButtonDelegate_)
        {
            onClickButtonDelegate_(gameObject, (int)Return.Mask);
        }
    }

    /// <summary>
    /// Waits 0.1 seconds before playing, so the reward sound starts just after the dialog is
    /// filled.
    /// </summary>
    private IEnumerator playSE(AudioSource se)
    {
        yield return new WaitForSeconds(0.1f);

        ObjectUtil.PlayOneShot(se);
    }

    /// <summary>
    /// Reports the code after 0.1 seconds, so the caller's delegate runs after createInstance has
    /// already returned the dialog to it. The delegate is called without a null check; the only
    /// caller checks before starting this.
    /// </summary>
    private IEnumerator delayClick(int code)
    {
        yield return new WaitForSeconds(0.1f);
        onClickButtonDelegate_(gameObject, code);
    }

    /// <summary>
    /// Gives both buttons their click sounds and schedules the reward sound; button1_ and close_
    /// must be assigned in the prefab, and close_ gets its sound even when it is hidden later.
    /// </summary>
    private void setSE()
    {
        AudioDB audio = GameContext.instance.mAudioDB;
        button1_.soundOnClick = audio.get(AudioDB.Category.System, (int)AudioDB.System.ok);
        close_.soundOnClick = audio.get(AudioDB.Category.System, (int)AudioDB.System.cancel);

        AudioSource se = audio.get(AudioDB.Category.System, (int)AudioDB.System.reward_up_02);
        StartCoroutine(playSE(se));
    }

    /// <summary>
    /// POINT amounts use the CP number string and are shrunk to 70% from 100 upward, e.g. 99 keeps
    /// full size while 100 or 250 is scaled to 0.7; every other type uses the item count string at
    /// prefab scale.
    /// </summary>
    protected void setItemNumText(SpriteText sprite, uint num, _NetTask.OBJECT_TYPE type)
    {
        if (type == _NetTask.OBJECT_TYPE.POINT)
        {
            if (num >= 100)
            {
                sprite.transform.localScale = new Vector3(0.7f, 0.7f, 1.0f);
            }
            sprite.Text = DOCMStringUtil.getRealCPNumString(num, true);
        }
        else
        {
            sprite.Text = DOCMStringUtil.getItemNumString(num, true);
        }
    }

    /// <summary>
    /// Normal only hides the rich background. Black swaps the material of every SimpleSprite under
    /// both material backgrounds and only hides the rich one, so it can follow a Normal call, as
    /// the horse worker does for rarity 4 and above.
    /// </summary>
    private void setBackType(BackType type)
    {
        switch (type)
        {
            case BackType.Normal:
                bgRich_.SetActive(false);
                break;
            case BackType.Rich:
                bgMaterialA_.SetActive(false);
                bgMaterialB_.SetActive(false);
                bgRich_.SetActive(true);
                break;
            case BackType.Black:
                bgRich_.SetActive(false);
                SimpleSprite[] childrenA = bgMaterialA_.GetComponentsInChildren<SimpleSprite>();
                foreach (SimpleSprite obj in childrenA)
                {
                    obj.SetMaterial(blackMaterialA_);
                }

                SimpleSprite[] childrenB = bgMaterialB_.GetComponentsInChildren<SimpleSprite>();
                foreach (SimpleSprite obj in childrenB)
                {
                    obj.SetMaterial(blackMaterialB_);
                }

                text_.Color = Color.white;
                break;
        }
    }

    /// <summary>
    /// Names longer than 15 characters are squeezed horizontally to 80%, e.g. a 16-character name;
    /// 15 or fewer keep full width.
    /// </summary>
    private void setItemName(string name)
    {
        if (name.Length > 15)
        {
            nameText_.gameObject.transform.localScale = new Vector3(0.8f, 1.0f, 1.0f);
        }

        nameText_.Text = name;
    }

    /// <summary>
    /// Worker for objects that have an ObjectInfo. A null or empty message or title becomes empty
    /// text, and the title goes to both the normal and the rich title so either background shows
    /// it. close decides whether the close button is wired or hidden.
    /// </summary>
    private void set(string message, string title, ObjectInfo info, uint num, Texture2D image, Rect uvRect, float texWidth, float texHeight, Material material, OnClickButton onClickDelegate, bool showMask, bool close, BackType type)
    {
        onClickButtonDelegate_ = onClickDelegate;

        text_.Text = (string.IsNullOrEmpty(message)) ? string.Empty : message;
        title_.Text = (string.IsNullOrEmpty(title)) ? string.Empty : title;
        richTitle_.Text = (string.IsNullOrEmpty(title)) ? string.Empty : title;

        // info must not be null: its name, type, category and reliance value are read directly.
        setItemName(info.mName);
        setItemNumText(numText_, num, info.mObjectType);

        ObjectUtil.setTextureToSprite(base_, itemBase_);
        setIcon(info.mObjectCategory, info.mObjectType);
        // Horse-only elements are hidden; the horse worker uses them.
        markIcon_.gameObject.SetActive(false);
        categoryHorse_.gameObject.SetActive(false);

        // A null material leaves the image icon's prefab material in place.
        if (null != material)
        {
            imageIcon_.SetMaterial(material);
        }

        ObjectUtil.setTextureToSpriteSizeLimited(imageIcon_, image, uvRect, texWidth, texHeight);

        // Food shows its parameter panel, filled from AddParams when the type has an entry, plus
        // rarity and reliance text; with no AddParams entry the panel text is left as the prefab
        // has it.
        if (info.mObjectCategory == OBJECT_CATEGORY.OBJ_CATEGORY_FOOD)
        {
            AddParams.AddParamInfo ai;
            if (GameContext.instance.mAddParams.TryGetAddParamInfo(info.mObjectType, out ai))
            {
                SpriteText para = paramObject_.transform.FindChild("para").GetComponent<SpriteText>();
                para.Text = DOCMStringUtil.getItemAddParamString(ai);
            }

            ObjectUtil.setItemRarity(rarity_, info);
            ObjectUtil.setItemRelianceAddString(category_, info.mRelianceValue);
        }
        else
        {
            // Non-food icons move right by ItemIconOffsetX, the parameter panel is hidden and the
            // category label shows the category name.
            Vector3 pos = imageIcon_.transform.localPosition;
            pos.x += ItemIconOffsetX;
            imageIcon_.transform.localPosition = pos;

            paramObject_.SetActive(false);
            category_.Text = DOCMStringUtil.getCategoryName(info.mObjectCategory);
        }

        // The collision mask is shown only when showMask is true; no tap handler is attached to it
        // here.
        collisionMask_.gameObject.SetActive(showMask);
        button1_.SetValueChangedDelegate(OnClickButton1);

        if (close)
        {
            close_.SetValueChangedDelegate(OnClickClose);
        }
        else
        {
            close_.gameObject.SetActive(false);
        }

        // is_repletion and repletion_string_text must already be set on this instance when set
        // runs.
        if (is_repletion)
        {
            repletion.SetActive(is_repletion);
            repletion_text.Text = repletion_string_text;
        }

        setBackType(type);
        // setSE starts a coroutine, and Unity only runs coroutines on an active GameObject, so the
        // instance must be active at this point.
        setSE();

        // Plain objects always animate as rarity 1; only horses pass a computed rarity.
        GetComponent<ItemGetAnimation>().setRarity(1, text_);
    }

    /// <summary>
    /// Takes the button label, the title and the close flag (nonzero means shown) from the table
    /// entry; entry must not be null, so the fallback paths call the worker directly instead.
    /// </summary>
    private void set(string message, CommonDialogDB.Entry entry, ObjectInfo info, uint num, Texture2D texture, Rect uvRect, float width, float height, Material material, OnClickButton onClickDelegate, bool showMask, BackType type)
    {
        button1_.Text = entry.buttonName1_;

        set(message, entry.title_, info, num, texture, uvRect, width, height, material, onClickDelegate, showMask, entry.close_ != 0, type);
    }

    /// <summary>
    /// Worker for horses. It clears the quantity text, fills the horse sub text and builds the card
    /// from the icon, the card frame and the attached icons. specialHorseIcon_ is hidden first and
    /// then set again from the horse's item ID by the icon helpers.
    /// </summary>
    private void set(string message, string title, _NetTask.HorseData horse, OnClickButton onClickDelegate, bool showMask, bool close, BackType type)
    {
        onClickButtonDelegate_ = onClickDelegate;

        text_.Text = (string.IsNullOrEmpty(message)) ? string.Empty : message;
        title_.Text = (string.IsNullOrEmpty(title)) ? string.Empty : title;
        richTitle_.Text = (string.IsNullOrEmpty(title)) ? string.Empty : title;

        setItemName(horse.mName);
        numText_.Text = string.Empty;

        HorseCardBase.setHorseSubText(categoryHorse_, horse);

        specialHorseIcon_.SetActive(false);

        setHorseIcon(horse);
        setRarityIcon(horse);
        setSRAIcon(horse);

        collisionMask_.gameObject.SetActive(showMask);
        button1_.SetValueChangedDelegate(OnClickButton1);

        if (close)
        {
            close_.SetValueChangedDelegate(OnClickClose);
        }
        else
        {
            close_.gameObject.SetActive(false);
        }

        // The parameter panel and category label are not used for horses.
        paramObject_.SetActive(false);
        category_.gameObject.SetActive(false);

        setBackType(type);
        setSE();

        // Rarity 4 or above turns a Normal or Black background into Black, while Rich is kept. For
        // example, rarity 4 with Normal applies Normal and then Black, and rarity 3 stays Normal.
        int rarity = ObjectUtil.getHorseRarity(horse);

        if (type != BackType.Rich && rarity >= 4)
        {
            setBackType(BackType.Black);
        }

        GetComponent<ItemGetAnimation>().setRarity(rarity, text_);

        // Here the repletion caption is applied after the rarity animation is set, the reverse of
        // the object worker's order.
        if (is_repletion)
        {
            repletion.SetActive(is_repletion);
            repletion_text.Text = repletion_string_text;
        }
    }

    /// <summary>
    /// Horse counterpart of the entry adapter, taking the label, the title and the close flag from
    /// the entry.
    /// </summary>
    private void set(string message, CommonDialogDB.Entry entry, _NetTask.HorseData horse, OnClickButton onClickDelegate, bool showMask, BackType type)
    {
        button1_.Text = entry.buttonName1_;
        set(message, entry.title_, horse, onClickDelegate, showMask, entry.close_ != 0, type);
    }

    /// <summary>
    /// If the object type has no ObjectInfo, nothing is filled: the delegate is stored and, when
    /// not null, a Close is reported 0.1 seconds later. If msgID has no table entry, a built-in
    /// message containing the item name is used with no title and a close button, and button1_
    /// keeps its prefab label.
    /// </summary>
    private void set(_NetTask.ObjectData obj, OnClickButton onClickDelegate, bool showMask, CommonDialog.ID msgID, BackType type)
    {
        ObjectInfo info;
        if (!GameContext.instance.mObjectParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)obj.mObjectType, out info))
        {
            //しかたないのでDialogは出さないでNetWorkDialogに渡す
            onClickButtonDelegate_ = onClickDelegate;
            if (null != onClickDelegate)
            {
                StartCoroutine(delayClick((int)Return.Close));
            }
            return;
        }

        CommonDialogDB db = GameContext.instance.mCommonDialogDB;
        // Loads the item into the shared database before getText reads from it below.
        db.setParam(info, false);

        CommonDialogDB.Entry messageEntry;

        Rect uvRect;
        float width, height;
        Material material;
        // The granted quantity is passed to the icon loader as well.
        Texture2D texture = IconTextureLoader.loadIcon(info, out uvRect, out width, out height, obj.mNum, out material);

        if (db.tryGet(msgID, out messageEntry))
        {
            string message = db.getText(messageEntry);
            set(message, messageEntry, info, obj.mNum, texture, uvRect, width, height, material, onClickDelegate, showMask, type);
        }
        else
        {
            string message = string.Format("「{0}」\nを入手しました。", info.mName);

            set(message, null, info, obj.mNum, texture, uvRect, width, height, material, onClickDelegate, showMask, true, type);
        }
    }

    /// <summary>
    /// Path for an object known only by its type, always shown with quantity 1. With a table entry
    /// the texture comes from the database prepared by setParam; without one it is loaded directly
    /// with quantity 0.
    /// </summary>
    private void set(ObjectInfo info, OnClickButton onClickDelegate, bool showMask, CommonDialog.ID msgID, BackType type)
    {
        CommonDialogDB db = GameContext.instance.mCommonDialogDB;
        db.setParam(info);

        CommonDialogDB.Entry messageEntry;
        if (db.tryGet(msgID, out messageEntry))
        {
            string message = db.getText(messageEntry);
            Rect uvRect;
            float width, height;
            Material material;
            Texture2D texture = db.releaseTexture(out uvRect, out width, out height, out material);

            set(message, messageEntry, info, 1, texture, uvRect, width, height, material, onClickDelegate, showMask, type);
        }
        else
        {
            string message = string.Format("「{0}」\nを入手しました。", info.mName);
            Rect uvRect;
            float width, height;
            Material material;
            Texture2D texture = IconTextureLoader.loadIcon(info, out uvRect, out width, out height, 0, out material);

            set(message, null, info, 1, texture, uvRect, width, height, material, onClickDelegate, showMask, true, type);
        }
    }

    /// <summary>
    /// With an entry, ItemName is set to the horse's name before getText reads it; without one the
    /// built-in message is used with a close button.
    /// </summary>
    private void set(_NetTask.HorseData horse, OnClickButton onClickDelegate, bool showMask, CommonDialog.ID msgID, BackType type)
    {
        CommonDialogDB db = GameContext.instance.mCommonDialogDB;

        CommonDialogDB.Entry messageEntry;
        if (db.tryGet(msgID, out messageEntry))
        {
            db.setString(CommonDialog.ParamID.ItemName, horse.mName);
            string message = db.getText(messageEntry);
            set(message, messageEntry, horse, onClickDelegate, showMask, type);
        }
        else
        {
            string message = string.Format("「{0}」\nを入手しました。", horse.mName);

            set(message, null, horse, onClickDelegate, showMask, true, type);
        }
    }

    /// <summary>
    /// The texture from getIcon must not be null. The sprite uses its full width and its height
    /// minus one pixel, and the UVs are refreshed afterwards.
    /// </summary>
    private void setIcon(OBJECT_CATEGORY category, _NetTask.OBJECT_TYPE type)
    {
        Texture2D icon = getIcon(category, type);
        categoryIcon_.SetTexture(icon);
        categoryIcon_.SetLowerLeftPixel(0, icon.height);
        categoryIcon_.SetPixelDimensions(icon.width, icon.height - 1);
        categoryIcon_.UpdateUVs();
    }


    /// <summary>
    /// Categories not listed use itemIcon_, except that POINT or CP types use pointIcon_; for
    /// example, an unlisted category with type CP gets pointIcon_.
    /// </summary>
    public Texture2D getIcon(OBJECT_CATEGORY category, _NetTask.OBJECT_TYPE type)
    {
        Texture2D icon = itemIcon_;

        switch (category)
        {
            case OBJECT_CATEGORY.OBJ_CATEGORY_POINT:
                {
                    icon = pointIcon_;
                }
                break;

            case OBJECT_CATEGORY.OBJ_CATEGORY_TRAINING_FACILITY:
            case OBJECT_CATEGORY.OBJ_CATEGORY_OTHER_FACILITY:
            case OBJECT_CATEGORY.OBJ_CATEGORY_DATACENTER:
            case OBJECT_CATEGORY.OBJ_CATEGORY_COMMUNICATION:
                {
                    icon = facilityIcon_;
                }
                break;

            case OBJECT_CATEGORY.OBJ_CATEGORY_SELL_LAND:
                {
                    icon = landIcon_;
                }
                break;

            case OBJECT_CATEGORY.OBJ_CATEGORY_DECORATION_AP_EFF:
            case OBJECT_CATEGORY.OBJ_CATEGORY_DECORATION_FLOWER:
            case OBJECT_CATEGORY.OBJ_CATEGORY_DECORATION_TREE:
            case OBJECT_CATEGORY.OBJ_CATEGORY_DECORATION_OTHER:
                {
                    icon = decoIcon_;
                }
                break;

            case OBJECT_CATEGORY.OBJ_CATEGORY_FOOD:
                {
                    icon = foodIcon_;
                }
                break;

            case OBJECT_CATEGORY.OBJ_CATEGORY_HORSE_MASK:
                {
                    icon = harnessIcon_;
                }
                break;

            case OBJECT_CATEGORY.OBJ_CATEGORY_HORSE_BANDAGE:
                {
                    icon = bandageIcon_;
                }
                break;

            case OBJECT_CATEGORY.OBJ_CATEGORY_HORSE_SHADOW:
                {
                    icon = shadowIcon_;
                }
                break;

            case OBJECT_CATEGORY.OBJ_CATEGORY_NICK_NAME_UPPER:
            case OBJECT_CATEGORY.OBJ_CATEGORY_NICK_NAME_LOWER:
                {
                    icon = nicknameIcon_;
                }
                break;

            default:
                {
                    if (type == _NetTask.OBJECT_TYPE.POINT || type == _NetTask.OBJECT_TYPE.CP)
                    {
                        icon = pointIcon_;
                    }
                }
                break;
        }

        return icon;
    }

    /// <summary>
    /// The offset is added to the current position, so each call moves the icon down another 3
    /// units.
    /// </summary>
    private void setHorseIcon(_NetTask.HorseData horseData)
    {
        ObjectUtil.setHorseIcon(imageIcon_, markIcon_, horseData);

        Vector3 pos = imageIcon_.transform.localPosition;
        //馬のアイコン調整
        pos.y += ItemHorseIconOffsetY;
        imageIcon_.transform.localPosition = pos;

        specialHorseIcon_.SetActive(DOCMParam.checkSpecialHorse(horseData.mItemHorseID));
    }

    /// <summary>
    /// Every horse gets a card frame, but only gacha race horses get a power icon parented to the
    /// card base. The variant chosen when checkLoadHorsePowerIcon is true sits 2 units above
    /// HorseRarityIconPos at 0.9 scale, and the other uses the standard position and scale.
    /// </summary>
    private void setRarityIcon(_NetTask.HorseData horseData)
    {
        ObjectUtil.setHorseCardTexture(base_, horseData, CardTextures_, Card2HTextures_, CardRealTextures_, CardRetireTextures_, CardUmaoTexture_, CardLongTexture_);

        //ガチャのレース馬だけキラキラ入れる
        if (horseData.IsGatchaRaceHorse() == true)
        {
            GameObject obj;
            if (IconTextureLoader.checkLoadHorsePowerIcon(horseData) == true)
            {
                obj = IconTextureLoader.loadHorsePowerIconSLEPlus(horseData);
                obj.transform.parent = base_.transform;

                obj.transform.localPosition = HorseCardBase.HorseRarityIconPos;
                obj.transform.localPosition += new Vector3(0.0f, 2.0f, 0.0f);
                obj.transform.localScale = new Vector3(0.9f, 0.9f, 1.0f);
            }
            else
            {
                obj = IconTextureLoader.loadHorsePowerIcon(horseData);
                obj.transform.parent = base_.transform;

                obj.transform.localPosition = HorseCardBase.HorseRarityIconPos;
                obj.transform.localScale = HorseCardBase.HorseRarityIconScale;
            }
        }
    }

    /// <summary>
    /// Parents the loaded horse icon object to the card base at SRAIconPos with unit scale, then
    /// repeats the special-horse check from setHorseIcon, which gives the same result.
    /// </summary>
    private void setSRAIcon(_NetTask.HorseData horseData)
    {
        GameObject sra = IconTextureLoader.loadHorseIconObject(horseData);
        sra.transform.parent = base_.gameObject.transform;

        sra.transform.localPosition = SRAIconPos;
        sra.transform.localScale = Vector3.one;

        specialHorseIcon_.SetActive(DOCMParam.checkSpecialHorse(horseData.mItemHorseID));
    }

    /// <summary>
    /// Loads the prefab only while it is still null, so a failed load is tried again on the next
    /// call.
    /// </summary>
    public static void initialize()
    {
        if (null == itemGetDialogPrefab_)
        {
            itemGetDialogPrefab_ = AssetBundleManager.ResourcesLoad("ItemGetDialogPrefab") as GameObject;
        }
    }

    /// <summary>
    /// The caller supplies the message and title. Returns null before instantiating if the prefab
    /// or the ObjectInfo is missing, and the icon is loaded from obj itself.
    /// </summary>
    public static GameObject createInstance(string message, string title, _NetTask.ObjectData obj, OnClickButton onClickDelegate, bool showMask, bool buy, float z, bool close, BackType type)
    {
        initialize();
        if (null != itemGetDialogPrefab_)
        {
            ObjectInfo info;
            if (!GameContext.instance.mObjectParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)obj.mObjectType, out info))
            {
                return null;
            }

            Rect uvRect;
            float width, height;
            Material material;
            Texture2D texture = IconTextureLoader.loadIcon(obj, out uvRect, out width, out height, out material);

            Vector3 pos = Vector3.zero;
            pos.y = DefaultPosY;
            pos.z = z;

            GameObject dialog = Instantiate(itemGetDialogPrefab_, pos, Quaternion.identity) as GameObject;
            SceneRoot.addChild(dialog);
            dialog.GetComponent<ItemGetDialog>().set(message, title, info, obj.mNum, texture, uvRect, width, height, material, onClickDelegate, showMask, close, type);

            return dialog;
        }

        return null;
    }

    /// <summary>
    /// buy selects PurchaceItem, otherwise GetItem. The info lookup happens inside set, so an
    /// unknown object still creates a dialog, which then reports Close after 0.1 seconds instead of
    /// this returning null.
    /// </summary>
    public static GameObject createInstance(_NetTask.ObjectData obj, OnClickButton onClickDelegate, bool showMask, bool buy, float z, BackType type)
    {
        initialize();
        if (null != itemGetDialogPrefab_)
        {
            Vector3 pos = Vector3.zero;
            pos.y = DefaultPosY;
            pos.z = z;

            GameObject dialog = Instantiate(itemGetDialogPrefab_, pos, Quaternion.identity) as GameObject;
            SceneRoot.addChild(dialog);

            CommonDialog.ID id = (CommonDialog.ID)((buy) ? CommonDialog.ID.PurchaceItem : CommonDialog.ID.GetItem);
            dialog.GetComponent<ItemGetDialog>().set(obj, onClickDelegate, showMask, id, type);

            return dialog;
        }

        return null;
    }

    /// <summary>
    /// The object is given only by its type and shown as a single item; returns null without
    /// instantiating if the type has no ObjectInfo.
    /// </summary>
    public static GameObject createInstance(int objectType, OnClickButton onClickDelegate, bool showMask, bool buy, float z, BackType type)
    {
        initialize();
        if (null != itemGetDialogPrefab_)
        {
            ObjectInfo info;
            if (!GameContext.instance.mObjectParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)objectType, out info))
            {
                return null;
            }

            Vector3 pos = Vector3.zero;
            pos.y = DefaultPosY;
            pos.z = z;

            GameObject dialog = Instantiate(itemGetDialogPrefab_, pos, Quaternion.identity) as GameObject;
            SceneRoot.addChild(dialog);

            CommonDialog.ID id = (CommonDialog.ID)((buy) ? CommonDialog.ID.PurchaceItem : CommonDialog.ID.GetItem);
            dialog.GetComponent<ItemGetDialog>().set(info, onClickDelegate, showMask, id, type);

            return dialog;
        }

        return null;
    }

    /// <summary>
    /// Horse variant of the buy-or-get selection; the horse's name is put into the message.
    /// </summary>
    public static GameObject createInstance(_NetTask.HorseData horse, OnClickButton onClickDelegate, bool showMask, bool buy, float z, BackType type)
    {
        initialize();
        if (null != itemGetDialogPrefab_)
        {
            Vector3 pos = Vector3.zero;
            pos.y = DefaultPosY;
            pos.z = z;

            GameObject dialog = Instantiate(itemGetDialogPrefab_, pos, Quaternion.identity) as GameObject;
            SceneRoot.addChild(dialog);

            CommonDialog.ID id = (CommonDialog.ID)((buy) ? CommonDialog.ID.PurchaceItem : CommonDialog.ID.GetItem);
            dialog.GetComponent<ItemGetDialog>().set(horse, onClickDelegate, showMask, id, type);

            return dialog;
        }

        return null;
    }

    /// <summary>
    /// Same as the buy-or-get object variant, but the caller picks the message entry.
    /// </summary>
    public static GameObject createInstance(_NetTask.ObjectData obj, OnClickButton onClickDelegate, bool showMask, CommonDialog.ID msgID, float z, BackType type)
    {
        initialize();
        if (null != itemGetDialogPrefab_)
        {
            Vector3 pos = Vector3.zero;
            pos.y = DefaultPosY;
            pos.z = z;

            GameObject dialog = Instantiate(itemGetDialogPrefab_, pos, Quaternion.identity) as GameObject;
            SceneRoot.addChild(dialog);
            dialog.GetComponent<ItemGetDialog>().set(obj, onClickDelegate, showMask, msgID, type);

            return dialog;
        }

        return null;
    }

    /// <summary>
    /// Horse variant with a message entry chosen by the caller.
    /// </summary>
    public static GameObject createInstance(_NetTask.HorseData horse, OnClickButton onClickDelegate, bool showMask, CommonDialog.ID msgID, float z, BackType type)
    {
        initialize();
        if (null != itemGetDialogPrefab_)
        {
            Vector3 pos = Vector3.zero;
            pos.y = DefaultPosY;
            pos.z = z;

            GameObject dialog = Instantiate(itemGetDialogPrefab_, pos, Quaternion.identity) as GameObject;
            SceneRoot.addChild(dialog);
            dialog.GetComponent<ItemGetDialog>().set(horse, onClickDelegate, showMask, msgID, type);

            return dialog;
        }

        return null;
    }

    /// <summary>
    /// Horse variant with caller text and no table lookup, so button1_ keeps its prefab label.
    /// </summary>
    public static GameObject createInstance(string message, string title, _NetTask.HorseData horse, OnClickButton onClickDelegate, bool showMask, float z, bool close, BackType type)
    {
        initialize();
        if (null != itemGetDialogPrefab_)
        {

            Vector3 pos = Vector3.zero;
            pos.y = DefaultPosY;
            pos.z = z;

            GameObject dialog = Instantiate(itemGetDialogPrefab_, pos, Quaternion.identity) as GameObject;
            SceneRoot.addChild(dialog);
            dialog.GetComponent<ItemGetDialog>().set(message, title, horse, onClickDelegate, showMask, close, type);

            return dialog;
        }

        return null;
    }

    //vsBonusType等はIDがらみの搾りがためにどこか特定したBonusに入れると他で不都合が出るため引数で受け取る形に。
    public static GameObject createInstance(_NetTask.ObjectData obj, OnClickButton onClickDelegate, bool showMask, _NetTask.RewardReason reason, int vsBonusType, float z)
    {
        // Picks the message and background from the reward reason, then routes horses and objects
        // to the matching set overload. The parameters written to the shared CommonDialogDB inside
        // the switch must come before the getText calls below.
        initialize();
        GameContext gameContext = GameContext.instance;
        CommonDialogDB db = gameContext.mCommonDialogDB;

        if (null != itemGetDialogPrefab_)
        {
            Rect uvRect;
            float width, height;
            Material material;

            Vector3 pos = Vector3.zero;
            pos.y = DefaultPosY;
            pos.z = z;

            GameObject dialog = Instantiate(itemGetDialogPrefab_, pos, Quaternion.identity) as GameObject;

            // Defaults are a Normal background, the GetItem message and the non-VS routing; any
            // reason not listed keeps them.
            BackType type = BackType.Normal;
            bool vsBonus = false;
            CommonDialog.ID msgID = CommonDialog.ID.GetItem;
            switch (reason)
            {
                case _NetTask.RewardReason.REWARD_FOR_WIN:
                    {
                        msgID = CommonDialog.ID.RewardForWin;
                    }
                    break;

                case _NetTask.RewardReason.REWARD_FOR_IN3: //連続優勝
                    {
                        msgID = CommonDialog.ID.RewardForIN3;
                    }
                    break;

                case _NetTask.RewardReason.REWARD_FOR_IN5:
                    {
                        msgID = CommonDialog.ID.RewardForIN5;
                    }
                    break;

                case _NetTask.RewardReason.REWARD_FOR_TIME:
                    {
                        msgID = CommonDialog.ID.RewardForTime;
                    }
                    break;

                case _NetTask.RewardReason.REWARD_FOR_RIVAL:
                    {
                        msgID = CommonDialog.ID.RewardForRival;
                    }
                    break;

                case _NetTask.RewardReason.REWARD_FOR_RANK:
                    {
                        msgID = CommonDialog.ID.RewardForRank;
                    }
                    break;

                case _NetTask.RewardReason.REWARD_FOR_RECORD:
                    {
                        msgID = CommonDialog.ID.RewardForMyRecord;
                    }
                    break;

                case _NetTask.RewardReason.REWARD_FOR_NONE:
                    {
                        msgID = CommonDialog.ID.RewardForNone;
                    }
                    break;

                // For event rewards the flags select a VS message, and the first match wins, so
                // 0x3 gives VSPerfectWin with Rich. A nonzero value with none of the three tested
                // bits, such as 0x8 alone, still takes the VS routing but keeps GetItem and
                // Normal.
                case _NetTask.RewardReason.REWARD_FOR_EVENT:
                    {
                        if (vsBonusType == VSBonusType_None)
                        {
                            msgID = CommonDialog.ID.RewardForEvent;
                        }
                        else
                        {
                            vsBonus = true;

                            if ((vsBonusType & VSBonusType_PerfectWin) != 0)
                            {
                                msgID = CommonDialog.ID.VSPerfectWin;
                                type = BackType.Rich;
                            }
                            else if ((vsBonusType & VSBonusType_Win) != 0)
                            {
                                msgID = CommonDialog.ID.VSWin;
                                type = BackType.Black;
                            }
                            else if ((vsBonusType & VSBonusType_Lose) != 0)
                            {
                                msgID = CommonDialog.ID.VSLose;
                            }
                        }
                    }
                    break;

                case _NetTask.RewardReason.REWARD_FOR_VS_BONUS:
                    {
                        vsBonus = true;
                        msgID = CommonDialog.ID.VSBonus;
                        type = BackType.Rich;
                    }
                    break;

                case _NetTask.RewardReason.REWARD_FOR_TIME_BONUS_EP:
                    {
                        msgID = CommonDialog.ID.TimeBonusEP;
                        type = BackType.Rich;

                        int owner;
                        int term;

                        // Splits the user's time bonus rate into two integers, which are stored as
                        // "owner.term" under OwnerName, e.g. 1 and 5 give "1.5".
                        TimeBonus.getMagRate(out owner, out term, gameContext.mUserData.mTimeBonusInfo.mMagRate);

                        db.setString(CommonDialog.ParamID.OwnerName, string.Format("{0}.{1}", owner, term));
                    }
                    break;

                case _NetTask.RewardReason.REWARD_FOR_TIME_BONUS_OBJ:
                    {
                        // The quantity is stored for the message before the entry is read.
                        db.setString(CommonDialog.ParamID.ItemNum, obj.mNum);
                        msgID = CommonDialog.ID.TimeBonusItem;
                        type = BackType.Rich;
                    }
                    break;
                case _NetTask.RewardReason.REWARD_FOR_CLUB_WIN:
                    {
                        msgID = CommonDialog.ID.ClubReward;
                    }
                    break;
                case _NetTask.RewardReason.REWARD_FOR_FIRST_MATCH:
                    {
                        // A remaining count of 0 leaves the caption off; otherwise, for example
                        // with 3 remaining, the flag is set and 3 is appended to the caption text.
                        dialog.GetComponent<ItemGetDialog>().is_repletion = (gameContext.mMatchRewardRemain == 0) ? false : true;
                        dialog.GetComponent<ItemGetDialog>().repletion_string_text = "初顔合せ　" + "残" + gameContext.mMatchRewardRemain;
                        msgID = CommonDialog.ID.REWARD_FOR_FIRST_MATCH;
                        type = BackType.Rich;
                    }
                    break;
                case _NetTask.RewardReason.REWARD_FOR_SPECIAL_GIFT:
                    {
                        msgID = CommonDialog.ID.REWARD_FOR_SPECIAL_GIFT;
                        type = BackType.Rich;
                    }
                    break;
                case _NetTask.RewardReason.REWARD_FOR_FIRST_MATCH_SPECIAL:
                    {
                        msgID = CommonDialog.ID.REWARD_FOR_FIRST_MATCH_SPECIA;
                        type = BackType.Rich;
                    }
                    break;

                default:
                    break;
            }

            // For item horses, the table message gets a note appended; if the entry is missing,
            // the horse lookup path builds the built-in message. Other objects go through the
            // object lookup path.
            if (!vsBonus)
            {

                if (ObjectUtil.isItemHorse(obj.mObjectType))
                {
                    //馬だけは特殊
                    _NetTask.HorseData horse = ObjectUtil.getHorseDataFromItemID(obj.mObjectType);
                    //見せるのはほんとに念のためだけ
                    CommonDialogDB.Entry messageEntry;
                    if (db.tryGet(msgID, out messageEntry))
                    {
                        db.setString(CommonDialog.ParamID.ItemName, horse.mName);

                        string message = db.getText(messageEntry);
                        //馬の時にはここでプレゼントボックスで貰うように表記する
                        message = message + "\n\nプレゼントボックスで\nお受け取りください。";

                        dialog.GetComponent<ItemGetDialog>().set(message, messageEntry, horse, onClickDelegate, showMask, type);
                    }
                    else
                    {
                        dialog.GetComponent<ItemGetDialog>().set(horse, onClickDelegate, showMask, msgID, type);
                    }
                }
                else
                {
                    dialog.GetComponent<ItemGetDialog>().set(obj, onClickDelegate, showMask, msgID, type);
                }
            }
            else
            {
                // The VS routing also fills ItemNum for the message. Objects without an
                // ObjectInfo, and any missing entry, fall back to set(obj, ...), which reports
                // Close after a delay or uses the built-in message.
                CommonDialogDB.Entry messageEntry;
                if (db.tryGet(msgID, out messageEntry))
                {
                    if (ObjectUtil.isItemHorse(obj.mObjectType))
                    {
                        //馬だけは特殊
                        _NetTask.HorseData horse = ObjectUtil.getHorseDataFromItemID(obj.mObjectType);

                        db.setString(CommonDialog.ParamID.ItemName, horse.mName);
                        db.setString(CommonDialog.ParamID.ItemNum, obj.mNum);
                        string message = db.getText(messageEntry);

                        dialog.GetComponent<ItemGetDialog>().set(message, messageEntry, horse, onClickDelegate, showMask, type);
                    }
                    else
                    {
                        ObjectInfo info;

                        if (gameContext.mObjectParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)obj.mObjectType, out info))
                        {
                            db.setString(CommonDialog.ParamID.ItemName, info.mName);
                            db.setString(CommonDialog.ParamID.ItemNum, obj.mNum);
                        }
                        else
                        {
                            dialog.GetComponent<ItemGetDialog>().set(obj, onClickDelegate, showMask, msgID, type);
                            return dialog;
                        }

                        // The icon is loaded only after the info lookup has succeeded.
                        Texture2D texture = IconTextureLoader.loadIcon(obj, out uvRect, out width, out height, out material);
                        string message = db.getText(messageEntry);
                        dialog.GetComponent<ItemGetDialog>().set(message, messageEntry, info, obj.mNum, texture, uvRect, width, height, material, onClickDelegate, showMask, type);
                    }
                }
                else
                {
                    dialog.GetComponent<ItemGetDialog>().set(obj, onClickDelegate, showMask, msgID, type);
                }
            }

            // The dialog is returned even when the object lookup failed inside set; in that case
            // the delegate receives Close shortly afterwards.
            return dialog;
        }

        return null;
    }
}
