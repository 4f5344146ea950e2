/*
 * Keeps a client-to-server clock offset and derives Unix-second values and daily reload times from
 * it. setServerTime stores the difference between the server's Unix seconds and the local UTC
 * clock. UTCNow, SpanFromNow and the reload helpers apply that offset, which stays zero until
 * setServerTime runs.
 */
using System;
using UnityEngine;

public class DOCMTimeUtil
{
	private const int ReloadHour = 20;

	private const int ReloadVsDataHour = 15;

	private static DateTime unixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	private static ulong ServerTime = 0uL;

	public static TimeSpan clientServerTimeSpan = new TimeSpan(0L);

	private static readonly DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	public static DateTime fromUTC(ulong utc)
	{
		return unixEpoch.AddSeconds(utc).ToLocalTime();
	}

	public static ulong UTCToSec(DateTime now)
	{
		return (ulong)(now - unixEpoch).TotalSeconds;
	}

	public static ulong UTCToMilliSec(DateTime now)
	{
		return (ulong)(now - unixEpoch).TotalMilliseconds;
	}

	public static ulong UTCToSecNow()
	{
		return UTCToSec(UTCNow());
	}

	public static DateTime getLocalNow()
	{
		return UTCNow().ToLocalTime();
	}

	public static TimeSpan SpanFromNow(DateTime to)
	{
		return to - DateTime.UtcNow - clientServerTimeSpan;
	}

	public static void setServerTime(ulong serverTime)
	{
		ServerTime = serverTime;
		// Offset = server instant minus client UTC now. For example, a server 60 s ahead gives +60
		// s, which UTCNow then adds.
		clientServerTimeSpan = unixEpoch.AddSeconds(serverTime) - DateTime.UtcNow;
	}

	public static DateTime UTCNow()
	{
		return DateTime.UtcNow + clientServerTimeSpan;
	}

	public static TimeSpan GetServerTimeSpan()
	{
		return clientServerTimeSpan;
	}

	public static DateTime UTCNow_utc()
	{
		return DateTime.UtcNow;
	}

	/// <summary>
	/// Hours are checked on the offset UTC clock: before 20:00 the result is today at 20:00,
	/// otherwise tomorrow. Minutes are random in 0–9 and seconds in 0–49, since Unity's integer
	/// Random.Range excludes its upper bound. For example, 21:30 gives a time such as next day
	/// 20:07:33.
	/// </summary>
	public static DateTime UTCNextReloadTime()
	{
		DateTime dateTime = UTCNow();
		DateTime result;
		if (dateTime.Hour < ReloadHour)
		{
			result = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, ReloadHour, UnityEngine.Random.Range(0, 10), UnityEngine.Random.Range(0, 50));
		}
		else
		{
			dateTime = dateTime.AddDays(1.0);
			result = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, ReloadHour, UnityEngine.Random.Range(0, 10), UnityEngine.Random.Range(0, 50));
		}
		return result;
	}

	/// <summary>
	/// Before 15:00 the result is today 15:00:00; from 15:00 on it is tomorrow 15:05:00. For
	/// example, 16:10 gives next day 15:05.
	/// </summary>
	public static DateTime UTCNextVsDataReloadTime()
	{
		DateTime dateTime = UTCNow();
		DateTime result;
		if (dateTime.Hour < ReloadVsDataHour)
		{
			result = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, ReloadVsDataHour, 0, 0);
		}
		else
		{
			dateTime = dateTime.AddDays(1.0);
			result = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, ReloadVsDataHour, 5, 0);
		}
		return result;
	}

	public static DateTime UTCResetReloadTime(DateTime oldTime)
	{
		DateTime dateTime = UTCNow();
		DateTime result;
		// Replaces the stored time with now only when it lies at least about 0.99 day (roughly 23
		// h 46 min) ahead. Past or nearer times are kept.
		if (dateTime < oldTime)
		{
			if ((oldTime - dateTime).TotalDays >= 0.99000000953674316)
			{
				result = dateTime;
				return result;
			}
		}
		result = oldTime;
		return result;
	}

	public static ulong FromDateTime(DateTime dateTime)
	{
		// ToUniversalTime converts Local and Unspecified values before subtracting, unlike
		// UTCToSec, which uses the DateTime as given.
		return (ulong)(dateTime.ToUniversalTime() - UNIX_EPOCH).TotalSeconds;
	}

	public static DateTime FromUnixTime(ulong unixTime)
	{
		return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(unixTime).ToLocalTime();
	}
}
