/*
 * Runs one onion-cooking step as a chain of DOTween callbacks, coroutines and button or trigger
 * handlers. The bottle pours oil, the player turns the big switch, drags a thermometer into the
 * pot and then the onion, and finally clicks the clamp to lift the fried onion onto the plate.
 * Each stage starts the next from a tween's OnComplete or a handler, so the order is fixed by
 * those callbacks rather than by a state variable. The _showLight flag keeps both the Heating
 * flame loop and the bubble loop in TemplateAnimi running, and OnionOK clears it to end both.
 * _playTem lets Update raise the thermometer mask only during the four-second reading.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class OnoonStep5 : MonoBehaviour
{
    public Transform stove;
    public Transform pot;
    public Transform bottle;
    public Transform bigSwitch;
    public Transform temJp;
    public Transform fog;
    public Transform plate;
    public Transform oilJp;
    public Transform arrow;
    public Transform gan;

    public DynamicAsset potOil;
    public DynamicAsset bottleOil;
    public DynamicAsset potLight;
    public DynamicAsset pao;
    public UGUISpriteAnimation outOil;
    public Button btnSwitch;
    public Button btnBottle;
    public Button btnSwitchBig;
    public Button btnClamp;
    public Button btnNext;

    public UGUIDrag dragTem;
    public UGUIDrag dragOnion;
    public CheckTrigger checkTem;
    public CheckTrigger checkOnion;

    public UIMask temline;

    /// <summary>
    /// TemplateAnimi sets this at the start of the four-second reading and clears it at the end.
    /// </summary>
    bool _playTem = false;
    bool _showLight = true;
    /// <summary>
    /// Prefix for every sprite path in this step; subfolder 1 holds the heating images and
    /// subfolder 3 the frying images.
    /// </summary>
    string _path = "BELRATIA/MakeFoods/Onion/Step5/";
    /// <summary>
    /// Current Y of the thermometer mask rectangle.
    /// </summary>
    float Line_Y = -186.2f;
    /// <summary>
    /// The drag and trigger subscriptions are in place before anything can be dragged; the flow
    /// then begins with the bottle sliding in.
    /// </summary>
    private void Start()
    {
        dragTem.OnBeginDragAction += OnTemBeginDrag;
        checkTem.OnTriggerEnterAction += TemEnterTrigger;

        dragOnion.OnBeginDragAction += OnOnionBeginDrag;
        checkOnion.OnTriggerEnterAction += OnionEnterTrigger;

        BottleEnter();
    }

    private void Update()
    {
        if (_playTem)
        {
            // The step is per rendered frame, not per second: at 60 frames per second the
            // four-second reading lifts the line from -186.2 to about 53.8.
            Line_Y += 1;
            temline.maskSize = new Rect(-50, Line_Y, 100, 390);
        }

    }
    #region>>>瓶子进场--倒油--加油动画弹出
    void BottleEnter()
    {
        MusicMgr.PlayOnceM("Now, pour 500 milliliter oil into the pot", 0);
        btnSwitch.interactable=false;
        bottle.DOLocalMoveX(165, 1.25f).OnComplete(() =>
        {
            // The arrow points at the bottle; BtnEvent_Bottle hides it and starts DropOil.
            arrow.gameObject.SetActive(true);
        });
    }
    void DropOil()
    {
        // The bottle tilts to 90 degrees first; the pouring visuals start only when the tilt
        // finishes.
        var tweener = bottle.DOLocalRotate(new Vector3(0, 0, 90), 0.25f);
        tweener.OnComplete(() => {
            MusicMgr.PlayOnceM("Pouring sauce", 0);
            bottleOil.url = _path + "1/bottle_oil1.png";

            GameMgr.SetImageAlpha(outOil.transform, 1);
            outOil.Play();

            // The pot oil fades in over 1.5 seconds while the pour animation plays. On completion
            // the pour stops, the bottle is restored and sent off screen, and the big switch then
            // grows in.
            potOil.GetComponent<Image>().DOFade(1, 1.5f).OnComplete(() =>
            {
                potOil.url= _path + "1/pot2_oil2.png";
                StartCoroutine(GameMgr.SetImgNativeSize(potOil.transform, 0.2f));
                outOil.Stop();
                outOil.gameObject.SetActive(false);
                bottle.DOLocalRotate(Vector3.zero, 0.25f);
                bottleOil.url = _path + "1/bottle_oil0.png";
                MusicMgr.PlayOnceM("Ah ha", 0);
                // Sets entry 6 of MenuListMgr's list1 to true once the oil is in the pot.
                MenuListMgr.mgr.SetBoolList(MenuListMgr.mgr.list1, 6, true);
                bottle.DOLocalMoveX(800, 1.5f).OnComplete(() => {
                    bigSwitch.DOScale(Vector2.one, 0.5f).SetEase(Ease.OutBack);

                });
            });
           
           

        });
    }
    #endregion

    #region>>>大开关旋转一圈，进入加热状态
    void SwitchRoll()
    {
        MusicMgr.PlayOnceM("Clock wind-up", 0);
        btnSwitchBig.transform.DOLocalRotate(new Vector3(0, 0, -90), 1.25f);
        // Both switch graphics rotate over 1.25 seconds; the small switch's completion starts
        // heating and brings in the thermometer.
        btnSwitch.transform.DOLocalRotate(new Vector3(0,0,90), 1.25f).OnComplete(() => {
            MusicMgr.PlayOnceM("Ding", 0);
            MusicMgr.PlayOnceM("Great", 0.5f);
            bigSwitch.DOScale(Vector2.zero, 0.25f);
            StartCoroutine(Heating());//锅底火烧动画
            TemplateEnter();
        });
    }
    IEnumerator Heating()
    {
        potLight.gameObject.SetActive(true);
        _showLight = true;
        
        // The flag is checked once per 0.8-second cycle, so after OnionOK clears it the loop
        // finishes its current cycle and then exits.
        while (_showLight)
        {
            StartCoroutine(MusicMgr.PlayOnceMProtect("Freezer running", 6f));
            yield return new WaitForSeconds(0.4f);
            potLight.url = _path + "1/light1.png";
            yield return new WaitForSeconds(0.4f);
            potLight.url = _path + "1/light2.png";
        }
    }
    void TemplateEnter()
    {
        MusicMgr.PlayOnceM("Tools slide in and out", 0);
        dragTem.enabled = false;
        // Dragging stays off until the thermometer has slid in, then a hand hint shows where to
        // drag it.
        dragTem.transform.DOLocalMoveX(295, 1.25f).OnComplete(() => {
            dragTem.enabled = true;
            MakeFoodsMgr.mgr.HandPromptMove(new Vector2(220f, 380f), new Vector2(-65, 120f));
        });
    }
    IEnumerator TemplateAnimi()
    {
        // Reparenting to the pot makes the following local move pot-relative, and sibling index 2
        // sets its drawing order among the pot's children.
        dragTem.transform.parent = pot;
        dragTem.transform.SetSiblingIndex(2);
        MusicMgr.PlayOnceM("Liquid hit", 0);
        dragTem.transform.DOLocalMove(new Vector2(-120, 200), 0.5f).OnComplete(() =>
        {
            temJp.gameObject.SetActive(true);
            temJp.DOLocalMoveY(-120, 0.25f).OnComplete(() => {
                MusicMgr.PlayOnceM("Good job", 0);
                temJp.gameObject.SetActive(false);
            });
        });
        yield return new WaitForSeconds(0.25f);

        _playTem = true;

        yield return new WaitForSeconds(4f);
        MusicMgr.PlayOnceM("Ding", 0);

        _playTem = false;

        // Four yoyo loops shrink and restore the thermometer twice, so it ends at its original
        // scale before sliding away.
        dragTem.transform.DOScale(new Vector2(0.8f, 0.8f), 0.25f).SetLoops(4,LoopType.Yoyo).OnComplete(()=> {
            dragTem.transform.DOLocalMoveX(-800, 1.25f);
        });

        
        GameMgr.SetImageAlpha(fog.transform, 1);
        // The rise loops forever; only OnionOK's DOKill stops it.
        fog.DOLocalMoveY(200, 3).SetLoops(-1);
        PlateEnter();

        GameMgr.SetImageAlpha(pao.transform, 1);
        while (_showLight)
        {
            yield return new WaitForSeconds(0.1f);
            pao.url = _path + "1/paopao2.png";
            yield return new WaitForSeconds(0.1f);
            pao.url = _path + "1/paopao1.png";
        }

    }
    void PlateEnter()
    {
        MusicMgr.PlayOnceM("Tools slide in and out", 0);
        dragOnion.enabled = false;
        // The three-second delay makes the plate arrive after the thermometer's pulsing; onion
        // dragging is enabled only once it is in place.
        plate.DOLocalMoveX(150, 1.5f).SetDelay(3f).OnComplete(() =>
        {
            dragOnion.enabled = true;
            MakeFoodsMgr.mgr.HandPromptMove(new Vector2(70f, 540f), new Vector2(-65, 120f));
        });
    }
    IEnumerator DropOnion()
    {
        dragOnion.transform.parent = pot;
        dragOnion.transform.SetSiblingIndex(1);

        MusicMgr.PlayOnceM("Liquid hit", 0);
        // The coroutine keeps running during this 0.25-second drop, so fry_onion1 is set in the
        // callback well before fry_onion2 appears at 2.25 seconds.
        dragOnion.transform.DOLocalMove(new Vector2(0, -10), 0.25f).OnComplete(() =>
        {
            MusicMgr.PlayOnceM("Fabulous", 0);
            oilJp.gameObject.SetActive(true);
            oilJp.DOLocalMoveY(80, 0.45f).OnComplete(()=> {
                oilJp.gameObject.SetActive(false);
            });
            potOil.url = _path + "3/pot2_oil2.png";
            plate.DOLocalMoveX(800, 1.25f);
            dragOnion.GetComponent<DynamicAsset>().url = _path + "3/fry_onion1.png";
            dragOnion.transform.GetChild(0).gameObject.SetActive(false);
        });
        MusicMgr.PlayOnceM("Frying food", 0);
        // The five waits total 12 seconds from the drop to OnionOK.
        yield return new WaitForSeconds(2.25f);
        dragOnion.GetComponent<DynamicAsset>().url = _path + "3/fry_onion2.png";
        yield return new WaitForSeconds(2.25f);
        dragOnion.GetComponent<DynamicAsset>().url = _path + "3/fry_onion3.png";
        yield return new WaitForSeconds(2.5f);
        dragOnion.GetComponent<DynamicAsset>().url = _path + "3/fry_onion4.png";
        yield return new WaitForSeconds(2.5f);
        dragOnion.GetComponent<DynamicAsset>().url = _path + "3/fry_onion5.png";
        yield return new WaitForSeconds(2.5f);
        OnionOK();
    }
    void OnionOK()
    {
        // Clearing _showLight ends both the flame loop and the bubble loop.
        MusicMgr.StopOnceM("Freezer running");
        MusicMgr.StopOnceM("Frying food");
        _showLight = false;

        potLight.gameObject.SetActive(false);
        btnSwitch.transform.DOLocalRotate(new Vector3(0, 0, 180), 0.5f);
        fog.DOKill();
        fog.gameObject.SetActive(false);

        ClampEnter();
    }
    #endregion

    #region>>>漏勺出场抓取洋葱
    void ClampEnter()
    {
        btnClamp.interactable = false;
        plate.DOLocalMove(new Vector2(150, -180), 1.25f);
        btnClamp.transform.DOLocalMoveX(240,1.25f).OnComplete(() => {
            btnClamp.interactable = true;
            MakeFoodsMgr.mgr.HandPromptClick(new Vector2(348f, 2f));
        });
    }
    void ClampAnimi()
    {
        btnClamp.transform.parent = pot;
        btnClamp.transform.SetSiblingIndex(2);
        btnClamp.transform.DOLocalMove(new Vector2(70, 80), 0.5f).OnComplete(()=> {
            MusicMgr.PlayOnceM("Drag corn", 0);
            // The onion becomes a child of the clamp so it follows the clamp's next move. The
            // clamp then returns under this step's root and is drawn last, above the pot.
            dragOnion.transform.parent = btnClamp.transform;
            dragOnion.transform.SetSiblingIndex(0);
            btnClamp.transform.parent = transform;
            btnClamp.transform.SetAsLastSibling();
            btnClamp.transform.DOLocalMove(new Vector2(237, -63),0.85f).SetDelay(0.5f).OnComplete(()=> {
                MusicMgr.PlayOnceM("Bread fall", 0);
                MusicMgr.PlayOnceM("Well done", 1);
                // At the destination the onion is handed to the plate at a fixed local offset, and
                // the particle effect on its second child plays.
                dragOnion.transform.parent = plate;
                dragOnion.transform.localPosition = new Vector2(18, 26);
                dragOnion.transform.GetChild(1).GetComponent<Particle2DUGUI>().Play();
                MusicMgr.PlayOnceM("bling", 0);
                btnClamp.transform.DOLocalMoveX(700, 1.25f);
                btnNext.gameObject.SetActive(true);
                gan.gameObject.SetActive(true);
            });
        });
    }
    #endregion

    public void BtnEvent_Bottle()
    {
        btnBottle.GetComponent<Button>().interactable = false;
        arrow.gameObject.SetActive(false);
        DropOil();
    }
    public void BtnEvent_BigSwitch()
    {
        btnSwitchBig.interactable = false;
        SwitchRoll();
    }
    public void BtnEvent_Clamp()
    {
        btnClamp.interactable = false;
        MakeFoodsMgr.mgr.handClick.gameObject.SetActive(false);
        ClampAnimi();
    }
    public void BtnEvent_Next()
    {
        MusicMgr.PlayOnceM("Click button", 0);
        // Activates the entry at index 5 of OnionMgr's steps list, then hides this step.
        OnionMgr.mgr.steps[5].SetActive(true);
        gameObject.SetActive(false);
    }

    #region>>>拖拽和触发事件
    void OnTemBeginDrag(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData eventData)
    {
        MakeFoodsMgr.mgr.handMove.gameObject.SetActive(false);
    }
    void TemEnterTrigger(Collider2D coll)
    {
        // IsOnTriggerEnter makes the trigger one-shot: later entries are ignored. Dragging is
        // turned off before the animation takes the thermometer over.
        if (!checkTem.IsOnTriggerEnter)
        {
            checkTem.IsOnTriggerEnter = true;
            dragTem.enabled = false;
            StartCoroutine(TemplateAnimi());
        }
    }
    void OnOnionBeginDrag(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData eventData)
    {
        MakeFoodsMgr.mgr.handMove.gameObject.SetActive(false);
    }
    void OnionEnterTrigger(Collider2D coll)
    {
        // Uses the same one-shot guard as the thermometer trigger, so DropOnion starts only once.
        if (!checkOnion.IsOnTriggerEnter)
        {
            checkOnion.IsOnTriggerEnter = true;
            dragOnion.enabled = false;
            StartCoroutine(DropOnion());

        }
    }
    #endregion
}
