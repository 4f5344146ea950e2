/*
 * Holds one goal marker: an index that chooses its sprite from a list, a visibility switch on its
 * renderer, and a position read from its root transform when one is set.
 */
using System.Collections.Generic;
using UnityEngine;

public class BAP_GoalObject : MonoBehaviour
{
    [SerializeField] SpriteRenderer m_render;
    [SerializeField] Transform m_root;
    int m_index;

    public int Index { get { return m_index;} set { m_index = value;} }

    public Transform Root { get { return m_root; } }

    [SerializeField] List<Sprite> m_sprites = new List<Sprite>();

    public Vector3 Pos()
    {
        if ( m_root )
        {
            return m_root.transform.localPosition;
        }
        return transform.localPosition;
    }

    public void SetVisible( bool visible )
    {
        if ( m_render )
        {
            m_render.gameObject.SetActive(visible);
        }
    }

    public void UpdateSprite( int index )
    {
        m_index = index;
        // Out-of-range indices, such as -1 or the list count, clear the sprite while Index keeps
        // the given value.
        var sp = m_index >= 0 && m_index < m_sprites.Count ? m_sprites[m_index] : null;
        
        if(m_render)
        {
            m_render.sprite = sp;
        }
    }
}
