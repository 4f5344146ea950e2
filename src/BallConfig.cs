/*
 * Serializable data for one ball: an index, a Rarity and a BallColor, each readable and writable
 * through a property.
 */
using UnityEngine;

[System.Serializable]
public class BallConfig {

    [SerializeField] int m_horseIndex;
    [SerializeField] Rarity m_rarity;
    [SerializeField] BallColor m_color;

    public int HorseIndex { get { return m_horseIndex; } set { m_horseIndex = value; } }
    public Rarity Rarity { get { return m_rarity; } set { m_rarity = value; } }
    public BallColor Color { get { return m_color; } set { m_color = value; } }

}
