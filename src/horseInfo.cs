using UnityEngine;

public class horseInfo : MonoBehaviour {

	public GameObject m_horse_info_obj;
	private GameContext m_game_ctx_comp;
	// Use this for initialization
	void Start () {
		m_game_ctx_comp = GameContext.instance;
		if(m_game_ctx_comp.mCurrHorseData != null) {
			m_horse_info_obj.GetComponent<SpriteText>().Text = m_game_ctx_comp.mCurrHorseData.mName; 
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
