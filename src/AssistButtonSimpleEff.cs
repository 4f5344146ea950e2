/*
 * Fades this object's toggle-button colour out, then destroys the object. Start halves the alpha
 * and keeps that colour. Update scales that alpha linearly from 1 to 0 over TIME_INTER seconds, so
 * 0.3 s in shows half the halved alpha. Once the time has passed, the object is destroyed.
 */
using UnityEngine;

//!< 単純な移動数円エフェクト.
public class AssistButtonSimpleEff : MonoBehaviour
{
    //!< コンポーネント.
    UIStateToggleBtn m_ui_button_comp = null;


    //!< とりあえず、演出の時間.
    float m_timer;
    const float TIME_INTER = 0.6f;

    Color m_backup_color;

	// Use this for initialization
	void Start () {
        m_ui_button_comp = GetComponent<UIStateToggleBtn>();
        m_timer = Time.time;

        Color col = m_ui_button_comp.Color;
        col.a *= 0.5f;
        m_ui_button_comp.Color = col;
        m_backup_color = m_ui_button_comp.Color;
	}
	
	// Update is called once per frame
	void Update () {
        float interpolate = Mathf.Lerp(1, 0, Mathf.Clamp01((Time.time - m_timer) / TIME_INTER));

        Color col = m_backup_color;
        col.a *= interpolate;

        m_ui_button_comp.Color = col;

        if ( m_timer + TIME_INTER < Time.time )
        {
            Destroy( gameObject );
        }
	}
}
