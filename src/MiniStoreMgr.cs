/*
 * Runs a small store popup that offers in-app purchases through IAPManager and a free unlock of a
 * LockItem through ads, and removes itself when closed. ShowStore records the parent that a later
 * full shop will load under. Hiding, opening the shop and buying all call ShowWinDropDown with
 * show false, and their closing callbacks destroy the object 1.2 s later. The free unlock needs
 * lockItem set by the caller, because OnUnlocked writes to it. Video ads mute AudioManager, and
 * the ad handlers or OnUnlocked set the volume back to 1.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

public class MiniStoreMgr : MonoBehaviour
{
	public Transform btnClose;
	public Transform tips;
	public Transform btnGetFree;

	[System.NonSerialized]
	public LockItem lockItem;

	private Transform _root;

	private GameObject mask;


	private void Start ()
	{
		// Starts 1200 units above the parent's origin, the same offset ShowShop passes when it
		// loads the full shop.
		transform.localPosition = new Vector3 (0, 1200f, 0);
		// The mask is the first child of the MaskCanvas object, and the close path hides it.
		mask = GameObject.Find ("MaskCanvas").transform.GetChild (0).gameObject;
	}


	private void ShowTips (string s)
	{
		// The tips panel keeps its message Text in its second child. Btnevent_Sure shrinks the
		// panel back to zero.
		tips.GetChild (1).GetComponent<Text> ().text = s;
		tips.DOScale (Vector3.one, 0.25f);
	}

	public void ShowStore (Transform root, bool show = true)
	{
		// Kept so that ShowShop can load the full shop under the same parent.
		_root = root;
		GameMgr.ShowWinDropDown (transform, () => {
			// Once the store is shown, the free button pulses toward 0.85 scale and back every
			// half second, with endless yoyo loops (-1).
			btnGetFree.DOScale (new Vector2 (0.85f, 0.85f), 0.5f).SetLoops (-1, LoopType.Yoyo);
		}, null, show);
	}

	public void BtnEvent_HideStore ()
	{
		MusicMgr.PlayOnceM ("Click button");
		GameMgr.BtnOnClickAnimation (btnClose);
		GameMgr.ShowWinDropDown (transform, null, () => {
			mask.gameObject.SetActive (false);
			GameMgr.isMiniStoreLoad = false;
			Destroy (gameObject, 1.2f);
		}, false);
	}

	private IEnumerator ShowShop ()
	{
		// The 0.85 s wait falls inside the 1.2 s before this object is destroyed, so the coroutine
		// gets to run LoadShop.
		yield return new WaitForSeconds (0.85f);
		GameMgr.LoadShop (_root, new Vector3 (0, 1200f, 0), Vector3.one);
	}

	public void BtnEvent_OpenShop ()
	{
		GameMgr.ShowWinDropDown (transform, null, () => {
			GameMgr.isMiniStoreLoad = false;
			StartCoroutine (ShowShop ());
			Destroy (gameObject, 1.2f);
		}, false);
	}

	public void BtnEvent_BuyItem (int index)
	{
		MusicMgr.PlayOnceM ("Click button");
		BtnEvent_HideStore ();
		BuyItemSDK (index);
	}

	private void BuyItemSDK (int index)
	{
		// Indexes 0 and 2 do nothing. Index 1 buys the full version unless decorations, no-ads and
		// food are all owned. Index 3 buys food unless the full version or food is already owned.
		switch (index) {
		case 0:
			break;
		case 1://full
			if (IAPManager.GetIAPMgr._unLockAllDec && IAPManager.GetIAPMgr._unLockNoAds && IAPManager.GetIAPMgr._unLockAllFood) {
				ShowTips ("You have already bought all !");
				return;
			}
			IAPManager.GetIAPMgr.BuyFullVersion ();
			break;
		case 2:
			break;
		case 3:
			if (IAPManager.GetIAPMgr._unLockAllVersion) {
				ShowTips ("You have already bought all !");
				return;
			}
			if (IAPManager.GetIAPMgr._unLockAllFood) {
				ShowTips ("You have already bought this !");
				return;
			}
			//pet food
			IAPManager.GetIAPMgr.BuyAllFood ();
			break;
		}
	}

	public void BtnEvent_GetFree ()
	{
		// The store starts hiding before either unlock path runs.
		BtnEvent_HideStore ();

		// In the editor no ad is shown and the item unlocks at once.
		if (Application.isEditor) {
			OnUnlocked ();
			return;
		}

		if (lockItem.lockType == LockItem.ELockType.vedio) {
			GameMgr.Log ("视频解锁");
			// Game audio is muted for the video. If no ad could start, the volume goes straight
			// back to 1; otherwise OnAdsRewardHandler restores it.
			AudioManager.Instance.volume = 0;
			var result = PluginManager.Instance.ShowRewardAdOrShowCrossIfRewardNotReady ((name, amount, skip) => {
				OnAdsRewardHandler (name, amount, skip);
				// The window is destroyed 1.2 s after the hide above, mostly before the ad ends.
				if (this != null)
					BtnEvent_HideStore ();
			});
			if (!result) {
				AudioManager.Instance.volume = 1f;
			}
			return;
		}

		GameMgr.Log ("广告解锁");
		// Any other lock type shows an interstitial, and its callback unlocks the item.
		PluginManager.Instance.ShowInterstitialRewardAd ((show) => {
            OnAdsHandle (!show);
		});
	}

	void OnAdsHandle (bool s)
	{
		OnUnlocked ();
	}

	void OnAdsRewardHandler (string itemName, int amount, bool isSkipped)
	{
		RemoveAllVideoListeners ();
		OnUnlocked ();
		AudioManager.Instance.volume = 1f;
	}

	void OnAdsRemovedHandler (AdType adType)
	{
		// Only rewarded ads are handled: both video listeners are detached and the volume is
		// restored.
		if (adType != AdType.Rewarded) {
			return;
		}

		RemoveAllVideoListeners ();
		AudioManager.Instance.volume = 1f;
	}

	private void RemoveAllVideoListeners ()
	{
		// Removing a handler that is not subscribed leaves the event as it was, so this can run
		// more than once.
		PluginManager.Instance.OnAdsRewardHandler -= OnAdsRewardHandler;
		PluginManager.Instance.OnAdsRemoveHandler -= OnAdsRemovedHandler;
	}

	private void OnUnlocked ()
	{
		AudioManager.Instance.volume = 1f;
		// Records the unlock time on the item, then hides the item.
		lockItem.SetUnlockTime ();
		lockItem.gameObject.SetActive(false);
	}

	public void Btnevent_Sure ()
	{
		MusicMgr.PlayOnceM ("Click button");
		tips.DOScale (Vector2.zero, 0.25f);
	}
}
