/// <summary>
/// A menu that shows a horse's status and abilities and passes clicks on its next and return
/// buttons to optional callbacks supplied by its owner.
/// </summary>
public class CommMenu : StableMenuBase {
	public delegate void OnClickDelegate();
	public OnClickDelegate onClickNextDelegate_ = null;
	public OnClickDelegate onClickReturnDelegate_ = null;

	protected override void Awake()
	{
		base.Awake();

		// Cleared in Awake, so owners must assign them after Awake; if one is left unset, its
		// button does nothing.
		onClickNextDelegate_ = null;
		onClickReturnDelegate_ = null;
	}

	// Use this for initialization
	protected override void Start () {
		base.Start();

		// The local handlers ignore the clicked IUIObject and call a delegate only if it is set.
		nextButton_.SetValueChangedDelegate(OnClickNextLocal);
		returnButton_.SetValueChangedDelegate(OnClickReturnLocal);
	}
	
	public void set(_NetTask.HorseData horseData)
	{
		setHorseStatus(horseData);
		abilityPanelSmall_.setAbility(horseData);
	}
	
	private void OnClickNextLocal(IUIObject obj)
	{
		if( onClickNextDelegate_ != null )
		{
			onClickNextDelegate_();
		}
	}

	private void OnClickReturnLocal(IUIObject obj)
	{
		if( onClickReturnDelegate_ != null)
		{
			onClickReturnDelegate_();
		}
	}
}
