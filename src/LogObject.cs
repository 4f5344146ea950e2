/*
 * The client's play log: each screen calls addEnterLog with its key as it opens. For each key and
 * each hour of the day (local time) the number of entries and the seconds spent there are kept in
 * PlayerPrefs; a screen's seconds are added when the next screen opens. The login's user data
 * request carries them (Scene_Boot.createGetUserDataReqPacket), and they start again from zero
 * once taken for it (clearLog). GetMacAddress gives the device's hardware address that the logs
 * are sent with.
 */
using System;
using System.Net.NetworkInformation;
using UnityEngine;

public class LogObject
{
	public enum LogPrefKey
	{
		LogTrainCenter,
		LogRaceSelect,
		LogRace,
		LogReview,
		LogFarm,
		LogFeed,
		LogShop,
		LogShopFeed,
		LogGatcha,
		LogGatchaFeed,
		LogFriend,
		LogTrainFriend,
		LogHorsesFriend,
		LogRaceWinsFriend,
		LogComm,
		Num,
	}

	private static bool entered_;
	private static LogPrefKey current_;
	private static DateTime enterTime_;

	public static void addEnterLog(LogPrefKey key)
	{
		DateTime now = DateTime.Now;
		if (entered_) {
			int hour = enterTime_.Hour;
			PlayerPrefs.SetInt(timerKey(current_, hour), getSeqTimer(current_, hour) + (int)(now - enterTime_).TotalSeconds);
		}
		PlayerPrefs.SetInt(countKey(key, now.Hour), getSeqCount(key, now.Hour) + 1);
		entered_ = true;
		current_ = key;
		enterTime_ = now;
	}

	public static int getSeqCount(LogPrefKey key, int hour)
	{
		return PlayerPrefs.GetInt(countKey(key, hour), 0);
	}

	public static int getSeqTimer(LogPrefKey key, int hour)
	{
		return PlayerPrefs.GetInt(timerKey(key, hour), 0);
	}

	/// Clears the counts and seconds that a request has taken.
	public static void clearLog()
	{
		for (int p = 0; p < (int)LogPrefKey.Num; ++p) {
			for (int hour = 0; hour < 24; ++hour) {
				PlayerPrefs.DeleteKey(countKey((LogPrefKey)p, hour));
				PlayerPrefs.DeleteKey(timerKey((LogPrefKey)p, hour));
			}
		}
	}

	private static string countKey(LogPrefKey key, int hour)
	{
		return key + "Count" + hour;
	}

	private static string timerKey(LogPrefKey key, int hour)
	{
		return key + "Sec" + hour;
	}

	/// The address of the first network interface that has one, as "XX:XX:XX:XX:XX:XX"; empty if none.
	public static string GetMacAddress()
	{
		try {
			foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces()) {
				byte[] bytes = nic.GetPhysicalAddress().GetAddressBytes();
				if (bytes.Length > 0) {
					return BitConverter.ToString(bytes).Replace('-', ':');
				}
			}
		} catch (NetworkInformationException) {
		}
		return string.Empty;
	}
}
