/*
 * Shows how many training boosts are active and spins a circle faster as the count grows. The
 * count is rebuilt on enable and on the first frame after the boost updater reports new data.
 * Enabling and disabling also start and stop updates on the common menu's progress component. Zero
 * active boosts hide both the circle and the number.
 */
using System;
using UnityEngine;
using _NetTask;

public class NumTrainBoost : MonoBehaviour 
{
    /// <summary>
    /// Used both as the top spin speed in degrees per second and as the wrap angle for the
    /// accumulated rotation.
    /// </summary>
    private const float AnimTime = 360.0f;
    public GameObject circle_;
    public SpriteText text_;

    float count_;
    float rotation_;
    bool updated_;

    /// <summary>
    /// Sets the spin speed: 1–3 boosts give 90°/s, 4–6 give 180°/s and more give 360°/s.
    /// </summary>
    public void set(int num)
    {
        if (num <= 3)
            rotation_ = 90.0f;
        else if (num <= 6)
            rotation_ = 360.0f / 2;
        else
            rotation_ = AnimTime;
    }

    void Start () 
    {
        count_ = 0.0f;
        // Registered here and removed in `OnDestroy`; the callback only raises a flag, and the
        // recount runs in `Update`.
        BoostDataUpdater.AddOnUpdateDelegate(OnUpdateBoostData);
    }
	
	void Update () 
    {
        if (updated_)
        {
            resetNumTrainBoost();
        }
        // The angle is scaled by frame time, so at 90°/s a 0.5-second frame adds 45°.
        count_ += rotation_ * Time.deltaTime;
        circle_.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, count_);
        // Wrapping past 360° keeps the accumulated angle small without changing the shown
        // rotation.
        if(count_ > AnimTime)
        {
            count_ -= AnimTime;
        }
	}

    void OnUpdateBoostData()
    {
        updated_ = true;
    }

    void OnDestroy()
    {
        BoostDataUpdater.RemoveOnUpdateDelegate(OnUpdateBoostData);
    }

    void OnEnable()
    {
        var sceneCom = Scene_CommonMenu.findInstance();
        if (sceneCom && sceneCom.mainMenuATProgress_)
        {
            sceneCom.mainMenuATProgress_.enableUpdate();
        }
        resetNumTrainBoost();
    }

    void OnDisable()
    {
        var sceneCom = Scene_CommonMenu.findInstance();
        if (sceneCom && sceneCom.mainMenuATProgress_)
        {
            sceneCom.mainMenuATProgress_.disableUpdate();
        }
    }

    private void resetNumTrainBoost()
    {
        updated_ = false;

        DateTime limitTime;
        // `now` is local time and each limit is converted from UTC before comparing.
        DateTime now = DOCMTimeUtil.getLocalNow();

        // 存在しなければ何もしません
        if (!GameContext.Exists())
        {
            return;
        }
        GameContext gameContext = GameContext.instance;
        // 表示条件を満たしていないとき
        if (gameContext.mUserData.mTrainingBoostData == null)
        {
            return;
        }

        int boostNum = 0;
        foreach (TrainingBoostData boostTimeData in GameContext.instance.mUserData.mTrainingBoostData)
        {
            // Entries with horse ID 0 are skipped, and only boosts whose limit is still ahead of
            // now are counted.
            if (boostTimeData.mHorseUniqueID != 0)
            {
                limitTime = DOCMTimeUtil.fromUTC(boostTimeData.mLimitTime);
                if (now < limitTime)
                {
                    boostNum++;
                }
            }
        }
        // 表示数ゼロ
        if (boostNum <= 0)
        {
            circle_.SetActive(false);
            text_.gameObject.SetActive(false);
        }
        // 表示
        else
        {
            circle_.SetActive(true);
            set(boostNum);
            text_.gameObject.SetActive(true);
            text_.Text = boostNum.ToString();
        }
    }

}
