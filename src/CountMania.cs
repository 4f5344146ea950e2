/*
 * The counting mini game of Scene_MiniGame. It runs by itself (Alone) until the scene puts it in
 * InGame mode, the mode it has when it is opened from the game.
 */
using UnityEngine;

public class CountMania : MonoBehaviour
{
	public enum Mode
	{
		Alone,
		InGame,
	}

	public Mode mode_ = Mode.Alone;
}
