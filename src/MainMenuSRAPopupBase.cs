/*
 * Shows one horse's profile card in a popup and plays a system sound each time the popup is
 * enabled or disabled. setBase gives the popup's text fields to a StatusStringSetter under status
 * keys, picking the retired or active leg-type keys. setCard reads horseData_, which must be
 * assigned beforehand because this class never assigns it. It fills in the card name, subtext,
 * icon sprites and artwork, then attaches a loaded icon object to the card.
 */
using UnityEngine;

public class MainMenuSRAPopupBase : MonoBehaviour
{
    public delegate void OnCloseDelegate();

    public SpriteText name_;

    public SpriteText sex_;

    public UIProgressBar horseLevel_;

    public SpriteText color_;

    public SpriteText aptitude_;

    public SpriteText style_;

    public SpriteText fatherName_;

    public SpriteText motherName_;

    public SpriteText labelLegtype_;

    public Texture2D[] CardTextures_;

    public Texture2D[] Card2HTextures_;

    public Texture2D[] CardRealTextures_;

    public Texture2D[] CardRetireTextures_;

    public Texture2D CardUmaoTexture_;

    public Texture2D CardLongTexture_;

    public SimpleSprite horseBase_;

    public SimpleSprite horseMark_;

    public SimpleSprite card_;

    public SpriteText cardName_;

    public SpriteText category_;

    /// <summary>
    /// Local offset of the loaded icon object inside card_'s transform, applied once the object has
    /// been reparented.
    /// </summary>
    private static readonly Vector3 SRAIconPos = new Vector3(50f, -35.555557f, -0.8f);

    protected OnCloseDelegate closeDelegate_;

    protected _NetTask.HorseData horseData_;

    protected GameObject rarityIcon_;

    public GameObject specialHorseIcon;

    public _NetTask.HorseData Data
    {
        get
        {
            return horseData_;
        }
    }

    private void OnEnable()
    {
        // A null lookup result skips playback, so a missing audio entry leaves the popup silent
        // instead of throwing.
        AudioSource audioSource = GameContext.instance.mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.window_open_b);
        if (null != audioSource)
        {
            ObjectUtil.PlayOneShot(audioSource);
        }
    }

    private void OnDisable()
    {
        AudioSource audioSource = GameContext.instance.mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.window_close_b);
        if (null != audioSource)
        {
            ObjectUtil.PlayOneShot(audioSource);
        }
    }

    public void setBase(StatusStringSetter statusStrSetter, bool retire)
    {
        // Each assignment registers one text field with the setter under a status key.
        statusStrSetter[StatusStringSetter.Type.Name] = name_;
        statusStrSetter[StatusStringSetter.Type.Sex] = sex_;
        statusStrSetter[StatusStringSetter.Type.FurSimple] = color_;
        statusStrSetter[StatusStringSetter.Type.Father] = fatherName_;
        statusStrSetter[StatusStringSetter.Type.Mother] = motherName_;
        statusStrSetter[StatusStringSetter.Type.GroundType] = aptitude_;
        // retire only changes which keys style_ and labelLegtype_ are registered under; the same
        // two fields serve both cases.
        if (retire)
        {
            statusStrSetter[StatusStringSetter.Type.RetireLegType] = style_;
            statusStrSetter[StatusStringSetter.Type.LabelRetireLegType] = labelLegtype_;
        }
        else
        {
            statusStrSetter[StatusStringSetter.Type.LegType] = style_;
            statusStrSetter[StatusStringSetter.Type.LabelLegType] = labelLegtype_;
        }
    }

    protected void setCard()
    {
        cardName_.Text = horseData_.mName;
        HorseCardBase.setHorseSubText(category_, horseData_);
        ObjectUtil.setHorseIcon(horseBase_, horseMark_, horseData_);
        ObjectUtil.setHorseCardTexture(card_, horseData_, CardTextures_, Card2HTextures_, CardRealTextures_, CardRetireTextures_, CardUmaoTexture_, CardLongTexture_);
        GameObject gameObject = IconTextureLoader.loadHorseIconObject(horseData_);
        // Setting the parent before localPosition makes SRAIconPos relative to card_, so the icon
        // moves with the card.
        gameObject.transform.parent = card_.transform;
        gameObject.transform.localPosition = SRAIconPos;
    }
}
