/*
 * Plays the press effect as two layered circles. The inner circle fades in while growing, then
 * fades out; the optional outer circle starts shortly after, grows with ease-out, then fades out.
 * Awake caches the starting scales and colours and hides both circles. It also switches to tighter
 * scale ranges when m_is_vete_check is on and the race control is not AUTO. effStart resets both
 * circles and launches the two state machines, which Update advances each frame.
 */
using UnityEngine;

//!< ボタンを押した時のエフェクト.
public class ButtonActionEff : MonoBehaviour {

    enum EFF_STATE
    {
        ES_NONE,
        ES_INNER_CIRCLE,
        ES_INNER_CIRCLE_ERASE,
    }

    enum OUTER_EFF_STATE
    {
        OES_NONE,
        OES_START_WAIT,
        OES_OUTER_CIRCLE,
        OES_OUTER_CIRCLE_ERASE,
    }


    EFF_STATE m_eff_state = EFF_STATE.ES_NONE;
    OUTER_EFF_STATE m_outer_eff_state = OUTER_EFF_STATE.OES_NONE;

    /// <summary>
    /// Every per-frame progress step is divided by this value, so each phase lasts ten times its
    /// configured time: the default 0.005 grow time takes 0.05 s.
    /// </summary>
    const float m_delta_time_offset = 10.0f;        //!< 演出時間調整.

    /// <summary>
    /// 拡大、消滅時間.
    /// </summary>
    public float m_inner_inter_time = 0.005f;       //!< 拡大する時間.
    public float m_inner_erase_inter_time = 0.020f; //!< 消える時間.
    int m_inner_cnt;
    int m_inner_erase_cnt;

    Vector3 m_start_transform_pos;
    const float START_INNER_EFF_SCALE_ST_VETE = 0.9f; //!< 内側円演出始まり、ベテ.
    const float START_INNER_EFF_SCALE_ED_VETE = 1.1f; //!< 内側円演出終わり、ベテ.
    public float m_start_inner_eff_scale = 1.0f;      //!< 内側円の演出の始まり.
    public float m_end_inner_eff_scale = 1.2f;        //!< 内側円の演出の終わり.

    const float START_OUTER_EFF_SCALE_ST_VETE = 0.9f;   //!< 外側円演出始まり、ベテ.
    const float START_OUTER_EFF_SCALE_ED_VETE = 1.3f;   //!< 外側円演出終わり、ベテ.
    //!< スライドイン系.
    public float m_outer_inter_start_time = 0.01f;      //!< 外側の演出が始まるまでの時間.
    public float m_outer_inter_time = 0.005f;           //!< 外側の演出の拡大の時間.
    public float m_outer_erase_time = 0.01f;            //!< 外側の演出の消える時間.

    int m_outer_cnt;
    int m_outer_erase_cnt;
    public float m_start_outer_eff_scale = 0.8f;   //!< 外側の演出の開始位置.
    public float m_end_outer_eff_scale = 1.8f;     //!< 外側の演出の終わり位置.


    public GameObject m_inner_obj;
    public GameObject m_outer_obj;

    Vector3 m_inner_scale_backup;
    Vector3 m_outer_scale_backup;

    UIStateToggleBtn m_inner_comp;
    UIStateToggleBtn m_outer_comp;

    Color m_inner_color_backup;
    Color m_outer_color_backup;

    /// <summary>
    /// Normalised 0–1 progress of the current inner phase; the outer start wait also reads it.
    /// </summary>
    float m_time_buff;      //!< 時間の微調整.
    float m_out_time_buff;
    /// <summary>
    /// Progress per second before the offset division, set to the inverse of the current phase
    /// time.
    /// </summary>
    float m_add;
    float m_out_add;

    public bool m_is_vete_check = true;             //!< ベテのチェックを使うか.

    public bool m_is_outer_circle = true;     //!< 外側の円の演出を使用するか.


