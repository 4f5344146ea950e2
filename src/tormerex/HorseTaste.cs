/*
 * Maps each of the sixteen ID values to a food name by array position. Most neighbouring pairs
 * share a name, for example TASTE0 and TASTE1.
 */
using UnityEngine;

namespace tormerex {
public class HorseTaste {
  public enum ID {
    TASTE0,
    TASTE1,
    TASTE2,
    TASTE3,
    TASTE4,
    TASTE5,
    TASTE6,
    TASTE7,
    TASTE8,
    TASTE9,
    TASTE10,
    TASTE11,
    TASTE12,
    TASTE13,
    TASTE14,
    TASTE15,
  };

  public static readonly string[] Text = {
    "ニンジン",
    "ニンジン",
    "飼い葉",
    "飼い葉",
    "リンゴ",
    "リンゴ",
    "大根",
    "大根",
    "大豆",
    "大豆",
    "チーズ",
    "チーズ",
    "バナナ",
    "キノコ",
    "スイーツ",
    "にぼし",
  };

  /// <summary>
  /// The enum's ordinal is the array index, so TASTE12 gives "バナナ".
  /// </summary>
  public static string get(ID id) {
    return Text[(int)id];
  }
}
}
