/*
 * Tests the shop, rate-us, mini-store and tips popups by calling their button handlers and then
 * advancing time with FrameDriver.Run, so that tweens and delayed closes play out. Popups.New
 * resets the engine and the static GameMgr flags. It registers the three prefabs under the paths
 * the game loads them from and builds the MaskCanvas, whose child 0 is the mask the popups show
 * and hide. Purchases succeed only for product ids first passed to AppStore.GrantPurchase, and the
 * tests read the outcome from the IAPManager flags and the tip texts. Every test class derives
 * from NoErrorLogs, so an error logged in any frame fails the test.
 */
using Billing;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The popup prefabs loaded by path and the "MaskCanvas" with its mask as child 0, as the scenes hold them.</summary>
public static class Popups
{
    /// <summary>A fresh engine and game state, the mask canvas (returned) and the Shop, RateUs and MiniStore prefabs.</summary>
    public static Transform New()
    {
        // Scene.Reset does not touch the static GameMgr fields, so they are cleared by hand. Each
        // test then starts with no popup marked as loaded, no rate-us count and no current scene.
        Scene.Reset();
        GameMgr.isShopLoad = GameMgr.isRateUsLoad = GameMgr.isMiniStoreLoad = GameMgr.btnProtect = false;
        GameMgr.selectPageAds = GameMgr._showHomePageBlack = GameMgr._homePageMoudle = false;
        GameMgr.rateUsCount = 0;
        GameMgr.curScene = null;
        // Build fills public object fields such as tips with new children, and Tips then adds the
        // bg and text children under them.
        ShopManager shop = Scene.Build<ShopManager>("Shop");
        Tips(shop.tips);
        // Registering the built objects under these paths lets GameMgr.LoadShop, LoadRateUs and
        // the mini-store open on LockItem find them without real assets.
        FrameDriver.SetResource(GameMgr.shopPath, shop.gameObject);
        FrameDriver.SetResource(GameMgr.rateUsPath, Scene.Build<RateUSManager>("RateUs").gameObject);
        MiniStoreMgr store = Scene.Build<MiniStoreMgr>("MiniStore");
        Tips(store.tips);
        FrameDriver.SetResource(LockItem.miniStorePath, store.gameObject);
        return MaskCanvas();
    }

    /// <summary>The scene's "MaskCanvas" with its hidden mask as child 0.</summary>
    public static Transform MaskCanvas()
    {
        // Mask finds this canvas by its exact name, and the mask starts inactive, matching the
        // closed state the tests check for.
        Transform canvas = new GameObject("MaskCanvas").transform;
        GameObject mask = new GameObject("mask");
        mask.transform.SetParent(canvas, false);
        mask.SetActive(false);
        return canvas;
    }

    static void Tips(Transform tips)
    {
        // Zero scale is the hidden state the tests compare against. The bg child is added first so
        // that the Text child sits at index 1.
        tips.localScale = Vector3.zero;
        new GameObject("bg").transform.SetParent(tips, false);
        new GameObject("text").AddComponent<Text>().transform.SetParent(tips, false);
    }

    public static string TipsText(Transform tips)
    {
        // Depends on Tips having added bg before text.
        return tips.GetChild(1).GetComponent<Text>().text;
    }

    public static GameObject Mask
    {
        // Looks the canvas up by name on every read, so it follows the canvas built by the latest
        // Popups.New.
        get { return GameObject.Find("MaskCanvas").transform.GetChild(0).gameObject; }
    }
}

/// <summary>Fails a test whose frames logged an error (an exception inside a message, coroutine or tween).</summary>
public abstract class NoErrorLogs : System.IDisposable
{
    /// <summary>
    /// xUnit calls Dispose after each test, so an "[Error]" line logged by a message, coroutine or
    /// tween fails the test even when every assertion passed.
    /// </summary>
    public void Dispose()
    {
        Assert.DoesNotContain(FrameDriver.Logs, l => l.StartsWith("[Error]"));
    }
}

