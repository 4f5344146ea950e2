/*
 * Shows a popup with a horse's training effect and training time. `set` fills the shared status
 * setter, hides the second effect line below the top rarity tier and builds the card. The popup
 * closes on any touch that misses GUI-tagged objects.
 */
using UnityEngine;

public class MainMenuSRAActivePopup : MainMenuSRAPopupBase
{
    public SpriteText effect_;

    public SpriteText effect2_;

    public SpriteText time_;

    public void set(_NetTask.HorseData horse, OnCloseDelegate closeDelegate)
    {
        closeDelegate_ = closeDelegate;
        horseData_ = horse;
        if(null != horseData_)
        {
            StatusStringSetter statusSetter = GameStatic.instance.statusStringSetter_;
            // The status setter is shared, so its output fields are reassigned before each `set`.
            setBase(statusSetter, false);
            statusSetter[StatusStringSetter.Type.TrainEffect] = effect_;
            statusSetter[StatusStringSetter.Type.TrainTime] = time_;
            statusSetter.set(horseData_);
            // Rarity 1 maps to index 0, and values outside the table are clamped. For example,
            // with 3 entries only rarity 3 or higher reaches the last index and keeps `effect2_`
            // visible.
            int rarityIndex = Mathf.Clamp(horseData_.mItemRarity - 1, 0, InfoTrainItemHorse.EffectString.Length - 1);
            if(rarityIndex<InfoTrainItemHorse.EffectString.Length-1)
            {
                effect2_.gameObject.SetActive(false);
            }
            if (horseLevel_)
            {
                StatusStringSetter.setHorsePower(null, horseLevel_, horseData_, transform, new Vector3(0f, 0f, -1f), new Vector3(1f, 1f, 1f));
            }
            setCard();
        }
    }

    void Update()
    {
        RaycastHit hit;
        bool isInput;
        // A hit on a non-GUI collider closes the popup; input that hits no collider at all also
        // closes it.
        if(MainMenuPopupUtil.HitGUI(out hit, out isInput))
        {
            GameObject obj = hit.collider.gameObject;

            // "GUI"タグのついているボタンたち以外にタッチしたら閉じる
            if(obj.tag != "GUI")
            {
                close();
            }
        }
        // ボタンじゃないとこに触ったら閉じる
        else if(isInput)
        {
            close();
        }
    }

    /// <summary>
    /// Without a delegate the popup destroys itself; with one, closing is left to the caller.
    /// </summary>
    private void close()
    {
        if (closeDelegate_ != null)
            closeDelegate_();
        else
            Object.Destroy(gameObject);
    }
}
