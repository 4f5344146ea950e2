/*
 * Chains a list of other animation nodes into one DOTween sequence. Each child becomes its own
 * sub-sequence: an optional StartDelay interval, then the child's tween. That sub-sequence is
 * appended after the previous entry or joined alongside it, according to the child's Type. The
 * reset methods simply pass the call on to every child.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class SequenceNode : AnimNode
{
	[SerializeField, Header("Sequence")]
	protected string		m_name;

	[SerializeField]
	private bool			m_debug;

	[SerializeField]
	protected List<AnimNode>	m_nodes = new List<AnimNode>();

	public override void Init()
	{
	}

	void Update()
	{
		if(m_debug)
		{
			m_debug = false;
			// The debug sequence is tagged with this object as its target, so DOKill(true)
			// completes and kills an earlier debug run before the children are rewound.
			this.DOKill(true);
            ResetToStart();
            var sequence = DoSequence();
            sequence.SetTarget(this);
            sequence.Play();
		}
	}

    /// <summary>
    /// Shows or hides each child node's GameObject; null entries are skipped here, as in every loop
    /// over m_nodes.
    /// </summary>
    public virtual void ResetToHide()
    {
        for (int i = 0; i < m_nodes.Count; i++)
        {
            AnimNode animNode = m_nodes[i];

            if (animNode != null)
            {
                animNode.gameObject.SetActive(false);
            }
        }
    }

    public virtual void ResetToShow()
    {
        for (int i = 0; i < m_nodes.Count; i++)
        {
            AnimNode animNode = m_nodes[i];

            if (animNode != null)
            {
                animNode.gameObject.SetActive(true);
            }
        }
    }

	public override void ResetToStart()
	{
		for (int i = 0; i < m_nodes.Count; i++)
		{
            AnimNode animNode = m_nodes[i];

			if ( animNode != null )
			{
				animNode.ResetToStart();
			}
		}
	}

	public override void ResetToEnd()
	{
        for (int i = 0; i < m_nodes.Count; i++)
        {
            AnimNode animNode = m_nodes[i];

            if (animNode != null)
            {
                animNode.ResetToEnd();
            }
        }
    }

	/// <summary>
	/// Returns the same kind of sequence as DoSequence. This lets a SequenceNode sit in another
	/// sequence's list, since the parent calls DoAnim on its children and applies this node's own
	/// delay and Type.
	/// </summary>
	public override Tween DoAnim()
	{
		var sequence = DOTween.Sequence();

		for (int i = 0; i < m_nodes.Count; i++)
		{
            AnimNode animNode = m_nodes[i];

			if (animNode == null)
			{
				continue;
			}

            var subSequence = DOTween.Sequence();

            var animType = animNode.Type;

            if (animNode.StartDelay > 0)
            {
                subSequence.AppendInterval(animNode.StartDelay);
            }

            if (animNode)
            {
                var tween = animNode.DoAnim();
                if (tween != null)
                {
                    subSequence.Append(tween);
                }
            }

            // Join places the sub-sequence at the start time of the previous entry. For example, A
            // is appended for 1 second, then B is joined with a 0.5 delay and a 1 second tween. B
            // runs from 0.5 to 1.5, and a following appended C starts at 1.5.
            if ( animType == AnimType.Join )
			{
				sequence.Join(subSequence);
			}
			else
			{
				sequence.Append(subSequence);
			}
		}

		return sequence;
	}

    public override Sequence DoSequence()
    {
        var sequence = DOTween.Sequence();

        for (int i = 0; i < m_nodes.Count; i++)
        {
            AnimNode animNode = m_nodes[i];

            if (animNode == null)
            {
                continue;
            }

            var subSequence = DOTween.Sequence();

            var animType = animNode.Type;

            if (animNode.StartDelay > 0)
            {
                subSequence.AppendInterval(animNode.StartDelay);
            }

            if (animNode)
            {
                var tween = animNode.DoAnim();
                if (tween != null)
                {
                    subSequence.Append(tween);
                }
            }

            if (animType == AnimType.Join)
            {
                sequence.Join(subSequence);
            }
            else
            {
                sequence.Append(subSequence);
            }
        }

        return sequence;
    }
}
