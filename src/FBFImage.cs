/*
 * Plays a list of sprites on a UI Image one after another, spreading m_animTime evenly across
 * them, and either loops or clears the image when the list runs out. Timing uses unscaled time, so
 * playback continues while the game's time scale is zero.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[RequireComponent(typeof(Image))]
public class FBFImage : MonoBehaviour
{
    [SerializeField]
    protected bool m_loop;
    [SerializeField]
    protected bool m_autoPlay;
    [SerializeField]
    protected Image m_renderer;
    protected int m_index;
    protected float m_time;
    protected bool m_playing;
    [SerializeField]
    protected float m_animTime = 1;
    [SerializeField]
    protected List<Sprite> m_sprites = new List<Sprite>();
    protected float m_timePerFrame = 0.1f;
    public Image Renderer { get { return m_renderer; } set {  m_renderer = value; } }
    public bool Playing { get { return m_playing; } set { m_playing = value; } }

    protected virtual void Awake()
    {
        if(m_renderer == null)
        {
            m_renderer = GetComponent<Image>();
        }
        if(m_sprites.Count > 0)
        {
            // For example, ten sprites over 1 second give 0.1 seconds per sprite.
            m_timePerFrame = m_animTime / m_sprites.Count;
        }
        else
        {
            m_timePerFrame = m_animTime;
        }

        m_playing = m_autoPlay;
    }

    protected virtual void UpdateSprite(int frame)
    {
        if(m_renderer)
        {
            if(m_sprites.Count == 0)
            {
                return;
            }
            int index = frame % m_sprites.Count;
            m_renderer.sprite = m_sprites[index];
        }
    }

    protected virtual void ResetSprite()
    {
        if (m_renderer)
        {
            m_renderer.sprite = null;
        }
    }

    public virtual void Update()
    {
        if (m_playing)
        {
            // m_time starts at zero, so the first playing frame advances at once; any overshoot
            // below zero is dropped when the counter is refilled, so a full cycle runs a little
            // longer than m_animTime.
            if (m_time > 0)
            {
                m_time -= Time.unscaledDeltaTime;
            }

            if (m_time <= 0)
            {
                m_time = m_timePerFrame;

                bool complete = false;
                // With three sprites and no loop, ticks show indices 0, 1 and 2, then the index wraps
                // to 0, the image is cleared and playback stops; with looping, the wrap shows
                // sprite 0 and carries on.
                if (m_index >= m_sprites.Count)
                {
                    m_index = 0;
                    if (m_loop == false)
                    {
                        complete = true;
                    }
                }

                if(complete == false)
                {
                    UpdateSprite(m_index);
                    m_index++;
                }
                else
                {
                    ResetSprite();
                    m_playing = false;
                }
            }
        }
    }
}
