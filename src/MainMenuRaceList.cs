/*
 * Builds the horse's race panel inside a scroll list: one item holds the G1 win text and, for
 * gacha race horses, a second item holds a win-history text loaded by item ID. `set` rebuilds both
 * items from scratch each call. The prev/next buttons swap which single item is in the list.
 * `setRaceList` and `setWinHistory` each hide the other item, show one button and set the title.
 */
using System.Text;
using UnityEngine;

public class MainMenuRaceList : MonoBehaviour
{
    public GameObject raceTextPrefab_;

    public UIScrollList scroll_;

    public UIButton prev_;

    public UIButton next_;

    public SpriteText title_;

    private GameObject raceList_;

    private GameObject winHistory_;

    /// <summary>
    /// G1 text tint, RGB (255, 222, 0).
    /// </summary>
    private static readonly Color RaceColorG1 = new Color(1f, 222f / 255f, 0f);

    /// <summary>
    /// Rebuilds the panel for `horseData`; `showWinHistory` picks the first page, but only for
    /// gacha race horses.
    /// </summary>
    public void set(_NetTask.HorseData horseData, bool showWinHistory)
    {
        // Empties the list before the old items are destroyed, so no destroyed object stays
        // listed.
        scroll_.ClearList(false);

        ObjectUtil.destroyGameObject(ref raceList_);
        ObjectUtil.destroyGameObject(ref winHistory_);

        // リスト
        raceList_ = Instantiate(raceTextPrefab_) as GameObject;
        UIListItemContainer raceListCont = raceList_.GetComponent<UIListItemContainer>();
        raceListCont.Text = DOCMStringUtil.getWinG1String(horseData.mG1WinFlag);
        raceListCont.spriteText.Color = RaceColorG1;

        // 親子付け
        raceList_.transform.parent = this.transform;

        // プロフ儀装ならばリストのみ
        if (!next_)
        {
            scroll_.AddItem(raceList_);
            return;
        }

        if (horseData.IsGatchaRaceHorse())
        {
            // 勝利データ
            winHistory_ = Instantiate(raceTextPrefab_) as GameObject;
            UIListItemContainer winHistroyCont = winHistory_.GetComponent<UIListItemContainer>();
            StringBuilder sb = GameStatic.getTempStrBuilder();
            // The asset path is built from the converted item ID; for example, ID 123 gives
            // "WinRace/wr123".
            sb.AppendFormat("WinRace/wr{0}", ObjectUtil.itemHorseIDToItemIDUInt32(horseData.mItemHorseID));
            TextAsset txt = AssetBundleManager.LoadFromAdditonalOrResources(sb.ToString(), typeof(TextAsset)) as TextAsset;
            // A missing asset leaves the history item blank rather than failing.
            winHistroyCont.Text = (null == txt) ? string.Empty : txt.text;
            AudioSource clickSound = GameContext.instance.mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);
            prev_.soundOnClick = clickSound;
            next_.soundOnClick = clickSound;
            // Both buttons share one handler; `onClick` tells them apart by comparing with
            // `next_`.
            prev_.SetValueChangedDelegate(onClick);
            next_.SetValueChangedDelegate(onClick);

            if (showWinHistory)
            {
                setWinHistory();
            }
            else
            {
                setRaceList();
            }
        }
        else
        {
            // Other horses have no history page, so both paging buttons are hidden.
            prev_.gameObject.SetActive(false);
            next_.gameObject.SetActive(false);
            scroll_.AddItem(raceList_);
        }
    }

    private void setRaceList()
    {
        winHistory_.SetActive(false);
        // Re-parents the hidden item to this object so it stays owned here while the other item
        // fills the list.
        winHistory_.transform.parent = transform;

        scroll_.AddItem(raceList_);
        prev_.gameObject.SetActive(false);
        next_.gameObject.SetActive(true);
        title_.Text = "獲得ＧⅠタイトル";
    }

    /// <summary>
    /// History page: only the prev button is visible, which leads back to the G1 list.
    /// </summary>
    private void setWinHistory()
    {
        raceList_.SetActive(false);
        raceList_.transform.parent = transform;

        scroll_.AddItem(winHistory_);
        prev_.gameObject.SetActive(true);
        next_.gameObject.SetActive(false);;
        title_.Text = "主な戦績";
    }

    private void onClick(IUIObject obj)
    {
        UIButton button = obj as UIButton;
        // Clears the list first, because each page adds exactly one item.
        scroll_.ClearList(false);

        if (button == next_)
        {
            setWinHistory();
        }
        else
        {
            setRaceList();
        }
    }

}
