// Stands in for the EZ GUI plug-in: UIStateToggleBtn, a button that steps through its states (its named
// animations) on each tap. The states' names come with the scene, which can't be read here, so a state asked for
// by a name the button doesn't know yet is added under that name.
using UnityEngine;

public class UIStateToggleBtn : AutoSpriteControlBase
{
	// The game's tabs show state 0 when selected.
	public enum SELECT_TYPE
	{
		ON,
		OFF,
	}

	public int defaultState;
	public AudioSource soundToPlay;

	int curStateIndex;
	bool mStateSet;
	bool mStarted;

	public int StateNum {
		get { return curStateIndex; }
	}

	public string StateName {
		get { return curStateIndex < states.Length && states[curStateIndex] != null ? states[curStateIndex].name : ""; }
	}

	public void Start()
	{
		if (mStarted) {
			return;
		}
		mStarted = true;
		if (!mStateSet) {
			SetToggleState(defaultState);
		}
	}

	public void SetToggleState(int s)
	{
		curStateIndex = s;
		mStateSet = true;
		PlayAnim(s);
	}

	// The flag asks for the state without its transition; the stand-in plays no transitions.
	public void SetToggleState(int s, bool noTransition)
	{
		SetToggleState(s);
	}

	public void SetToggleState(string stateName)
	{
		for (int i = 0; i < states.Length; i++) {
			if (states[i] != null && states[i].name == stateName) {
				SetToggleState(i);
				return;
			}
		}
		TextureAnim state = new TextureAnim();
		state.name = stateName;
		System.Array.Resize(ref states, states.Length + 1);
		states[states.Length - 1] = state;
		SetToggleState(states.Length - 1);
	}

	public void SetState(int s)
	{
		SetToggleState(s);
	}

	// Moves on to the next state (a button with fewer than two known states toggles between 0 and 1).
	public void ToggleState()
	{
		SetToggleState((curStateIndex + 1) % Mathf.Max(states.Length, 2));
	}

	protected override void OnTap()
	{
		ToggleState();
		PlaySound(soundToPlay);
		ValueChanged();
	}
}