    void Awake()
    {
        m_inner_scale_backup = m_inner_obj.transform.localScale;
        m_outer_scale_backup = m_outer_obj.transform.localScale;
        m_inner_comp = m_inner_obj.GetComponent<UIStateToggleBtn>();
        m_outer_comp = m_outer_obj.GetComponent<UIStateToggleBtn>();
        m_inner_color_backup = m_inner_comp.Color;
        m_outer_color_backup = m_outer_comp.Color;

        m_inner_comp.Color = Color.clear;
        m_outer_comp.Color = Color.clear;

        if ( m_is_vete_check &&
             GameContext.instance.m_race_control != GameContext.RaceControl.AUTO )
        {
            m_start_outer_eff_scale = START_OUTER_EFF_SCALE_ST_VETE;
            m_end_outer_eff_scale = START_OUTER_EFF_SCALE_ED_VETE;

            m_start_inner_eff_scale = START_INNER_EFF_SCALE_ST_VETE;
            m_end_inner_eff_scale = START_INNER_EFF_SCALE_ED_VETE;
        }
    }

    /// <summary>
    /// Must run before each play: sets the rates from the grow times, restores the backed-up
    /// colours and puts both circles at their start scale.
    /// </summary>
    void initEff()
    {
        m_add = 1.0f / m_inner_inter_time;
        m_out_add = 1.0f / m_outer_inter_time;
        m_time_buff = 0;
        m_out_time_buff = 0;


        m_inner_comp.Color = m_inner_color_backup;
        m_outer_comp.Color = m_outer_color_backup;

        m_inner_obj.transform.localScale = (m_inner_scale_backup * m_start_inner_eff_scale);
        m_outer_obj.transform.localScale = (m_outer_scale_backup * m_start_outer_eff_scale);

        m_inner_cnt = 0;
        m_inner_erase_cnt = 0;
        m_outer_cnt = 0;
        m_outer_erase_cnt = 0;
    }

    //!< eff状態.
    public void termEff()
    {
        m_inner_comp.Color = Color.clear;
        m_outer_comp.Color = Color.clear;
    }

    void outerUpdate()
    {
        switch (m_outer_eff_state)
        {
            case OUTER_EFF_STATE.OES_NONE:

                break;

            case OUTER_EFF_STATE.OES_START_WAIT:
                // Waits on the inner circle's progress rather than a timer of its own. With the
                // defaults, the outer circle starts once the inner one is 1% into its growth.
                if ( m_time_buff >= m_outer_inter_start_time )
                {
                    m_outer_eff_state = OUTER_EFF_STATE.OES_OUTER_CIRCLE;
                }
                break;

            case OUTER_EFF_STATE.OES_OUTER_CIRCLE:
                m_out_time_buff += ((m_out_add * Time.deltaTime) / m_delta_time_offset);

                // Mathf.Lerp clamps, so step stays within 0–1 even when progress overshoots. The
                // scale uses sin(step·π/2), which rises fast and eases into the end scale.
                float step = Mathf.Lerp(0, 1, m_out_time_buff);
                float start = -Mathf.PI / 2.0f;
                float end = Mathf.PI / 2.0f;
                float deltaT = end * step + start;
                float return_f = Mathf.Sin(deltaT);

                start = 0;
                end = Mathf.PI / 2.0f;
                deltaT = end * step + start;

                return_f = Mathf.Sin(deltaT);

                // With the defaults, half way gives sin(π/4) ≈ 0.707 and a scale of 0.8 +
                // 1.0·0.707 ≈ 1.51 times the backed-up scale.
                float scale = Mathf.Lerp(m_start_outer_eff_scale, m_end_outer_eff_scale, return_f);

                m_outer_obj.transform.localScale = (m_outer_scale_backup * scale);

                m_outer_cnt++;
                // The erase rate replaces the grow rate and progress restarts from 0.
                if ( m_out_time_buff >= 1.0f )
                {
                    m_outer_eff_state = OUTER_EFF_STATE.OES_OUTER_CIRCLE_ERASE;
                    m_out_add = 1.0f / m_outer_erase_time;
                    m_out_time_buff = 0;
                }
                break;

            case OUTER_EFF_STATE.OES_OUTER_CIRCLE_ERASE:
                m_out_time_buff += ((m_out_add * Time.deltaTime) / m_delta_time_offset);

                // Fades from the backed-up alpha to 0 over m_outer_erase_time·10 seconds while the
                // scale stays at its end value.
                float alpha = Mathf.Lerp(1, 0, m_out_time_buff);
                Color my_color = m_outer_color_backup;
                my_color.a *= alpha;
                m_outer_comp.Color = my_color;

                m_outer_erase_cnt++;
                if ( m_out_time_buff >= 1.0f )
                {
                    m_outer_eff_state = OUTER_EFF_STATE.OES_NONE;
                }
                break;
        }
    }

