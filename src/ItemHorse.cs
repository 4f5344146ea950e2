/*
 * Fills a shop list entry for a horse item. setup looks the horse up from the bought object type,
 * then sets the name and count, icon and card textures, and the SRA icon. Gacha race horses also
 * get a rarity icon. It then fills the subtype text, price and payment icon, the buy and info
 * callbacks, the special-horse badge and the click sound.
 */
using UnityEngine;
using System.Collections.Generic;
using _NetTask;

/// <summary>
///  タマテボックスアイテム表示制御
/// 馬アイテム
/// </summary>
public class ItemHorse : Item
{
    public SimpleSprite texMark_;
    public SimpleSprite texCard_;
    public Texture2D[] CardTextures_;
    public Texture2D[] Card2HTextures_;
    public Texture2D[] CardRealTextures_;
    public Texture2D[] CardRetireTextures_;
    public Texture2D CardUmaoTexture_;
    public Texture2D CardLongTexture_;
    public UnityEngine.GameObject specialHorseIcon_;

    /// <summary>
    /// 初期化設定  @Override
    /// </summary>
    /// <param name="data"></param>
    /// <param name="shopLevelBreedingItem"></param>
    /// <param name="shopLevelFeed"></param>
    /// <param name="shopLevelLand"></param>
    /// <param name="isInTutorial"></param>
    /// <param name="iconHolder"></param>
    /// <param name="onBuyDelegate"></param>
    /// <param name="onShowInfoDelegate"></param>
    /// <param name="trainDoublesIconPrefab"></param>
    /// <param name="omake"></param>
    /// <param name="menuSet"></param>
    public override void setup(
        ShoppingMenu data,
        int shopLevelBreedingItem,
        int shopLevelFeed,
        int shopLevelLand,
        bool isInTutorial,
        CategoryIconHolder iconHolder,
        OnBuyDelegate onBuyDelegate,
        OnShowInfoDelegate onShowInfoDelegate,
        GameObject trainDoublesIconPrefab,
        ObjectData omake,
        List<ShoppingMenu> menuSet)
    {
        this.data_ = data;
        this.iconHolder_ = iconHolder;
        this.onBuyDelegate_ = onBuyDelegate;
        this.onShowInfoDelegate_ = onShowInfoDelegate;
        this.rc = menuSet;
        GameContext gameContent = GameContext.instance;
        // The horse is resolved from the bought object's type. Every later step reads from the
        // returned horseData.
        HorseData horseData = ObjectUtil.getHorseDataFromItemID(data_.mBuy.mObjectType);

        nameText_.Text = horseData.mName;
        numText_.Text = DOCMStringUtil.getItemNumString(data_.mBuy.mNum, true);

        // マーク画像
        // カード画像読み込み
        ObjectUtil.setHorseIcon(imageIcon_, texMark_, horseData);
        // The texture arrays are handed over whole. setHorseCardTexture chooses from them based on
        // horseData.
        ObjectUtil.setHorseCardTexture(texCard_, horseData,
            CardTextures_, Card2HTextures_, CardRealTextures_, CardRetireTextures_, CardUmaoTexture_, CardLongTexture_);

        this.setSRAIcon(horseData);

        // レアリティアイコン
        // ウマ娘の時はレアリティ表記が変更
        if (horseData.IsGatchaRaceHorse()) {
            //SLE+馬のみレアリティアイコン変更
            GameObject rarityIconObj;
            // SLE+ horses use a separate icon loader, with their own position and a non-uniform
            // scale. Other gacha race horses use the shared HorseCardBase placement.
            if (IconTextureLoader.checkLoadHorsePowerIcon(horseData)) {
                rarityIconObj = IconTextureLoader.loadHorsePowerIconSLEPlus(horseData);
                rarityIconObj.transform.parent = this.transform;
                rarityIconObj.transform.localPosition = new Vector3(-60.0f, 92.0f, -0.2f);
                rarityIconObj.transform.localScale = new Vector3(1.04f, 0.9f, 1.0f);
            } else {
                rarityIconObj = IconTextureLoader.loadHorsePowerIcon(horseData);
                rarityIconObj.transform.parent = this.transform;
                rarityIconObj.transform.localPosition = HorseCardBase.HorseRarityIconPos;
                rarityIconObj.transform.localScale = HorseCardBase.HorseRarityIconScale;
            }
        }

        // タイプ取得
        HorseCardBase.setHorseSubText(typeText_, horseData);

        priceButton_.Text = data_.mPay.mNum.ToString();

        // CP・DP・魔法石アイコン作成
        createPayIcon();

        // The price button triggers a purchase. The entry's own UIButton, meaning a tap anywhere
        // on the card, shows the info view.
        priceButton_.SetValueChangedDelegate(OnClickBuy);
        GetComponent<UIButton>().SetValueChangedDelegate(OnClickIcon);

        //チケット出走アイコンと 特別な馬アイコンのために実装
        specialHorseIcon_.SetActive(DOCMParam.checkSpecialHorse(horseData.mItemHorseID));

        // 効果音
        priceButton_.soundOnClick = gameContent.mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.kokuchi);
    }

    /// <summary>
    /// SRAアイコンを作成し、このオブジェクトの子にする
    /// </summary>
    private void setSRAIcon(HorseData horseData)
    {
        // The icon becomes a child of this entry, so it moves with the entry and is removed along
        // with it.
        GameObject sraIconObj = IconTextureLoader.loadHorseIconObject(horseData);
        sraIconObj.transform.parent = this.transform;
        sraIconObj.transform.localPosition = DepotItem.SRAIconPos;
    }
}