public class ShopTests : NoErrorLogs
{
    static ShopManager OpenShop()
    {
        Transform root = Popups.New();
        // The shop starts at y 1200, and the 0.6 seconds run here let its entry finish before the
        // test uses it.
        GameMgr.LoadShop(root, new Vector2(0f, 1200f), Vector3.one);
        FrameDriver.Run(0.6f);
        return root.GetComponentInChildren<ShopManager>();
    }

    [Fact]
    public void UnpaidStoreUnlocksNothing()
    {
        ShopManager shop = OpenShop();
        // Without any GrantPurchase, buying indexes 0 to 3 and restoring unlocks nothing and
        // leaves the tips hidden.
        for (int i = 0; i < 4; i++)
            shop.BtnEvent_BuyItem(i);
        shop.BtnEvent_Restore();
        FrameDriver.Run(0.5f);
        IAPManager iap = IAPManager.GetIAPMgr;
        Assert.False(iap._unLockAllDec || iap._unLockAllVersion || iap._unLockAllFood || iap._unLockNoAds);
        Assert.Equal(Vector3.zero, shop.tips.localScale);
    }

    [Fact]
    public void PurchaseSetsTheFlagAndASecondBuyShowsTheTips()
    {
        ShopManager shop = OpenShop();
        // Index 2 is the food pack. After a successful buy, buying it a second time shows "already
        // bought this" with the tips at full scale after 0.3 seconds. Sure then scales the tips
        // back to zero.
        AppStore.GrantPurchase(IAPManager.AllFood);
        shop.BtnEvent_BuyItem(2);
        FrameDriver.Run(0.1f);
        Assert.True(IAPManager.GetIAPMgr._unLockAllFood);
        Assert.False(IAPManager.GetIAPMgr._unLockAllDec);
        shop.BtnEvent_BuyItem(2);
        FrameDriver.Run(0.3f);
        Assert.Equal("You have already bought this !", Popups.TipsText(shop.tips));
        Assert.Equal(Vector2.one, (Vector2)shop.tips.localScale);
        Assert.Equal(1f, shop.tips.localScale.z);
        shop.Btnevent_Sure();
        FrameDriver.Run(0.3f);
        Assert.Equal(Vector3.zero, shop.tips.localScale);

        // Once the full version (index 1) is bought, buying no-ads (index 3) answers "already
        // bought all" and does not set _unLockNoAds.
        AppStore.GrantPurchase(IAPManager.FullVersion);
        shop.BtnEvent_BuyItem(1);
        FrameDriver.Run(0.1f);
        shop.BtnEvent_BuyItem(3);
        Assert.Equal("You have already bought all !", Popups.TipsText(shop.tips));
        Assert.False(IAPManager.GetIAPMgr._unLockNoAds);
    }

    [Fact]
    public void AllThreePacksCountAsTheFullVersion()
    {
        ShopManager shop = OpenShop();
        // All four ids are granted but only indexes 0, 2 and 3 are bought. Buying index 1
        // afterwards still reports "already bought all" while _unLockAllVersion stays false, so
        // owning the three packs counts as owning everything.
        foreach (string p in new[] { IAPManager.AllFood, IAPManager.AllDecorations, IAPManager.NoAds, IAPManager.FullVersion })
            AppStore.GrantPurchase(p);
        shop.BtnEvent_BuyItem(0);
        shop.BtnEvent_BuyItem(2);
        shop.BtnEvent_BuyItem(3);
        FrameDriver.Run(0.1f);
        shop.BtnEvent_BuyItem(1);
        FrameDriver.Run(0.1f);
        Assert.False(IAPManager.GetIAPMgr._unLockAllVersion);
        Assert.Equal("You have already bought all !", Popups.TipsText(shop.tips));
    }