	// Update is called once per frame
	void Update () {
        switch (m_eff_state)
        {
            case EFF_STATE.ES_INNER_CIRCLE:
                m_time_buff += (m_add * Time.deltaTime) / m_delta_time_offset;

                float step = Mathf.Lerp(0, 1, m_time_buff);
                float start = -Mathf.PI / 2.0f;
                float end = Mathf.PI / 2.0f;
                float deltaT = end * step + start;
                float return_f = Mathf.Sin(deltaT);

                // sin runs from -1 to 0 as step goes from 0 to 1, so the alpha factor rises from 0
                // to 1, slowly at first and faster near the end.
                float alpha = return_f + 1.0f;
                Color my_color = m_inner_color_backup;
                my_color.a *= alpha;
                m_inner_comp.Color = my_color;

                start = 0;
                end = Mathf.PI / 2.0f;
                deltaT = end * step + start;
                return_f = Mathf.Sin(deltaT);

                // Unlike the outer circle, the inner scale follows progress linearly; progress
                // past 1 is clamped by Lerp.
                float scale = Mathf.Lerp(m_start_inner_eff_scale, m_end_inner_eff_scale, m_time_buff);
                m_inner_obj.transform.localScale = (m_inner_scale_backup * scale);

                m_inner_cnt++;
                if ( m_time_buff >= 1.0f )
                {
                    m_eff_state = EFF_STATE.ES_INNER_CIRCLE_ERASE;
                    m_add = 1.0f / m_inner_erase_inter_time;
                    m_time_buff = 0;
                }
                break;

            case EFF_STATE.ES_INNER_CIRCLE_ERASE:
                m_time_buff += ((m_add * Time.deltaTime) / m_delta_time_offset);

                // Erase phase: the alpha falls linearly to 0 over m_inner_erase_inter_time·10
                // seconds, 0.2 s by default.
                float Inter_alpha = Mathf.Lerp(1, 0, m_time_buff);
                Color return_color = m_inner_color_backup;
                return_color.a *= Inter_alpha;
                m_inner_comp.Color = return_color;

                m_inner_erase_cnt++;
                // At the end of the inner erase, the state returns to ES_NONE and termEff clears
                // both circles' colours.
                if ( m_time_buff >= 1.0f )
                {
                    m_eff_state = EFF_STATE.ES_NONE;
                    termEff();
                }
                break;
        }    

        // The outer circle steps after the inner one each frame; with m_is_outer_circle off it
        // stays wherever it was.
        if ( m_is_outer_circle )
        {
            outerUpdate();
        }
	}

    //!< 再生開始位置に移動する.
    public void effStart()
    {
        // A restart mid-play is allowed: both machines and all progress are reset.
        m_eff_state = EFF_STATE.ES_INNER_CIRCLE;
        m_outer_eff_state = OUTER_EFF_STATE.OES_START_WAIT;
        initEff();
    }
}
