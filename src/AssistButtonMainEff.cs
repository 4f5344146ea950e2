/*
 * Drives the assist button, its gradation ring and the press effect through one state machine
 * polled in Update. callStart must run first: it finds the objects by scene name, caches their
 * components, prepares the blink and hands this controller to the beat object. Other code moves
 * the machine with setAbmeState. Update then activates the objects and fades them in with one
 * shared alpha, and blinks the inner circle while the button's action is stopped. After a fade-out
 * it hides everything again.
 */
using UnityEngine;

//!< 減速ボタンを動かしたり、エフェクトをかけるメイン.
/*!<
    以前は別のスクリプトに追加でかけていましたが、
    ゲーム中に外すのがややこしかったので一つに統合しました。

    2014.0518.
 */
public class AssistButtonMainEff : MonoBehaviour {
    GameObject m_assist_button_obj = null;
    GameObject m_baeff_for_assist_obj = null;
    GameObject m_assist_grad_obj = null;

    AssistButtonBeat assistButtonBeat_ = null;
    AssistButtonAction m_assist_button_act_comp = null;
    ButtonActionEff m_baeff_for_assist_comp = null;
    UIButton m_assist_button_comp = null;
    MeshRenderer m_assist_grad_comp = null;
    UIStateToggleBtn m_inner_comp = null;

    /// <summary>
    /// Shared fade curve for the button and the gradation; its EFF_APPEAR and EFF_NONE results end
    /// the in and out phases.
    /// </summary>
    EffectUtil.InOutEff m_inout_eff = new EffectUtil.InOutEff();
    EffectUtil.BlinkEff m_blink_eff = new EffectUtil.BlinkEff();
    public enum ABME_STATE
    {
        ABME_NONE,

        ABME_IN_START_EFF,
        ABME_IN_EFF,

        ABME_APPEAR_NORMAL,     //!< 何も通常状態.

        ABME_APPEAR_WAIT_EFF,   //!< 待機中にエフェクト.
        ABME_APPEAR_MOVE,       //!< 待機状態からの移動開始に切り替える.

        ABME_OUT_START_EFF,
        ABME_OUT_EFF,

        ABME_MAX,
    }
    ABME_STATE m_abme_curr_state = ABME_STATE.ABME_NONE;

    /// <summary>
    /// Update does nothing until callStart has cached the references it uses.
    /// </summary>
    bool m_is_call_start = false;

    public void callStart()
    {
        m_assist_button_obj = GameObject.Find("AssistButtonPrefab");
        m_assist_grad_obj = GameObject.Find("AssistButtonGradationBase");

        // The press effect object is looked up as a child of the assist button, so the button must
        // be found first.
        m_baeff_for_assist_obj = m_assist_button_obj.transform.Find("BtActionEffForAssistPrefab").gameObject;
        assistButtonBeat_ = GameObject.Find("AssistButtonBeatPrefab").GetComponent<AssistButtonBeat>();
        
        m_assist_button_comp = m_assist_button_obj.GetComponent<UIButton>();
        m_assist_grad_comp = m_assist_grad_obj.GetComponent<MeshRenderer>();
        m_assist_button_act_comp = m_assist_button_obj.GetComponent<AssistButtonAction>();
        m_baeff_for_assist_comp = m_baeff_for_assist_obj.GetComponent<ButtonActionEff>(); 

        m_blink_eff.init( EffectUtil.BlinkEff.BLINK_COLOR.COLOR_ALPHA );
        m_blink_eff.setBlinkRate(0.5f);
        m_blink_eff.setCntScale(200);

        m_inner_comp = m_baeff_for_assist_comp.m_inner_obj.GetComponent<UIStateToggleBtn>();

        // The beat object receives the action component and this controller, then stays inactive
        // until a fade-in starts.
        assistButtonBeat_.initialize(m_assist_button_act_comp, this);
        assistButtonBeat_.gameObject.SetActive(false);


        m_is_call_start = true;
    }

    public void setActiveBeatObj(bool is_active)
    {
        assistButtonBeat_.gameObject.SetActive(is_active);
    }

