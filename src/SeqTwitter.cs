/*
 * Runs a dialog that composes and posts text to Twitter. set prefills the text and stores a result
 * callback, and OK posts the text through a coroutine. Cancel, close, or a failed post dismissed
 * by the player report false; a successful post reports true. Both paths end in close, which calls
 * the callback once and destroys the dialog.
 */
using System;
using TwitterR;
using UnityEngine;

public class SeqTwitter : MonoBehaviour
{
	public CustomTextField textField_;

	public UIButton ok_;

	public UIButton cancel_;

	public UIButton close_;

	private ObjectUtil.OnResultDelegate onResultDelegate_;

	public void set(string msg, ObjectUtil.OnResultDelegate onResultDelegate)
	{
		this.onResultDelegate_ = onResultDelegate;
		if (string.IsNullOrEmpty(msg))
		{
			// An empty or null msg leaves the field untouched and dims OK to half alpha with the
			// control disabled.
			this.setOkTextColor(false);
		}
		else
		{
			this.textField_.init(msg, Color.black);
			this.setOkTextColor(true);
		}
	}

	private void Start()
	{
		this.ok_.SetValueChangedDelegate(new EZValueChangedDelegate(this.OnClickOK));
		this.cancel_.SetValueChangedDelegate(new EZValueChangedDelegate(this.OnClickCancel));
		// The close button shares the cancel handler and differs only in its sound.
		this.close_.SetValueChangedDelegate(new EZValueChangedDelegate(this.OnClickCancel));
		AudioDB audioDB = GameContext.instance.mAudioDB;
		AudioSource okSound = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);
		AudioSource cancelSound = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.cancel);
		AudioSource closeSound = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.window_close_a);
		this.ok_.soundOnClick = okSound;
		this.cancel_.soundOnClick = cancelSound;
		this.close_.soundOnClick = closeSound;
		// After each keyboard commit, OK is re-enabled or dimmed based on the field's text.
		this.textField_.textField_.AddCommitDelegate(new EZKeyboardCommitDelegate(this.OnCommit));
	}

	private void setOkTextColor(bool enable)
	{
		Color color = this.ok_.spriteText.Color;
		if (enable)
		{
			color.a = 1f;
			this.ok_.controlIsEnabled = true;
		}
		else
		{
			color.a = 0.5f;
			this.ok_.controlIsEnabled = false;
		}
		this.ok_.spriteText.SetColor(color);
	}

	private void OnCommit(IKeyFocusable control)
	{
		string text = this.textField_.Text;
		this.setOkTextColor(!string.IsNullOrEmpty(text));
	}

	private void OnClickOK(IUIObject obj)
	{
		string text = this.textField_.Text;
		if (string.IsNullOrEmpty(text))
		{
			return;
		}
		// Only the children are hidden; this object stays alive because the coroutine runs on it
		// and calls OnPostTweet.
		for (int i = 0; i < base.transform.childCount; i++)
		{
			base.transform.GetChild(i).gameObject.SetActive(false);
		}
		base.StartCoroutine(API.PostTweet(text, "YOUR_TWITTER_CONSUMER_KEY", "YOUR_TWITTER_CONSUMER_SECRET", AutoTweet.accessTokenResponce_, new PostTweetCallback(this.OnPostTweet)));
		GameContext.instance.startIndicator();
	}

	/// <summary>
	/// Negative button numbers are ignored; button 1 counts as success and any other as failure.
	/// </summary>
	private void OnClick(GameObject dialog, int buttonNo)
	{
		if (0 <= buttonNo)
		{
			UnityEngine.Object.Destroy(dialog);
			if (buttonNo == 1)
			{
				this.OnSuccess();
			}
			else
			{
				this.OnError();
			}
		}
	}

	private void OnError()
	{
		// This dialog's button leads to close(false), so failure is reported only after the player
		// dismisses it.
		CommonDialog.createInstance(false, true, false, null, "Twitterに送信できませんでした。", new CommonDialog.OnClickButton(this.OnClickError), null, null, true, -22f, true);
	}

	private void OnClickError(GameObject dialog, int buttonNo)
	{
		if (0 <= buttonNo)
		{
			UnityEngine.Object.Destroy(dialog);
			this.close(false);
		}
	}

	private void OnClickCancel(IUIObject obj)
	{
		this.close(false);
	}

	private void OnSuccess()
	{
		this.close(true);
	}

	private void close(bool success)
	{
		if (this.onResultDelegate_ != null)
		{
			this.onResultDelegate_(success);
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}

	private void OnFinishDPUp(GameObject obj)
	{
		UnityEngine.Object.Destroy(obj);
		if (this.onResultDelegate_ != null)
		{
			this.onResultDelegate_(true);
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}

	private void OnPostTweet(bool success, string errorStr)
	{
		// Stops the indicator started in OnClickOK before either outcome.
		GameContext.instance.stopIndicator();
		if (success)
		{
			this.OnSuccess();
		}
		else
		{
			this.OnError();
		}
	}
}
