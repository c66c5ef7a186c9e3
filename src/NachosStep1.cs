/*
 * Runs the first stage of a nachos recipe as a chain of mini-tasks: drag three nacho pieces into
 * the pot, scoop beans twice, drag two pieces from each of three bowls, then rub a grinder over
 * its target. Each task's completion handler sets _step, marks an entry in MenuListMgr.mgr.list2,
 * and shows btnNext and gan. BtnEvent_Next then reads _step to bring in the next task. The three
 * bowl tasks share one set of handlers by pointing the _cur* fields at that bowl's arrays. Update
 * polls about once a second for grinder movement.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class NachosStep1 : MonoBehaviour
{
	public Transform pot;
	public Transform[] dropBeans = new Transform[2];
	public Transform[] dropTomoto = new Transform[2];
	public Transform[] dropOnion = new Transform[2];
	public Transform[] dropPepper = new Transform[2];

	public Transform[] potButter = new Transform[3];

	public Transform bowl_1;
	public Transform bowl_2;
	public Transform bowl_3;
	public Transform bowl_4;
	public Transform bowl_5;
	public Transform butter;
	public Transform dropButter;

	public Transform btnNext;
	public Transform gan;
	public DynamicAsset bowl_nachos;
	public DynamicAsset bowl_beans;
	/// <summary>
	/// Chooses the voice lines for the three bowl tasks. OnThisTrigger moves it from 4 to 5 to 6 as
	/// each pair finishes, and it stays at 6 after the last pair.
	/// </summary>
	private int _stepIndex = 4; //4 5 6

	
	public UGUIDrag dragGrinder;
	private CheckTrigger checkGrinder;

	public UGUIDrag[] dragNachos = new UGUIDrag[3];
	public UGUIDrag[] dragTomoto = new UGUIDrag[2];
	public UGUIDrag[] dragOnion = new UGUIDrag[2];
	public UGUIDrag[] dragPepper = new UGUIDrag[2];

	public Button btnSpoon_Bean;
	private CheckTrigger[] checkNachos = new CheckTrigger[3];
	private CheckTrigger[] checkTomoto = new CheckTrigger[2];
	private CheckTrigger[] checkOnion = new CheckTrigger[2];
	private CheckTrigger[] checkPepper = new CheckTrigger[2];

	/// <summary>
	/// Pot-local landing spots for the three nacho pieces, indexed by _dragNachosIndex.
	/// </summary>
	private Vector2[] nacPos = {new Vector2(-36,23), new Vector2(53,-16), new Vector2(-31,-81)};

	private int _dragNachosIndex = 0;
	private int _dropBeans = 0;
	/// <summary>
	/// Index of the piece within the current bowl's pair (0 or 1). It is reset to 0 when a pair
	/// completes, so the next bowl starts from its first piece.
	/// </summary>
	private int _drag456Index = 0;

	/// <summary>
	/// The task BtnEvent_Next opens next. It becomes 1 after the nachos and 2 after the beans, goes
	/// up by one from 2 to 5 as each bowl finishes, and becomes 6 after the grinder.
	/// </summary>
	private int _step = 0;
	private Transform _curBowl;
	/// <summary>
	/// Point at the tomato, onion or pepper arrays, depending on which bowl BtnEvent_Next last
	/// brought in.
	/// </summary>
	private UGUIDrag[] _curDrag;
	private CheckTrigger[] _curCheck;
	private Transform[] _curDrop;

	/// <summary>
	/// True only while the grinder overlaps a collider named "grinder" and is still being dragged.
	/// </summary>
	private bool _grinderStay = false; 
	private Vector3 _grinderPos;
	private int _grinderProcess = 0;
	private int _dropGrinderIndex = 0;
	/// <summary>
	/// Seconds accumulated since Update's last grinder check.
	/// </summary>
	private float _fps = 0;

	void Start ()
	{
		// All three nacho drags start disabled. Only piece 0 is enabled below, and OnNachosTrigger
		// enables each later piece in turn, so pieces go in strictly in order.
		for (int i=0; i<3; i++) {
			dragNachos[i].OnBeginDragAction += OnNachosBeginDrag; 
			dragNachos[i].OnEndDragAction += OnNachosEndDrag;
			dragNachos[i].GetComponent<UGUIDrag>().enabled = false;
			checkNachos[i] = dragNachos[i].GetComponent<CheckTrigger>();
			checkNachos[i].OnTriggerEnterAction += OnNachosTrigger;
		}
		MakeFoodsMgr.mgr.HandPromptMove(new Vector2(-70,515), new Vector2(-66,25));
		dragNachos[0].GetComponent<UGUIDrag>().enabled = true;
		MusicMgr.PlayOnceM("Firstly, let's pour 500 gram nachos into the pan", 0, 1);

		// All six bowl pieces share the same handlers. OnThisTrigger picks its target from
		// _curCheck and _drag456Index, not from which collider fired.
		for (int i=0; i<2; i++) {
			dragTomoto[i].OnBeginDragAction += OnThisBeginDrag;
			dragTomoto[i].OnEndDragAction += OnThisEndDrag;
			checkTomoto[i] = dragTomoto[i].GetComponent<CheckTrigger>();
			checkTomoto[i].OnTriggerEnterAction += OnThisTrigger;

			dragOnion[i].OnBeginDragAction += OnThisBeginDrag;
			dragOnion[i].OnEndDragAction += OnThisEndDrag;
			checkOnion[i] = dragOnion[i].GetComponent<CheckTrigger>();
			checkOnion[i].OnTriggerEnterAction += OnThisTrigger;

			dragPepper[i].OnBeginDragAction += OnThisBeginDrag;
			dragPepper[i].OnEndDragAction += OnThisEndDrag;
			checkPepper[i] = dragPepper[i].GetComponent<CheckTrigger>();
			checkPepper[i].OnTriggerEnterAction += OnThisTrigger;
		}
	}

	/// <summary>
	/// Slides in the bean bowl, then the spoon. The spoon button becomes clickable only after both
	/// tweens end, so it cannot be pressed mid-slide.
	/// </summary>
	private void Bowl_2Enter ()
	{
		btnSpoon_Bean.interactable = false;
		bowl_2.DOLocalMoveX(0, 1.25f).OnComplete (() => 
		                                          {
			btnSpoon_Bean.transform.DOLocalMoveX(200, 1.25f).OnComplete (() => 
			                                                             {
				btnSpoon_Bean.interactable = true;
				MakeFoodsMgr.mgr.HandPromptClick(new Vector2(290,346));
				MusicMgr.PlayOnceM("Then, add 100 gram black beans", 0, 1);
			});
		});

	}

	/// <summary>
	/// Moves the spoon to the bowl in 0.85 s, hides it and swaps images to look scooped. The 1.25 s
	/// wait outlasts that tween, then the spoon reappears and travels down before DropBean runs.
	/// </summary>
	private IEnumerator ScoopBean ()
	{
		btnSpoon_Bean.transform.DOLocalMove(new Vector2(22.4f,35.5f), 0.85f).OnComplete (() => 
		                                                                                 {
			btnSpoon_Bean.gameObject.SetActive(false);
			bowl_beans.url = "MLABS1081/MakeFoods/Nachos/Step1/bowl_beans1.png";
			btnSpoon_Bean.GetComponent<DynamicAsset>().url = "MLABS1081/MakeFoods/Nachos/Step1/spoon_beans.png";
		});
		yield return new WaitForSeconds(1.25f);
		btnSpoon_Bean.gameObject.SetActive(true);
		bowl_beans.url = "MLABS1081/MakeFoods/Nachos/Step1/bowl_beans2.png";

		btnSpoon_Bean.transform.DOLocalMove(new Vector2(40,-400), 1.5f).OnComplete (() => 
		                                                                            {
			btnSpoon_Bean.GetComponent<DynamicAsset>().url = "MLABS1081/MakeFoods/Nachos/Step1/spoon_b.png";
			DropBean();
		});
	}

	private void DropBean ()
	{
		MusicMgr.PlayOnceM("Spill corn kernal", 0, 1);
		dropBeans[_dropBeans].gameObject.SetActive(true);
		dropBeans[_dropBeans].SetAsLastSibling();
		_dropBeans ++;
		// The first call takes _dropBeans from 0 to 1 and starts another scoop without a click.
		// The second call takes it from 1 to 2 and ends the task, so one button press yields both
		// spoonfuls.
		if (_dropBeans >= 2)
		{
			GameMgr.Log("------------dropBeans OK-------------");
			btnSpoon_Bean.transform.DOLocalMoveX(-800, 1.25f);
			bowl_2.DOLocalMoveX(-800, 1.25f);

			btnNext.gameObject.SetActive(true);
			gan.gameObject.SetActive(true);
			MenuListMgr.mgr.SetBoolList(MenuListMgr.mgr.list2, 1, true);
			_step = 2;
			MusicMgr.PlayOnceM("Nice", 0, 1);
		}
		else
		{
			StartCoroutine(ScoopBean());
		}
	}

	/// <summary>
	/// Slides whichever bowl _curBowl names to centre, then shows the drag hint and the voice line
	/// chosen by _stepIndex.
	/// </summary>
	private void Bowl_456Enter ()
	{
		_curBowl.DOLocalMoveX(0, 1.25f).OnComplete (() => 
		                                            {
			MakeFoodsMgr.mgr.HandPromptMove(new Vector2(-70,515), new Vector2(-66,25));
			if (_stepIndex == 4)
			{
				MusicMgr.PlayOnceM("Let's add 100 gram tomatoes", 0, 1);
			}
			else if (_stepIndex == 5)
			{
				MusicMgr.PlayOnceM("Next, add 100 gram onions into the pan", 0, 1);
			}
			else if (_stepIndex == 6)
			{
				MusicMgr.PlayOnceM("Now, let's add 100 gram green pepper", 0, 1);
			}
		});
	}

	private void OnThisBeginDrag (UGUIDrag drag,PointerEventData eventData)
	{
		MakeFoodsMgr.mgr.HideHandMove();
		for (int i=0; i<drag.transform.childCount; i++)
		{
			GameMgr.SetImageAlpha(drag.transform.GetChild(i), 1);
		}
	}
	/// <summary>
	/// Children are dropped to alpha 2/255 rather than hidden, so the piece stays active and
	/// draggable while almost invisible.
	/// </summary>
	private void OnThisEndDrag (UGUIDrag drag,PointerEventData eventData)
	{
		for (int i=0; i<drag.transform.childCount; i++)
		{
			GameMgr.SetImageAlpha(drag.transform.GetChild(i), 2f/255f);
		}
	}

	private void OnThisTrigger (Collider2D coll)
	{
		// IsOnTriggerEnter guards the current piece, so repeated trigger events during or after
		// the snap tween don't run the drop twice.
		if (!_curCheck[_drag456Index].IsOnTriggerEnter)
		{
			_curCheck[_drag456Index].IsOnTriggerEnter = true;
			_curDrag[_drag456Index].enabled = false;
			// Snaps the piece to (0,-90) in 0.25 s, then hides it and reveals its matching drop
			// graphic.
			_curDrag[_drag456Index].transform.DOLocalMove(new Vector2(0,-90), 0.25f).OnComplete (() => 
			                                                                                     {
				if (_stepIndex == 4)
				{
					MusicMgr.PlayOnceM("Delicious", 0, 1);
				}
				else if (_stepIndex == 5)
				{
					MusicMgr.PlayOnceM("Spill corn kernal", 0, 1);
				}
				else if (_stepIndex == 6)
				{
					MusicMgr.PlayOnceM("Spill corn kernal", 0, 1);
				}
				_curDrag[_drag456Index].gameObject.SetActive(false);
				_curDrop[_drag456Index].gameObject.SetActive(true);
				_curDrop[_drag456Index].SetAsLastSibling();
				
				_drag456Index ++;
				// Reached after the second piece of a pair. For example, with tomatoes _step is 2:
				// list entry 2 is marked and _step becomes 3. After peppers, entry 4 is marked and
				// _step becomes 5. A later pair with _step already 5 would only log.
				if (_drag456Index > 1)
				{
					if (_stepIndex == 4)
					{
						MusicMgr.PlayOnceM("Liquid hit", 0, 1);
						_stepIndex = 5;
					}
					else if (_stepIndex == 5)
					{
						MusicMgr.PlayOnceM("Ah ha", 0, 1);
						_stepIndex = 6;
					}
					else if (_stepIndex == 6)
					{
						MusicMgr.PlayOnceM("Yummy", 0, 1);
					}
					gan.gameObject.SetActive(true);
					btnNext.gameObject.SetActive(true);
					if (_step < 5)
					{
						MenuListMgr.mgr.SetBoolList(MenuListMgr.mgr.list2, _step, true);
						_curBowl.DOLocalMoveX(-800, 1.25f);
						_drag456Index = 0;
						_step ++;
						GameMgr.Log("----step----"+_step);
					}
					else
					{
						GameMgr.Log("----Over----");
					}
				}
				else
				{
					MakeFoodsMgr.mgr.HandPromptMove(new Vector2(-70,515), new Vector2(-66,25));
					// After the first piece, this activates the pair's second piece so it can be
					// dragged next.
					_curDrag[_drag456Index].gameObject.SetActive(true);
				}
			});
		}
	}

	/// <summary>
	/// Handlers are attached here rather than in Start, so grinder events only matter from this
	/// task on. The grinder stays disabled until both slide-in tweens finish.
	/// </summary>
	private void ButterEnter ()
	{
		MusicMgr.PlayOnceM("Tools slide in and out", 0, 1);
		dragGrinder.enabled = false;
		checkGrinder = dragGrinder.GetComponent<CheckTrigger>();
		dragGrinder.OnBeginDragAction += OnGrinderBeginDrag;
		dragGrinder.OnEndDragAction += OnGrinderEndDrag;
		checkGrinder.OnTriggerEnterAction += OnGrinderEnterTrigger;
		checkGrinder.OnTriggerStayAction += OnGrinderStayTrigger;
		checkGrinder.OnTriggerExitAction += OnGrinderExitTrigger;
		butter.DOLocalMoveX(120, 1.25f).OnComplete (() => 
		                                            {
			dragGrinder.transform.DOLocalMoveX(0, 1.25f).OnComplete (() => 
			                                                         {
				MakeFoodsMgr.mgr.HandPromptMove(new Vector2(-60,250), new Vector2(-70,90));
				dragGrinder.enabled = true;
				MusicMgr.PlayOnceM("Lastly, let's add 100 gram cheese on the top", 0, 1);
			});
		});
	}

	private void OnGrinderBeginDrag (UGUIDrag drag,PointerEventData eventData)
	{
		MakeFoodsMgr.mgr.HideHandMove();
	}
	
	private void OnGrinderEndDrag (UGUIDrag drag,PointerEventData eventData)
	{
		_grinderStay = false;
	}
	
	private void OnGrinderEnterTrigger (Collider2D coll)
	{
		if(coll.transform.name == "grinder") 
		{
			// Records the position on entry, so Update only counts movement made after the grinder
			// reaches its target.
			_grinderPos = dragGrinder.transform.localPosition;
			_grinderStay = true;
		}
	}
	
	private void OnGrinderStayTrigger (Collider2D coll)
	{
	}
	
	private void OnGrinderExitTrigger (Collider2D coll)
	{
		if(coll.transform.name == "grinder") 
		{
			_grinderStay = false;
		}
	}

	/// <summary>
	/// Every call shows one short falling bit. Every third call also reveals the next potButter
	/// piece. Calls 3, 6 and 9 reveal pieces 0, 1 and 2, and the ninth call ends the task with
	/// _step = 6 and list entry 5 marked.
	/// </summary>
	private void ButterDrop ()
	{
		GameMgr.Log("=========process : "+_grinderProcess+"===="+"index: "+_dropGrinderIndex);
		_grinderProcess++;
		dropButter.gameObject.SetActive(true);
		dropButter.DOLocalMoveY(-50, 0.25f).OnComplete (() => 
		                                                {
			dropButter.gameObject.SetActive(false);
			dropButter.localPosition = Vector2.zero;
		});
		if(_grinderProcess % 3 == 0)
		{
			potButter[_dropGrinderIndex].gameObject.SetActive(true);
			potButter[_dropGrinderIndex].SetAsLastSibling();
			_dropGrinderIndex ++;
			if (_dropGrinderIndex >= 3)
			{
				dropButter.gameObject.SetActive(false);
				GameMgr.Log("=========butter drop over==========");
				dragGrinder.enabled = false;
				_grinderStay = false;
				MenuListMgr.mgr.SetBoolList(MenuListMgr.mgr.list2, 5, true);
				butter.DOLocalMoveX(-800, 1.25f);
				dragGrinder.transform.DOLocalMoveX(-800, 1.5f);
				_step = 6;
				btnNext.gameObject.SetActive(true);
				gan.gameObject.SetActive(true);
				MusicMgr.PlayOnceM("It smells sooooo good", 0, 1);
			}
		}
	}

	private void Update ()
	{
		// With a one-second accumulator, ButterDrop runs at most about once per second. Finishing
		// therefore takes at least nine checks in which the grinder has moved while over its
		// target.
		_fps += Time.deltaTime;
		if (_fps > 1)
		{
			_fps = 0;
			// Both conditions are needed. Holding the grinder still, or moving it off the target,
			// produces no drop.
			if (_grinderStay && _grinderPos != dragGrinder.transform.localPosition)
			{
				_grinderPos = dragGrinder.transform.localPosition;
				ButterDrop();
				StartCoroutine(MusicMgr.PlayOnceMProtect("Rubbing", 1.358f));
			}
		}
	}

	public void BtnEvent_Next ()
	{
		MusicMgr.PlayOnceM("Click button", 0, 1);
		btnNext.gameObject.SetActive(false);
		gan.gameObject.SetActive(false);
		// Each case matches the _step value set by the task that just finished. Case 6 hands off
		// by activating NachosMgr.mgr.steps[1] and deactivating this object.
		switch (_step)
		{
		case 1:
			Bowl_2Enter();
			break;
		case 2:
			_curBowl = bowl_3;
			_curDrag = dragTomoto;
			_curCheck = checkTomoto;
			_curDrop = dropTomoto;
			Bowl_456Enter();
			break;
		case 3:
			_curBowl = bowl_4;
			_curDrag = dragOnion;
			_curCheck = checkOnion;
			_curDrop = dropOnion;
			Bowl_456Enter();
			break;
		case 4:
			_curBowl = bowl_5;
			_curDrag = dragPepper;
			_curCheck = checkPepper;
			_curDrop = dropPepper;
			Bowl_456Enter();
			break;
		case 5:
			ButterEnter();
			break;
		case 6:
			NachosMgr.mgr.steps[1].SetActive(true);
			gameObject.SetActive(false);
			break;
		}
	}

	public void BtnEvent_SpoonBean ()
	{
		// Disabled at once so a second press can't start a parallel scoop coroutine. It is never
		// re-enabled here, because DropBean chains the second scoop itself.
		btnSpoon_Bean.interactable = false;
		MakeFoodsMgr.mgr.HideHandClick();
		StartCoroutine(ScoopBean());
	}

	private void OnNachosBeginDrag (UGUIDrag drag,PointerEventData eventData)
	{
		MakeFoodsMgr.mgr.handMove.gameObject.SetActive(false);
		MakeFoodsMgr.mgr.handMove.DOKill();
		// Clears the guard for the current piece so OnNachosTrigger accepts its drop.
		checkNachos[_dragNachosIndex].IsOnTriggerEnter = false;
		GameMgr.SetImageAlpha(drag.transform, 1);
		// Swaps the bowl image to show one fewer piece left while the piece is held.
		// OnNachosEndDrag puts back the earlier image if the drag ends with the same index.
		if (_dragNachosIndex == 1)
		{
			bowl_nachos.url = "MLABS1081/MakeFoods/Nachos/Step1/bowl_nachos2.png";
		}
		else if (_dragNachosIndex == 2)
		{
			bowl_nachos.url = "MLABS1081/MakeFoods/Nachos/Step1/bowl_nachos3.png";
		}
		MusicMgr.PlayOnceM("Drag corn", 0, 1);
	}
	
	private void OnNachosEndDrag (UGUIDrag drag,PointerEventData eventData)
	{
		GameMgr.SetImageAlpha(drag.transform, 2f/255f);
		if (_dragNachosIndex == 1)
		{
			bowl_nachos.url = "MLABS1081/MakeFoods/Nachos/Step1/bowl_nachos1.png";
		}
		else if (_dragNachosIndex == 2)
		{
			bowl_nachos.url = "MLABS1081/MakeFoods/Nachos/Step1/bowl_nachos2.png";
		}
	}

	private void OnNachosTrigger (Collider2D coll)
	{
		if (!checkNachos[_dragNachosIndex].IsOnTriggerEnter)
		{
			checkNachos[_dragNachosIndex].IsOnTriggerEnter = true;
			dragNachos[_dragNachosIndex].GetComponent<UGUIDrag>().enabled = false;
			GameMgr.SetImageAlpha(dragNachos[_dragNachosIndex].transform, 1);
			// Reparents the piece into the pot and places it at its nacPos slot, so it stays there
			// once dragging is disabled.
			dragNachos[_dragNachosIndex].transform.parent = pot;
			dragNachos[_dragNachosIndex].transform.SetAsLastSibling();
			dragNachos[_dragNachosIndex].transform.localPosition = nacPos[_dragNachosIndex];
			MusicMgr.PlayOnceM("Pour Cereal", 0, 1);
			// Index 2 is the third piece. It finishes the task by setting _step to 1 and marking
			// list entry 0. For indexes 0 and 1, the next piece is enabled instead.
			if (_dragNachosIndex >= 2)
			{
				_step = 1;
				bowl_1.DOLocalMoveX(-800, 1.25f);
				btnNext.gameObject.SetActive(true);
				gan.gameObject.SetActive(true);
				MenuListMgr.mgr.SetBoolList(MenuListMgr.mgr.list2, 0, true);
				MusicMgr.PlayOnceM("Yo Ho", 0, 1);
			}
			else
			{
				_dragNachosIndex ++;
				dragNachos[_dragNachosIndex].GetComponent<UGUIDrag>().enabled = true;
			}
		}
	}
}
