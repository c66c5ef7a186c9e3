/*
 * Runs the third chicken step in two phases. First, the player drags three eggs one at a time onto
 * a collider tagged "egg". Each egg plays a crack animation and then shows its in-bowl sprite.
 * After the third egg, a spoon and a mixer slide in; dragging either sends the other off screen.
 * Trigger callbacks on the chosen tool set `_spoonInBowl` or `_mixInBowl`. Once per second, Update
 * turns those flags into a 0.06 fill step through LoadingAnimi. That method changes the bowl art
 * at set fill levels and reveals the next button when the bar is full.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ChickenStep3 : MonoBehaviour
{
	public Transform eggPlate;
	public Transform loading;
	public Transform gan;

	public Transform[] eggInBowl;
	public Transform[] star;
	public DynamicAsset mixer;
	public DynamicAsset mixEgg;
	public UGUIDrag dragSpoon;
	public UGUIDrag dragMix;
	public UGUIDrag[] dragEggs;
	public Particle2DUGUI p;
	public Image imgFill;
	public Button btnNext;

	/// <summary>
	/// Trigger reporters on the two tools, wired to the bowl handlers in AddEvent.
	/// </summary>
	private CheckTrigger checkSpoon, checkMix;
	private Transform curEgg;
	/// <summary>
	/// Number of eggs already dropped; it indexes `eggInBowl` and the praise sounds in DropEgg.
	/// </summary>
	private int _dragEggIndex;
	/// <summary>
	/// Seconds since the last progress tick; despite the name it accumulates time, not frames.
	/// </summary>
	private float _fps;
	private bool _firstDrag = true;
	private CheckTrigger[] checkEgg = new CheckTrigger[3];
	private bool _spoonInBowl;
	private bool _mixInBowl;
	private bool _mixEggPlay;
	private bool _playOnce1;

	/// <summary>
	/// Spoon position at the last tick; a spoon held still in the bowl adds no progress.
	/// </summary>
	private Vector3 _spoonPos;

	private void Start()
	{
		AddEvent();
		EggEnter();
	}

	private void AddEvent()
	{
		// The bound of 3 matches the size of `checkEgg`, so `dragEggs` must hold at least three
		// entries.
		for (int i = 0; i < 3; i++)
		{
			dragEggs[i].OnBeginDragAction += OnEggBeginDrag;
			checkEgg[i] = dragEggs[i].GetComponent<CheckTrigger>();
			checkEgg[i].OnTriggerEnterAction += OnEggTriggerEnter;
		}
	
		dragSpoon.OnBeginDragAction += OnSpoonBeginDrag;
		dragSpoon.OnEndDragAction += OnSpoonEndDrag;
		dragMix.OnBeginDragAction += OnMixBeginDrag;
		dragMix.OnEndDragAction += OnMixEndDrag;
		checkSpoon = dragSpoon.GetComponent<CheckTrigger>();
		checkMix = dragMix.GetComponent<CheckTrigger>();
		checkSpoon.OnTriggerEnterAction += SpoonEnterTrigger;
		checkSpoon.OnTriggerStayAction += SpoonStayTrigger;
		checkSpoon.OnTriggerExitAction += SpoonExitTrigger;

		checkMix.OnTriggerEnterAction += MixEnterTrigger;
		checkMix.OnTriggerStayAction += MixStayTrigger;
		checkMix.OnTriggerExitAction += MixerExitTrigger;
	}

	private void Update()
	{
		_fps += Time.deltaTime;
		// Progress advances at most once per second, e.g. holding the mixer in the bowl for 5 s
		// calls LoadingAnimi five times and adds 0.3.
		if (_fps >= 1)
		{
			_fps = 0f;
			if (_mixInBowl)
			{
				LoadingAnimi();
			}
			if (_spoonInBowl && _spoonPos != dragSpoon.transform.localPosition)
			{
				_spoonPos = dragSpoon.transform.localPosition;
				LoadingAnimi();
			}
		}
	}

	#region Egg and progress animation

	private void EggEnter()
	{
		MusicMgr.PlayOnceM("Now, we need 3 eggs to make some egg wash");
		eggPlate.DOLocalMoveX(170, 1.25f).OnComplete(()=>
		{
				MakeFoodsMgr.mgr.HandPromptMove(new Vector2(55, 450), new Vector2(-96, 108));
		});
	}

	private void EggAnimi(Transform t)
	{
		t.localPosition = new Vector2(-240, 35);
		MusicMgr.PlayOnceM("Egg break");
		// Three yoyo loops end at x = -176, the far end, before the egg moves over the bowl.
		t.DOLocalMoveX(-176, 0.25f).SetLoops(3, LoopType.Yoyo).OnComplete
			(() =>
			{
				t.DOLocalMove(new Vector2(-30, -40), 0.25f).OnComplete(() =>
				{
					StartCoroutine(DropEgg(t));
				});
			});
	}

	private System.Collections.IEnumerator DropEgg(Transform t)
    {
		yield return new WaitForSeconds(0.25f);
		t.GetComponent<DynamicAsset>().url = "LANVORO1081/MakeFoods/Chicken/Step3/egg1.png";
		StartCoroutine(GameMgr.SetImgNativeSize(t, 0.05f));
		yield return new WaitForSeconds(0.25f);
		t.GetComponent<DynamicAsset>().url = "LANVORO1081/MakeFoods/Chicken/Step3/egg2.png";
		StartCoroutine(GameMgr.SetImgNativeSize(t, 0.05f));
		yield return new WaitForSeconds(0.25f);
		// The dropped egg is hidden but keeps its `IsOnTriggerEnter` flag, so it cannot trigger
		// again.
		t.gameObject.SetActive(false);
		eggInBowl[_dragEggIndex].gameObject.SetActive(true);
		string[] audios = { "Ah ha", "Beautiful", "Great" };
		MusicMgr.PlayOnceM(audios[_dragEggIndex]);
		_dragEggIndex++;
		if (_dragEggIndex == 3)
		{
			GameMgr.LogError("egg Ok");
			p.Play();
			eggPlate.DOLocalMoveX(800, 1.25f);
			MenuListMgr.mgr.SetBoolList(MenuListMgr.mgr.list4, 2);

			MixEnter();
		}
		else
		{
			// Restores the drags that OnEggTriggerEnter turned off for all eggs while this one
			// animated.
			for (int i = 0; i < 3; i++)
			{
				dragEggs[i].enabled = true;
			}
			GameMgr.LogError(_dragEggIndex.ToString());
		}
	}

	private void MixEnter()
	{
		// Both tools stay undraggable until their own slide-in tween finishes.
		dragSpoon.enabled = false;
		dragMix.enabled = false;

		dragSpoon.transform.DOLocalMoveX(-185, 1.2f).OnComplete(() =>
		{
			dragSpoon.enabled = true;
		});
		dragMix.transform.DOLocalMoveX(190, 1.2f).OnComplete(() =>
		{
			dragMix.enabled = true;
		});
	}

	private void StarAinmi(Transform s)
    {
		MusicMgr.PlayOnceM("Magic effect");
		// The star grows to full height, then its first child's particle plays. Four yoyo loops
		// bob it and return it to its start.
		s.transform.DOScaleY(1, 0.35f).OnComplete(()=>
		{
			s.transform.GetChild(0).GetComponent<Particle2DUGUI>().Play();
			s.transform.DOLocalMoveY(-9, 0.25f).SetLoops(4, LoopType.Yoyo);
		});
	}

	private void MixEggPlay()
    {
		// The flag keeps a single pulse tween running. It is cleared on completion, or by the
		// handlers that kill the tween with DOKill(false), since that skips OnComplete.
		if(!_mixEggPlay)
        {
			mixEgg.transform.DOScale(new Vector3(1.05f, 1.05f, 0), 0.25f).SetLoops(4, LoopType.Yoyo).OnComplete(() =>
			{
				_mixEggPlay = false;
			});
			_mixEggPlay = true;
		}
    }

	private System.Collections.IEnumerator MixerPlay()
	{
		mixer.url = "LANVORO1081/MakeFoods/Chicken/Step3/blender2.png";
		// MixEnterTrigger sets `_mixInBowl` before starting this coroutine, so it normally loops.
		// It swaps frames every 0.05 s until the mixer leaves the bowl.
		if (_mixInBowl)
		{
			while (_mixInBowl)
			{
				mixer.url = "LANVORO1081/MakeFoods/Chicken/Step3/blender3.png";
				yield return new WaitForSeconds(0.05f);
				mixer.url = "LANVORO1081/MakeFoods/Chicken/Step3/blender4.png";
				yield return new WaitForSeconds(0.05f);
				mixer.url = "LANVORO1081/MakeFoods/Chicken/Step3/blender2.png";
				yield return new WaitForSeconds(0.05f);
			}
		}
        else
        {
			StartCoroutine(GameMgr.DelayAction(0.25f, () =>
			{
				mixer.url = "LANVORO1081/MakeFoods/Chicken/Step3/blender1.png";
			}));
			yield return null;
        }
	}

	private void LoadingAnimi()
    {
		StartCoroutine(MusicMgr.PlayOnceMProtect("Liquid mixing", 4.52f));
		loading.gameObject.SetActive(true);
		// Steps are 0.06 each, so after n steps the value is 0.06n, e.g. 0.156 needs a prior
		// nonzero fill. Float addition drifts from exact decimals, so the checks allow 0.01 either
		// side; fillAmount is clamped at 1, which it then equals exactly.
		imgFill.fillAmount += 0.06f;

		MixEggPlay();

		// Only one branch of this chain runs per tick, so a level triggers its change only on the
		// tick it lands in that window.
		if (Mathf.Abs(imgFill.fillAmount - 0.156f) < 0.01f)
		{
			mixEgg.gameObject.SetActive(true);
			eggInBowl[0].gameObject.SetActive(false);
			eggInBowl[1].gameObject.SetActive(false);
			eggInBowl[2].gameObject.SetActive(false);
		}
		else if(Mathf.Abs(imgFill.fillAmount - 0.216f) < 0.01f)
		{
			StarAinmi(star[0]);
		}
		else if (Mathf.Abs(imgFill.fillAmount - 0.336f) < 0.01f)
		{
			mixEgg.url = "LANVORO1081/MakeFoods/Chicken/Step3/mix2.png";
		}
		else if (Mathf.Abs(imgFill.fillAmount - 0.516f) < 0.01f)
		{
			StarAinmi(star[1]);
		}
		else if (Mathf.Abs(imgFill.fillAmount - 0.576f) < 0.01f)
		{
			mixEgg.url = "LANVORO1081/MakeFoods/Chicken/Step3/mix3.png";
		}
		else if (Mathf.Abs(imgFill.fillAmount - 0.696f) < 0.01f)
		{
			mixEgg.url = "LANVORO1081/MakeFoods/Chicken/Step3/mix4.png";
		}
		else if(imgFill.fillAmount == 1)
		{
			StarAinmi(star[2]);
			mixEgg.url = "LANVORO1081/MakeFoods/Chicken/Step3/mix5.png";
			// Both tools are locked before they slide out, so no further drag can start.
			dragSpoon.enabled = false;
			dragMix.enabled = false;
			p.Play();
			StartCoroutine(GameMgr.DelayAction(0.5f, () =>
			{
				loading.gameObject.SetActive(false);
				dragSpoon.transform.DOLocalMoveX(800, 1.25f);
				dragMix.transform.DOLocalMoveX(800, 1.25f);
				btnNext.gameObject.SetActive(true);
				gan.gameObject.SetActive(true);
				MusicMgr.StopOnceM("Liquid mixing");
				MusicMgr.PlayOnceM("Delicious");
			}));
		}
	}

	#endregion

	#region Button events

	public void BtnEvent_Next()
	{
        MusicMgr.PlayOnceM("Click button");
		ChickenMgr.mgr.steps[3].SetActive(true);
		gameObject.SetActive(false);
	}

	#endregion

	#region UGUI Event

	private void OnEggBeginDrag(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData eventData)
	{
		MakeFoodsMgr.mgr.HideHandMove();
		drag.transform.localEulerAngles = Vector3.zero;
		curEgg = drag.transform;
	}

	private void OnEggTriggerEnter(Collider2D coll)
	{
		// All eggs share this handler and act on `curEgg`, the last egg OnEggBeginDrag recorded,
		// not on the collider's owner. The flag on that egg stops it from being cracked twice.
		if(!curEgg.GetComponent<CheckTrigger>().IsOnTriggerEnter && coll.transform.CompareTag("egg"))
        {
			curEgg.GetComponent<CheckTrigger>().IsOnTriggerEnter = true;
			curEgg.GetComponent<UGUIDrag>().enabled = false;
             EggAnimi(curEgg);
            for (int i = 0; i < 3; i++)
            {
                // Locks every egg so only one crack animation runs at a time; DropEgg unlocks
                // them.
                dragEggs[i].enabled = false;
            }
        }
	}

	private void OnSpoonBeginDrag(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData eventData)
	{
		// Shared with OnMixBeginDrag, so the praise sounds play only for whichever tool is dragged
		// first.
		if (!_playOnce1)
		{
			_playOnce1 = true;
			MusicMgr.PlayOnceM("Great choice");
			MusicMgr.PlayOnceM("Hit");
		}
		// Picking the spoon retires the mixer for the rest of the step.
		dragMix.enabled = false;
		dragMix.transform.DOLocalMoveX(800, 1.25f);
	}
	private void OnSpoonEndDrag(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData eventData)
	{
		_mixEggPlay = false;
		// Stops the egg pulse when the spoon is released, with the flag reset by hand because
		// DOKill(false) skips OnComplete.
		mixEgg.transform.DOKill(false);
	}

	private void OnMixBeginDrag(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData eventData)
	{
		if (!_playOnce1)
		{
			_playOnce1 = true;
			MusicMgr.PlayOnceM("Great choice");
			MusicMgr.PlayOnceM("Hit");
		}
		dragSpoon.enabled = false;
		dragSpoon.transform.DOLocalMoveX(800, 1.25f);
	}

	private void OnMixEndDrag(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData eventData)
	{
		StartCoroutine(GameMgr.DelayAction(0.25f, () =>
		{
			mixer.url = "LANVORO1081/MakeFoods/Chicken/Step3/blender1.png";
		}));
	}


	private void SpoonEnterTrigger(Collider2D coll)
	{
		if (coll.transform.CompareTag("plate"))
		{
			// Sets the baseline on entry, so just entering the bowl does not count as stirring at
			// the next tick.
			_spoonPos = dragSpoon.transform.localPosition;
		}
	}

	private void SpoonStayTrigger(Collider2D coll)
	{
		if (coll.transform.CompareTag("plate"))
		{
			// Set on every stay callback, which restores the flag while the spoon remains in
			// contact.
			_spoonInBowl = true;
			dragSpoon.GetComponent<DynamicAsset>().url = "LANVORO1081/MakeFoods/Chicken/Step3/spoon2.png";	
		}
	}

	private void SpoonExitTrigger(Collider2D coll)
	{
		if (coll.transform.CompareTag("plate"))
		{
			_spoonInBowl = false;
			dragSpoon.GetComponent<DynamicAsset>().url = "LANVORO1081/MakeFoods/Chicken/Step3/spoon1.png";
			// Leaving the bowl stops the pulse and the mixing sound, but the fill already reached
			// is kept.
			_mixEggPlay = false;
			mixEgg.transform.DOKill(false);
			MusicMgr.StopOnceM("Liquid mixing");
		}
	}

	private void MixEnterTrigger(Collider2D coll)
	{
		if (coll.transform.CompareTag("plate"))
		{
			_mixInBowl = true;
			StartCoroutine(MixerPlay());
			mixer.url = "LANVORO1081/MakeFoods/Chicken/Step3/blender2.png";
		}
	}

	private void MixStayTrigger(Collider2D coll)
	{
		if (coll.transform.CompareTag("plate"))
		{
			// Keeps the flag true while inside, which MixerPlay and Update both read.
			_mixInBowl = true;
		}
	}

	private void MixerExitTrigger(Collider2D coll)
	{
		if (coll.transform.CompareTag("plate"))
		{
			// Clearing the flag ends the MixerPlay loop on its next check; the delayed call then
			// restores the idle frame.
			_mixInBowl = false;
			MusicMgr.StopOnceM("Liquid mixing");
			StartCoroutine(GameMgr.DelayAction(0.25f, () =>
			{
				mixer.url = "LANVORO1081/MakeFoods/Chicken/Step3/blender1.png";
			}));
		}
	}

	#endregion
}
