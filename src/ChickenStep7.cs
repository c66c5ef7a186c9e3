/*
 * Runs a frying scene in which the pot slides in and the player drags a pan of chicken into it.
 * The eleven pieces then change sprite over about ten seconds while the fire and oil-bubble frames
 * loop. After that, the player drags a spoon three times to move the pieces into a bowl. Drag and
 * trigger callbacks drive the sequence: CheckTrigger.IsOnTriggerEnter flags make each trigger act
 * once per stage, and _shovelCount carries the spoon stage between tween callbacks. Finishing the
 * third scoop reveals btnNext, which hands over to the next step object.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ChickenStep7 : MonoBehaviour
{
    public DynamicAsset fire, oilPao;
    public Transform pot, pan, chickenAll, chickenRoot, bowl, gan;
    public UGUIDrag dragPan, dragSpoon;
    public CheckTrigger checkPan, checkSpoon;
    public Button btnNext;

    /// <summary>
    /// _fireIndex cycles 1..2 and _shovelCount counts scoops 1..3; both start at 1 because that is
    /// their first used value.
    /// </summary>
    private int _fireIndex = 1, _shovelCount = 1;
    /// <summary>
    /// Seconds accumulated since the last frame swap of each looping animation.
    /// </summary>
    private float _fireFps, _oilPaoFps;
    private int _oilPaoIndex;

    /// <summary>
    /// Filled in Start from the first eleven children of chickenRoot and bowl, so index i in one
    /// array matches the piece at index i in the other.
    /// </summary>
    private DynamicAsset[] chickenList = new DynamicAsset[11];
    private Transform[] bowlChickens = new Transform[11];

    void Start ()
    {
        AddEvent();
        // Pan dragging stays off until PotEnter's delayed callback, so the arrays below are filled
        // before any pan trigger can start the frying.
        dragPan.enabled = false;
        PotEnter();

        for (int i = 0; i < 11; i++)
        {
            chickenList[i] = chickenRoot.GetChild(i).GetComponent<DynamicAsset>();
            bowlChickens[i] = bowl.GetChild(i);
        }
    }

    void AddEvent()
    {
        dragPan.OnBeginDragAction += OnPanBeginDrag;
        checkPan.OnTriggerEnterAction += OnPanTrigger;
        dragSpoon.OnBeginDragAction += OnSpoonBeginDrag;
        checkSpoon.OnTriggerEnterAction += OnSpoonTrigger;
    }

    void Update ()
    {
        FireAnimi();
        OilAnimi();
    }

    void PotEnter ()
    {
        // The pot starts after 1 s and reaches the origin 1.25 s later; 2 s more pass before the
        // bubbles, the hand hint and pan dragging appear.
        pot.DOLocalMove(Vector2.zero, 1.25f).SetDelay(1f).OnComplete(delegate
        {
            StartCoroutine(GameMgr.DelayAction(2f, delegate
            {
                oilPao.gameObject.SetActive(true);
                MakeFoodsMgr.mgr.HandPromptMove(new Vector2(-53, 474), new Vector2(-75, -25));
                dragPan.enabled = true;
            }));
        });
    }

    void FireAnimi ()
    {
        // Frame-rate independent timer: once it exceeds 0.05 s it resets to zero and swaps between
        // fire1 and fire2, so the flame flips roughly 20 times per second.
        _fireFps += Time.deltaTime;

        if (_fireFps > 0.05f)
        {
            _fireFps = 0;
            fire.url = "MLABS1081/MakeFoods/Chicken/Step7/fire" + _fireIndex + ".png";

            if (_fireIndex < 2)
                _fireIndex++;
            else
                _fireIndex = 1;
        }
    }

    void OilAnimi ()
    {
        _oilPaoFps += Time.deltaTime;

        // Same timer pattern at 0.5 s, stepping through pao0, pao1, pao2 and back to 0.
        if (_oilPaoFps > 0.5f)
        {
            _oilPaoFps = 0;
            oilPao.url = "MLABS1081/MakeFoods/Chicken/Step7/pao" + _oilPaoIndex + ".png";

            if (_oilPaoIndex < 2)
                _oilPaoIndex++;
            else
                _oilPaoIndex = 0;
        }
    }

    void DropChicken ()
    {
        // The pan moves, then tilts 25° once the move ends (0.25 s delay); chickenAll starts
        // sliding at 0.5 s, after the tilt.
        pan.DOLocalMove(new Vector2(170, -50), 0.25f);
        pan.DOLocalRotate(new Vector3(0, 0, 25), 0.25f).SetDelay(0.25f);
        MusicMgr.PlayOnceM("Fall down", 0.5f, 1);
        chickenAll.DOLocalMove(new Vector2(-217, -45), 0.25f).SetDelay(0.5f).OnComplete(delegate
        {
            MusicMgr.PlayOnceM("Great", 0, 1);
            // The single combined chicken image is swapped for the eleven separate pieces under
            // chickenRoot, which ChickenChange then browns.
            chickenAll.gameObject.SetActive(false);
            pan.DOLocalMoveX(800, 1.25f);
            chickenRoot.gameObject.SetActive(true);
            StartCoroutine(ChickenChange());
        });
    }

    /// <summary>
    /// Switches all pieces to chicken1 after 0.5 s, to chicken2 after 5 s more and to chicken3
    /// after another 5 s, resizing each one to its new sprite; only then is the spoon brought in.
    /// </summary>
    IEnumerator ChickenChange ()
    {
        MusicMgr.PlayOnceM("Frying food", 0, 1);

        yield return new WaitForSeconds(0.5f);

        for (int i = 0; i < 11; i++)
        {
            chickenList[i].url = "MLABS1081/MakeFoods/Chicken/Step7/chicken1.png";
            StartCoroutine(GameMgr.SetImgNativeSize(chickenList[i].transform));
        }

        yield return new WaitForSeconds(5);

        for (int i = 0; i < 11; i++)
        {
            chickenList[i].url = "MLABS1081/MakeFoods/Chicken/Step7/chicken2.png";
            StartCoroutine(GameMgr.SetImgNativeSize(chickenList[i].transform));
        }

        yield return new WaitForSeconds(5);

        for (int i = 0; i < 11; i++)
        {
            chickenList[i].url = "MLABS1081/MakeFoods/Chicken/Step7/chicken3.png";
            StartCoroutine(GameMgr.SetImgNativeSize(chickenList[i].transform));
        }

        // Marks entry 5 of the menu's list4 as true.
        MenuListMgr.mgr.SetBoolList(MenuListMgr.mgr.list4, 5, true);
        MusicMgr.StopOnceM("Frying food");
        oilPao.gameObject.SetActive(false);
        SpoonEnter();
    }

    void SpoonEnter ()
    {
        bowl.DOLocalMoveX(20, 1.25f);

        dragSpoon.transform.DOLocalMoveX(120, 1.25f).OnComplete(delegate
        {
            MakeFoodsMgr.mgr.HandPromptMove(new Vector2(-70, 336), new Vector2(-70, 0));
        });
    }

    /// <summary>
    /// Maps the scoop number to the first chicken index: scoop 1 starts at 0, scoop 2 at 3, and any
    /// later scoop at 7.
    /// </summary>
    void Shovel ()
    {
        if (_shovelCount == 1)
            ShovelAnimi(0);
        else if (_shovelCount == 2)
            ShovelAnimi(3);
        else
            ShovelAnimi(7);
    }

    /// <summary>
    /// Hides the pieces starting at starIndex, shows them on the spoon, carries the spoon up and
    /// tips it, then shows the matching bowl pieces. Scoop 1 moves 3 pieces (0–2) and scoops 2 and
    /// 3 move 4 each (3–6, 7–10), covering all 11.
    /// </summary>
    void ShovelAnimi (int starIndex)
    {
        dragSpoon.transform.DOLocalMove(new Vector2(130, -40), 0.25f);
        // A yoyo with 2 loops dips the spoon to 10° and back, so the pickup callback fires with
        // the spoon upright again.
        var doRot = dragSpoon.transform.DOLocalRotate(new Vector3(0, 0, 10), 0.35f).SetDelay(0.25f).SetLoops(2, LoopType.Yoyo);
        MusicMgr.PlayOnceM("Spoon", 0, 1);

        doRot.OnComplete(delegate
        {
            string[] randList = new string[] { "Yummy", "Ah ha", "Fabulous", "Nice", "Well done" };
            MusicMgr.PlayRandM(randList, 0, 1);

            chickenRoot.GetChild(starIndex).gameObject.SetActive(false);
            chickenRoot.GetChild(starIndex + 1).gameObject.SetActive(false);
            chickenRoot.GetChild(starIndex + 2).gameObject.SetActive(false);
            dragSpoon.transform.GetChild(0).gameObject.SetActive(true);
            dragSpoon.transform.GetChild(1).gameObject.SetActive(true);
            dragSpoon.transform.GetChild(2).gameObject.SetActive(true);

            if (_shovelCount >= 2)
            {
                chickenRoot.GetChild(starIndex + 3).gameObject.SetActive(false);
                dragSpoon.transform.GetChild(3).gameObject.SetActive(true);
            }

            dragSpoon.transform.DOLocalMove(new Vector2(222, 560), 0.85f).OnComplete(delegate
            {
                dragSpoon.transform.DOLocalRotate(new Vector3(0, 0, 10), 0.25f).OnComplete(delegate
                {
                    MusicMgr.PlayOnceM("Bread fall", 0, 1);
                    dragSpoon.transform.GetChild(0).gameObject.SetActive(false);
                    dragSpoon.transform.GetChild(1).gameObject.SetActive(false);
                    dragSpoon.transform.GetChild(2).gameObject.SetActive(false);
                    dragSpoon.transform.GetChild(3).gameObject.SetActive(false);
                    // Resets the tilt from the pour so the next scoop starts from zero rotation.
                    dragSpoon.transform.localEulerAngles = Vector3.zero;

                    bowlChickens[starIndex].gameObject.SetActive(true);
                    bowlChickens[starIndex + 1].gameObject.SetActive(true);
                    bowlChickens[starIndex + 2].gameObject.SetActive(true);

                    if (_shovelCount >= 2)
                    {
                        bowlChickens[starIndex + 3].gameObject.SetActive(true);

                        // On the last scoop the spoon leaves and the method returns before
                        // dragging is re-enabled, so no further scoop can start.
                        if (_shovelCount == 3)
                        {
                            dragSpoon.transform.DOLocalMoveX(800, 1.25f);
                            btnNext.gameObject.SetActive(true);
                            gan.gameObject.SetActive(true);
                            return;
                        }
                    }
                    
                    // For scoops 1 and 2 the spoon returns and the trigger flag is cleared.
                    // _shovelCount is incremented only here, after the whole animation, so Shovel
                    // reads the right stage next time.
                    dragSpoon.transform.DOLocalMoveY(285, 0.85f).SetDelay(0.5f).OnComplete(delegate
                    {
                        dragSpoon.enabled = true;
                        checkSpoon.IsOnTriggerEnter = false;
                        GameMgr.SetRaycastTarget(dragSpoon.transform, true);
                        _shovelCount++;
                    });
                });
            });
        });
    }

    public void BtnEvent_Next ()
    {
        MusicMgr.PlayOnceM("Click button", 0, 1);
        // Activates the element at index 7 of ChickenMgr's steps and hides this step.
        ChickenMgr.mgr.steps[7].SetActive(true);
        gameObject.SetActive(false);
    }

    void OnPanBeginDrag (UGUIDrag drag, PointerEventData eventData)
    {
        MakeFoodsMgr.mgr.HideHandMove();
    }

    void OnSpoonBeginDrag(UGUIDrag drag, PointerEventData eventData)
    {
        MakeFoodsMgr.mgr.HideHandMove();
    }

    void OnPanTrigger (Collider2D coll)
    {
        // The flag makes repeat trigger entries do nothing; the pan's flag is never cleared here,
        // so the chicken drops only once.
        if (!checkPan.IsOnTriggerEnter)
        {
            checkPan.IsOnTriggerEnter = true;
            dragPan.enabled = false;

            DropChicken();
        }
    }

    void OnSpoonTrigger(Collider2D coll)
    {
        // Same guard for the spoon; ShovelAnimi clears the flag once the spoon is back in place.
        if (!checkSpoon.IsOnTriggerEnter)
        {
            checkSpoon.IsOnTriggerEnter = true;
            dragSpoon.enabled = false;

            Shovel();
        }
    }
}
