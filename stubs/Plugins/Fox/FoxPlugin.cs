// Stands in for the F.O.X analytics plug-in: FoxPlugin, whose calls send sessions, conversions, LTV and
// purchase events to the analytics service. Here each call is written to the log and nothing is sent.
using UnityEngine;

public static class FoxPlugin
{
	public static void sendConversion(string url)
	{
		Debug.Log("FoxPlugin.sendConversion " + url + " (not sent)");
	}

	public static void sendStartSession()
	{
		Debug.Log("FoxPlugin.sendStartSession (not sent)");
	}

	public static void sendEndSession()
	{
		Debug.Log("FoxPlugin.sendEndSession (not sent)");
	}

	public static void addParameter(string name, string value)
	{
		Debug.Log("FoxPlugin.addParameter " + name + "=" + value);
	}

	public static void sendLtv(int id, string userId)
	{
		Debug.Log("FoxPlugin.sendLtv " + id + " " + userId + " (not sent)");
	}

	public static void sendEventPurchase(string eventName, string action, string userId, string orderId, string sku,
		string itemName, double price, int quantity, string currency)
	{
		Debug.Log(string.Format("FoxPlugin.sendEventPurchase {0} {1} {2} {3} {4} {5} {6} {7} {8} (not sent)",
			eventName, action, userId, orderId, sku, itemName, price, quantity, currency));
	}
}
