///  RaceArrow.cs
///  
using UnityEngine;


public class RaceArrow : MonoBehaviour
{
    public enum RACE_ARROW_TYPE
    {
        RAT_RIVAL = 0,
        RAT_OWNER = 1,
        RAT_EMPTY = 2,
    }

    public Texture2D m_owner_icon_tex;
    public Texture2D m_rival_icon_tex;
    public Texture2D m_transparent;
    /// <summary>
    /// This is the texture shown in the visible half of the blink on material 1. Awake sets it to
    /// the transparent texture, so nothing shows until a setter runs.
    /// </summary>
    Texture2D m_other;
    float count_;
    bool index_;
    const string SubTex = "_SubTex";
    const float UpdateTime = 1.5f;
    private void Awake()
    {
        m_other = m_transparent;
    }

    /// <summary>
    /// Rival starts hidden and owner starts shown, but both then blink their own icon, and empty
    /// stays transparent. Every case puts the number texture into the shader's _SubTex slot.
    /// </summary>
    public void setIconType( RACE_ARROW_TYPE type , Texture2D numTex)
    {
        switch (type)
        {
            case RACE_ARROW_TYPE.RAT_RIVAL:
                GetComponent<Renderer>().materials[1].mainTexture = m_transparent;
                m_other = m_rival_icon_tex;
                break;

            case RACE_ARROW_TYPE.RAT_OWNER:
                GetComponent<Renderer>().materials[1].mainTexture = m_owner_icon_tex;
                m_other = m_owner_icon_tex;
                break;

            case RACE_ARROW_TYPE.RAT_EMPTY:
                GetComponent<Renderer>().materials[1].mainTexture = m_transparent;
                m_other = m_transparent;
                break;
        }
        GetComponent<Renderer>().materials[1].SetTexture(SubTex, numTex);
    }

    public void setIconTexture(Texture2D tex)
    {
        GetComponent<Renderer>().materials[0].mainTexture = tex;
    }

    public void setTriTexture(Texture2D tex,Texture2D numTex)
    {
        m_other = tex;
        GetComponent<Renderer>().materials[1].mainTexture = tex;
        GetComponent<Renderer>().materials[1].SetTexture(SubTex, numTex);
    }
    public void setTriTexture(Texture2D tex)
    {
        m_other = tex;
        GetComponent<Renderer>().materials[1].mainTexture = tex;
    }
    private void Update()
    {
        count_ += Time.deltaTime;
        // Subtracting the period keeps the leftover time instead of zeroing it: 1.6 s accumulated
        // leaves 0.1 s, so the flips stay 1.5 s apart on average even when frame times vary.
        if (count_ > UpdateTime)
        {
            count_ -= UpdateTime;
            index_ = !index_;
            GetComponent<Renderer>().materials[1].mainTexture = (index_ ? m_other : m_transparent );
        }
    }

}
