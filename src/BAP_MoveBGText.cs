/*
 * Scrolls this sprite from m_pos1 to m_pos2 in a loop, while pulsing and fading its colour. Play,
 * run from OnEnable when m_autoStart is set, sets the colour to m_glowColor at full alpha, stores
 * that as the base m_color, and seeds the movement timer from the position cached in Awake. Each
 * Update applies the glow pulse, then the movement, then any fade; a fade writes the renderer
 * colour after the pulse, so it wins that frame. Pausing skips all of these.
 */
using System;
using UnityEngine;

public class BAP_MoveBGText : MonoBehaviour
{
  [SerializeField]
  private bool m_autoStart = true;

  [SerializeField]
  private bool m_debug;

  [SerializeField]
  private SpriteRenderer m_render;

  [SerializeField]
  private Vector3 m_pos1;

  [SerializeField]
  private Vector3 m_pos2;

  [SerializeField]
  private float m_totalTime = 1f;

  [SerializeField]
  private float m_fadeTime = 1f;

  /// <summary>
  /// Target of the pulse and the fades; because Play makes m_color equal to it except for alpha,
  /// these blends only ever change alpha.
  /// </summary>
  [SerializeField]
  private Color m_glowColor = new Color(1, 1, 1, 1);

  private Action m_resetCallback;

  private Action m_fadeoutCallback;

  private float m_fadingTick;

  private float m_movingTick;

  private bool m_isMoving;

  private bool m_isGlowing;

  private bool m_isPause;

  private bool m_isFadingIn;

  private bool m_isFadingOut;

  private Vector3 m_pos;

  /// <summary>
  /// Captured in Awake, which runs before OnEnable, so it is ready when Play seeds the timer from
  /// it.
  /// </summary>
  private Vector3 m_startPos;

  private Color m_color;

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

  public Action ResetCallback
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

  public float CalculateTime()
  {
    float value = Vector3.Distance(this.m_pos, this.m_pos1) / Vector3.Distance(this.m_pos1, this.m_pos2);
    return value * this.m_totalTime;
  }

  public float RemainTime()
  {
    float value = Vector3.Distance(this.m_pos, this.m_pos2) / Vector3.Distance(this.m_pos1, this.m_pos2);
    return value * this.m_totalTime;
  }

  private void Awake()
  {
    this.m_startPos = this.transform.localPosition;
  }

