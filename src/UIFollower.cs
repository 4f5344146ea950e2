/*
 * Each frame copies a target RectTransform's anchors, pivot and world position onto this object,
 * but only when the target is flagged as changed.
 */
using UnityEngine;

public class UIFollower : MonoBehaviour {

    [SerializeField] RectTransform m_target;

    RectTransform m_owner;

    public void UpdateFollower () {

        if(m_owner == null)
        {
            m_owner = GetComponent<RectTransform>();
        }

        if(m_owner && m_target && m_target.hasChanged)
        {
            // Clearing the flag hides this change from any other reader of hasChanged.
            m_target.hasChanged = false;

            m_owner.anchorMin = m_target.anchorMin;
            m_owner.anchorMax = m_target.anchorMax;
            m_owner.pivot = m_target.pivot;
            m_owner.position = m_target.position;
        }
    }

    void Update () {
        UpdateFollower();
    }

}
