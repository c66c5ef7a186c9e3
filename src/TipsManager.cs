/*
 * A reusable confirm dialog. InitTips sets the text, optional button images and the OK and Cancel
 * actions. ShowTips scales the dialog in or out over 0.15 s. Either button runs its action, if one
 * is set, and then hides the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

public class TipsManager : MonoBehaviour
{
	/// <summary>
	/// Ready-made messages to pass to InitTips.
	/// </summary>
	public static string backToHomePage = "Are you sure to go back to home page ?";
	public static string backToSelectPage = "Are you sure to go back to select page ?";
	public static string reset = "Are you want to reset your food ?";

	public Text txtDes;
	public Button btnOK;
	public Button btnCancel;

	UnityAction _OK;
	UnityAction _Cancel;

	// Use this for initialization
	void Start ()
	{
	}

	public void InitTips (string des, Image imgOK, Image imgCancel, UnityAction OK = null, UnityAction Cancel = null)
	{
		txtDes.text = des;
		// A null image leaves that button's current image in place.
		if (imgOK)
			btnOK.image = imgOK;
		if (imgCancel)
			btnCancel.image = imgCancel;
		_OK = OK;
		_Cancel = Cancel;
	}

	public void ShowTips (bool show = false)
	{
		// Hides by default; pass true to show.
		Vector3 targetScale = show ? Vector3.one : Vector3.zero;
		transform.DOScale (targetScale, 0.15f);
	}

	public void BtnEvent_OK ()
	{
		// A null action only hides the dialog.
		if (_OK != null)
			_OK ();
		ShowTips (false);
	}

	public void BtnEvent_Cancel ()
	{
		if (_Cancel != null)
			_Cancel ();
		ShowTips (false);
	}
}
