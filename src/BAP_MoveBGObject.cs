/*
 * Slides this object along the segment from m_pos1 to m_pos2 at constant speed, taking m_totalTime
 * per pass and wrapping back to m_pos1, and cross-fades two sprite renderers on request. The
 * movement timer is seeded from the current position, so a restart keeps the object where it is.
 * One-shot callbacks fire on each wrap and when x passes the goal and scale thresholds; each is
 * cleared after it runs, so callers must set it again. The Calculate and Remain methods turn
 * straight-line distances into seconds at the same speed.
 */
using System;
using UnityEngine;

public class BAP_MoveBGObject : MonoBehaviour
{
  [SerializeField]
  private bool m_autoStart = true;

  [SerializeField]
  private bool m_debug;

  [SerializeField]
  private Vector3 m_pos1;

  [SerializeField]
  private Vector3 m_pos2;

  [SerializeField]
  private Vector3 m_goalPos;

  [SerializeField]
  private Vector3 m_scalePos;

  [SerializeField]
  private float m_totalTime = 1f;

  [SerializeField]
  private float m_fadeTime = 0.35f;

  [SerializeField]
  private SpriteRenderer m_normalBG;

  [SerializeField]
  private SpriteRenderer m_effectBG;

  /// <summary>
  /// One-shot hooks: each is invoked at most once, then set to null.
  /// </summary>
  private System.Action m_resetCallback;

  private System.Action m_goalCallback;

  private System.Action m_scaleCallback;

  /// <summary>
  /// Seconds into the current pass; the position is this value as a fraction of m_totalTime.
  /// </summary>
  private float m_moveTimer;

  /// <summary>
  /// Shared by both fades, so starting either one restarts from zero.
  /// </summary>
  private float m_fadeTimer;

  private bool m_isPlaying;

  private bool m_isPause;

  private bool m_isFadingIn;

  private bool m_isFadingOut;

  private Vector3 m_pos;


  public bool IsPause
  {
    get
    {
      return this.m_isPause;
    }
    set
    {
      this.m_isPause = value;
    }
  }

  public System.Action ResetCallback
  {
    get
    {
      return this.m_resetCallback;
    }
    set
    {
      this.m_resetCallback = value;
    }
  }

  public System.Action ScaleCallback
  {
    get
    {
      return this.m_scaleCallback;
    }
    set
    {
      this.m_scaleCallback = value;
    }
  }

  public System.Action GoalCallback
  {
    get
    {
      return this.m_goalCallback;
    }
    set
    {
      this.m_goalCallback = value;
    }
  }

  public float CalculateTime()
  {
    // Example: with m_pos1 (0,0,0), m_pos2 (10,0,0), m_totalTime 1 and m_pos (4,0,0), this gives
    // 0.4 seconds elapsed, and RemainTime gives 0.6.
    float value = Vector3.Distance(this.m_pos, this.m_pos1) / Vector3.Distance(this.m_pos1, this.m_pos2);
    return value * this.m_totalTime;
  }

  public float RemainTime()
  {
    float value = Vector3.Distance(this.m_pos, this.m_pos2) / Vector3.Distance(this.m_pos1, this.m_pos2);
    return value * this.m_totalTime;
  }

  public float CalculateTimeToScaleGoal()
  {
    // Uses straight-line distance regardless of direction, so a threshold already passed still
    // yields a positive time.
    float value = Vector3.Distance(this.m_pos, this.m_scalePos) / Vector3.Distance(this.m_pos1, this.m_pos2);
    return value * this.m_totalTime;
  }

  public float CalculateTimeToGoal()
  {
    float value = Vector3.Distance(this.m_pos, this.m_goalPos) / Vector3.Distance(this.m_pos1, this.m_pos2);
    return value * this.m_totalTime;
  }

  private void Play()
  {
    this.m_isPlaying = true;
    this.m_pos = this.transform.localPosition;
    // Seeding the timer from the distance to m_pos1 keeps the object at its current spot on the
    // line, provided it lies on the segment.
    this.m_moveTimer = this.CalculateTime();
  }
  