	void Update () {
        //!< falseチェック.
        if ( false == m_is_call_start )
            return;

        switch ( m_abme_curr_state )
        {
            case ABME_STATE.ABME_NONE:
                // Resting state: keeps the button and gradation hidden on every frame.
                if ( true == m_assist_button_obj.activeSelf )
                {
                    m_assist_button_obj.SetActive(false);
                }
                if ( true == m_assist_grad_obj.activeSelf )
                {
                    m_assist_grad_obj.SetActive(false);
                }
                break;

            // One-shot start of the fade-in. It switches to ABME_IN_EFF at once, so the second
            // switch applies alpha in this same frame.
            case ABME_STATE.ABME_IN_START_EFF:
                m_assist_button_obj.SetActive(true);
                m_assist_grad_obj.SetActive(true);
                m_inout_eff.setInOut( EffectUtil.InOutEff.INOUTEFF.EFF_IN );
                m_abme_curr_state = ABME_STATE.ABME_IN_EFF;

                m_baeff_for_assist_comp.effStart();

                m_assist_button_act_comp.initMove();

                assistButtonBeat_.gameObject.SetActive(true);
                assistButtonBeat_.setAbbState( AssistButtonBeat.ABB_STATE.ONE_BEAT_PREV );
                break;

            case ABME_STATE.ABME_IN_EFF:

                break;

            // While the action reports ABA_STOP, the inner circle is white with the blink's alpha.
            // Once the action moves, the circle is restored to opaque white and hidden, and the
            // state waits in ABME_APPEAR_MOVE until the action stops again.
            case ABME_STATE.ABME_APPEAR_WAIT_EFF:
                m_inner_comp.gameObject.SetActive(true);
                m_inner_comp.Color = Color.white;
                Color my_Color = m_inner_comp.Color;
                my_Color.a = m_blink_eff.proc().a;
                m_inner_comp.Color = my_Color;

                if ( m_assist_button_act_comp.getAbaState() != AssistButtonAction.ABA_STATE.ABA_STOP )
                {
                    m_inner_comp.Color = Color.white;
                    m_inner_comp.gameObject.SetActive(false);
                    m_abme_curr_state = ABME_STATE.ABME_APPEAR_MOVE;
                }
                break;

            case ABME_STATE.ABME_APPEAR_MOVE:
                if ( m_assist_button_act_comp.getAbaState() == AssistButtonAction.ABA_STATE.ABA_STOP )
                {
                    m_abme_curr_state = ABME_STATE.ABME_APPEAR_WAIT_EFF;
                }
                break;

            // One-shot start of the fade-out; the inner circle is cleared so no blink shows during
            // it.
            case ABME_STATE.ABME_OUT_START_EFF:
                m_inout_eff.setInOut( EffectUtil.InOutEff.INOUTEFF.EFF_OUT );
                m_abme_curr_state = ABME_STATE.ABME_OUT_EFF;

                m_inner_comp.Color = Color.clear;
                break;

            case ABME_STATE.ABME_OUT_EFF:

                break;
        }

        // Fade phases: one alpha from the in/out effect is written into the gradation's first
        // material _Color and into the button colour, keeping their RGB.
        switch (m_abme_curr_state)
        {
            case ABME_STATE.ABME_IN_START_EFF:
            case ABME_STATE.ABME_IN_EFF:
            case ABME_STATE.ABME_OUT_START_EFF:
            case ABME_STATE.ABME_OUT_EFF:
                //!< デフォルト.
                float alpha = m_inout_eff.proc();
                Color my_color = m_assist_grad_comp.materials[0].GetColor("_Color");
                my_color.a = alpha;
                m_assist_grad_comp.materials[0].SetColor("_Color", my_color);
                my_color = m_assist_button_comp.Color;
                my_color.a = alpha;
                m_assist_button_comp.Color = my_color;

                // Fade-in finished: the blink is reset so the waiting blink starts from its
                // beginning.
                if ( m_inout_eff.getInOut() == EffectUtil.InOutEff.INOUTEFF.EFF_APPEAR )
                {
                    m_abme_curr_state = ABME_STATE.ABME_APPEAR_WAIT_EFF;
                    m_blink_eff.init(EffectUtil.BlinkEff.BLINK_COLOR.COLOR_ALPHA);
                    m_blink_eff.setBlinkRate(0.5f);
                    m_blink_eff.setCntScale(200);
                }
                else if ( m_inout_eff.getInOut() == EffectUtil.InOutEff.INOUTEFF.EFF_NONE )
                {
                    m_abme_curr_state = ABME_STATE.ABME_NONE;
                    m_assist_button_act_comp.initMove();
                }
                break;
        }
    }

    public ABME_STATE getAbmeState()
    {
        return m_abme_curr_state;
    }

    /// <summary>
    /// No checks are made. ABME_APPEAR_NORMAL and ABME_MAX have no case in Update, so setting them
    /// leaves the objects as they are.
    /// </summary>
    public void setAbmeState(ABME_STATE state)
    {
        m_abme_curr_state = state;
    }
}