    [Fact]
    public void RestoreBringsBackWhatWasBought()
    {
        ShopManager shop = OpenShop();
        AppStore.GrantPurchase(IAPManager.NoAds);
        shop.BtnEvent_BuyItem(3);
        FrameDriver.Run(0.1f);
        // The flag reads false after DeleteAll, which shows it is kept in PlayerPrefs. Restore
        // brings back only the granted no-ads, not food.
        PlayerPrefs.DeleteAll();
        Assert.False(IAPManager.GetIAPMgr._unLockNoAds);
        shop.BtnEvent_Restore();
        FrameDriver.Run(0.1f);
        Assert.True(IAPManager.GetIAPMgr._unLockNoAds);
        Assert.False(IAPManager.GetIAPMgr._unLockAllFood);
    }

    [Fact]
    public void HideShopClosesClearsTheFlagAndDestroysTheWindow()
    {
        ShopManager shop = OpenShop();
        Popups.Mask.SetActive(true);
        // At 0.4 seconds the shop is still marked as loaded. By 0.6 seconds it is back at y 1200,
        // the flag is cleared and the mask is hidden. Within another 1.3 seconds the object is
        // destroyed, and Unity's overloaded == then reports it as null.
        shop.BtnEvent_HideShop();
        FrameDriver.Run(0.4f);
        Assert.True(GameMgr.isShopLoad);
        FrameDriver.Run(0.2f);
        Assert.Equal(1200f, shop.transform.localPosition.y, 1);
        Assert.False(GameMgr.isShopLoad);
        Assert.False(Popups.Mask.activeSelf);
        FrameDriver.Run(1.3f);
        Assert.True(shop == null);
    }
}

public class RateUsTests : NoErrorLogs
{
    static RateUSManager OpenRateUs()
    {
        Transform root = Popups.New();
        // The window must have moved from y 1200 to 0 within 0.6 seconds, with its tips window
        // still at zero scale.
        GameMgr.LoadRateUs(root, new Vector2(0f, 1200f), Vector2.one);
        Popups.Mask.SetActive(true);
        FrameDriver.Run(0.6f);
        RateUSManager win = root.GetComponentInChildren<RateUSManager>();
        Assert.Equal(0f, win.transform.localPosition.y, 1);
        Assert.Equal(Vector3.zero, win.tipsWin.transform.localScale);
        return win;
    }

    /// <summary>
    /// The flag and the mask clear as soon as the close finishes, and the window itself is
    /// destroyed within a further 1.3 seconds.
    /// </summary>
    static void AssertClosed(RateUSManager win)
    {
        Assert.False(GameMgr.isRateUsLoad);
        Assert.False(Popups.Mask.activeSelf);
        FrameDriver.Run(1.3f);
        Assert.True(win == null);
    }

    [Fact]
    public void SureRatesAndCloses()
    {
        RateUSManager win = OpenRateUs();
        win.BtnEvent_Sure();
        // RateUsCount counts the rating requests sent to the internal SDK, and Sure sends exactly
        // one.
        Assert.Equal(1, PluginManager.Instance.internalSDk.RateUsCount);
        AssertClosed(win);
    }

    [Fact]
    public void YesRatesThenClosesAfterTheTipsScaleOut()
    {
        RateUSManager win = OpenRateUs();
        // Why scales the tips in. Yes rates at once, but the popup stays marked as loaded until
        // the tips have scaled out over 0.3 seconds.
        win.BtnEvent_Why();
        FrameDriver.Run(0.3f);
        Assert.Equal(Vector2.one, (Vector2)win.tipsWin.transform.localScale);
        Assert.True(GameMgr.isRateUsLoad);
        win.BtnEvent_Yes();
        Assert.Equal(1, PluginManager.Instance.internalSDk.RateUsCount);
        Assert.True(GameMgr.isRateUsLoad);
        FrameDriver.Run(0.3f);
        Assert.Equal(Vector3.zero, win.tipsWin.transform.localScale);
        AssertClosed(win);
    }

    [Fact]
    public void NotNowClosesWithoutRating()
    {
        RateUSManager win = OpenRateUs();
        // NotNow closes the popup with no rating request.
        win.BtnEvent_NotNow();
        FrameDriver.Run(0.3f);
        Assert.Equal(0, PluginManager.Instance.internalSDk.RateUsCount);
        AssertClosed(win);
    }
}

