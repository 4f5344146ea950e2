/*
 * Tints up to four background sprites once at Start, choosing the tint by the current race
 * category.
 */
using UnityEngine;

public class ChangeBgColor : MonoBehaviour
{
	public GameObject m_bg1;
	public GameObject m_bg2;
	public GameObject m_bg3;
	public GameObject m_bg4;
    
    public ChangeBgColor()
    {
    }

	// Use this for initialization
	void Start () {

        // Category 13 gets the Red tint; every other category gets Blue.
        if ( GameContext.instance.mCurrRaceInfomation.mCategory == 13)//高坂競輪場
        {
            Red ();
        }
        else
        {
            Blue ();
        }
	}
	
	// Update is called once per frame
	void Update () {
	}

    //!< 赤色にする.
    void Red()
    {
        // Colour (0, 1, 0.8, 1) is applied to each assigned background's SimpleSprite; unassigned
        // slots are skipped.
        Color col = new Color(0f, 1f, 0.8f, 1f);
		
		if ( m_bg1 ) {
			m_bg1.GetComponent<SimpleSprite>().SetColor( col );
		}
		
		if ( m_bg2 ) {
			m_bg2.GetComponent<SimpleSprite>().SetColor( col );
		}

		if ( m_bg3 ) {
			m_bg3.GetComponent<SimpleSprite>().SetColor( col );
		}

		if ( m_bg4 ) {
			m_bg4.GetComponent<SimpleSprite>().SetColor( col );
		}
    }

    //!< 青色にする.
    void Blue()
    {
        // Opaque white, applied to the same sprites in the same way.
        Color col = new Color( 1f, 1f, 1f, 1f );

		if ( m_bg1 ) {
			m_bg1.GetComponent<SimpleSprite>().SetColor( col );
		}
		
		if ( m_bg2 ) {
			m_bg2.GetComponent<SimpleSprite>().SetColor( col );
		}

		if ( m_bg3 ) {
			m_bg3.GetComponent<SimpleSprite>().SetColor( col );
		}

		if ( m_bg4 ) {
			m_bg4.GetComponent<SimpleSprite>().SetColor( col );
		}
    }
}
