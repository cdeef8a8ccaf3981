/*
 * Holds the configured product catalog and turns store purchase results into on-screen messages.
 * At Start, each product in List is registered with ST_PurchaseManager as consumable or
 * non-consumable. Each purchase callback queues a record of product ID and state, saves it, and
 * then tries to show it. Update keeps retrying while the queue is not empty. OpenPurchaseDialog
 * handles one record per call: it credits gem products on success and shows a localized popup, and
 * the queue survives restarts through the numbered entries written by Save and read back by Load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Product : ST_IIdentifiable<string>
{
    /// <summary>
    /// ID keys the product map and is passed to the store both when registering and when requesting
    /// a purchase.
    /// </summary>
    public string ID;
    public ProductType Type;
    /// <summary>
    /// Amount added to the user's coins when a Gem product purchase succeeds.
    /// </summary>
    public int Count;
    public bool IsConsumable;

    public string GetID()
    {
        return ID;
    }

    public string GetName()
    {
        return Products.GetName(ID);
    }
}

public class Products : ST_XMLSingleton<Products>, ST_ISaveLoad
{
    /// <summary>
    /// The ID is a string, so the {0:000} specifier has no effect: ID 5 becomes Product_Name_5.
    /// </summary>
    private const string NAME_FORMAT = "Product_Name_{0:000}";

    [Serializable]
    private class ProductDictionary : ST_IdentifiableMap<string, Product>
    { 
        public ProductDictionary(Product[] iList, string iInvalidID) : base(iList, iInvalidID)
        {
        }
    }

    [Serializable]
    private class Purchase
    {
        public string ProductID;
        public string State;
    }

    [Serializable]
    private class PurchaseQueue : Queue<Products.Purchase>
    {
    }

    // - Config
	public Product[] List;
    
    // - Runtime
    private ProductDictionary mProductMap;
    /// <summary>
    /// Pending purchase results in arrival order. Each one is removed as soon as OpenPurchaseDialog
    /// takes it.
    /// </summary>
    private PurchaseQueue mPurchases;
    /// <summary>
    /// OpenPurchaseDialog proceeds only when both flags are true. Initialize sets the openable flag
    /// through SetOpenableDialog and the other one directly.
    /// </summary>
    private bool mIsOpenableDialog;
    private bool mIsOpenDialog;

    /// <summary>
    /// Set while a purchase popup is shown and cleared by its close callback.
    /// </summary>
    private bool mIsBootPurchaseDialog;

    // - ST_ISaveLoad
    private const string KEY = "PRODUCT";
	
    private const string KEY_PURCHASE_COUNT = "PurchaseCount";
    /// <summary>
    /// Index 0 gives Purchase_000 and index 12 gives Purchase_012.
    /// </summary>
    private const string FORMAT_PURCHASE_PREFIX = "Purchase_{0:000}";

    private const string KEY_PRODUCT_ID = "ID";
    private const string KEY_STATE = "State";

    private const string PURCHASE_STATE_SUCCEEDED = "Succeeded";
    private const string PURCHASE_STATE_CANCELLED = "Cancelled";
    private const string PURCHASE_STATE_REFUNDED = "Refunded";
    private const string PURCHASE_STATE_FAILED = "Failed";
    private const string PURCHASE_STATE_RESTORED = "Restored";
    private const string PURCHASE_STATE_RESTORE_SUCCEEDED = "RestoredSucceeded";
    private const string PURCHASE_STATE_RESTORE_FAILED = "RestoredFailed";

    void ST_ISaveLoad.Load(ST_GameData iGameData)
    {
        // A missing count means there are no saved purchases. EnqueuePurchase drops any entry that
        // lacks an ID or a state.
        int iPurchaseCount = iGameData.GetInt(KEY_PURCHASE_COUNT, 0);
        for (int iIndex = 0; iIndex < iPurchaseCount; ++iIndex)
        {
            string iPurchaseKey = string.Format(FORMAT_PURCHASE_PREFIX, iIndex);

            EnqueuePurchase(
                iGameData.GetString(iPurchaseKey, KEY_PRODUCT_ID, null),
                iGameData.GetString(iPurchaseKey, KEY_STATE, null)
                );
        }
    }

    void ST_ISaveLoad.Save(ST_GameData iGameData)
    {
        // Entries are written in queue order under consecutive indexes. The stored count limits
        // how many Load reads back.
        iGameData.SetInt(KEY_PURCHASE_COUNT, mPurchases.Count);

        int iIndex = 0;
        foreach (Purchase iPurchase in mPurchases)
        {
            string iPurchaseKey = string.Format(FORMAT_PURCHASE_PREFIX, iIndex);

            iGameData.SetString(iPurchaseKey, KEY_PRODUCT_ID, iPurchase.ProductID);
            iGameData.SetString(iPurchaseKey, KEY_STATE, iPurchase.State);

            iIndex += 1;
        }
    }

    void ST_ISaveLoad.ResetBegin(ST_GameData iGameData)
    {
        // NoPrcoess
    }

    void ST_ISaveLoad.ResetEnd(ST_GameData iGameData)
    {
        // NoPrcoess
    }

    // - 데이터 접근자

    public Product[] GetProducts()
    {
        return this.List;
    }

    public Product GetProduct(string iID)
    {
        // Returns null for an ID that is not in the catalog.
        return mProductMap.ContainsKey(iID) ? mProductMap[iID] : null;
    }

    public bool IsPurchase()
    {
        return ST_PurchaseManager.GetInstance().IsPurchase();
    }

    public bool IsPurchaseProcess()
    {
        return ST_PurchaseManager.GetInstance().IsPurchasingProcess();
    }

    public void SetOpenableDialog(bool iIs)
    {
        this.mIsOpenableDialog = iIs;
    }

    public bool IsOpenableDialog()
    {
        return mIsOpenableDialog;
    }

    public static string GetName(string iID)
    {
		// Looks up the localized name whose key is built from NAME_FORMAT.
		return Localization.instance.Get(string.Format(Products.NAME_FORMAT, iID));
    }
    
    public static bool RequestPurchase(string iProductID)
    {
        return ST_PurchaseManager.GetInstance().RequestPurchase(iProductID);
    }

    // - 초기화
	protected override void Initialize()
    {
        // Builds the catalog map and subscribes to every store result. OnDestroy removes the same
        // handlers.
        mProductMap = new ProductDictionary(List, string.Empty);
        mPurchases = new PurchaseQueue();
        mIsOpenableDialog = false;
        mIsOpenDialog = true;

        ST_PurchaseManager.PurchaseSucceededEvent += OnPurchaseSucceeded;
        ST_PurchaseManager.PurchaseCancelledEvent += OnPurchaseCancelled;
        ST_PurchaseManager.PurchaseRefundedEvent += OnPurchaseRefunded;
        ST_PurchaseManager.PurchaseFailedEvent += OnPurchaseFailed;
        ST_PurchaseManager.PurchaseRestoredEvent += OnPurchaseRestored;
        ST_PurchaseManager.RestoreTransactionSucceededEvent += OnRestoreTransactionSucceeded;
        ST_PurchaseManager.RestoreTransactionFailedEvent += OnRestoreTransactionFailed;
        ST_PurchaseManager.GetInstance().SetEnabled(true);

        SetOpenableDialog(true);
    }

    void Start()
    {
        ST_PurchaseManager iPurchaseManager = ST_PurchaseManager.GetInstance();
        // Products are registered only if the purchase manager accepts a registration session,
        // which RegisterProductEnd then closes.
        if (iPurchaseManager.RegisterProductBegin())
        {
            foreach (Product iProduct in this.GetProducts())
            {
                if (iProduct.IsConsumable == true)
                {
                    iPurchaseManager.RegisterProduct_Consumable(iProduct.ID);
                }
                else
                {
                    iPurchaseManager.RegisterProduct_NonConsumable(iProduct.ID);
                }
            }

            iPurchaseManager.RegisterProductEnd();
        }
    }

    // - Unity
    void OnDestroy()
    {
        // Only the live singleton disables the purchase manager and unsubscribes, so destroying a
        // duplicate instance leaves both untouched.
        if (GetInstance() != this) return;
        
        if (ST_PurchaseManager.GetInstance() != null)
        {
            ST_PurchaseManager.GetInstance().SetEnabled(false);
        }

        ST_PurchaseManager.PurchaseSucceededEvent -= OnPurchaseSucceeded;
        ST_PurchaseManager.PurchaseCancelledEvent -= OnPurchaseCancelled;
        ST_PurchaseManager.PurchaseRefundedEvent -= OnPurchaseRefunded;
        ST_PurchaseManager.PurchaseFailedEvent -= OnPurchaseFailed;
        ST_PurchaseManager.PurchaseRestoredEvent -= OnPurchaseRestored;
        ST_PurchaseManager.RestoreTransactionSucceededEvent -= OnRestoreTransactionSucceeded;
        ST_PurchaseManager.RestoreTransactionFailedEvent -= OnRestoreTransactionFailed;
    }

    // - 구매
    private void OnPurchaseSucceeded(string iProductID)
    {
        Debug.Log("OnPurchaseSucceeded");

        // The result is queued and saved before the popup is tried, so it is kept even when the
        // popup cannot open yet.
        EnqueuePurchase(iProductID, PURCHASE_STATE_SUCCEEDED);

        ST_GameData.GetInstance().Save(KEY);

        this.OpenPurchaseDialog();
    }

    private void OnPurchaseCancelled(string iProductID)
    {
        Debug.Log("OnPurchaseCancelled");

        EnqueuePurchase(iProductID, PURCHASE_STATE_CANCELLED);

        ST_GameData.GetInstance().Save(KEY);

        this.OpenPurchaseDialog();
    }

    private void OnPurchaseRefunded(string iProductID)
    {
        Debug.Log("OnPurchaseRefunded");

        EnqueuePurchase(iProductID, PURCHASE_STATE_REFUNDED);

        ST_GameData.GetInstance().Save(KEY);

        this.OpenPurchaseDialog();
    }

    private void OnPurchaseFailed(string iProductID)
    {
        Debug.Log("OnPurchaseFailed");

        EnqueuePurchase(iProductID, PURCHASE_STATE_FAILED);

        ST_GameData.GetInstance().Save(KEY);

        this.OpenPurchaseDialog();
    }

    private void OnPurchaseRestored(string iProductID)
    {
        EnqueuePurchase(iProductID, PURCHASE_STATE_RESTORED);

        ST_GameData.GetInstance().Save(KEY);

        this.OpenPurchaseDialog();
    }

    private void OnRestoreTransactionSucceeded()
    {
        // Restore outcomes use an empty ID so they pass the null check in EnqueuePurchase and need
        // no catalog entry.
        EnqueuePurchase(string.Empty, PURCHASE_STATE_RESTORE_SUCCEEDED);

        ST_GameData.GetInstance().Save(KEY);

        this.OpenPurchaseDialog();
    }

    private void OnRestoreTransactionFailed()
    {
        EnqueuePurchase(string.Empty, PURCHASE_STATE_RESTORE_FAILED);

        ST_GameData.GetInstance().Save(KEY);

        this.OpenPurchaseDialog();
    }

    private void EnqueuePurchase(string iProductID, string iState)
    {
        // Null fields, such as those from incomplete saved entries, are skipped.
        if (iProductID == null || iState == null) return;

        Purchase iPurchase = new Purchase();
        iPurchase.ProductID = iProductID;
        iPurchase.State = iState;

        mPurchases.Enqueue(iPurchase);
    }

    private void OpenPurchaseDialog()
    {
        Debug.Log("OpenPurchaseDialog");

        if (!mIsOpenableDialog) return;
        Debug.Log("OpenPurchaseDialog AAAAAAAAAAAAAAAAAA");

        if (!mIsOpenDialog) return;
        Debug.Log("OpenPurchaseDialog BBBBBBBBBBBBBBBBBB");

        // Shows one record per call. Update calls this again on later frames until the queue is
        // empty.
        if (mPurchases.Count == 0) return;

        Purchase iPurchase = mPurchases.Dequeue();
        Product iProduct = null;

        Debug.Log(iPurchase);

        if (iPurchase.State == PURCHASE_STATE_RESTORE_SUCCEEDED)
        {
        }
        else if (iPurchase.State == PURCHASE_STATE_RESTORE_FAILED)
        {
        }
        else
        {
            iProduct = this.GetProduct(iPurchase.ProductID);
            // The record for an unknown product has already been dequeued, so it is discarded
            // without a popup.
            if (iProduct == null) return;

            if (iPurchase.State == PURCHASE_STATE_SUCCEEDED)
            {
                // Only a succeeded purchase grants anything. Refunded, cancelled, failed and
                // restored records just show their message.
                this.PurchaseComplete(iPurchase.ProductID);
            }
            else if (iPurchase.State == PURCHASE_STATE_REFUNDED)
            {
            }
        }
        
        // Saving after the dequeue removes the shown record from the stored queue.
        ST_GameData.GetInstance().Save();

        // The message key is chosen by state, for example Products_PurchaseMessage_Succeeded. When
        // a product was found, the message is formatted with its localized name.
        string iMessage = Localization.instance.Get("Products_PurchaseMessage_" + iPurchase.State);
        if (iProduct != null) iMessage = string.Format(iMessage, iProduct.GetName());

		UiPanelManager.instance.ShowPopupMessagePanelForPurchase(iMessage, this.gameObject, true, "OnClosePurchaseDialog");

        mIsBootPurchaseDialog = true;
    }

    private void OnClosePurchaseDialog(bool bYes)
    {
        mIsBootPurchaseDialog = false;
    }

    private void PurchaseComplete(string iProductID)
    {
        Product iProduct = this.GetProduct(iProductID);
        if (iProduct == null) return;

        // Only Gem products are credited; other types add nothing here.
        if (iProduct.Type == ProductType.Gem)
        {
            UserInfoManager.instance.AddUserCoin(iProduct.Count);
        }
    }

    void Update()
    {
        // While either dialog flag is false, records stay queued and are shown once both flags are
        // true.
        if (mPurchases.Count > 0)
        {
            OpenPurchaseDialog();
        }
    }
}