public class MiniStoreTests : NoErrorLogs
{
    static LockItem lockItem;

    /// <summary>
    /// CheckUnlockState returns true while the item is still locked. Two clicks in a row must still
    /// open a single store.
    /// </summary>
    static MiniStoreMgr OpenStore(LockItem.ELockType type)
    {
        Transform root = Popups.New();
        lockItem = Scene.Build<LockItem>("lock");
        lockItem.id = 2;
        lockItem.lockType = type;
        Assert.True(lockItem.CheckUnlockState());
        lockItem.OnClick();
        lockItem.OnClick();
        FrameDriver.Run(0.6f);
        Assert.Single(root.GetComponentsInChildren<MiniStoreMgr>());
        return root.GetComponentInChildren<MiniStoreMgr>();
    }

    [Fact]
    public void ShowStoreDropsInAndPulsesThenHides()
    {
        MiniStoreMgr store = OpenStore(LockItem.ELockType.vedio);
        Assert.True(GameMgr.isMiniStoreLoad && Popups.Mask.activeSelf);
        Assert.Equal(0f, store.transform.localPosition.y, 1);
        FrameDriver.Run(0.4f);
        // About 0.4 seconds after the drop-in, btnGetFree is mid-pulse, with an x scale between
        // 0.85 and 0.9.
        Assert.InRange(store.btnGetFree.localScale.x, 0.85f, 0.9f);
        store.BtnEvent_HideStore();
        FrameDriver.Run(0.6f);
        Assert.False(GameMgr.isMiniStoreLoad || Popups.Mask.activeSelf);
        FrameDriver.Run(1.3f);
        Assert.True(store == null);
        Assert.True(lockItem.CheckUnlockState());
    }

    [Fact]
    public void VideoUnlockWaitsForAReportedReward()
    {
        MiniStoreMgr store = OpenStore(LockItem.ELockType.vedio);
        // Getting it free for video leaves the item locked even after the store is destroyed. Only
        // ReportRewarded with "unlock" unlocks and hides the item, and it plays no further button
        // click because it does not hide the store again.
        store.BtnEvent_GetFree();
        Assert.Equal(1f, AudioManager.Instance.volume);
        FrameDriver.Run(2f);
        Assert.True(lockItem.CheckUnlockState());
        Assert.True(lockItem.gameObject.activeSelf);
        Assert.True(store == null);
        int clicks = FrameDriver.PlayedClips.FindAll(c => c.EndsWith("Click button")).Count;
        PluginManager.Instance.ReportRewarded("unlock", 1);
        Assert.False(lockItem.CheckUnlockState());
        Assert.False(lockItem.gameObject.activeSelf);
        Assert.Equal(clicks, FrameDriver.PlayedClips.FindAll(c => c.EndsWith("Click button")).Count); // no hide of the destroyed window
    }

    [Fact]
    public void AdUnlockWaitsForAReportedInterstitial()
    {
        // For the ads type the unlock waits for ReportInterstitialShown instead.
        MiniStoreMgr store = OpenStore(LockItem.ELockType.ads);
        store.BtnEvent_GetFree();
        FrameDriver.Run(2f);
        Assert.True(lockItem.CheckUnlockState());
        PluginManager.Instance.ReportInterstitialShown();
        Assert.False(lockItem.CheckUnlockState());
        Assert.False(lockItem.gameObject.activeSelf);
    }

