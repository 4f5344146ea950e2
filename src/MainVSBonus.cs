/*
 * Shows the versus win-streak count and removes itself when the stored streak time expires. The
 * text is set once in `Start` as the saved count followed by a fixed suffix. About every two
 * seconds it compares the current UTC seconds with the saved time; once that time has passed, it
 * clears the versus time and count, saves and destroys the object.
 */
using UnityEngine;
using System.Text;

public class MainVSBonus : MonoBehaviour
{
    public SpriteText text_;

    private const float UpdateTime = 2.0f;

    private float count_ = 0.0f;
    private ulong winTime_ = 0;

    // Use this for initialization
    void Start()
    {
        winTime_ = GameStatic.getWinTime(GameStatic.PrefKey.VSWinTime);

        // The builder comes from a shared temporary source, so its text is copied out at once with
        // `ToString`.
        StringBuilder sb = GameStatic.getTempStrBuilder();
        sb.AppendFormat("{0}連勝中！", GameStatic.getWinCount(GameStatic.PrefKey.VSWinCount));
        text_.Text = sb.ToString();
    }

    // Update is called once per frame
    void Update()
    {
        count_ += Time.deltaTime;
        if (UpdateTime < count_)
        {
            // The leftover time is kept, so checks stay about two seconds apart even with uneven
            // frame times.
            count_ -= UpdateTime;
            ulong now = DOCMTimeUtil.UTCToSecNow();
            if (winTime_ < now)
            {
                GameStatic.resetWin(GameStatic.PrefKey.VSWinTime, GameStatic.PrefKey.VSWinCount);
                GameStatic.savePrefs();
                Object.Destroy(this.gameObject);
            }
        }
    }
}
