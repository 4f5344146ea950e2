/*
 * Shows a blinking title and black shadow text whose wording and tint depend on m_type. callStart
 * fills both texts and records the start time, and callUpdate, which the owner calls each frame,
 * blinks the alpha. After m_appear_time seconds callUpdate hides both and marks the end. stop
 * hides at once, and resetStart clears both flags and starts again.
 */
using System;
using UnityEngine;

/// <summary>
/// ロケットスタート成功マン
/// </summary>
public class RocketStartManager : MonoBehaviour
{

	public Type		m_type;
	public string	m_text;

	/// <summary>
	/// 表示時間
	/// </summary>
	public float	m_appear_time	= 3;

	/// <summary>
	/// 開始時間
	/// </summary>
	float			m_time;

	/// <summary>
	/// 終了しているか
	/// </summary>
	bool			m_is_end;

	/// <summary>
	/// 開始しているか
	/// </summary>
	bool			m_is_start;

	/// <summary>
	/// 表示テキスト(タイトル)
	/// </summary>
	public SpriteText	m_title_comp;

	/// <summary>
	/// 表示テキスト(影)
	/// </summary>
	public SpriteText	m_shadow_comp;

	/// <summary>
	/// 開始しているか
	/// </summary>
	public bool isStart()
	{
		return m_is_start;
	}

	/// <summary>
	/// 終了しているか
	/// </summary>
	public bool isEnd()
	{
		return m_is_end;
	}

	public void resetStart()
	{
		m_is_end = false;
		m_is_start = false;
		callStart();
	}

	public void stop()
	{
		Color tmp_title = m_title_comp.Color;
		Color tmp_shadow = m_shadow_comp.Color;
		tmp_title.a = 0;
		tmp_shadow.a = 0;
		m_title_comp.Color = tmp_title;
		m_shadow_comp.Color = tmp_shadow;
		m_is_end = true;
		m_is_start = false;
	}

	/// <summary>
	/// 開始時の呼び出し
	/// </summary>
	public void callStart()
	{
		// A second call while running leaves the start time unchanged; resetStart clears the flag
		// first.
		if (m_is_start)
		{
			return;
		}

		Color tmp = Color.red;

		// 開始成功
		if (m_type == Type.Success)
		{
			m_text = "ロケットスタート成功";
			tmp.r = 1.0f;
			tmp.g = 1.0f;
			tmp.b = 0.8f;
		}
		// 開始失敗
		else if (m_type == Type.Failure)
		{
			m_text = "ロケットスタート失敗";
			tmp.r = 0.7f;
			tmp.g = 0.5f;
			tmp.b = 1f;
		}
		else if (m_type == Type.AssistWhip)
		{
			m_text = "タタケ";
			tmp.r = 1.0f;
			tmp.g = 0.0f;
			tmp.b = 0.3f;
		}

		m_title_comp.Text = m_text;
		m_title_comp.Color = tmp;
		m_shadow_comp.Text = m_text;
		m_shadow_comp.Color = Color.black;

		m_time = Time.time;
		m_is_start = true;
	}

	/// <summary>
	/// 更新時の呼び出し
	/// </summary>
	public void callUpdate()
	{
		if (m_is_end || !m_is_start)
		{
			return;
		}

		Color tmp_title = m_title_comp.Color;
		Color tmp_shadow = m_shadow_comp.Color;

		// 完全に消えるまでの時間以内
		if (Time.time - m_time < m_appear_time || m_appear_time < 0)
		{
			// 即座に点滅させる
			if (m_type == Type.Success || m_type == Type.AssistWhip)
			{
				// Floor(sin + 1) is 0 for negative sine and 1 otherwise, reaching 2 only at the
				// exact peak. This gives a hard on/off blink with a period of about 0.45 s.
				tmp_shadow.a = tmp_title.a = (float)Math.Floor(Math.Sin(Time.time * 14) + 1);
			}
			// ゆっくり点滅させる
			else
			{
				// (sin + 1) / 2 fades smoothly between 0 and 1 with a period of about 0.79 s.
				tmp_shadow.a = tmp_title.a = (float)(Math.Sin(Time.time * 8) + 1) / 2;
			}
		}
		else
		{
			m_is_end = true;
			tmp_title.a = tmp_shadow.a = 0;
		}

		m_title_comp.Color = tmp_title;
		m_shadow_comp.Color = tmp_shadow;
	}

	public enum Type
	{
		Success,
		Failure,
		AssistWhip,
	}
}
