// Stand-in for the Google Analytics plug-in (GoogleAnalyticsV4): sends nothing; each call is kept as one
// readable line in `calls` (for the player and tests).
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
	public static GoogleAnalyticsV4 instance;

	public readonly List<string> calls = new List<string>();

	void Awake()
	{
		instance = this;
	}

	public void StartSession()
	{
		calls.Add("StartSession");
	}

	public void StopSession()
	{
		calls.Add("StopSession");
	}

	public void LogScreen(string title)
	{
		calls.Add("LogScreen " + title);
	}

	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
	{
		Add("LogEvent", eventCategory, eventAction, eventLabel, value);
	}

	public void LogItem(string transID, string name, string sku, string category, double price, long quantity, string currencyCode)
	{
		Add("LogItem", transID, name, sku, category, price, quantity, currencyCode);
	}

	public void LogTransaction(string transID, string affiliation, double revenue, double tax, double shipping, string currencyCode)
	{
		Add("LogTransaction", transID, affiliation, revenue, tax, shipping, currencyCode);
	}

	private void Add(string call, params object[] args)
	{
		string[] s = new string[args.Length];
		for (int i = 0; i < args.Length; i++) {
			s[i] = System.Convert.ToString(args[i], CultureInfo.InvariantCulture);
		}
		calls.Add(call + " " + string.Join(",", s));
	}
}
