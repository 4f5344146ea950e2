/*
 * Shows a debug marker for one input that changes colour and grows when a new input arrives. The
 * owner calls callStart once, then setID, setInput and callUpdate. callUpdate pins the marker to a
 * slot 35 units further right for each id, then runs a short counter-driven pulse.
 */
using UnityEngine;

public class ButtonDebug : MonoBehaviour {
    int m_id = -1;

    //!< デフォルトで押したい操作.
    INPUT_TYPE m_prev_op = INPUT_TYPE.IT_NONE;
    INPUT_TYPE m_curr_op = INPUT_TYPE.IT_NONE;

    UIButton m_ui_bt_comp = null;

    int m_cnt = 0;      //!< 連続でデバグ操作を登録する時間.

	// Use this for initialization
	public void callStart () {
        m_ui_bt_comp = GetComponent<UIButton>();
	}


	// Update is called once per frame
	public void callUpdate () {

        transform.Rotate(new Vector3(0f, 0f, 0f));

        Vector3 pos = transform.position;
        // The position is rewritten on every call; for example, id 2 gives x = -330.
        Vector3 defalut_pos = new Vector3(-400f + (35f * m_id), -250f, -12f);
        pos = defalut_pos;
        transform.position = pos;
        
        //!< 操作情報が変化したとき.
        if ( m_curr_op != m_prev_op && m_curr_op != INPUT_TYPE.IT_NONE )
        {
            Vector3 scale = transform.localScale;
            scale.x = 1.0f;
            scale.y = 1.0f;
            transform.localScale = scale;

            m_cnt = 0;
        }

        // Sets the colour by input type; any other value, including IT_NONE, leaves the counter at
        // 0.
        if ( m_cnt == 0 )
        {
            switch ( m_curr_op )
            {
                case INPUT_TYPE.IT_WHIP:
                    m_ui_bt_comp.SetColor(Color.red);
                    m_cnt = 1;
                    break;
                case INPUT_TYPE.IT_CHASE:
                    m_ui_bt_comp.SetColor(Color.yellow);
                    m_cnt = 1;
                    break;
                case INPUT_TYPE.IT_HOLD:
                    m_ui_bt_comp.SetColor(Color.green);
                    m_cnt = 1;
                    break;
                default:
                    break;
            }
        }

        //!< カウンタが存在したら直す.
        if ( m_cnt >= 1 )
        {
            m_cnt++;
        }

        //!< 押されたボタンの色変更の拡大.
        if ( m_cnt >= 1 && m_cnt <= 15 )
        {
            Vector3 scale = transform.localScale;
            scale.x += 0.2f;
            scale.y += 0.2f;
            transform.localScale = scale;
        }
        else
        {
            m_ui_bt_comp.SetColor(Color.blue);
            Vector3 scale = transform.localScale;
            scale.x = 1.0f;
            scale.y = 1.0f;
            transform.localScale = scale;
            m_cnt = 0;
        }

        m_prev_op = m_curr_op;
	}

    //!< 入力情報を設定する.
    public void setInput( INPUT_TYPE op )
    {
        m_curr_op = op;
    }

    //!< IDを設定する.
    public void setID( int id )
    {
        m_id = id;
    }
}
