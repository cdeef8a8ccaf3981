// Stands in for the ST_PurchaseManager billing service: no store, so every purchase request fails unpaid.
using System;

public class ST_PurchaseManager {
	public static event Action<string> PurchaseSucceededEvent;
	public static event Action<string> PurchaseCancelledEvent;
	public static event Action<string> PurchaseRefundedEvent;
	public static event Action<string> PurchaseFailedEvent;
	public static event Action<string> PurchaseRestoredEvent;
	public static event Action RestoreTransactionSucceededEvent;
	public static event Action RestoreTransactionFailedEvent;
	static ST_PurchaseManager mInstance;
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
		return true;
	}

	public void RegisterProduct_Consumable(string productID) {
	}

	public void RegisterProduct_NonConsumable(string productID) {
	}

	public void RegisterProductEnd() {
	}

	// For tests only: reports a completed purchase of productID.
	public void SimulatePurchaseForTest(string productID) {
		if (PurchaseSucceededEvent != null) PurchaseSucceededEvent(productID);
	}
}
