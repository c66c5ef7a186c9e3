/*
 * Runs a rate-us popup that drops in and lets the player rate, ask why, or put it off, then
 * removes itself. ShowWin(false) hides the mask, clears GameMgr.isRateUsLoad and destroys the
 * object after 1.2 s. The Yes and Not Now buttons first shrink the tips window and call
 * ShowWin(false) from its callback.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

public class RateUSManager : MonoBehaviour
{
	public Transform btnSure;
	public Transform btnYes;
	public Transform btnWhy;
	public Transform btnNotNow;

	public GameObject firstWin;
	public GameObject tipsWin;

	GameObject mask;
	Tweener _twShow;

	void Start ()
	{
		Init ();
	}

	void Init ()
	{
		gameObject.SetActive (true);
		transform.localPosition = new Vector3 (0, 1200f, 0);
		// The tips window starts at zero scale, so that Why can scale it up.
		tipsWin.transform.localScale = Vector2.zero;
		mask = GameObject.Find ("MaskCanvas").transform.GetChild (0).gameObject;
	}

	public void ShowWin (bool show = true)
	{
		GameMgr.ShowWinDropDown (transform, null, () => {
			transform.DOLocalMoveY (1500, 1.2f);
		}, show);

		// This cleanup runs right away rather than in the callback, so the destroy timer starts
		// together with the drop animation.
		if (!show) {
			mask.SetActive (false);
			GameMgr.isRateUsLoad = false;
			Destroy (gameObject, 1.2f);
		}
	}

	public void BtnEvent_Sure ()
	{
		GameMgr.BtnOnClickAnimation (btnSure);
		MusicMgr.BtnOnclickAudio ();
		ShowWin (false);
		GameMgr.Log ("确认");
		PluginManager.Instance.internalSDk.rateUs ();
		ShowWin (false);
	}

	public void BtnEvent_Yes ()
	{
		GameMgr.BtnOnClickAnimation (btnYes);
		MusicMgr.BtnOnclickAudio ();
		PluginManager.Instance.internalSDk.rateUs ();
		// Rates first, then shrinks the tips window and closes the popup from its callback.
		GameMgr.ShowWinScale (tipsWin.transform, () => {
			ShowWin (false);
		}, false);
	}

	public void BtnEvent_Why ()
	{
		GameMgr.BtnOnClickAnimation (btnWhy);
		MusicMgr.BtnOnclickAudio ();
		GameMgr.ShowWinScale (tipsWin.transform);
	}

	public void BtnEvent_NotNow ()
	{
		GameMgr.BtnOnClickAnimation (btnNotNow);
		MusicMgr.BtnOnclickAudio ();
		GameMgr.ShowWinScale (tipsWin.transform, () => {
			ShowWin (false);
		}, false);
		GameMgr.Log ("暂不");
	}
}
