/*
 * Shows a retire-status popup for a horse with its growth and potential patterns. It marks special
 * horses with an icon and wires the ability and potential help buttons to the child help
 * component. Opening and closing sounds play when the object is enabled or disabled. The popup
 * closes on any touch outside GUI-tagged objects, either through the caller's delegate or by
 * destroying itself.
 */
using UnityEngine;

public class MainMenuSRARetirePopup : MainMenuSRAPopupBase
{
    public SpriteText parameterText_;

    public SpriteText potentialText_;

    public UIButton[] abilityHelps_;
    public UIButton[] potentialHelps_;

    void Start()
    {
        // The help component is optional; without one, the help buttons are not wired.
        HorseAbilityHelp horseAbilityHelp = GetComponentInChildren<HorseAbilityHelp>();
        if(null != horseAbilityHelp)
        {
            horseAbilityHelp.setup(abilityHelps_, potentialHelps_, null, null);
        }
    }

    public void set(_NetTask.HorseData horse, OnCloseDelegate closeDelegate)
    {
        closeDelegate_ = closeDelegate;
        horseData_ = horse;
        if(null != horseData_)
        {
            StatusStringSetter statusSetter = GameStatic.instance.statusStringSetter_;
            // The shared setter is configured with `true` here, unlike the active popup; its
            // output fields are then pointed at this popup's texts.
            setBase(statusSetter, true);
            statusSetter[StatusStringSetter.Type.GrowPattern] = parameterText_;
            statusSetter[StatusStringSetter.Type.PotentialPattern] = potentialText_;
            statusSetter.set(horseData_);
            if (horseLevel_)
            {
                StatusStringSetter.setHorsePower(null, horseLevel_, horseData_, transform, new Vector3(0f, 0f, -1f), new Vector3(1f, 1f, 1f));
            }
            // The icon is toggled on every `set`, so a reused popup drops the icon for non-special
            // horses.
            specialHorseIcon.SetActive(DOCMParam.checkSpecialHorse(horseData_.mItemHorseID));
            setCard();
        }
    }

    void OnEnable()
    {
        // Opening and closing sounds follow activation, so toggling the object plays them as well
        // as creating or destroying it.
        AudioSource audio = GameContext.instance.mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.window_open_b);
        if (null != audio)
        {
            ObjectUtil.PlayOneShot(audio);
        }
    }

    void OnDisable()
    {
        AudioSource audio = GameContext.instance.mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.window_close_b);
        if (null != audio)
        {
            ObjectUtil.PlayOneShot(audio);
        }
    }

    void Update()
    {
        RaycastHit hit;
        bool isInput;
        // Touching a non-GUI collider, or touching where no collider is hit, closes the popup.
        if (MainMenuPopupUtil.HitGUI(out hit, out isInput))
        {
            GameObject obj = hit.collider.gameObject;

            // "GUI"タグのついているボタンたち以外にタッチしたら閉じる
            if (obj.tag != "GUI")
            {
                close();
            }
        }
        // ボタンじゃないとこに触ったら閉じる
        else if (isInput)
        {
            close();
        }
    }

    /// <summary>
    /// With a delegate the caller decides how to close; otherwise the popup object is destroyed.
    /// </summary>
    private void close()
    {
        if (closeDelegate_ != null)
            closeDelegate_();
        else
            Object.Destroy(gameObject);
    }
}
