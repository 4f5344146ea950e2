/*
 * Collects a room code: Start wires button sounds and delegates, set seeds the field and callback,
 * and each commit upper-cases the text and enables OK only for a valid code while isEnableButtonOK
 * is true. OK stores the code for getRoomCode before calling back.
 */
using UnityEngine;
using System;

public class ClubRoomID : MonoBehaviour {
	public UIButton buttonClose_;
	public UIButton buttonOK_;
	public UITextField textField_;
	
	private CommonDialog.OnClickButton onClickDelegate_;
	
	private string code_ = null;
	
	private bool isEnableButtonOK = false;
	
	public string getRoomCode() {
		return this.code_;
	}
	
	/// <summary>
	/// Enables OK for any non-empty code without validating it or checking isEnableButtonOK; the
	/// next commit or flag change recomputes the button state.
	/// </summary>
	public void set(string code, CommonDialog.OnClickButton onClickDelegate) {
		textField_.Text = code;
		this.onClickDelegate_ = onClickDelegate;
		if (string.IsNullOrEmpty(code)) {
			ObjectUtil.enableButton(false, this.buttonOK_);
		} else {
			ObjectUtil.enableButton(true, this.buttonOK_);
		}
	}
	
	// Use this for initialization
	void Start () {
		GameContext gameContext = GameContext.instance;
		AudioDB audioDB = gameContext.mAudioDB;
		buttonClose_.soundOnClick = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.window_close_a);
		buttonOK_.soundOnClick = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);
		buttonClose_.SetValueChangedDelegate(onClickClose);
		buttonOK_.SetValueChangedDelegate(onClickOK);
		textField_.SetCommitDelegate(onCommitTextField);
		
	}
	
	private void onClickClose(IUIObject obj) {
		if (this.onClickDelegate_ != null) {
			this.onClickDelegate_(this.gameObject, (int)CommonDialog.Return.Cancel);
		}
	}
	/// <summary>
	/// Validates again at click time, so an invalid code never reaches code_ or the callback.
	/// </summary>
	private void onClickOK(IUIObject obj) {
		string code = this.textField_.Text.ToUpper();
		if (string.IsNullOrEmpty(code) || !DOCMNetClient.isValid(code)) {
			return;
		}
		this.code_ = code;
		if (this.onClickDelegate_ != null) {
			this.onClickDelegate_(this.gameObject, (int)CommonDialog.Return.OK);
		}
	}
	/// <summary>
	/// Also called with null from setEnableButtonOK, so control is never read.
	/// </summary>
	private void onCommitTextField(IKeyFocusable control) {
		string rtext = this.textField_.Text.ToUpper();
		if (rtext != null) {
			rtext = rtext.ToUpper();
			this.textField_.Text = rtext;
		}
		if (string.IsNullOrEmpty(rtext) || !DOCMNetClient.isValid(rtext) || !this.isEnableButtonOK) {
			ObjectUtil.enableButton(false, this.buttonOK_);
		} else {
			ObjectUtil.enableButton(true, this.buttonOK_);
		}
	}
	
	public void setEnableButtonOK(bool enable) {
		// Recomputes the button only when the flag actually changes.
		if (enable != this.isEnableButtonOK) {
			this.isEnableButtonOK = enable;
			this.onCommitTextField(null);
		}
	}
}
