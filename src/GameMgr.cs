using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.Collections;
using DG.Tweening;

/// <summary>
/// The cooking game's shared state and the helpers that the pages and steps call.
/// </summary>
public static class GameMgr
{
    public static int foodID;
    public static int IngredientsCount;
    public static string moudleName;
    public static int rateUsCount;
    public static bool selectPageAds;
    public static bool _homePageMoudle;
    public static bool _showHomePageBlack;
    public static bool btnProtect;
    public static bool isShopLoad;
    public static bool isRateUsLoad;
    public static bool isMiniStoreLoad;
    public static bool isDebug;
    public static string curScene;

    public static string shopPath = "LANVORO1081/Prefabs/Shop";
    public static string rateUsPath = "LANVORO1081/Prefabs/RateUs";

    public static void ChangeScene(string sceneName)
    {
        curScene = sceneName;
        SceneManager.LoadScene(sceneName);
    }

    public static IEnumerator DelayAction(float time, Action action)
    {
        yield return new WaitForSeconds(time);
        if (action != null)
            action();
    }

    /// <summary>
    /// Holds btnProtect for the time given, so buttons ignore repeat taps meanwhile.
    /// </summary>
    public static IEnumerator SetBtnCanBeClick(float time)
    {
        btnProtect = true;
        yield return new WaitForSeconds(time);
        btnProtect = false;
    }

    public static void SetImageAlpha(Transform t, float alpha)
    {
        Image img = t.GetComponent<Image>();
        Color c = img.color;
        img.color = new Color(c.r, c.g, c.b, alpha);
    }

    public static void SetRaycastTarget(Transform t, bool raycast)
    {
        t.GetComponent<Image>().raycastTarget = raycast;
    }

    /// <summary>
    /// Sizes the image to its sprite once the delay has passed (the sprite may still be loading).
    /// </summary>
    public static IEnumerator SetImgNativeSize(Transform t, float delay = 0f)
    {
        yield return new WaitForSeconds(delay);
        if (t != null)
            t.GetComponent<Image>().SetNativeSize();
    }

    /// <summary>
    /// Pulses a tapped button and returns it to its rest scale (a pulse still running is completed first);
    /// keepScale pulses around that scale instead of one.
    /// </summary>
    public static void BtnOnClickAnimation(Transform btn, bool keepScale = false)
    {
        btn.DOKill(true);
        Vector3 scale = keepScale ? btn.localScale : Vector3.one;
        btn.DOScale(scale * 0.9f, 0.1f).SetLoops(2, LoopType.Yoyo);
    }

    /// <summary>
    /// Drops a window in from y 1200 to 0 (show) or lifts it back to 1200 (hide), then calls the matching callback.
    /// </summary>
    public static void ShowWinDropDown(Transform win, Action showComplete, Action hideComplete, bool show)
    {
        win.DOLocalMoveY(show ? 0f : 1200f, 0.5f).OnComplete(() =>
        {
            Action done = show ? showComplete : hideComplete;
            if (done != null)
                done();
        });
    }

    /// <summary>
    /// Scales a window to 1 (show) or 0 (hide), then calls the callback.
    /// </summary>
    public static void ShowWinScale(Transform win, Action complete = null, bool show = true)
    {
        win.DOScale(show ? Vector3.one : Vector3.zero, 0.25f).OnComplete(() =>
        {
            if (complete != null)
                complete();
        });
    }

    public static void LoadShop(Transform parent, Vector3 pos, Vector3 scale)
    {
        if (isShopLoad)
            return;
        isShopLoad = true;
        LoadWin(shopPath, parent, pos, scale).GetComponent<ShopManager>().ShowShop();
    }

    public static void LoadRateUs(Transform parent, Vector3 pos, Vector3 scale)
    {
        if (isRateUsLoad)
            return;
        isRateUsLoad = true;
        LoadWin(rateUsPath, parent, pos, scale).GetComponent<RateUSManager>().ShowWin(true);
    }

    public static GameObject LoadWin(string path, Transform parent, Vector3 pos, Vector3 scale)
    {
        GameObject win = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(path));
        win.transform.SetParent(parent, false);
        win.transform.localPosition = pos;
        win.transform.localScale = scale;
        return win;
    }

    public static Vector2 GetTouchWorldPos()
    {
        return Camera.main.ScreenToWorldPoint(Input.mousePosition);
    }

    public static Material LoadMaterial(string name)
    {
        return Resources.Load<Material>("LANVORO1081/Materials/" + name);
    }

    /// <summary>
    /// Covers the scene with mask and enters the module, once while the mask is up.
    /// </summary>
    public static void ShowModule(string sceneName, string moudle, bool showAds, GameObject mask)
    {
        if (mask.activeSelf)
            return;
        mask.SetActive(true);
        ModuleManager.Instance.EnterModule(moudle, showAds);
    }

    public static void Log(string msg)
    {
        Debug.Log(msg);
    }

    public static void LogError(string msg)
    {
        Debug.LogError(msg);
    }
}