    [Fact]
    public void BuyItemAsksTheStoreAndShowsTheTips()
    {
        MiniStoreMgr store = OpenStore(LockItem.ELockType.vedio);
        // Buying without a grant leaves the item locked. Once FullVersion is granted, index 1
        // unlocks it, and index 3 then shows "already bought all".
        store.BtnEvent_BuyItem(3);
        store.BtnEvent_BuyItem(1);
        FrameDriver.Run(0.2f);
        Assert.True(lockItem.CheckUnlockState());
        AppStore.GrantPurchase(IAPManager.FullVersion);
        store.BtnEvent_BuyItem(1);
        FrameDriver.Run(0.1f);
        Assert.False(lockItem.CheckUnlockState());
        store.BtnEvent_BuyItem(3);
        FrameDriver.Run(0.3f);
        Assert.Equal("You have already bought all !", Popups.TipsText(store.tips));
        Assert.Equal(Vector2.one, (Vector2)store.tips.localScale);
        Assert.Equal(1f, store.tips.localScale.z);
        store.Btnevent_Sure();
        FrameDriver.Run(0.3f);
        Assert.Equal(Vector3.zero, store.tips.localScale);
    }

    [Fact]
    public void OpenShopLoadsTheShopAfterTheStoreCloses()
    {
        MiniStoreMgr store = OpenStore(LockItem.ELockType.vedio);
        Transform root = store.transform.parent;
        // The store closes first: at 0.6 seconds its flag is clear and no shop exists yet. The
        // shop appears under the same parent by 1.5 seconds, and the store is destroyed by 2.0
        // seconds.
        store.BtnEvent_OpenShop();
        FrameDriver.Run(0.6f);
        Assert.False(GameMgr.isMiniStoreLoad);
        Assert.Null(root.GetComponentInChildren<ShopManager>());
        FrameDriver.Run(0.9f);
        Assert.True(GameMgr.isShopLoad);
        Assert.NotNull(root.GetComponentInChildren<ShopManager>());
        FrameDriver.Run(0.5f);
        Assert.True(store == null);
    }

    [Fact]
    public void UnlocksBelongToTheirFoodOrDecorationType()
    {
        // Both items have id 1. Unlocking the decoration of type 0 leaves the food item locked,
        // and switching the decoration to type 1 shows it locked again, so the unlock state
        // depends on the decorate type as well as the id. BuyAllDecorations unlocks the decoration
        // after one frame and leaves the food locked.
        Popups.New();
        LockItem food = Scene.Build<LockItem>("food");
        LockItem dec = Scene.Build<LockItem>("dec");
        food.id = dec.id = 1;
        dec.SetDecorateType(0);
        dec.SetUnlockTime();
        Assert.False(dec.CheckUnlockState());
        Assert.True(food.CheckUnlockState());
        dec.SetDecorateType(1);
        Assert.True(dec.CheckUnlockState());
        AppStore.GrantPurchase(IAPManager.AllDecorations);
        IAPManager.GetIAPMgr.BuyAllDecorations();
        FrameDriver.Step();
        Assert.False(dec.CheckUnlockState());
        Assert.True(food.CheckUnlockState());
    }
}

public class TipsTests : NoErrorLogs
{
    [Fact]
    public void OkAndCancelRunTheirCallbackAndHide()
    {
        TipsManager tips = Scene.New<TipsManager>();
        tips.transform.localScale = Vector3.zero;
        string done = "";
        // Each callback appends to done, so the final string shows which callbacks ran and in what
        // order.
        tips.InitTips(TipsManager.reset, null, null, () => done += "ok", () => done += "cancel");
        tips.ShowTips(true);
        FrameDriver.Run(0.2f);
        Assert.Equal(TipsManager.reset, tips.txtDes.text);
        Assert.Equal(Vector2.one, (Vector2)tips.transform.localScale);
        Assert.Equal(1f, tips.transform.localScale.z);
        tips.BtnEvent_OK();
        FrameDriver.Run(0.2f);
        Assert.Equal(Vector3.zero, tips.transform.localScale);
        tips.ShowTips(true);
        tips.BtnEvent_Cancel();
        Assert.Equal("okcancel", done);
        // After InitTips is called again without callbacks, OK runs neither of the earlier ones.
        tips.InitTips(TipsManager.backToHomePage, null, null);
        tips.BtnEvent_OK();
        Assert.Equal("okcancel", done);
    }
}
