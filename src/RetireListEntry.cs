/*
 * Fills one row of a draggable retire list for a horse. It binds its text fields to the shared
 * StatusStringSetter and sets the horse textures. It then shows either a deed string for gacha
 * race horses or a row of breed-count circles, and parents a rarity icon to the row. setMode swaps
 * the retire button and the drag cursor by moving their z. Clicks and drops are passed to
 * sceneParent_. Awake allocates the icon arrays before setHorseData can use them, and Start wires
 * the buttons.
 */
using UnityEngine;

public class RetireListEntry : DraggableScrollListItem
{
    public enum Mode
    {
        Move,
        Sort,
        Retire
    };

    public SpriteText name_;

    public SpriteText sex_;

    public SpriteText fur_;

    public SpriteText father_;

    public SpriteText mother_;

    public SpriteText textAptitude_;

    public SpriteText style_;

    public SpriteText paramText_;

    public UIButton retireButton_;

    public UIButton cursor_;

    public GameObject info_;

    public GameObject aptitude_;

    public SimpleSprite horseBaseTex_;

    public SimpleSprite horseMarkTex_;

    public UIButton iconButton_;

    public Scene_InfoRetire sceneParent_;

    public Texture2D texBase_;

    public Texture2D texMark_;

    public SpriteText labelBreed_;

    /// <summary>
    /// Local position of the first breed circle; each later circle sits BreedWidth (21) further
    /// along x.
    /// </summary>
    private static readonly Vector3 BreedPos = new Vector3(-238.0f, -28.0f, -0.4f);

    private static readonly Vector3 BreedSize = new Vector3(0.63f, 0.63f, 1.0f);

    /// <summary>
    /// Length of both icon arrays, so setBreedCount expects numMax of at most 16.
    /// </summary>
    private const int BreedMax = 16;

    private const float BreedWidth = 21.0f;

    private static readonly Vector3 RarityIconPos = new Vector3(-298.0f, 14.0f, -0.2f);

    public SpriteText textDeed_;

    /// <summary>
    /// setMode puts the active control at z -1 and the inactive one at z +1.
    /// </summary>
    private const float HideOffset = 1.0f;
    public GameObject breedPrefab_;

    public GameObject breedGrayPrefab_;

    /// <summary>
    /// Full circles, one for each breed slot below the maximum; slots past it are null.
    /// </summary>
    private GameObject[] breedIcons_;

    /// <summary>
    /// Gray overlays, one for each breed already used; slots past the count are null.
    /// </summary>
    private GameObject[] breedChecks_;

    private _NetTask.HorseData data_;

    public _NetTask.HorseData Data
    {
        get { return data_; }
    }
    private void Awake()
    {
        breedIcons_ = new GameObject[BreedMax];
        breedChecks_ = new GameObject[BreedMax];
    }

    private void Start()
    {
        initialize();

        retireButton_.SetValueChangedDelegate(OnClickRetire);
        iconButton_.SetValueChangedDelegate(OnClickIcon);

        AudioDB db = GameContext.instance.mAudioDB;
        AudioSource src = db.get(AudioDB.Category.System, (int)AudioDB.System.ok);

        retireButton_.soundOnClick = src;
    }

    public void setHorseData(_NetTask.HorseData horseData, Texture2D texBase, Texture2D texMark)
    {
        data_ = horseData;
        texBase_ = texBase;
        texMark_ = texMark;

        // Each indexer assignment binds one text field to a status type; set then fills all bound
        // fields from data_, so the bindings must come first.
        StatusStringSetter statusSetter = GameStatic.instance.statusStringSetter_;
        statusSetter[StatusStringSetter.Type.Name] = name_;
        statusSetter[StatusStringSetter.Type.Sex] = sex_;
        statusSetter[StatusStringSetter.Type.FurSimple] = fur_;
        statusSetter[StatusStringSetter.Type.Father] = father_;
        statusSetter[StatusStringSetter.Type.Mother] = mother_;
        statusSetter[StatusStringSetter.Type.GroundType] = textAptitude_;
        statusSetter[StatusStringSetter.Type.RetireLegType] = style_;
        statusSetter[StatusStringSetter.Type.GrowPattern] = paramText_;

        statusSetter.set(data_);

        ObjectUtil.setTextureToSprite(horseBaseTex_, texBase);
        ObjectUtil.setTextureToSprite(horseMarkTex_, texMark);

        // 繁殖回数か実戦回数を設定する
        if (data_.IsGatchaRaceHorse())
        {
            // Gacha race horses show a coloured deed string and hide the breed label. Other horses
            // hide the deed text and draw breed circles instead.
            Color col;
            textDeed_.Text = DOCMStringUtil.getRealHorseDeedString(data_, out col);
            textDeed_.SetColor(col);
            labelBreed_.gameObject.SetActive(false);
        }
        else
        {
            textDeed_.gameObject.SetActive(false);

            int maxBreed, calcBreed;
            // maxBreed, derived from mBreedPoint, sets how many circles appear.
            BreedingParam.GetBreedingMax(out maxBreed, out calcBreed, data_.mBreedPoint);

            int numBreed = data_.mBreedCount;

            setBreedCount(numBreed, maxBreed);
        }

        // レアリティアイコン
        GameObject obj = IconTextureLoader.loadHorseRarityIcon(data_);
        // Parented to the row so the icon scrolls with it, placed at RarityIconPos.
        obj.transform.parent = transform;
        obj.transform.localPosition = RarityIconPos;
    }

