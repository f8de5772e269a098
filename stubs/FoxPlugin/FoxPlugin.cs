// Stand-in for the FOX tracking SDK (FoxPlugin), as the game calls it: conversions, sessions, LTV points and
// purchase events. Nothing is sent anywhere; each call is written to standard output. Parameters added with
// addParameter go with the next sendLtv.
using System;
using System.Collections.Generic;

public static class FoxPlugin
{
	private static List<string> s_Parameters = new List<string>();

	public static void sendConversion(string url)
	{
		Console.WriteLine("FoxPlugin.sendConversion: " + url);
	}

	public static void sendStartSession()
	{
		Console.WriteLine("FoxPlugin.sendStartSession");
	}

	public static void addParameter(string name, string value)
	{
		s_Parameters.Add(name + "=" + value);
	}

	public static void sendLtv(int ltvId)
	{
		sendLtv(ltvId, null);
	}

	public static void sendLtv(int ltvId, string buid)
	{
		Console.WriteLine("FoxPlugin.sendLtv: " + ltvId + (buid != null ? " buid " + buid : "") + (s_Parameters.Count > 0 ? " " + string.Join("&", s_Parameters) : ""));
		s_Parameters.Clear();
	}

	public static void sendEventPurchase(string eventName, string action, string label, string orderId, string sku, string itemName, double price, int quantity, string currency)
	{
		Console.WriteLine("FoxPlugin.sendEventPurchase: " + eventName + " " + sku + " " + itemName + " " + price + " x" + quantity + " " + currency);
	}
}
