/*
 * Removes the time-bonus object once its stored end time has passed. The check runs about every
 * two seconds; on expiry it clears the saved win time and count, saves preferences and destroys
 * itself.
 */
using UnityEngine;

public class MainTimeBonus : MonoBehaviour
{
    private const float UpdateTime = 2.0f;

    private float count_ = 0.0f;
    private ulong winTime_ = 0;

    // Use this for initialization
    void Start()
    {
        winTime_ = GameStatic.getWinTime(GameStatic.PrefKey.WinTime);
    }

    // Update is called once per frame
    void Update()
    {
        count_ += Time.deltaTime;
        if (UpdateTime < count_)
        {
            // Subtracting keeps the overshoot, so 2.3 seconds leaves 0.3 toward the next check.
            count_ -= UpdateTime;
            ulong now = DOCMTimeUtil.UTCToSecNow();
            // Times are compared as UTC seconds; the reset happens only once the current time is
            // past the stored time.
            if (winTime_ < now)
            {
                GameStatic.resetWin(GameStatic.PrefKey.WinTime, GameStatic.PrefKey.WinCount);
                GameStatic.savePrefs();
                Object.Destroy(this.gameObject);
            }
        }
    }
}
