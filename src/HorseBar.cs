/*
 * Shows the current horse's six ability bars and blinks a white overlay on each bar whose
 * condition flag is set. Start fills the bars from the ability values scaled by
 * DOCMParam.InvMaxAbility, sizes each overlay to match and hides all overlays. Each Update reads
 * parameter_condition from the plugin for this player's race id. It forces two flags on or off
 * depending on whether the race camera is in its sending-off modes, then shows or hides the
 * overlays bit by bit.
 */
using UnityEngine;
using _NetTask;

public class HorseBar : MonoBehaviour
{
    public _NetTask.HorseData m_HorseData = null;

    public UIAutoSprite[] mBars;

    public SimpleSprite[] m_white_blink_comp;
    static readonly Color Transparent = new Color(1, 1, 1, 0);
    GameContext m_game_ctx_comp = null;

    /// <summary>
    /// One blink per bar. m_is_blink_eff holds one bit per bar whose blink is running, so a blink
    /// is only reset when its flag turns on.
    /// </summary>
    EffectUtil.BlinkEff[] m_blink_eff = new EffectUtil.BlinkEff[6];
    int m_is_blink_eff = 0;

    PluginImport m_plugin_import = null;

    RaceSceneCamera m_race_scene_camera_comp = null;

    /// <summary>
    /// Indexes 0–5 map to start, corner, box, compe, tenac and agility; any other index falls back
    /// to agility.
    /// </summary>
    private float getHorseAbility01(int index)
    {
        switch (index)
        {
            case 0:
                return DOCMParam.InvMaxAbility * m_HorseData.mStart;
            case 1:
                return DOCMParam.InvMaxAbility * m_HorseData.mCorner;
            case 2:
                return DOCMParam.InvMaxAbility * m_HorseData.mBox;
            case 3:
                return DOCMParam.InvMaxAbility * m_HorseData.mCompe;
            case 4:
                return DOCMParam.InvMaxAbility * m_HorseData.mTenac;
            case 5:
            default:
                return DOCMParam.InvMaxAbility * m_HorseData.mAgility;
        }
    }

	// Use this for initialization
	void Start ()
    {
        m_HorseData = GameContext.instance.mCurrHorseData;
        m_is_blink_eff = 0;

        m_game_ctx_comp = GameContext.instance;
        m_plugin_import = PluginImport.instance;

        // mBars and m_white_blink_comp must each hold at least six entries.
        for (int i = 0; i < 6; ++i)
        {
            m_blink_eff[i] = new EffectUtil.BlinkEff();
            m_blink_eff[i].init(EffectUtil.BlinkEff.BLINK_COLOR.COLOR_ALPHA);
            m_white_blink_comp[i].SetColor(Transparent);
            m_white_blink_comp[i].GetComponent<Renderer>().enabled = false;
        }

        if (m_HorseData != null)
        {
            mBars[0].TruncateRight(DOCMParam.InvMaxAbility * m_HorseData.mStart);
            mBars[1].TruncateRight(DOCMParam.InvMaxAbility * m_HorseData.mCorner);
            mBars[2].TruncateRight(DOCMParam.InvMaxAbility * m_HorseData.mBox);
            mBars[3].TruncateRight(DOCMParam.InvMaxAbility * m_HorseData.mCompe);
            mBars[4].TruncateRight(DOCMParam.InvMaxAbility * m_HorseData.mTenac);
            mBars[5].TruncateRight(DOCMParam.InvMaxAbility * m_HorseData.mAgility);

            
            for( int i = 0; i < 6; ++i )
            {
                // Overlay width follows the ability ratio: a ratio of 0.5 gives 0.5·73.4 + 19.6 =
                // 56.3.
                Vector3 backup_scale = m_white_blink_comp[i].transform.localScale;
                backup_scale.x = getHorseAbility01(i)* 73.4f + 19.6f;		// ゲーム内部では500が最大値, 36.7 の値 〜 73.4の値,今回は19.8から93.0までを使用する 74.2を19.6からの開始として使用.
                m_white_blink_comp[i].transform.localScale = backup_scale;
            }
        }
        else
        {
            // Without horse data, the bars are empty and the overlays keep their scene scale.
            mBars[0].TruncateRight(0f);
            mBars[1].TruncateRight(0f);
            mBars[2].TruncateRight(0f);
            mBars[3].TruncateRight(0f);
            mBars[4].TruncateRight(0f);
            mBars[5].TruncateRight(0f);
        }


        m_race_scene_camera_comp = GameObject.Find("RaceSceneCameraPrefab").GetComponent<RaceSceneCamera>();
	}
	
	// Update is called once per frame
	void Update () {
        int ret = m_plugin_import.GetRaceHorse(m_game_ctx_comp.m_my_race_id).parameter_condition;

        //!< 見送りの場合は、基礎値を上昇させる.
        bool is_sending_off = (m_race_scene_camera_comp.getMode() >= RaceSceneCamera.MODE.SENDING_OFF_START) &&
                              (m_race_scene_camera_comp.getMode() <= RaceSceneCamera.MODE.SENDING_OFF_END);

        // During the sending-off camera modes both flags are set; outside them both are cleared,
        // whatever the plugin reports.
        if ( is_sending_off )
        {
            ret |= ((int)_NetTask.HorsePara.PARA_SYUSO_DOWN);
            ret |= ((int)_NetTask.HorsePara.PARA_JIRIKI_DOWN);
        }
        else
        {
            ret &= ~((int)_NetTask.HorsePara.PARA_SYUSO_DOWN);
            ret &= ~((int)_NetTask.HorsePara.PARA_JIRIKI_DOWN);
        }

        // 中割 先行 自在 差 マーク
        // 追込 地力 マーク
        int hits = 0;
        // Bit i controls bar i; only bits 0–5 are examined.
        for (int i = 0; i < 6; ++i)
        {
            hits = 1 << i;
            if ((ret & hits) >= 1)
            {
                // Rising edge: the blink restarts from its beginning with rate 0.7 and count scale
                // 250.
                if ((m_is_blink_eff & hits) == 0)
                {
                    m_blink_eff[i].init(EffectUtil.BlinkEff.BLINK_COLOR.COLOR_ALPHA);
                    m_blink_eff[i].setBlinkRate(0.7f);
                    m_blink_eff[i].setCntScale(250);
                    m_is_blink_eff |= hits;
                }

                Color col = m_blink_eff[i].proc();
                m_white_blink_comp[i].GetComponent<Renderer>().enabled = true;
                m_white_blink_comp[i].SetColor(col);
            }
            else
            {
                // Clearing the bit lets the blink restart the next time this flag is set.
                m_is_blink_eff &= ~hits;
                m_white_blink_comp[i].SetColor(Transparent);
                m_white_blink_comp[i].GetComponent<Renderer>().enabled = false;
            }
        }
	}
}
