/*
 * Fills a breeding-screen horse card from one horse record. set stores the record and picks the
 * back animation. It adds or removes a female marker and writes the name through the shared status
 * string setter. It then updates the breed count and icon, wires the click handler, chooses
 * between hall-of-fame, special and normal card art, shows the arousal marks and level texture,
 * and parents a rarity icon. setBreedCount is public but reads horseData_, so set must first have
 * run with a non-null record. Every art object is toggled with SetActive, so a reused card shows
 * the latest record.
 */
using System.Collections.Generic;
using UnityEngine;

public class BreedingHorseCard : HorseCardBase {

    /// <summary>
    /// Local scale and position given to the rarity icon that set parents to the card at its end.
    /// </summary>
    static readonly Vector2 RarityIconScale = new Vector2(0.61f,0.5f);
    static readonly Vector3 RarityIconPos = new Vector3(-41.83826f,27.9732f,-0.2f);
    /// <summary>
    /// Local position of the female marker under back_.
    /// </summary>
    static readonly Vector3 FemaleLinePos = new Vector3(0, 56.22351f, -0.1f);

    public GameObject femaleLinePrefab_;

    public SpriteText breedNum_; // 残り数
    public UIButton button_;

    public UIAutoSpriteAnim back_;
    public UIAutoSpriteAnim beedRights_;
    public GameObject specialCardHorse;
    public GameObject nomalCardHorse;
    public GameObject hallOfFameCardHorse_;

    /// <summary>
    /// Female marker instance. It is created once per card for non-male horses and reused on later
    /// calls, and destroyed when the card is set to a male.
    /// </summary>
    private GameObject femaleLine_;
    
    public GameObject arousal_;
    public SpriteText arousalText_;

    public GameObject arousalmark1;
    public GameObject arousalmark2;
    public GameObject arousalmarkBomb;

    public Texture2D arousal_lv0;
    public Texture2D arousal_lv1;
    public Texture2D arousal_lv2;
    public Texture2D arousal_lv3;

    /// <summary>
    /// Textures indexed by the horse's mLimitLv for the arousal square. If this list is empty, set
    /// fills it from the four arousal_lv fields in order, so index 0 is arousal_lv0 and index 3 is
    /// arousal_lv3.
    /// </summary>
    public List<Texture2D> arousal_textures;