    protected override void OnDropped()
    {
        sceneParent_.OnDropEntry();
    }

    public void changeMode(Mode mode)
    {
        setMode(mode);
    }

    public void OnClickRetire(IUIObject obj)
    {
        // Passes the row's UIListItemContainer index with the data, so the row needs that
        // component.
        sceneParent_.sellHorse(data_, GetComponent<UIListItemContainer>().Index);
    }

    public void OnClickIcon(IUIObject obj)
    {
        // Rows missing a parent scene or horse data ignore icon clicks.
        if (null != sceneParent_ && null != data_)
        {
            sceneParent_.showInfo(data_);
        }
    }

    /// <summary>
    /// Move gives the cursor an input delegate and puts the cursor at z -1 and the button at +1.
    /// Sort removes the delegate and puts both at +1. Retire removes the delegate and puts the
    /// button at -1 and the cursor at +1.
    /// </summary>
    private void setMode(Mode mode)
    {
        switch (mode)
        {
            case Mode.Move:
                {
                    setInputDelegate(cursor_);
                    Vector3 buttonPos = retireButton_.transform.localPosition;
                    buttonPos.z = HideOffset;
                    retireButton_.transform.localPosition = buttonPos;

                    Vector3 curPos = cursor_.transform.localPosition;
                    curPos.z = -HideOffset;
                    cursor_.transform.localPosition = curPos;
                }
                break;
            case Mode.Sort:
                {
                    removeInputDelegate(cursor_);
                    Vector3 buttonPos = retireButton_.transform.localPosition;
                    buttonPos.z = HideOffset;
                    retireButton_.transform.localPosition = buttonPos;
                    Vector3 curPos = cursor_.transform.localPosition;
                    curPos.z = HideOffset;
                    cursor_.transform.localPosition = curPos;
                }
                break;
            case Mode.Retire:
                {
                    removeInputDelegate(cursor_);
                    Vector3 buttonPos = retireButton_.transform.localPosition;
                    buttonPos.z = -HideOffset;
                    retireButton_.transform.localPosition = buttonPos;
                    Vector3 curPos = cursor_.transform.localPosition;
                    curPos.z = HideOffset;
                    cursor_.transform.localPosition = curPos;
                }
                break;
        }
    }

    /// <summary>
    /// Creates any missing circle for slots below numMax and destroys slots from numMax to 15. It
    /// then does the same for gray overlays over the first min(numCount, numMax) slots, placed 0.1
    /// nearer in z. With numMax 4 and numCount 6, circles sit at x -238, -217, -196 and -175, and
    /// all four are grayed. Existing icons are reused without being repositioned, since each slot's
    /// position is fixed.
    /// </summary>
    private void setBreedCount(int numCount, int numMax)
    {
        // 繁殖回数の丸を出し分け
        Vector3 breedPos = BreedPos;
        int ii;
        for (ii = 0; ii < numMax; ++ii)
        {
            if (null == breedIcons_[ii])
            {
                breedIcons_[ii] = GameObject.Instantiate(breedPrefab_) as GameObject;
                breedIcons_[ii].transform.parent = transform;
                breedIcons_[ii].transform.localPosition = breedPos;
                breedIcons_[ii].transform.localScale = BreedSize;
            }
            breedPos.x += BreedWidth;
        }
        for (; ii < BreedMax; ++ii)
        {
            ObjectUtil.destroyGameObject(ref breedIcons_[ii]);
        }

        breedPos = BreedPos;
        breedPos.z -= 0.1f;
        // Capping the count keeps gray overlays from outnumbering the circles beneath them.
        int breedCount = System.Math.Min(numCount, numMax);
        for (ii = 0; ii < breedCount; ++ii)
        {
            if (null == breedChecks_[ii])
            {
                breedChecks_[ii] = GameObject.Instantiate(breedGrayPrefab_) as GameObject;
                breedChecks_[ii].transform.parent = transform;
                breedChecks_[ii].transform.localPosition = breedPos;
                breedChecks_[ii].transform.localScale = BreedSize;
            }
            breedPos.x += BreedWidth;
        }
        for (; ii < BreedMax; ++ii)
        {
            ObjectUtil.destroyGameObject(ref breedChecks_[ii]);
        }
    }
};
