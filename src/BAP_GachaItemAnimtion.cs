/*
 * Drives the wipe effect and sound of one gacha card: SetRarity picks which of three wipe objects
 * supplies the AudioSource and which rotation state applies, and PlaySound and StopSound then act
 * on that chosen source. SetStart collapses the card to zero scale and rotation.
 */
using UnityEngine;

public class BAP_GachaItemAnimtion : MonoBehaviour 
{
	public GameObject cardObj;
	public GameObject card_wipe_normal;
	public GameObject card_wipe_gold;
	public GameObject card_wipe_prisme;

	public FBFSprite m_kiraFBF;

	private AudioSource m_audio;

	private int				m_rarity;
	private int				m_rareID = 2;
	private State			m_state = State.End;


	public GameObject CardObj
	{
		get { return cardObj; }
	}

	private enum State
	{
		RotNormal,
		RotRare,
		RotLegend,
		Effect,
		End,
	}

	private void Start () 
	{
	}

	public void SetStart()
	{
		cardObj.transform.localScale = Vector3.zero;
		cardObj.transform.localEulerAngles = Vector3.zero;
	}

	// 音だけ止める関数。
	public void StopSound() {
		// Fades out over half a second rather than cutting the sound, and does nothing before
		// SetRarity has chosen a source or while it is silent.
		if ( null != m_audio && m_audio.isPlaying ) {
			GameObject go = m_audio.gameObject;
			AudioFadeEffect fade = go.AddComponent<AudioFadeEffect>();
			fade.setFadeOutTime(0.5f);
			fade.stopOverScene();
		}
	}
    
    public void PlaySound()
    {
        if (m_audio != null)
        {
            ObjectUtil.PlayOneShot(m_audio);
        }
    }

	public void SetRarity ( int rarity )
	{
		m_rarity = rarity;

		// Rarity 0 or 1 uses the normal wipe, 2 the gold wipe, and 3, 4 or any other value falls
		// through to the prisme wipe.
		switch (m_rarity)
		{
			case 0:
            case 1:
            
				m_audio = card_wipe_normal.GetComponent<AudioSource>();
			    m_state = State.RotNormal;
				break;

			case 2:
				m_audio = card_wipe_gold.GetComponent<AudioSource>();
				m_rareID = 2;
				m_state = State.RotRare;
				break;

			case 3:
			case 4:
			default:
				m_audio = card_wipe_prisme.GetComponent<AudioSource>();
				m_rareID = 0;
				m_state = State.RotLegend;
				break;
		}
	}

	public void SetKirakira()
	{
		if ( m_kiraFBF )
		{
			m_kiraFBF.gameObject.SetActive (true);
			m_kiraFBF.Playing = true;
		}
	}
}