    /// <summary>
    /// A null horse still overwrites horseData_ and then returns, so the card keeps its previous
    /// visuals. A null clickDelegate keeps whatever delegate the button already had.
    /// </summary>
    public void set(_NetTask.HorseData horse, EZValueChangedDelegate clickDelegate) {
        horseData_ = horse;
        if (horseData_ == null) {
            return;
        }
        if (horseData_.IsGatchaRaceHorse()) {
            back_.PlayAnim(1);
        } else {
            back_.PlayAnim(0);
        }

        // Any sex value other than male gets the marker, not only an explicit female value.
        if (horseData_.mSexType != (int)DOCMParam.SEX_TYPE.SEX_TYPE_MALE) {
            if (null == femaleLine_) {
                femaleLine_ = GameObject.Instantiate(femaleLinePrefab_) as GameObject;
                femaleLine_.transform.parent = back_.transform;
                femaleLine_.transform.localPosition = FemaleLinePos;
            }
        } else {
            ObjectUtil.destroyGameObject(ref femaleLine_);
        }
        // The setter is shared through GameStatic. name_ is registered under Name before
        // set(horseData_), so the record's name is written into this card's label.
        StatusStringSetter s = GameStatic.instance.statusStringSetter_;
        s[StatusStringSetter.Type.Name] = name_;
        s.set(horseData_);

        // Must run after horseData_ is assigned, because setBreedCount reads it directly.
        setBreedCount(); // 残り数
        setHorseIcon(); // アイコン

        if (clickDelegate != null) {
            // ボタン
            button_.SetValueChangedDelegate(clickDelegate);
        }
        // Hall-of-fame art is hidden first so a reused card does not keep it. It is shown again
        // only for gacha race horses with a positive mEvoFuncFlag whose heredity and
        // breeding-limit flags are both 1.
        if (hallOfFameCardHorse_ != null) {
            hallOfFameCardHorse_.SetActive(false);
        }
        if (
            horseData_.IsGatchaRaceHorse() &&
            hallOfFameCardHorse_ &&
            horseData_.mEvoFuncFlag > 0 &&
            horseData_.mEvoHeredityFlag == 1&&
            horseData_.mEvoBreedingLimit==1
            ) {
            if (hallOfFameCardHorse_ != null) {
                hallOfFameCardHorse_.SetActive(true);
            }
            nomalCardHorse.SetActive(false);
        }
        // A special horse hides the normal art but leaves the hall-of-fame art as set above.
        // Otherwise the normal art shows only when the hall-of-fame art is missing or inactive.
        if (DOCMParam.checkSpecialHorse(horseData_.mItemHorseID)) {
            if (specialCardHorse != null) {
                specialCardHorse.SetActive(true);
            }
            nomalCardHorse.SetActive(false);
        } else {
            if (specialCardHorse != null) {
                specialCardHorse.SetActive(false);
            }
            nomalCardHorse.SetActive(hallOfFameCardHorse_ == null || !hallOfFameCardHorse_.activeSelf);
        }

        if ((arousal_textures == null) || (arousal_textures.Count <= 0)) {
            arousal_textures = new List<Texture2D> {
                arousal_lv0,
                arousal_lv1,
                arousal_lv2,
                arousal_lv3,
            };
        }
        int mEvoBonusAfter = 0;
        string abb = string.Empty;
        if (horseData_.mEvoBonusBomb == (ushort)1) {
            abb += "B";
        }
        if (horseData_.mEvoBonusAt == (ushort)1) {
            abb += "A";
        }
        if (horseData_.mEvoBonusCp == (ushort)1) {
            abb += "C";
        }
        if (horseData_.mEvoBonusMedal == (ushort)1) {
            abb += "U";
        }
        if (horseData_.mEvoBonusNiboshi == (ushort)1) {
            abb += "N";
        }

        // Counts the At, Cp, Medal and Niboshi bonuses. Bomb is left out because it has its own
        // branch below. For example, At=1 and Cp=1 gives 2, which selects both marks.
        mEvoBonusAfter = System.Convert.ToInt32(horseData_.mEvoBonusAt)
            + System.Convert.ToInt32(horseData_.mEvoBonusCp)
            + System.Convert.ToInt32(horseData_.mEvoBonusMedal)
            + System.Convert.ToInt32(horseData_.mEvoBonusNiboshi)
            ;

        // The branches are exclusive and checked in order. Bomb wins over any count and shows only
        // the bomb mark. Two or more bonuses show mark1 and mark2, one bonus shows mark1 only, and
        // none hides every mark and arousal_. In each shown case the square texture is chosen by
        // mLimitLv.
        if (horseData_.mEvoBonusBomb == (ushort)1) {
            // arousalmark表示
            if (arousalmarkBomb != null) {
                arousalmarkBomb.SetActive(true);
            }
            if (arousalmark1 != null) {
                arousalmark1.SetActive(false);
            }
            if (arousalmark2 != null) {
                arousalmark2.SetActive(false);
            }

            if (arousal_ != null) {
                arousal_.SetActive(true);
                //四角画像 
                arousal_.GetComponent<Renderer>().material.mainTexture = arousal_textures[horseData_.mLimitLv];
            }
        }else if (mEvoBonusAfter > 1) {
            // arousalmark表示
            if (arousalmarkBomb != null) {
                arousalmarkBomb.SetActive(false);
            }
            if (arousalmark1 != null) {
                arousalmark1.SetActive(true);
            }
            if (arousalmark2 != null) {
                arousalmark2.SetActive(true);
            }

            if (arousal_ != null) {
                arousal_.SetActive(true);
                //四角画像 
                arousal_.GetComponent<Renderer>().material.mainTexture = arousal_textures[horseData_.mLimitLv];
            }
        }else if (mEvoBonusAfter > 0) {
            // arousalmark表示
            if (arousalmarkBomb != null) {
                arousalmarkBomb.SetActive(false);
            }
            if (arousalmark1 != null) {
                arousalmark1.SetActive(true);
            }
            if (arousalmark2 != null) {
                arousalmark2.SetActive(false);
            }

            if (arousal_ != null) {
                arousal_.SetActive(true);
                //四角画像 
                arousal_.GetComponent<Renderer>().material.mainTexture = arousal_textures[horseData_.mLimitLv];
            }
        } else {
            // arousalmark非表示
            if (arousalmarkBomb != null) {
                arousalmarkBomb.SetActive(false);
            }
            if (arousalmark1 != null) {
                arousalmark1.SetActive(false);
            }
            if (arousalmark2 != null) {
                arousalmark2.SetActive(false);
            }

            if(arousal_ != null) {
                arousal_.SetActive(false);
            }
        }

        int iconType = DOCMParam.GetHorseRarity(horseData_);

        // The icon returned by IconTextureLoader is parented to this card and placed at the fixed
        // rarity scale and position.
        GameObject icon = IconTextureLoader.loadHorseRarityIcon(horseData_);
        icon.transform.parent = transform;
        icon.transform.localScale = RarityIconScale;
        icon.transform.localPosition = RarityIconPos;
    }



    /// <summary>
    /// Gacha race horses show a rights animation instead of a number: frame 2 when mBreedCount is
    /// positive, 1 when CanBreeding allows it, 0 otherwise. Other horses show the low bound from
    /// GetBreedingMax for their mBreedPoint minus mBreedCount, floored at 0. For example, low 5
    /// with count 3 shows 2, and count 7 shows 0.
    /// </summary>
    public void setBreedCount() {
        if (horseData_.IsGatchaRaceHorse()) {
            // 非表示
            breedNum_.gameObject.SetActive(false);
            if (0 < horseData_.mBreedCount) {
                beedRights_.PlayAnim(2);
            } else if (horseData_.CanBreeding()) {
                beedRights_.PlayAnim(1);
            } else {
                beedRights_.PlayAnim(0);
            }
        } else {
            beedRights_.gameObject.SetActive(false);
            int remaining;
            int low, high;
            // Only the low bound is used for the displayed count; high is not read.
            BreedingParam.GetBreedingMax(out low, out high, horseData_.mBreedPoint);
            remaining = (low <= horseData_.mBreedCount) ? 0 : (low - horseData_.mBreedCount);
            breedNum_.Text = string.Format("{0}", remaining);
        }
    }
}