  private void Play()
  {
    // Unity's bool conversion treats an unassigned or destroyed renderer as false, so the
    // SpriteRenderer on this object is used as a fallback; with no renderer at all, Play returns
    // before starting anything.
    if(this.m_render == false)
    {
      this.m_render = this.GetComponent<SpriteRenderer>();
    }

    if (this.m_render == null)
    {
      return;
    }

    this.m_pos = this.m_startPos;
    this.m_isMoving = true;
    this.m_isGlowing = true;
    // Uses m_startPos, set just above, so each Play restarts the loop at the phase of the Awake
    // position, not wherever the object is now.
    this.m_movingTick = this.CalculateTime();
    this.m_color = this.m_glowColor;
    this.m_color.a = 1;
    this.m_render.color = this.m_color;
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

    if (this.m_isPause == true)
    {
      return;
    }
    
    if (this.m_isGlowing == true)
    {
      // sin(πt − π/2) has a 2-second period and ranges from −1 to 1; with m_glowColor alpha 0.5,
      // delta alpha is −0.5, so the computed alpha swings from 1.5 down to 0.5 and back.
      Color glowDelta = this.m_glowColor - this.m_color;

      Color color = this.m_render.color;
      color.r = this.m_color.r + Mathf.Sin(Time.time * Mathf.PI - Mathf.PI / 2) * glowDelta.r;
      color.g = this.m_color.g + Mathf.Sin(Time.time * Mathf.PI - Mathf.PI / 2) * glowDelta.g;
      color.b = this.m_color.b + Mathf.Sin(Time.time * Mathf.PI - Mathf.PI / 2) * glowDelta.b;
      color.a = this.m_color.a + Mathf.Sin(Time.time * Mathf.PI - Mathf.PI / 2) * glowDelta.a;
      this.m_render.color = color;
    }

    if (this.m_isMoving == true)
    {
      if(this.m_movingTick > this.m_totalTime)
      {
        this.m_movingTick -= this.m_totalTime;

        // reset
        if(this.m_resetCallback != null)
        {
          this.m_resetCallback.Invoke();
          this.m_resetCallback = null;
        }
      }
      // Wraps like the background mover: the leftover time is kept and the reset callback runs
      // once.
      this.m_movingTick = this.m_movingTick + Time.deltaTime;

      float value = (this.m_totalTime > 0) ? (this.m_movingTick / this.m_totalTime) : (0);
      this.m_pos = this.m_pos1 + (this.m_pos2 - this.m_pos1) * (value);
      this.transform.localPosition = this.m_pos;
    }

    if (this.m_isFadingIn == true)
    {
      bool isFinish = false;
      if(this.m_fadingTick < this.m_fadeTime)
      {
        this.m_fadingTick += Time.deltaTime;
      }
      else
      {
        this.m_fadingTick = this.m_fadeTime;
        isFinish = true;
      }

      float value = (this.m_fadeTime > 0) ? (this.m_fadingTick / this.m_fadeTime) : (0);

      Color glowDelta = this.m_glowColor - this.m_color;

      Color color = this.m_render.color;
      // Blends from m_color toward m_glowColor; since their rgb values match, only alpha moves,
      // from 1 to m_glowColor.a.
      color.r = this.m_color.r + value * glowDelta.r;
      color.g = this.m_color.g + value * glowDelta.g;
      color.b = this.m_color.b + value * glowDelta.b;
      color.a = this.m_color.a + value * glowDelta.a;
      this.m_render.color = color;
      if (isFinish == true)
      {
        this.m_isFadingIn = false;
      }
    }

    if (this.m_isFadingOut == true)
    {
      bool isFinish = false;
      if (this.m_fadingTick < this.m_fadeTime)
      {
        this.m_fadingTick += Time.deltaTime;
      }
      else
      {
        this.m_fadingTick = this.m_fadeTime;
        isFinish = true;
      }

      float value = (this.m_fadeTime > 0) ? (this.m_fadingTick / this.m_fadeTime) : (0);

      // The fade-out target is the glow colour with alpha 0, so alpha goes from m_color's 1 down
      // to 0.
      Color glowColor = this.m_glowColor;
      glowColor.a = 0;
      Color glowDelta = glowColor - this.m_color;

      Color color = this.m_render.color;
      color.r = this.m_color.r + value * glowDelta.r;
      color.g = this.m_color.g + value * glowDelta.g;
      color.b = this.m_color.b + value * glowDelta.b;
      color.a = this.m_color.a + value * glowDelta.a;
      this.m_render.color = color;

      if (isFinish == true)
      {
        this.m_isFadingOut = false;
        // Stopping the glow keeps the pulse from overwriting the faded colour on later frames;
        // only Play turns it back on.
        this.m_isGlowing = false;

        // fadeout 종료 호출
        if (this.m_fadeoutCallback != null)
        {
          this.m_fadeoutCallback.Invoke();
          this.m_fadeoutCallback = null;
        }
      }
    }
  }

  public void FadeInEffectBG()
  {
    this.m_isFadingIn = true;
    this.m_isFadingOut = false;
    this.m_fadingTick = 0f;
  }

  /// <summary>
  /// Replaces any callback from an earlier fade-out that has not yet run; passing null clears it.
  /// </summary>
  public void FadeOutEffectBG(Action callback = null )
  {
    this.m_isFadingIn = false;
    this.m_isFadingOut = true;
    this.m_fadingTick = 0f;

    // fadeout 종료 호출
    this.m_fadeoutCallback = callback;
  }
}
