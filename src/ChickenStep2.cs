/*
 * Runs the second chicken step as one chain of tween callbacks: the pot slides in, the chicken
 * drops from the board into it, the scene switches, and a spoon tap carries flour into the pot.
 * DropFlour then turns on the shake phase through `_isCkeckShake`. From that point, Update samples
 * the accelerometer each frame. It counts qualifying shakes into `shake`, drives the pot and fog
 * animation, and fills the loading bar. PlayFog swaps the flour frames at fixed shake counts and
 * ends the step at 100.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ChickenStep2 : MonoBehaviour
{
	public Transform pot;
	public Transform board;
	public Transform chicken;
	public Transform bg2;
	public Transform pan;
	public Transform flour;
	public Transform spoonFlour;
	public Transform potFlour;
	public Transform shakeTips;
	public Transform gan;
	public DynamicAsset fog;
	public Button btnNext;
	public Button btnSpoon;
	public Particle2DUGUI p;
	public GameObject loading;
	public Image fill;
	
	private bool _isCkeckShake;
	private bool _isPotPlay;
	private bool _shaking;

	/// <summary>
	/// Accelerometer x/y from the previous frame; both start at zero, so the first sample is
	/// compared against 0.
	/// </summary>
	private float old_x;
	private float old_y;
	private float new_x;
	private float new_y;
	private float min_x;
	private float min_y;
	private float max_x;
	private float max_y;
	private float d_x;
	private float d_y;
	/// <summary>
	/// Count of frames whose accelerometer jump passed the threshold; it only grows while the shake
	/// phase is on, because CheckShake returns false otherwise.
	/// </summary>
	private int shake;

	private void Start()
	{
		PotEnter();
		fill.fillAmount = 0;
	}

	private void Update()
	{
		// Every non-shaking frame calls PotAnimi(true), so the pot tween and fog are killed as
		// soon as a frame passes without a qualifying jump.
		if (CheckShake())
        {
			shake++;
			PotAnimi(false);
			GameMgr.LogError("====shake==" + shake);
		}
        else
        {
			PotAnimi(true);
        }
		// The bar reaches full at 100 shakes, e.g. 50 shakes gives 0.5.
		if (loading.activeSelf)
			fill.fillAmount = shake / 100f;
	}

	private void PotEnter()
	{
		pot.DOLocalMoveX(140, 1.25f).OnComplete(() =>
		{
			DropChicken();
		});
	}

	private void DropChicken()
	{
		board.DOLocalMove(new Vector2(-70, 233), 0.85f).OnComplete(() =>
		{
			board.DOLocalRotate(new Vector3(0, 0, -15), 0.5f).OnComplete(() =>
			{
				MusicMgr.PlayOnceM("Fall down");
				chicken.DOLocalMove(new Vector2(187, 116), 0.5f).OnComplete(() =>
				{
					// Reparenting puts the chicken inside the pot, and sibling index 0 draws it
					// behind the pot's other children. The zero local position then centres it on
					// the pot rather than keeping its board offset.
					chicken.parent = pot;
					chicken.SetSiblingIndex(0);
					chicken.localPosition = Vector2.zero;
					board.DOLocalMoveX(-800, 1.25f).OnComplete(() =>
					{
						ChangeBg();
					});
				});
			});
		});
	}

	private void ChangeBg()
	{
		bg2.gameObject.SetActive(true);
		pan.gameObject.SetActive(true);
		// This is also the rest position that PotAnimi restores after each shake.
		pot.localPosition = new Vector2(-40, -50);
		// The spoon stays unclickable until it has slid in and the hand prompt is shown.
		btnSpoon.interactable = false;
		MusicMgr.PlayOnceM("Tools slide in and out");
		flour.DOLocalMoveX(203, 1.25f).OnComplete(() =>
		{
			MusicMgr.PlayOnceM("Then, let's add 500 gram flour into the bowl");
			btnSpoon.transform.DOLocalMoveX(266, 0.85f).OnComplete(() =>
			{
				MakeFoodsMgr.mgr.HandPromptClick(new Vector2(333, 300));
				btnSpoon.interactable = true;
			});
		});
	}

	private void ScoopFlour()
	{
		btnSpoon.transform.DOLocalRotate(new Vector3(0, 0, 40), 0.25f);
		// Each reparent changes the space the following DOLocalMove targets are measured in, first
		// the flour's and then the pot's.
		btnSpoon.transform.parent = flour;
		btnSpoon.transform.SetSiblingIndex(0);
		btnSpoon.transform.DOLocalMove(new Vector2(20, 70), 0.45f).SetDelay(0.2f).OnComplete(() =>
		{
			MusicMgr.PlayOnceM("Spoon");
			btnSpoon.transform.DOLocalRotate(new Vector3(0, 0, 0), 0.25f);
			btnSpoon.transform.DOLocalMove(new Vector2(20, 184), 0.35f).SetDelay(0.5f);
			GameMgr.SetImageAlpha(spoonFlour, 1);
			btnSpoon.transform.parent = pot;
			btnSpoon.transform.DOLocalMove(new Vector2(60, 160), 1.5f).SetDelay(0.25f).OnComplete(() =>
			{
				DropFlour();
			});
		});
	}

	private void DropFlour()
	{
		btnSpoon.transform.DOLocalRotate(new Vector3(0, 0, 20), 0.5f);
		spoonFlour.GetComponent<Image>().DOFade(0, 0.85f);
		MusicMgr.PlayOnceM("Pour Cereal");
		potFlour.GetComponent<Image>().DOFade(1, 0.85f).OnComplete(() =>
		{
			btnSpoon.transform.DOLocalMoveX(800, 1.25f);
			flour.DOLocalMoveX(800, 1.5f);
			MenuListMgr.mgr.SetBoolList(MenuListMgr.mgr.list4, 1);
			MusicMgr.PlayOnceM("Yummy");
			shakeTips.gameObject.SetActive(true);
			loading.SetActive(true);
			shakeTips.DOLocalRotate(new Vector3(0, 0, -15), .5f).SetLoops(-1, LoopType.Yoyo);
			// Set last, so shake counting starts only after the flour has landed and the prompts
			// are visible.
			_isCkeckShake = true;
		});
	}

	private bool CheckShake()
	{
		if (_isCkeckShake)
        {
			new_x = Input.acceleration.x;
			new_y = Input.acceleration.y;

			// Only rises count: x going 0.1 to 0.35 gives d_x 0.25 and returns true, while going
			// 0.35 back to 0.1 gives -0.25 and does not.
			d_x = new_x - old_x;
			d_y = new_y - old_y;

			old_x = new_x;
			old_y = new_y;
			if (d_x > 0.2f || d_y > 0.2f)
			{
				return true;
			}
        }
		return false;
	}

	private void PotAnimi(bool stop=false)
	{
		if (!_isCkeckShake)
			return;
		if(stop)
        {
			// DOKill(false) skips OnComplete, so `_isPotPlay` is cleared here by hand.
			pot.DOKill(false);
			_isPotPlay = false;
			MusicMgr.StopOnceM("Shake bowl");
			fog.gameObject.SetActive(false);
			pot.localPosition = new Vector2(-40, -50);
		}
		else
        {
			// Each shaking frame starts a PlayFog coroutine, but only the first of a run starts
			// the pot tween. Four yoyo loops of 0.25 s cover two round trips and end where they
			// began.
			StartCoroutine(MusicMgr.PlayOnceMProtect("Shake bowl", 1.44f));
			if (!_isPotPlay)
			{
				_isPotPlay = true;
				pot.DOLocalMoveX(-20, 0.25f).SetLoops(4, LoopType.Yoyo).OnComplete(() =>
				{
					_isPotPlay = false;
				});
			}
			StartCoroutine(PlayFog());
		}
	}


	private System.Collections.IEnumerator PlayFog()
    {
		fog.gameObject.SetActive(_isPotPlay);
		// Several of these coroutines can run at once, and each keeps looping until the pot tween
		// ends or is killed.
		while (_isPotPlay)
		{
			// The counts are checked for exact equality once per 0.4 s pass, so a frame swap only
			// happens if `shake` equals the value at that moment.
			if (shake == 5)
			{
				potFlour.GetComponent<DynamicAsset>().url = "LANVORO1081/MakeFoods/Chicken/Step2/flour2.png";
			}
			else if (shake == 25)
			{
				potFlour.GetComponent<DynamicAsset>().url = "LANVORO1081/MakeFoods/Chicken/Step2/flour3.png";
			}
			else if (shake == 50)
			{
				potFlour.GetComponent<DynamicAsset>().url = "LANVORO1081/MakeFoods/Chicken/Step2/flour4.png";
			}
			else if (shake == 100)
			{
				potFlour.GetComponent<DynamicAsset>().url = "LANVORO1081/MakeFoods/Chicken/Step2/flour5.png";
				// Clearing both flags stops Update from counting and makes PotAnimi return early.
				// The fog cycle below still runs once more before the loop exits.
				_isPotPlay = false;
				_isCkeckShake = false;
				shakeTips.DOKill();
				shakeTips.gameObject.SetActive(false);
				loading.SetActive(false);
				MusicMgr.PlayOnceM("Good job");
				fog.gameObject.SetActive(false);
				yield return new WaitForSeconds(0.25f);
				chicken.GetComponent<DynamicAsset>().url = "LANVORO1081/MakeFoods/Chicken/Step2/chicken_chunk2.png";
				potFlour.gameObject.SetActive(false);
				p.Play();
				btnNext.gameObject.SetActive(true);
				gan.gameObject.SetActive(true);
			}
			yield return new WaitForSeconds(0.1f);
			fog.url = "LANVORO1081/MakeFoods/Chicken/Step2/fog2.png";
			yield return new WaitForSeconds(0.1f);
			fog.url = "LANVORO1081/MakeFoods/Chicken/Step2/fog3.png";
			yield return new WaitForSeconds(0.1f);
			fog.url = "LANVORO1081/MakeFoods/Chicken/Step2/fog4.png";
			yield return new WaitForSeconds(0.1f);
			fog.url = "LANVORO1081/MakeFoods/Chicken/Step2/fog1.png";
		}
	}

	private void OnGUI()
	{
		if (GameMgr.isDebug)
		{
			GUILayout.Label("d_x:" + d_x);
			GUILayout.Label("d_y:" + d_y);
			GUILayout.Label(shake.ToString());		
		}
	}


	#region Button events

	public void BtnEvent_Spoon()
    {
		// Disabled first so a second tap cannot start ScoopFlour again mid-tween.
		btnSpoon.interactable = false;
		MakeFoodsMgr.mgr.HideHandClick();
		ScoopFlour();
	}

	public void BtnEvent_Next()
	{
		ChickenMgr.mgr.steps[2].SetActive(true);
		// Deactivating this object also stops any coroutines it is still running.
		gameObject.SetActive(false);
		MusicMgr.PlayOnceM("Click button");
	}

	#endregion
}
