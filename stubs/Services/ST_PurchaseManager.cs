// Stands in for the ST_PurchaseManager billing service: no store, so every purchase request fails unpaid.
using System;
using System.Collections.Generic;

public class ST_PurchaseManager {
	public static Action<string> PurchaseSucceededEvent;
	public static Action<string> PurchaseCancelledEvent;
	public static Action<string> PurchaseRefundedEvent;
	public static Action<string> PurchaseFailedEvent;
	public static Action<string> PurchaseRestoredEvent;
	public static Action RestoreTransactionSucceededEvent;
	public static Action RestoreTransactionFailedEvent;
	static ST_PurchaseManager mInstance;
	// The registered products, for the host to read back.
	public readonly List<string> consumableIDs = new List<string>();
	public readonly List<string> nonConsumableIDs = new List<string>();
	bool mEnabled;

	public static ST_PurchaseManager GetInstance() {
		if (mInstance == null) mInstance = new ST_PurchaseManager();
		return mInstance;
	}

	public void SetEnabled(bool enabled) {
		mEnabled = enabled;
	}

	public bool IsPurchase() {
		return false;
	}

	public bool IsPurchasingProcess() {
		return false;
	}

	// While enabled, the request ends in the failed event.
	public bool RequestPurchase(string productID) {
		if (mEnabled && PurchaseFailedEvent != null) PurchaseFailedEvent(productID);
		return false;
	}

	public bool RegisterProductBegin() {
		consumableIDs.Clear();
		nonConsumableIDs.Clear();
		return true;
	}

	public void RegisterProduct_Consumable(string productID) {
		consumableIDs.Add(productID);
	}

	public void RegisterProduct_NonConsumable(string productID) {
		nonConsumableIDs.Add(productID);
	}

	public void RegisterProductEnd() {
	}

	// For tests only: reports a completed purchase of productID.
	public void SimulatePurchaseForTest(string productID) {
		if (PurchaseSucceededEvent != null) PurchaseSucceededEvent(productID);
	}
}
