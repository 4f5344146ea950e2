/*
 * Shows a race-type title animation with an optional extra overlay. callStart instantiates the
 * prefab that m_type selects from m_data, writes m_name into its TEXTBOX text for all types except
 * ClubMatch, optionally spawns m_shoukakusen, and leaves everything stopped and hidden. The owner
 * then calls callUpdate each frame: the overlay appears after 0.5 s and the main animation after
 * 1.5 s, with m_flag stepping 0→1→2 so each starts once. callTerm destroys both objects.
 */
using UnityEngine;

public class ShoukakusenMixer : MonoBehaviour
{
	public GameObject[] m_data;
	public Type m_type;
	public bool m_shoukakusenFlag;
	public string m_name;
	public GameObject m_shoukakusen;
	
	private GameObject m_g;
	private GameObject m_s;
	private float m_time;
	private int m_flag;

	/// <summary>
	/// Values are used directly as indices into m_data, so the array order must follow this enum.
	/// </summary>
	public enum Type
	{
        G1 = 0,         // GⅠ
        Jpn1,           // JpnⅠ
        G2,             // GⅡ      
        Jpn2,           // JpnⅡ
        G3,             // GⅢ
        Jpn3,           // JpnⅢ
        open,           // オープン
        FriendChallenge,// フレンドチャレンジ
        CarnivalRace,   // カーニバル
        Teikisen,       // 定期戦
        ClubMatch       // 部内戦
	}

	public void callStart()
	{
		GameObject g = m_data[(int)m_type];
		Quaternion q = Quaternion.Euler(0.0F, -180.0F, 0.0F);
		m_g = GameObject.Instantiate( g, new Vector3(-654, 248, 210), q );
        if(m_type != Type.ClubMatch) {
			GameObject tb = m_g.transform.Find("TEXTBOX").gameObject;
			if(tb){
				var pRaceNameText = tb.GetComponent("SpriteText") as SpriteText;
				if(pRaceNameText){
					pRaceNameText.Text = m_name;
                    DOCMStringUtil.raceNameAutoScale(m_name, tb, 17);
				}
			}
        }
		if( m_shoukakusenFlag == true ){
			// The overlay prefab's own position serves as an offset from the spawned title.
			Vector3 point = m_g.transform.position + m_shoukakusen.transform.position;
			m_s = GameObject.Instantiate( m_shoukakusen, point, q );
			m_s.GetComponent<Animation>().cullingType = AnimationCullingType.AlwaysAnimate;
			m_s.GetComponent<Animation>().Stop();
			m_s.SetActive(false);
		}
		m_g.GetComponent<Animation>().cullingType = AnimationCullingType.AlwaysAnimate;
		m_g.GetComponent<Animation>().Stop();
		m_g.SetActive(false);
		m_time = Time.time;
	}

	public void callUpdate()
	{
		if( ( Time.time - m_time )  > 0.5f ){
			if(m_flag==0) {
				if(m_s) {
					m_s.GetComponent<Animation>().Play();
					m_s.SetActive(true);
				}
				m_flag = 1;
			}
		}
		if( ( Time.time - m_time )  > 1.5f ){
			if(m_flag==1) {
				// If the title object is gone, m_flag stays at 1 and this check repeats every
				// later call.
				if(m_g==null) return;
				m_g.GetComponent<Animation>().Play();
				m_g.SetActive(true);
				m_flag = 2;
			}
		}
	}

	public void callTerm()
	{
		Destroy( m_g );
		Destroy( m_s );
	}

}
