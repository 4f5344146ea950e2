/*
 * Frame-by-frame player for a SpriteRenderer, stepping the same way as the UI Image player: each
 * sprite gets m_animTime divided by the sprite count, and the renderer is cleared when a
 * non-looping run ends. Update must keep running while Playing is true, since it alone advances
 * the index.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[RequireComponent(typeof(SpriteRenderer))]
public class FBFSprite : MonoBehaviour
{
    [SerializeField]
    protected bool m_loop;
    [SerializeField]
    protected bool m_autoPlay;
    [SerializeField]
    protected SpriteRenderer m_spriteRenderer;
    protected int m_index;
    protected float m_time;
    protected bool m_playing;
    [SerializeField]
    protected float m_animTime = 1;
    [SerializeField]
    protected List<Sprite> m_sprites = new List<Sprite>();
    protected float m_timePerFrame = 0.1f;
    public SpriteRenderer SpriteRenderer { get { return m_spriteRenderer; } set { m_spriteRenderer = value; } }
    public bool Playing { get { return m_playing; } set { m_playing = value; } }

    protected virtual void Awake()
    {
        if (m_spriteRenderer == null)
        {
            m_spriteRenderer = GetComponent<SpriteRenderer>();
        }
        if (m_sprites.Count > 0)
        {
            // For example, 0.6 seconds over 4 sprites gives 0.15 seconds each.
            m_timePerFrame = m_animTime / m_sprites.Count;
        }
        else
        {
            m_timePerFrame = m_animTime;
        }

        // Playing can also be set from outside; index and timer are kept, so setting it true
        // resumes where it stopped, and after a finished non-looping run the index is already back
        // at 0.
        m_playing = m_autoPlay;
    }

    protected virtual void UpdateSprite(int frame)
    {
        if (m_spriteRenderer)
        {
            if (m_sprites.Count == 0)
            {
                return;
            }
            int index = frame % m_sprites.Count;
            m_spriteRenderer.sprite = m_sprites[index];
        }
    }

    protected virtual void ResetSprite()
    {
        if (m_spriteRenderer)
        {
            m_spriteRenderer.sprite = null;
        }
    }

    public virtual void Update()
    {
        if (m_playing)
        {
            if (m_time > 0)
            {
                // Unscaled delta keeps the flipbook running when Time.timeScale is zero.
                m_time -= Time.unscaledDeltaTime;
            }

            if (m_time <= 0)
            {
                // Refilling with the full interval rather than adding to it discards the
                // overshoot, so each sprite lasts at least m_timePerFrame.
                m_time = m_timePerFrame;

                bool complete = false;
                if (m_index >= m_sprites.Count)
                {
                    m_index = 0;
                    if (m_loop == false)
                    {
                        complete = true;
                    }
                }

                if (complete == false)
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
