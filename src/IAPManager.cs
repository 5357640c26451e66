/*
 * Runs store purchases and restores as coroutines on the game controller, but only if the device
 * is online. Each request waits one frame, clears the shared inProcess flag, then asks the store
 * and calls success or fail. A bought or restored remove-ads product turns ads off in the save and
 * saves at once. WaitTimeout is separate: a caller can start it next to a request to run its own
 * fallback after ten seconds.
 */
using System;
using System.Collections;
using UnityEngine;

// In-app purchases through the store; requests answer on the next frame.
public static class IAPManager {

    public static string removeAds = "removeads";
    /// <summary>
    /// Set when a request starts and cleared one frame later, before the store is asked.
    /// </summary>
    public static bool inProcess;

    private const string productPrefix = "com.example.game.";
    private const float timeout = 10f;

    /// <summary>
    /// Store ids are the fixed prefix plus a short id, so removeAds becomes the prefix followed by
    /// "removeads".
    /// </summary>
    public static string getFullProductID(string productID) {
        return productPrefix + productID;
    }

    public static bool IsConnected(string url) {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    // False when offline: the request is not started.
    public static bool purchaseRemoveAds(Action<string> success, Action fail) {
        if (!IsConnected(SaveManager.rateURL)) {
            return false;
        }
        inProcess = true;
        GameController.Instance.StartCoroutine(Purchase(getFullProductID(removeAds), success, fail));
        return true;
    }

    public static bool restorePurchases(Action<string> success, Action fail) {
        if (!IsConnected(SaveManager.rateURL)) {
            return false;
        }
        inProcess = true;
        GameController.Instance.StartCoroutine(Restore(success, fail));
        return true;
    }

    private static IEnumerator Purchase(string productID, Action<string> success, Action fail) {
        yield return null;
        inProcess = false;
        // The store's answer decides the callback. Bought runs before success, so the save is
        // already updated when success runs.
        if (Billing.Store.Purchase(productID)) {
            Bought(productID);
            success(productID);
        } else {
            fail();
        }
    }

    // success runs once per restored product.
    private static IEnumerator Restore(Action<string> success, Action fail) {
        yield return null;
        inProcess = false;
        var restored = Billing.Store.Restore();
        // With nothing restored, fail runs and the loop below does nothing.
        if (restored.Count == 0) {
            fail();
        }
        foreach (string productID in restored) {
            Bought(productID);
            success(productID);
        }
    }

    private static void Bought(string productID) {
        // Only the remove-ads id changes the save; other ids still reach success.
        if (productID == getFullProductID(removeAds)) {
            SaveManager.playersDataSave.ShowAds = false;
            SaveManager.Instance.playersData.SaveData();
        }
    }

    // Runs the action after the store's timeout whether or not the request has answered.
    public static IEnumerator WaitTimeout(Action timeoutAction) {
        yield return new WaitForSeconds(timeout);
        timeoutAction();
    }
}
