/*
 * Picks one animation index and plays the clip at that position on the camera, the foal and the
 * horse, so all three play a matching cut. On Android it first removes the GlowEffect component
 * from m_realCam. An m_index of -1 is replaced by a random index, and anything above 9 is clamped
 * to 9.
 */
using UnityEngine;
using System;

public class BreedingBabouManager : MonoBehaviour {

    // Cam index.
    public int m_index    = 0;
    public GameObject    m_camera = null;
    public GameObject    m_realCam= null;
    // Chara Animation.
    public GameObject    m_foal   = null;
    public GameObject    m_horse  = null;
    #region 固有
    // Use this for initialization
	public void Start () 
    {
        if( Application.platform == RuntimePlatform.Android )
        {
            // OpenGLにて動作しないためGlowEffectを消す.
            GlowEffect ge = m_realCam.GetComponent<GlowEffect>();
            UnityEngine.Object.Destroy( ge );
        }

        if ( m_index == -1 )
        { 
            UnityEngine.Random.seed = Environment.TickCount;
            // Random.value is in 0..1 inclusive, so this yields 0 to 8, and 9 only when the value
            // is exactly 1; for example 0.5 * 9 = 4.5, which truncates to 4.
            m_index = (int)( UnityEngine.Random.value * 9 );
        }
        if ( m_index > 9 )
        {
            m_index = 9;
        }

        /// Camera.
        {
            int i = 0;
            // The clip is chosen by its position in the Animation component's state enumeration.
            // If m_index is past the last state, the loop ends and nothing plays; the foal and
            // horse loops below behave the same way.
            foreach( AnimationState state in m_camera.GetComponent<Animation>() )
            {
                if ( i == m_index )
                {
                    m_camera.GetComponent<Animation>().Play(state.name);
                    break;
                }
                ++i;
            }
        }

        // foal.
        {
            int i = 0;
            foreach( AnimationState state in m_foal.GetComponent<Animation>() )
            {
                if ( i == m_index )
                {
                    m_foal.GetComponent<Animation>().Play(state.name);
                    break;
                }
                ++i;
            }
        }

        // horse.
        {
            int i = 0;
            foreach( AnimationState state in m_horse.GetComponent<Animation>() )
            {
                if ( i == m_index )
                {
                    m_horse.GetComponent<Animation>().Play(state.name);
                    break;
                }
                ++i;
            }
        }
	}

	public void Update () {
	}
    #endregion
}
