/*
 * Runs a purchase sequence as a state machine that Util.Mode advances each Update. start stores a
 * finish callback and enters Check. Each *_Init handler in Check, Confirm and Connect only sets
 * the next state. Result reports true and destroys the object.
 */
using UnityEngine;

public class SeqBuyCP : MonoBehaviour
{
	// Types
	
	public delegate void OnFinishDelegate(bool success);

	enum State
	{
		Init,
		Check,
		Confirm,
		Connect,
		Result,
		Error,
	}
	
	// Variables
	Util.Mode<SeqBuyCP, State> mode_;
	OnFinishDelegate onFinishDelegate_;

	// Functions

	void Awake()
	{
		mode_ = new Util.Mode<SeqBuyCP, State>(this);
	}

	// 呼び出し側で使用する関数
	public void start(OnFinishDelegate onFinishDelegate)
	{
		onFinishDelegate_ = onFinishDelegate;
		mode_.Set(State.Check);
	}

	void Update()
	{
		mode_.Proc();
	}
	
	void Check_Init()
	{
		mode_.Set(State.Confirm);
	}

	void Confirm_Init()
	{
		mode_.Set(State.Connect);
	}

	void Connect_Init()
	{
		mode_.Set(State.Result);
	}

	void Result_Init()
	{
		if (onFinishDelegate_ != null)
		{
			onFinishDelegate_(true);
		}
		Destroy(gameObject);
	}

	/// <summary>
	/// Reports failure to the callback and destroys this object, as Result does on success.
	/// </summary>
	void Error_Init() 
	{
		if (onFinishDelegate_ != null)
		{
			onFinishDelegate_(false);
		}
		Destroy(gameObject);
	}
}
