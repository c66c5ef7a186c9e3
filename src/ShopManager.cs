/*
 * Runs the full shop window: it drops in, sells four items through IAPManager, restores purchases
 * and removes itself when closed. A button passes an index from 0 to 3, which picks both the
 * transform to animate in itemSells and the product in BuyItemSDK. Each product first checks the
 * ownership flags and shows a tips message instead of buying when it is already owned.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

public class ShopManager : MonoBehaviour
{
	/// <summary>
	/// Indexed by the button index, so it needs an entry for every index a button sends.
	/// </summary>
	public Transform[] itemSells = new Transform[4];
	public Transform btnClose;
	public Transform tips;

	GameObject mask;
	static UnityAction dy;

	void Start ()
	{
		Init ();
	}

	void Init ()
	{
		transform.localPosition = new Vector3 (0, 1200f, 0);
		mask = GameObject.Find ("MaskCanvas").transform.GetChild (0).gameObject;
	}

	private void ShowTips (string s)
	{
		tips.GetChild (1).GetComponent<Text> ().text = s;
		tips.DOScale (Vector3.one, 0.25f);
	}

	public void ShowShop (bool show = true)
	{
		// The show callback is empty; nothing starts once this window is shown.
		GameMgr.ShowWinDropDown (transform, () => {
		}, null, show);
	}

	public void BtnEvent_HideShop ()
	{
		GameMgr.BtnOnClickAnimation (btnClose);
		MusicMgr.PlayOnceM ("Click button");
		GameMgr.ShowWinDropDown (transform, null, () => {
			GameMgr.isShopLoad = false;
			mask.SetActive (false);
			Destroy (gameObject, 1.2f);
		}, false);
	}

	public void BtnEvent_Restore ()
	{
		IAPManager.GetIAPMgr.Restore ();
	}

	public void BtnEvent_BuyItem (int index)
	{
		GameMgr.BtnOnClickAnimation (itemSells [index]);
		MusicMgr.BtnOnclickAudio ();
		BuyItemSDK (index);
	}

	private void BuyItemSDK (int index)
	{
		// Index 0 is decorations, 1 the full version, 2 food and 3 no-ads. Owning the full version
		// blocks every item.
		switch (index) {
		case 0:
			if (IAPManager.GetIAPMgr._unLockAllVersion) {
				ShowTips ("You have already bought all !");
				return;
			}
			if (IAPManager.GetIAPMgr._unLockAllDec) {
				ShowTips ("You have already bought this !");
				return;
			}
			IAPManager.GetIAPMgr.BuyAllDecorations ();
			break;
		case 1://full
			// && binds tighter than ||, so this reads: full version, or decorations and no-ads and
			// food all owned.
			if (IAPManager.GetIAPMgr._unLockAllVersion ||
			    IAPManager.GetIAPMgr._unLockAllDec && IAPManager.GetIAPMgr._unLockNoAds && IAPManager.GetIAPMgr._unLockAllFood) {
				ShowTips ("You have already bought all !");
				return;
			}
			IAPManager.GetIAPMgr.BuyFullVersion ();
			break;
		case 2:
			//pet food
			if (IAPManager.GetIAPMgr._unLockAllVersion) {
				ShowTips ("You have already bought all !");
				return;
			}
			if (IAPManager.GetIAPMgr._unLockAllFood) {
				ShowTips ("You have already bought this !");
				return;
			}
			IAPManager.GetIAPMgr.BuyAllFood ();
			break;
		case 3:
			if (IAPManager.GetIAPMgr._unLockAllVersion) {
				ShowTips ("You have already bought all !");
				return;
			}
			if (IAPManager.GetIAPMgr._unLockNoAds) {
				ShowTips ("You have already bought this !");
				return;
			}
			//remove ads
			IAPManager.GetIAPMgr.BuyNoAds ();
			break;
		}
	}

	public void Btnevent_Sure ()
	{
		MusicMgr.PlayOnceM ("Click button");
		tips.DOScale (Vector2.zero, 0.25f);
	}
}
