/*
 * Formats a horse's race and win counts as a fixed-width string: update stores both counts in
 * preallocated Any slots and Format passes them to a shared builder.
 */
using System;

using UnityEngine;

public class StatusString {
	/// 定数
	public enum Type {
		RaceCount = 0,
		Num,
	};

	public enum Status {
		RaceCount = 0,
		WinCount,

		Num,
	};

	/// 変数
	private StringUtil.Any[] args_;

	/// コンストラクタ
	public StatusString()
	{
		args_ = new StringUtil.Any[(int)Status.Num];
		for (int i = 0; i < args_.Length; ++i) {
			args_[i] = new StringUtil.Any();
		}
	}

	/// 更新
	public void	update(_NetTask.HorseData data)
	{
		args_[(int)Status.RaceCount].set((int)data.mRaceCount);
		args_[(int)Status.WinCount].set((int)data.mWinCount);
	}

	/// フォーマットを取得
	public string Format()
	{
		GameStatic.TempStrBuilder.Length = 0;
		// Each Any prints through its ToString; {0,2} right-aligns to two characters, so 3 races
		// and 1 win become " 3戦 1勝".
		GameStatic.TempStrBuilder.AppendFormat("{0,2}戦{1,2}勝", args_);
		return GameStatic.TempStrBuilder.ToString();
	}
}
