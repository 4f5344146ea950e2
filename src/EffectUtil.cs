/*
 * Holds two small time-driven effect helpers that are polled once per frame. InOutEff returns a
 * fade value that goes from 0 to 1 or from 1 to 0 over 0.3 s after setInOut(). BlinkEff returns a
 * Color whose level rises and falls in a triangle wave, with speed and peak chosen per colour.
 */
using UnityEngine;

public class EffectUtil
{
    public class InOutEff
    {
        public void init()
        {
            this.m_inout_eff = EffectUtil.InOutEff.INOUTEFF.EFF_NONE;
            this.m_timer = Time.time;
        }

        public void setInOut(EffectUtil.InOutEff.INOUTEFF eff)
        {
            this.m_inout_eff = eff;
            this.m_timer = Time.time;
        }

        public EffectUtil.InOutEff.INOUTEFF getInOut()
        {
            return this.m_inout_eff;
        }

        /// <summary>
        /// Both fades interpolate over TIME_INTER seconds from m_timer. For example, 0.15 s after
        /// setInOut(EFF_IN) the result is 0.5. Once 0.3 s have passed, EFF_IN becomes EFF_APPEAR,
        /// which holds at 1, and EFF_OUT becomes EFF_NONE, which holds at 0.
        /// </summary>
        public float proc()
        {
            float startValue = 0f;
            float endValue = 0f;
            EffectUtil.InOutEff.INOUTEFF inout_eff = this.m_inout_eff;
            if (inout_eff != EffectUtil.InOutEff.INOUTEFF.EFF_IN)
            {
                if (inout_eff != EffectUtil.InOutEff.INOUTEFF.EFF_OUT)
                {
                    if (inout_eff != EffectUtil.InOutEff.INOUTEFF.EFF_APPEAR)
                    {
                        if (inout_eff == EffectUtil.InOutEff.INOUTEFF.EFF_NONE)
                        {
                            startValue = 0f;
                            endValue = 0f;
                        }
                    }
                    else
                    {
                        startValue = 1f;
                        endValue = 1f;
                    }
                }
                else
                {
                    startValue = 1f;
                    endValue = 0f;
                    if (this.m_timer + EffectUtil.InOutEff.TIME_INTER < Time.time)
                    {
                        this.m_inout_eff = EffectUtil.InOutEff.INOUTEFF.EFF_NONE;
                    }
                }
            }
            else
            {
                startValue = 0f;
                endValue = 1f;
                if (this.m_timer + EffectUtil.InOutEff.TIME_INTER < Time.time)
                {
                    // The call that makes this switch still uses the EFF_IN values, and with the
                    // clamp at 1 it returns 1.
                    this.m_inout_eff = EffectUtil.InOutEff.INOUTEFF.EFF_APPEAR;
                }
            }

            return Mathf.Lerp(startValue, endValue, Mathf.Clamp01((Time.time - this.m_timer) / EffectUtil.InOutEff.TIME_INTER));
        }

        private float m_timer;

        private EffectUtil.InOutEff.INOUTEFF m_inout_eff = EffectUtil.InOutEff.INOUTEFF.EFF_NONE;

        private const float TIME_INTER = 0.3f;

        public enum INOUTEFF
        {
            EFF_NONE = -1,
            EFF_IN,
            EFF_OUT,
            EFF_APPEAR
        }
    }

    public class BlinkEff
    {
        /// <summary>
        /// The colour is used as an index into both tables, so COLOR_NONE (-1) or COLOR_MAX (3)
        /// throws IndexOutOfRangeException. Setting m_before_time to the current time keeps the
        /// first proc() from counting time that passed before init.
        /// </summary>
        public void init(EffectUtil.BlinkEff.BLINK_COLOR color)
        {
            this.m_blink_color = color;
            this.m_cnt_scale = this.BlinkCntScale[(int)color];
            this.m_blink_rate = this.BlinkRate[(int)color];
            this.m_cntf = 0f;
            this.m_appear = true;
            this.m_before_time = Time.time;
        }

        public void setCntScale(float scale)
        {
            this.m_cnt_scale = scale;
        }

        public void setBlinkRate(float rate)
        {
            this.m_blink_rate = rate;
        }

        public void setColor(EffectUtil.BlinkEff.BLINK_COLOR color)
        {
            this.m_blink_color = color;
            this.m_cnt_scale = this.BlinkCntScale[(int)color];
            this.m_blink_rate = this.BlinkRate[(int)color];
        }

        /// <summary>
        /// m_cntf moves by m_cnt_scale units per second on a 0-255 scale and turns around at 255 *
        /// m_blink_rate and at 0. For example, white rises at 50 per second to a peak of 51, so
        /// each half-cycle lasts about 1.02 s; red rises at 300 per second to 178.5, about 0.6 s.
        /// </summary>
        public Color proc()
        {
            float elapsed = Time.time - this.m_before_time;
            this.m_before_time = Time.time;
            if (this.m_appear)
            {
                this.m_cntf += elapsed * this.m_cnt_scale;
            }
            else
            {
                this.m_cntf -= elapsed * this.m_cnt_scale;
            }

            // level is taken before the clamp below, so the frame that turns the direction returns
            // the value that crossed the bound.
            float level = this.m_cntf / 255f;
            if (level >= this.m_blink_rate)
            {
                this.m_appear = false;
                this.m_cntf = 255f * this.m_blink_rate;
            }
            else if (level < 0f)
            {
                this.m_appear = true;
                this.m_cntf = 0f;
            }

            Color result = Color.white;
            switch (this.m_blink_color)
            {
                case EffectUtil.BlinkEff.BLINK_COLOR.COLOR_WHITE:
                    result.r = level;
                    result.g = level;
                    result.b = level;
                    break;
                case EffectUtil.BlinkEff.BLINK_COLOR.COLOR_RED:
                    result.r = level;
                    result.g = 0f;
                    result.b = 0f;
                    break;
                // Alpha mode keeps RGB white and changes only alpha.
                case EffectUtil.BlinkEff.BLINK_COLOR.COLOR_ALPHA:
                    result.a = level;
                    break;
            }

            return result;
        }

        private float m_cntf;

        private float m_cnt_scale;

        private float m_blink_rate;

        private EffectUtil.BlinkEff.BLINK_COLOR m_blink_color;

        /// <summary>
        /// Indexed by BLINK_COLOR: white, red, alpha. Holds units per second for m_cntf.
        /// </summary>
        private float[] BlinkCntScale = new float[]
        {
            50f,
            300f,
            50f
        };

        /// <summary>
        /// The peak level for each colour, as a fraction of 255.
        /// </summary>
        private float[] BlinkRate = new float[]
        {
            0.2f,
            0.7f,
            0.2f
        };

        private bool m_appear = true;

        private float m_before_time;

        public enum BLINK_COLOR
        {
            COLOR_NONE = -1,
            COLOR_WHITE,
            COLOR_RED,
            COLOR_ALPHA,
            COLOR_MAX
        }
    }
}
