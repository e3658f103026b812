// Stand-in for the Android in-app billing plug-in (see README), written from the game's calls. It is not a store:
// every purchase is answered on a later frame as cancelled (unpaid). Only a test's own call to
// IABAndroidManager.answerNextPurchasePaid makes the next answer a paid one.
using System;
using System.Collections.Generic;
using UnityEngine;

public class IABAndroid
{
	public static void purchaseProduct(string productId)
	{
		Debug.Log("IABAndroid.purchaseProduct: " + productId);
		IABAndroidManager.requests.Enqueue(new KeyValuePair<string, int>(productId, Time.frameCount));
	}
}

public class IABAndroidManager : MonoBehaviour
{
	public static event Action<bool> billingSupportedEvent;
	public static event Action<string, string> purchaseSignatureVerifiedEvent;
	public static event Action<string> purchaseSucceededEvent;
	public static event Action<string> purchaseCancelledEvent;
	public static event Action<string> purchaseRefundedEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action transactionsRestoredEvent;
	public static event Action<string> transactionRestoreFailedEvent;

	internal static readonly Queue<KeyValuePair<string, int>> requests = new Queue<KeyValuePair<string, int>>();
	static bool nextPaid;

	/// <summary>For tests only: the next purchase is answered as paid.</summary>
	public static void answerNextPurchasePaid() { nextPaid = true; }

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	void Update()
	{
		while (requests.Count > 0 && requests.Peek().Value < Time.frameCount)
		{
			string productId = requests.Dequeue().Key;
			if (nextPaid)
			{
				nextPaid = false;
				if (purchaseSucceededEvent != null) purchaseSucceededEvent(productId);
			}
			else if (purchaseCancelledEvent != null) purchaseCancelledEvent(productId);
		}
	}
}
