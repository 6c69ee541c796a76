using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Analytics events; each goes to the log as one line.
/// </summary>
public static class Analitics
{
	public static void SendEvent(string eventName, Dictionary<string, object> parameters = null)
	{
		string args = parameters == null ? string.Empty
			: string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value).ToArray());
		Debug.Log("Analitics: " + eventName + " {" + args + "}");
	}

	public static void Transaction(string productId, string price, string currency)
	{
		Debug.Log("Analitics: transaction " + productId + " " + price + " " + currency);
	}
}
