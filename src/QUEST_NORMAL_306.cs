/// <summary>
/// Quest component forwarding Awake, Start and OnDestroy to its shared quest hooks.
/// </summary>
public class QUEST_NORMAL_306 : QUEST_NORMAL
{
	private void Awake()
	{
		questAwake();
	}

	private void Start()
	{
		questStart_306();
	}

	private void OnDestroy()
	{
		questDestroy();
	}
}
