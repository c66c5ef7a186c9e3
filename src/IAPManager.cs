/*
 * Keeps each product's purchase as the PlayerPrefs int "IAP_" + product, set to 1 only when the
 * store reports a paid purchase. The unlock properties read that key on every access. Buy and
 * Restore both pass the store's results to OnPurchased.
 */
using UnityEngine;
using Billing;

/// <summary>
/// In-app purchases: asks the store for a product and keeps what was bought in PlayerPrefs.
/// </summary>
public class IAPManager
{
    public const string FullVersion = "fullversion";
    public const string AllFood = "allfood";
    public const string AllDecorations = "alldecorations";
    public const string NoAds = "noads";

    static IAPManager _mgr;

    public static IAPManager GetIAPMgr
    {
        get
        {
            if (_mgr == null)
                _mgr = new IAPManager();
            return _mgr;
        }
    }

    public bool _unLockAllVersion { get { return Owned(FullVersion); } }
    public bool _unLockAllFood { get { return Owned(AllFood); } }
    public bool _unLockAllDec { get { return Owned(AllDecorations); } }
    public bool _unLockNoAds { get { return Owned(NoAds); } }

    /// <summary>
    /// For example, "noads" reads the key "IAP_noads"; a missing key gives 0, which counts as not
    /// bought.
    /// </summary>
    static bool Owned(string product)
    {
        return PlayerPrefs.GetInt("IAP_" + product, 0) == 1;
    }

    public void BuyFullVersion() { Buy(FullVersion); }
    public void BuyAllFood() { Buy(AllFood); }
    public void BuyAllDecorations() { Buy(AllDecorations); }
    public void BuyNoAds() { Buy(NoAds); }

    void Buy(string product)
    {
        AppStore.Purchase(product, OnPurchased);
    }

    public void Restore()
    {
        AppStore.Restore((string[] products) =>
        {
            // Every product the store returns is recorded as paid.
            foreach (string p in products)
                OnPurchased(p, true);
        });
    }

    void OnPurchased(string product, bool paid)
    {
        GameMgr.Log("purchase " + product + ": " + paid);
        // An unpaid result is only logged and leaves the stored state unchanged.
        if (!paid)
            return;
        PlayerPrefs.SetInt("IAP_" + product, 1);
        PlayerPrefs.Save();
    }
}
