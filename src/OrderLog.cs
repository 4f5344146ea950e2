/*
 * The player's own order of a horse list, as the unique ids of the horses from first to last.
 * order puts a list into that order: the logged horses first, in the logged order, then the rest
 * in the order they came. The active horses' order is kept for the run; the retired horses' order
 * is saved per farm in PlayerPrefs.
 */
using System;
using System.Text;
using UnityEngine;

using _NetTask;

public class OrderLog
{
	public delegate int SearchFunc<T>(int num, T[] elements, ulong value);

	private const string RetireKey = "RetireOrder";

	public uint num_;
	public ulong[] entries_ = new ulong[0];

	/// entries sorted with cmp, in which search finds an id, or -1.
	public T[] order<T>(T[] entries, int num, Sort.CmpFunc<T> cmp, SearchFunc<T> search)
	{
		T[] sorted = new T[num];
		Array.Copy(entries, sorted, num);
		Sort.introsort(sorted, num, cmp);
		bool[] used = new bool[num];
		T[] ret = new T[num];
		int n = 0;
		for (uint i = 0; i < num_ && i < entries_.Length; ++i) {
			int index = search(num, sorted, entries_[i]);
			if (0 <= index && !used[index]) {
				used[index] = true;
				ret[n++] = sorted[index];
			}
		}
		for (int i = 0; i < num; ++i) {
			int index = Array.IndexOf(sorted, entries[i]);
			if (!used[index]) {
				used[index] = true;
				ret[n++] = entries[i];
			}
		}
		return ret;
	}

	public T[] order<T>(T[] horses, int num) where T : HorseData
	{
		return order<T>(horses, num, cmpUniqueID<T>, searchUniqueID<T>);
	}

	private static bool cmpUniqueID<T>(T v0, T v1) where T : HorseData
	{
		return v0.mUniqueID < v1.mUniqueID;
	}

	private static int searchUniqueID<T>(int num, T[] elements, ulong value) where T : HorseData
	{
		int lo = 0;
		int hi = num;
		while (lo < hi) {
			int mid = (lo + hi) >> 1;
			if (elements[mid].mUniqueID < value) {
				lo = mid + 1;
			} else {
				hi = mid;
			}
		}
		return (lo < num && elements[lo].mUniqueID == value) ? lo : -1;
	}

	public void loadRetire(int farmId)
	{
		string text = PlayerPrefs.GetString(RetireKey + farmId, string.Empty);
		string[] ids = text.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
		entries_ = new ulong[ids.Length];
		num_ = 0;
		foreach (string id in ids) {
			if (ulong.TryParse(id, out entries_[num_])) {
				++num_;
			}
		}
	}

	public void saveRetire(int farmId)
	{
		StringBuilder sb = new StringBuilder();
		for (uint i = 0; i < num_ && i < entries_.Length; ++i) {
			if (0 < i) {
				sb.Append(',');
			}
			sb.Append(entries_[i]);
		}
		PlayerPrefs.SetString(RetireKey + farmId, sb.ToString());
		PlayerPrefs.Save();
	}
}