  private void OnEnable()
  {
    if (this.m_autoStart)
    {
      this.Play();
    }
  }

  private void Update()
  {
    if (this.m_debug)
    {
      this.m_debug = false;
      this.Play();
    }

    if (this.m_isPlaying == true && this.m_isPause == false)
    {
      // Subtracting instead of zeroing keeps the leftover time, so the loop does not drift over
      // many passes.
      if (this.m_moveTimer > this.m_totalTime)
      {
        this.m_moveTimer -= this.m_totalTime;

        // reset
        if(this.m_resetCallback != null)
        {
          this.m_resetCallback.Invoke();
          this.m_resetCallback = null;
        }
      }

      this.m_moveTimer = this.m_moveTimer + Time.deltaTime;
      float value = (this.m_totalTime > 0) ? (this.m_moveTimer / this.m_totalTime) : (0);
      this.m_pos = this.m_pos1 + (this.m_pos2 - this.m_pos1) * (value);
      this.transform.localPosition = this.m_pos;

      // Only x is compared, so a callback fires on the first playing frame where x is at or past
      // its threshold, including a callback assigned after the object has already passed it.
      if (this.m_pos.x >= this.m_goalPos.x)
      {
        if (this.m_goalCallback != null)
        {
          this.m_goalCallback.Invoke();
          this.m_goalCallback = null;
        }
      }

      if (this.m_pos.x >= this.m_scalePos.x)
      {
        if (this.m_scaleCallback != null)
        {
          this.m_scaleCallback.Invoke();
          this.m_scaleCallback = null;
        }
      }
    }

    // The fades sit outside the pause check, so they keep running while movement is paused.
    if (this.m_isFadingIn == true)
    {
      bool isFinish = false;
      if(this.m_fadeTimer < this.m_fadeTime)
      {
        this.m_fadeTimer += Time.deltaTime;
      }
      else
      {
        this.m_fadeTimer = this.m_fadeTime;
        isFinish = true;
      }

      // value goes from 0 to 1 over m_fadeTime: the effect alpha rises as the normal alpha falls,
      // so halfway through both are 0.5.
      float value = (this.m_fadeTime > 0) ? (this.m_fadeTimer / this.m_fadeTime) : (0);
      Color effectColor = this.m_effectBG.color;
      effectColor.a = value;
      this.m_effectBG.color = effectColor;

      Color normalColor = this.m_normalBG.color;
      normalColor.a = 1 - value;
      this.m_normalBG.color = normalColor;
      if (isFinish == true)
      {
        this.m_isFadingIn = false;
      }
    }

    if (this.m_isFadingOut == true)
    {
      bool isFinish = false;
      if (this.m_fadeTimer < this.m_fadeTime)
      {
        this.m_fadeTimer += Time.deltaTime;
      }
      else
      {
        this.m_fadeTimer = this.m_fadeTime;
        isFinish = true;
      }

      float value = (this.m_fadeTime > 0) ? (this.m_fadeTimer / this.m_fadeTime) : (0);
      Color effectColor = this.m_effectBG.color;
      effectColor.a = 1 - value;
      this.m_effectBG.color = effectColor;

      Color normalColor = this.m_normalBG.color;
      normalColor.a = value;
      this.m_normalBG.color = normalColor;
      if (isFinish == true)
      {
        this.m_isFadingOut = false;
      }
    }
  }

  /// <summary>
  /// On the next frame, alpha restarts from the fade's starting value, whatever it is now.
  /// </summary>
  public void FadeInEffectBG()
  {
    this.m_isFadingIn = true;
    this.m_isFadingOut = false;
    this.m_fadeTimer = 0f;
  }

  public void FadeOutEffectBG( )
  {
    this.m_isFadingIn = false;
    this.m_isFadingOut = true;
    this.m_fadeTimer = 0f;
  }
}
