/*
 * Fills one chat line's name, posting time and text labels, turning a null or empty string into an
 * empty string.
 */
using UnityEngine;
using System;

public class ClubChatEntry : MonoBehaviour
{
	public SpriteText	name_;				//名前
	public SpriteText	date_;				//投稿日時
	public SpriteText	text_;				//テキスト
	
	public void set(ulong date, string name, string text)
	{
		this.name_.Text		= string.IsNullOrEmpty(name) ? string.Empty : name;
		
		DateTime dt = DOCMTimeUtil.fromUTC(date);
		// Converted from UTC by DOCMTimeUtil.fromUTC, then shown as year/month/day hour:minute.
		this.date_.Text		= dt.ToString("yyyy/MM/dd HH:mm");
		
		this.text_.Text		= string.IsNullOrEmpty(text) ? string.Empty : text;
	}
	
	public void set(string name, string text)
	{
		this.name_.Text		= string.IsNullOrEmpty(name) ? string.Empty : name;
		
		// This overload has no time, so its label is hidden.
		this.date_.gameObject.SetActive(false);
		
		this.text_.Text		= string.IsNullOrEmpty(text) ? string.Empty : text;
	}
}
