/*
 * Runs the packing stage as a four-stage sequence keyed by _stepNext: choose a box from a scroll
 * list, drag in the pan to tip the chicken into it, scatter sprinkles at touch points, then hand
 * the scene to EatFoodMgr for eating. Each btnNext press advances the sequence, hides the button
 * and starts a tweened transition whose completion shows the button again. Update watches
 * EatFoodMgr progress, so the final press, which loads SelectPage, becomes available once enough
 * has been eaten.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ChickenStep8 : MonoBehaviour
{
    public ScrollRect sr, sr_Sprinke;
    public Transform srMask, boxRoot, pan, pan_Chicken, boxChicken, itemRoot, selState, list, gan1, gan2;
    public DynamicAsset box;
    public UGUIDrag dragPan;
    public CheckTrigger checkPan;
    public Button btnNext, btnCreateSp, btnReset;
    public Particle2DUGUI p;
    public GameObject item;

    /// <summary>
    /// _stepNext values are 0 box choice, 1 pan, 2 sprinkles and 3 eating. _sprinkIndex stays -1
    /// until a sprinkle type is picked.
    /// </summary>
    private int _boxIndex, _stepNext, _sprinkIndex = -1;

    void Start ()
    {
        AddEvent();
        SrEnter();
    }

    void AddEvent ()
    {
        dragPan.OnBeginDragAction += OnPanBeginDrag;
    }

    void Update ()
    {
        // Re-shows the button every frame once eating is enabled and progress reaches 0.03, the
        // same threshold EatFood sets as eatOverValue.
        if (EatFoodMgr.mgr._canEat && EatFoodMgr.mgr.checkEatOver.Progress >= 0.03f)
        {
            btnNext.gameObject.SetActive(true);
            gan1.gameObject.SetActive(true);
        }
    }

    void SrEnter()
    {
        // Slides the box list up, then scrolls its content 108.5 left and back as a hint; srMask
        // stays active until that finishes.
        sr.transform.DOLocalMoveY(-333, 1.25f).OnComplete(delegate
        {
            sr.content.DOLocalMoveX(-108.5f, 0.85f).OnComplete(delegate
            {
                sr.content.DOLocalMoveX(108.5f, 0.85f).OnComplete(delegate
                {
                    srMask.gameObject.SetActive(false);
                });
            });
        });
    }

    void ShowBox ()
    {
        // Box image names are 1-based, so index 0 loads box1.
        box.url = "MLABS1081/MakeFoods/Chicken/Step8/box" + (_boxIndex + 1) + ".png";
        boxRoot.DOLocalJump(Vector2.zero, 100, 1, 0.85f);
    }

    void PanEnter ()
    {
        dragPan.enabled = false;

        pan.DOLocalMoveX(0, 1.25f).OnComplete(delegate
        {
            MakeFoodsMgr.mgr.HandPromptMove(new Vector2(-75, 400), new Vector2(-67, 200));
            dragPan.enabled = true;
        });
    }

    void DropChicken ()
    {
        // Reparented under boxRoot at sibling index 1 so the pan draws between boxRoot's first
        // child and the later ones during the pour.
        pan.parent = boxRoot;
        pan.SetSiblingIndex(1);
        pan.DOLocalMove(new Vector2(168, 275), 0.25f);
        pan.DOLocalRotate(new Vector3(0, 0, 30), 0.35f).OnComplete(delegate
        {
            MusicMgr.PlayOnceM("Fall down", 0, 1);
            pan_Chicken.DOLocalMove(new Vector2(-230, -105), 0.35f).OnComplete(delegate
            {
                MusicMgr.PlayOnceM("Uh-huh", 0, 1);
                pan_Chicken.gameObject.SetActive(false);
                boxChicken.gameObject.SetActive(true);
                pan.DOLocalMoveX(800, 1.25f);

                // The box is re-centred before the particles play and btnNext returns for the
                // sprinkle stage.
                boxRoot.DOLocalMove(Vector2.zero, 0.85f).OnComplete(delegate
                {
                    p.Play();
                    btnNext.gameObject.SetActive(true);
                    gan1.gameObject.SetActive(true);
                });
            });
        });
    }

    void SprinkEnter ()
    {
        MusicMgr.PlayOnceM("Selection bar move in", 0, 1);
        srMask.gameObject.SetActive(true);

        sr_Sprinke.transform.DOLocalMoveY(-333, 1.25f).OnComplete(delegate
        {
            sr_Sprinke.content.DOLocalMoveX(-258.5f, 0.5f).OnComplete(delegate
            {
                sr_Sprinke.content.DOLocalMoveX(258.5f, 0.5f).OnComplete(delegate
                {
                    srMask.gameObject.SetActive(false);
                    btnCreateSp.gameObject.SetActive(true);
                    btnNext.gameObject.SetActive(true);
                    gan1.gameObject.SetActive(true);

                    // Set only after the sprinkle bar finishes entering. btnNext is hidden while
                    // stage 1's transition runs, so a press cannot reach stage 2 early.
                    _stepNext = 2;
                });
            });
        });
    }

    void ShowSelState ()
    {
        selState.gameObject.SetActive(true);

        // As the first child of list, the highlight draws behind the list's items. Its x is -500 +
        // 112.6 × index; for example, index 2 gives -274.8.
        selState.parent = list;
        selState.SetAsFirstSibling();
        selState.localPosition = new Vector2(-500 + _sprinkIndex * 112.6f, 0);
    }

    void CreateItem (Vector2 pos)
    {
        // The item is placed in world space at the touch point and given a whole-number tilt from
        // 0 to 49 degrees.
        GameObject go = Instantiate(item);
        go.transform.parent = itemRoot;
        go.transform.position = pos;
        go.transform.localEulerAngles = new Vector3(0, 0, Random.Range(0, 50));
        go.transform.localScale = Vector2.one;
        go.SetActive(true);

        // Sprinkle image ids are 1-based, so selection index 0 loads sprinkles1.
        go.GetComponent<SprinkeItem>().SetItem(_sprinkIndex + 1);
    }

    void EatFood ()
    {
        // StartCoroutine runs ScreenshotToEat up to its first yield before returning. Whatever it
        // does in that part sees this image, the home and menu buttons, boxRoot's first child and
        // the box hidden; the lines after it restore all of these except the menu button.
        GetComponent<RawImage>().enabled = false;
        MakeFoodsMgr.mgr.btnHome.gameObject.SetActive(false);
        MenuListMgr.mgr.btnMenu.gameObject.SetActive(false);
        boxRoot.GetChild(0).gameObject.SetActive(false);
        box.gameObject.SetActive(false);

        // Sets the eating area, the 0.03 finish threshold and the brush scale before the coroutine
        // starts.
        EatFoodMgr.mgr.SetBoxInfo(new Vector2(-0.06f, 1.04f), new Vector2(3.2f, 1.5f));
        EatFoodMgr.mgr.eatOverValue = 0.03f;
        EatFoodMgr.mgr.paint.brushScale = 0.75f;
        StartCoroutine(EatFoodMgr.mgr.ScreenshotToEat());

        boxChicken.gameObject.SetActive(false);
        itemRoot.gameObject.SetActive(false);
        GetComponent<RawImage>().enabled = true;

        MakeFoodsMgr.mgr.btnHome.gameObject.SetActive(true);
        boxRoot.GetChild(0).gameObject.SetActive(true);
        box.gameObject.SetActive(true);
    }

    public void BtnEvent_SelBox (int index)
    {
        MusicMgr.PlayOnceM("Soda cup", 0, 1);
        _boxIndex = index;
        ShowBox();

        btnNext.gameObject.SetActive(true);
        gan1.gameObject.SetActive(true);
    }

    public void BtnEvent_SelSprinke(int index)
    {
        // The click hint appears only on the first sprinkle selection.
        if (_sprinkIndex == -1)
            MakeFoodsMgr.mgr.HandPromptClick(new Vector2(100, 230));

        _sprinkIndex = index;
        ShowSelState();
    }

    public void BtnEvent_createSprinke()
    {
        // Ignores taps until a sprinkle type has been selected.
        if (_sprinkIndex > -1)
        {
            MakeFoodsMgr.mgr.HideHandClick();
            MusicMgr.PlayOnceM("Shake sprinkles", 0, 1);
            CreateItem(GameMgr.GetTouchWorldPos());
            if (!btnReset.gameObject.activeSelf)
                btnReset.gameObject.SetActive(true);
            gan2.gameObject.SetActive(true);
        }
    }

    public void BtnEvent_Reset ()
    {
        btnReset.gameObject.SetActive(false);
        gan2.gameObject.SetActive(false);
        
        // Destroy takes effect at the end of the frame, so childCount stays constant during this
        // loop and every child is reached.
        for (int i = 0; i < itemRoot.childCount; i++)
        {
            Destroy(itemRoot.GetChild(i).gameObject);
        }
    }

    public void BtnEvent_Next ()
    {
        MusicMgr.PlayOnceM("Click button", 0, 1);
        btnNext.gameObject.SetActive(false);
        gan1.gameObject.SetActive(false);

        if (_stepNext == 0)
        {
            PanEnter();
            sr.transform.DOLocalMoveY(-800, 1.25f);
            _stepNext = 1;
        }
        else if (_stepNext == 1)
        {
            SprinkEnter();
            // Removes boxRoot's Rigidbody2D before the sprinkle stage.
            Destroy(boxRoot.GetComponent<Rigidbody2D>());
        }
        else if (_stepNext == 2)
        {
            MusicMgr.PlayOnceM("Claps", 0, 1);
            btnCreateSp.gameObject.SetActive(false);
            btnReset.gameObject.SetActive(false);
            gan2.gameObject.SetActive(false);

            sr_Sprinke.transform.DOLocalMoveY(-800, 1.25f).OnComplete(delegate
            {
                MusicMgr.PlayOnceM("Voila cant wait to try", 0, 1);
                EatFood();
                _stepNext = 3;
            });
        }
        else if (_stepNext == 3)
        {
            GameMgr.ChangeScene("SelectPage");
        }
    }

    void OnPanBeginDrag(UGUIDrag drag, PointerEventData eventData)
    {
        // Starting the drag is enough: the pan pours at once without needing the trigger.
        dragPan.enabled = false;
        MakeFoodsMgr.mgr.HideHandMove();
        DropChicken();
    }

    void OnPanTrigger(Collider2D coll)
    {
        // Guards against repeated trigger entries so the pour happens only once.
        if (!checkPan.IsOnTriggerEnter)
        {
            checkPan.IsOnTriggerEnter = true;
            dragPan.enabled = false;

            DropChicken();
        }
    }
}
