/*
 * Runs the first chicken step as a chain of DOTween animations driven by drag gestures. A hammer
 * slides in and must be dragged five times to pound the chicken. A first knife then makes one long
 * cut and a second knife makes four short ones, after which the next button appears. Two counters,
 * _hitCount and _cutCount, index the parallel position, mark, part and guide-line arrays, so each
 * of those needs at least five entries. Control passes from drag-begin and trigger-enter events
 * into tween completion callbacks, which turn dragging back on for the next gesture.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

public class ChickenStep1 : MonoBehaviour
{

    public Transform bord;
    public Transform chicken;
    public Transform partRoot;
    public Transform cutOver;
    public Transform btnNext;
    public Transform gan;
    public Transform[] hit;
    public Transform[] cutPart;
    public Transform[] line;
    public UGUIDrag dragHammer;
    public UGUIDrag dragKnife1;//刀
    public UGUIDrag dragKnife2;//刀
    private UGUIDrag curDragknife;

    private CheckTrigger checkKnife1;
    private CheckTrigger checkKnife2;
    private CheckTrigger curKnife;

    private int _hitCount;
    private int _cutCount;

    /// <summary>
    /// Hammer stop for each of the five hits, indexed by _hitCount; hitDown gives the local Y the
    /// hammer dips to at that stop.
    /// </summary>
    private Vector2[] hitPos = new Vector2[] { new Vector2(-22f, 67f), new Vector2(84f, 70f), new Vector2(170f, 20f), new Vector2(200f, 80f), new Vector2(284f, 50f) };
    /// <summary>
    /// Knife start (cutPos0) and end (cutPos1) positions in the local space of cutPart[_cutCount],
    /// since the knife is reparented there before it moves.
    /// </summary>
    private Vector2[] cutPos0 = new Vector2[] { new Vector2(-93f, 140f), new Vector2(-194f, -40f), new Vector2(-100f, -32f), new Vector2(0f, -38f), new Vector2(90f, -50f) };
    private Vector2[] cutPos1 = new Vector2[] { new Vector2(375f, 60f), new Vector2(-157f, -94f), new Vector2(-57f, -96f), new Vector2(46f, -92f), new Vector2(130f, -80f) };
    private int[] hitDown = new int[] { 0, 18, -34, 44, 0 };
    /// <summary>
    /// Cleared on the first hammer drag, so the hand prompt is hidden and the hammer image swapped
    /// only once.
    /// </summary>
    private bool _firstDragHammer = true;
    // Use this for initialization
    void Start()
    {
        AddEvent();
        HammerEnter();
    }

    /// <summary>
    /// Both knives share one trigger handler; curKnife starts on the first knife and decides which
    /// CheckTrigger flag guards the cut.
    /// </summary>
    private void AddEvent()
    {
        dragHammer.OnBeginDragAction += OnHammerBeginDrag;
        dragKnife1.OnBeginDragAction += OnKnifeBeginDrag;
        dragKnife2.OnBeginDragAction += OnKnifeBeginDrag;
        checkKnife1 = dragKnife1.GetComponent<CheckTrigger>();
        checkKnife2 = dragKnife2.GetComponent<CheckTrigger>();
        checkKnife1.OnTriggerEnterAction += OnKnifeTriggerEnter;
        checkKnife2.OnTriggerEnterAction += OnKnifeTriggerEnter;
        curKnife = checkKnife1;

    }

    // Update is called once per frame
    void Update()
    {

    }



    /// <summary>
    /// Dragging stays off until the hammer has slid in to x = 290 over 1.25 s; the hand prompt is
    /// shown only after that.
    /// </summary>
    private void HammerEnter()
    {
        MusicMgr.PlayOnceM("Firstly, cut 1 kilogram chicken breast into small pieces");
        dragHammer.enabled = false;
        dragHammer.transform.DOLocalMoveX(290f, 1.25f).OnComplete(() =>
        {
            dragHammer.enabled = true;
            MakeFoodsMgr.mgr.HandPromptMove(new Vector2(230f, 477f), new Vector2(-77f, 135f));

        });
    }
    /// <summary>
    /// Dragging is turned off for the whole hit animation and turned back on only in the final
    /// callback.
    /// </summary>
    private void HitChicken()
    {
        dragHammer.enabled = false;
        dragHammer.transform.DOLocalMove(hitPos[_hitCount], 0.5f).OnComplete(() =>
        {

            // Two Yoyo loops dip the hammer to hitDown[_hitCount] and back; _hitCount is raised
            // only after this, so the mark and both tweens use the same index.
            dragHammer.transform.DOLocalMoveY(hitDown[_hitCount], 0.15f).SetDelay(0.25f).SetLoops(2, LoopType.Yoyo).OnComplete(() =>
            {
                MusicMgr.PlayOnceM("Punch");
                GameMgr.SetImageAlpha(hit[_hitCount], 1f);
                hit[_hitCount].GetComponent<Image>().DOFade(0f, 5f);
                // Index 4 is the fifth hit: after hits at indices 0 to 3 the counter reads 4, so
                // this hit ends pounding and hands over to the knife without re-enabling the
                // hammer.
                if (_hitCount >= 4)
                {
                    MusicMgr.PlayOnceM("Uh-huh");
                    GameMgr.LogError("hit OK");
                    dragHammer.transform.DOLocalMoveX(800f, 1.25f);
                    KnifeEnter();
                }
                else
                {
                    dragHammer.enabled = true;
                    GameMgr.SetRaycastTarget(dragHammer.transform, true);
                    _hitCount++;
                }
            });
        });
    }

    /// <summary>
    /// Replaces the whole chicken with the first cut part and slides the first knife in to x = 147,
    /// enabling its drag and guide line only once it arrives.
    /// </summary>
    private void KnifeEnter()
    {
        MusicMgr.PlayOnceM("Tools slide in and out");
        chicken.gameObject.SetActive(false);
        cutPart[0].gameObject.SetActive(true);
        dragKnife1.enabled = false;
        dragKnife1.transform.DOLocalMoveX(147f, 1.25f).OnComplete(() =>
        {
            dragKnife1.enabled = true;
            line[0].gameObject.SetActive(true);

        });
    }

    /// <summary>
    /// Index 0 is one slow cut with the first knife; indices 1 to 4 are quick cuts with the second
    /// knife.
    /// </summary>
    private void CutAnimi()
    {
        if (_cutCount == 0)
        {

            line[0].gameObject.SetActive(false);
            // Parenting under the part lets cutPos0 and cutPos1 be given in the part's own space,
            // and sibling index 1 draws the knife above child 0, the piece that moves.
            dragKnife1.transform.parent = cutPart[0];
            dragKnife1.transform.SetSiblingIndex(1);
            dragKnife1.transform.localPosition = cutPos0[0];
            cutPart[0].GetChild(0).DOLocalMoveY(12f, 2f);
            dragKnife1.transform.DOLocalRotate(new Vector3(0f, 0f, 20f), 0.25f, RotateMode.Fast);
            MusicMgr.PlayOnceM("Cut food");
            dragKnife1.transform.DOLocalMove(cutPos1[0], 2f).SetDelay(0.25f).OnComplete(() =>
            {
                // Swaps to the second knife and part 1, and points curKnife at the second knife's
                // trigger so later contacts use its flag.
                dragKnife1.gameObject.SetActive(false);
                dragKnife2.gameObject.SetActive(true);
                cutPart[0].gameObject.SetActive(false);
                cutPart[1].gameObject.SetActive(true);
                line[1].gameObject.SetActive(true);
                _cutCount = 1;
                curKnife = checkKnife2;

            });
        }
        else
        {
            line[_cutCount].gameObject.SetActive(false);
            dragKnife2.transform.parent = cutPart[_cutCount];
            dragKnife2.transform.SetSiblingIndex(1);
            dragKnife2.transform.localPosition = cutPos0[_cutCount];
            cutPart[_cutCount].GetChild(0).DOLocalMoveX(-5f, 0.5f);
            MusicMgr.PlayOnceM("Cut food");
            // Two Yoyo loops of 0.5 s push the knife to cutPos1 and back, one second per quick
            // cut.
            dragKnife2.transform.DOLocalMove(cutPos1[_cutCount], 0.5f).SetLoops(2, LoopType.Yoyo).OnComplete(() =>
           {
               // The knife goes back under bord after every quick cut, so it is detached before
               // its part is hidden.
               dragKnife2.transform.parent = bord;
               // _cutCount 4 is the last part: cuts at 1, 2 and 3 each advance the counter, and
               // the fourth quick cut finishes the step.
               if (_cutCount == 4)
               {
                   GameMgr.LogError("cut OK");
                   cutOver.gameObject.SetActive(true);
                   partRoot.gameObject.SetActive(false);
                   dragKnife2.transform.DOLocalMoveX(800f, 1.25f);
                   btnNext.gameObject.SetActive(true);
                   gan.gameObject.SetActive(true);
                   MenuListMgr.mgr.SetBoolList(MenuListMgr.mgr.list4, 0, true);
                   MusicMgr.PlayOnceM("Yo Ho");
               }
               else
               {

                   cutPart[_cutCount].gameObject.SetActive(false);
                   _cutCount++;
                   line[_cutCount].gameObject.SetActive(true);
                   cutPart[_cutCount].gameObject.SetActive(true);

                   // Clearing the flag lets the next trigger contact start a cut; without it
                   // OnKnifeTriggerEnter would ignore every later contact.
                   checkKnife2.IsOnTriggerEnter = false;
                   dragKnife2.enabled = true;
                   GameMgr.SetRaycastTarget(dragKnife2.transform, true);
               }
           });
        }
    }

    /// <summary>
    /// Hands over to the next step object held by ChickenMgr and hides this one.
    /// </summary>
    public void BtnEvent_Next()
    {
        MusicMgr.PlayOnceM("Click button");
        ChickenMgr.mgr.steps[1].SetActive(true);
        gameObject.SetActive(false);

    }
    /// <summary>
    /// Each drag start causes one hit; the first one also hides the hand prompt and swaps the
    /// hammer sprite, resizing it after 0.1 s.
    /// </summary>
    private void OnHammerBeginDrag(UGUIDrag drag, PointerEventData eventData)
    {
        if (_firstDragHammer)
        {
            _firstDragHammer = false;
            MakeFoodsMgr.mgr.HideHandMove();
            dragHammer.GetComponent<DynamicAsset>().url = "LANVORO1081/MakeFoods/Chicken/c2.png";
            StartCoroutine(GameMgr.SetImgNativeSize(dragHammer.transform, 0.1f));
        }
        HitChicken();
    }

    private void OnHammerEndDrag(UGUIDrag drag, PointerEventData eventData)
    {

    }






    /// <summary>
    /// Remembers which knife is being dragged so the trigger handler can disable that one.
    /// </summary>
    private void OnKnifeBeginDrag(UGUIDrag drag, PointerEventData eventData)
    {
        curDragknife = drag;
    }
    private void OnKnifeEndDrag(UGUIDrag drag, PointerEventData eventData)
    {

    }


    /// <summary>
    /// The flag on curKnife allows one cut per contact; it is set here and cleared only after a
    /// quick cut that is not the last.
    /// </summary>
    private void OnKnifeTriggerEnter(Collider2D coll)
    {
        if (!curKnife.IsOnTriggerEnter)
        {
            curKnife.IsOnTriggerEnter = true;
            curDragknife.enabled = false;
            CutAnimi();
        }
    }
}
