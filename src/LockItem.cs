using UnityEngine;

/// <summary>
/// Lock over a food or a decoration: locked until bought or unlocked by watching an ad.
/// </summary>
public class LockItem : MonoBehaviour
{
    public enum ELockType
    {
        vedio,
        ads
    }

    public static string miniStorePath = "LANVORO1081/Prefabs/MiniStore";

    public int id;
    public ELockType lockType;

    /// <summary>-1 for a food lock, else the decoration type the item belongs to.</summary>
    int _decorateType = -1;

    string UnlockKey
    {
        get { return "LockItem_" + _decorateType + "_" + id; }
    }

    /// <summary>
    /// True while the item is still locked.
    /// </summary>
    public bool CheckUnlockState()
    {
        IAPManager iap = IAPManager.GetIAPMgr;
        if (iap._unLockAllVersion)
            return false;
        if (_decorateType < 0 ? iap._unLockAllFood : iap._unLockAllDec)
            return false;
        return !PlayerPrefs.HasKey(UnlockKey);
    }

    public void SetDecorateType(int type)
    {
        _decorateType = type;
    }

    /// <summary>
    /// Records the unlock earned through an ad.
    /// </summary>
    public void SetUnlockTime()
    {
        PlayerPrefs.SetString(UnlockKey, System.DateTime.Now.ToString("o"));
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Opens the mini store for this item.
    /// </summary>
    public void OnClick()
    {
        if (GameMgr.isMiniStoreLoad)
            return;
        GameMgr.isMiniStoreLoad = true;
        Transform root = GameObject.Find("MaskCanvas").transform;
        root.GetChild(0).gameObject.SetActive(true);
        MiniStoreMgr store = GameMgr.LoadWin(miniStorePath, root, new Vector3(0, 1200f, 0), Vector3.one).GetComponent<MiniStoreMgr>();
        store.lockItem = this;
        store.ShowStore(root);
    }
}
