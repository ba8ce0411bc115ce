// Stand-in for the Tenjin SDK: records and prints each call.
using System.Collections.Generic;
using UnityEngine;

public class Tenjin
{
	/// <summary>Every call made, in order, for tests to read.</summary>
	public static List<string> calls = new List<string>();
	private static Tenjin instance;

	private static void Record(string call)
	{
		calls.Add(call);
		Debug.Log("Tenjin: " + call);
	}

	public static Tenjin getInstance(string apiKey) { return instance ?? (instance = new Tenjin()); }
	public void Connect() { Record("Connect"); }
	public void SendEvent(string eventName) { Record("Event " + eventName); }

	public void Transaction(string productId, string currencyCode, int quantity, double unitPrice, string transactionId, string receipt, string signature)
	{
		Record(string.Format("Transaction {0} {1}{2} x{3}", productId, currencyCode, unitPrice, quantity));
	}
}
