/*
 * Runs a drop-down selector whose main button shows the chosen entry's label and a "count/limit"
 * text for that entry. Clicking the main button shows the entry buttons and a background button
 * and disables the main button. Picking an entry stores its index, relabels, closes the menu and
 * calls the callback. Clicking the background closes the menu without changing the choice.
 * initialize must come first because it sets button_, numMenus_, numHorses_ and the callback that
 * every other method uses.
 */
using UnityEngine;

public class PullDownMenu : MonoBehaviour
{
    public UIButton button_;

    public SpriteText textNumHorses_;

    public UIButton background_;

    public UIButton[] menuButtons_;

    public int numMenus_;

    public int selected_;

    private int[] numHorses_;

    /// <summary>
    /// メニュー選択コールバックデリゲート
    /// </summary>
    /// <param name="selected">メニューの種類</param>
    public delegate void OnClickMenuDelegate(int selected);

    private OnClickMenuDelegate onClickMenuDelegate_;

    public void initialize(int numMenus, int[] numHorses, OnClickMenuDelegate onClickMenuDelegate)
    {
        numHorses_ = numHorses;
        onClickMenuDelegate_ = onClickMenuDelegate;

        button_ = gameObject.GetComponent<UIButton>();

        AudioDB db = GameContext.instance.mAudioDB;
        AudioSource src = db.get(AudioDB.Category.System, (int)AudioDB.System.kettei);

        numMenus_ = numMenus;

        button_.soundOnClick = src;
        button_.SetValueChangedDelegate(onClickButton);

        // Only the first numMenus_ entries get labels, but the loop below wires and hides every
        // element of menuButtons_.
        for (int ii = 0; ii < numMenus_; ++ii)
        {
            menuButtons_[ii].spriteText.Text = GameStatic.getPrefFarmName(ii);
        }

        foreach (UIButton fiter in menuButtons_)
        {
            fiter.soundOnClick = src;
            fiter.SetValueChangedDelegate(onClickMenu);
            fiter.gameObject.SetActive(false);
        }

        background_.soundOnClick = src;
        background_.SetValueChangedDelegate(onClickBackGround);
        background_.gameObject.SetActive(false);

        // Applies whatever selected_ already holds, such as an inspector value, after clamping it
        // in setSelect.
        setSelect(selected_);
    }

    public void setSelect(int select)
    {
        // Out-of-range choices are pulled into range: 5 with three menus becomes 2, and -1 becomes
        // 0.
        select = Mathf.Clamp(select, 0, numMenus_ - 1);

        selected_ = select;
        button_.spriteText.Text = menuButtons_[selected_].spriteText.Text;

        // Shrinks the label to fit, passing 11 to the helper.
        DOCMStringUtil.raceNameAutoScale(button_.spriteText.Text, button_.spriteText.gameObject, 11);
    }

    /// <summary>
    /// Relabels the entries from Scene_Farm names and always uses the normal text colour, unlike
    /// updateNumHorses.
    /// </summary>
    public void setNumHorses(int maxHorsesDefaultFarm)
    {
        // 牧場名は管理名から
        for (int ii = 0; ii < numMenus_; ++ii)
        {
            menuButtons_[ii].spriteText.Text = Scene_Farm.getFarmNameWithPrefix(ii);
        }

        button_.spriteText.Text = menuButtons_[selected_].spriteText.Text;

        // Entry 0 uses the caller's limit and every other entry uses 50, so 12 horses with a limit
        // of 30 shows "12/30".
        int maxHorses = (0 == selected_) ? maxHorsesDefaultFarm : 50;
        textNumHorses_.Text = string.Format("{0}/{1}", numHorses_[selected_], maxHorses);
        textNumHorses_.SetColor((Color)new Color32(0x31, 0x1d, 0x00, 0xFF));
    }

    public void updateNumHorses(int maxHorsesDefaultFarm)
    {
        int maxHorses = (0 == selected_) ? maxHorsesDefaultFarm : 50;
        button_.spriteText.Text = menuButtons_[selected_].spriteText.Text;
        textNumHorses_.Text = string.Format("{0}/{1}", numHorses_[selected_], maxHorses);

        // Red only when the count exceeds the limit; a count equal to the limit keeps the normal
        // colour.
        if (maxHorses < numHorses_[selected_])
        {
            textNumHorses_.SetColor(Color.red);
        }
        else
        {
            textNumHorses_.SetColor((Color)new Color32(0x31, 0x1d, 0x00, 0xFF));
        }
    }

    private void setMenu(bool enable)
    {
        // The main button is disabled while the menu is open, so it cannot reopen the menu on top
        // of itself.
        button_.controlIsEnabled = !enable;
        for (int ii = 0; ii < numMenus_; ++ii)
        {
            menuButtons_[ii].gameObject.SetActive(enable);
        }
        background_.gameObject.SetActive(enable);
    }

    private void onClickButton(IUIObject obj)
    {
        setMenu(true);
    }

    private void onClickMenu(IUIObject obj)
    {
        UIButton button = (UIButton)obj;
        // If the clicked button is not among the first numMenus_ entries, selected_ keeps its old
        // value but the callback still fires.
        for (int ii = 0; ii < numMenus_; ++ii)
        {
            if (button == menuButtons_[ii])
            {
                selected_ = ii;
                break;
            }
        }

        setSelect(selected_);
        setMenu(false);

        if (null != onClickMenuDelegate_)
        {
            onClickMenuDelegate_(selected_);
        }
    }

    private void onClickBackGround(IUIObject obj)
    {
        setSelect(selected_);
        setMenu(false);
    }
};
