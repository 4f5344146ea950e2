// Stands in for PlayMaker: PlayMakerFSM, the component that owns an Fsm and runs it with the frame loop.
using UnityEngine;
using HutongGames.PlayMaker;

public class PlayMakerFSM : MonoBehaviour
{
	[SerializeField]
	Fsm fsm = new Fsm();

	public Fsm Fsm
	{
		get { return fsm; }
	}

	public FsmVariables FsmVariables
	{
		get { return fsm.Variables; }
	}

	public string ActiveStateName
	{
		get { return fsm.ActiveState != null ? fsm.ActiveState.Name : string.Empty; }
	}

	void Awake()
	{
		fsm.Owner = gameObject;
	}

	void Start()
	{
		fsm.Start();
	}

	void Update()
	{
		fsm.Update();
	}

	void OnDestroy()
	{
		fsm.Stop();
	}
}
