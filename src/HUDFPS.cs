/*
 * Shows the average frame rate, refreshed every 0.5 s, together with the last value passed to
 * handleTime(). Each frame adds timeScale / deltaTime; for example, 30 frames at 1/60 s with
 * timeScale 1 average to 60, while a timeScale of 0 shows 0.
 */
using UnityEngine;

public class HUDFPS : MonoBehaviour
{
    public void Start()
    {
        this.timeleft = HUDFPS.updateInterval;
        this.m_spr_txt_comp = base.GetComponent<SpriteText>();
    }

    public void Update()
    {
        this.timeleft -= Time.deltaTime;
        this.accum += Time.timeScale / Time.deltaTime;
        this.frames++;
        if ((double)this.timeleft <= 0.0)
        {
            float fps = this.accum / (float)this.frames;
            this.m_spr_txt_comp.Text = string.Format("{0:F2} FPS\nLast {1} msec", fps, this.time_);
            this.timeleft = HUDFPS.updateInterval;
            this.accum = 0f;
            this.frames = 0;
        }
    }

    public void handleTime(long time)
    {
        this.time_ = time;
    }

    public const float updateInterval = 0.5f;

    private float accum;

    private int frames;

    private float timeleft;

    private SpriteText m_spr_txt_comp;

    private long time_;
}
