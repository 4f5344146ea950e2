/*
 * Keeps a ball's config and shows a sprite on its UI Image.
 */
using UnityEngine;
using UnityEngine.UI;

public class BAP_GachaBall : MonoBehaviour {

    [SerializeField] Image m_render;
    [SerializeField] BallConfig m_config;

    public void UpdateConfig (BallConfig config)
    {
        // The config is stored only when an Image is assigned.
        if(m_render)
        {
            m_config = config;
        }
    }

    public void UpdateSprite (Sprite sprite)
    {
        if(m_render)
        {
            m_render.sprite = sprite;
        }
    }

}
