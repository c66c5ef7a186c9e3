/*
 * Runs one French-fries step in phases: twelve fries drop into place, the player picks a box,
 * drags a sauce bottle over the fries, then drags fries to eat them. Start caches the fries and
 * box buttons and saves each fry's pose in _pos and _angle. After one second it starts the
 * self-chaining PotatoDropDown animation. BtnEvent_Next moves _nextStep from 0 to 1 to 2; along
 * the way it switches which clicks _boxClick and _suaceClick allow, and it finally changes scene.
 * Eating is one fry at a time: a fry drag sets _isOnEat and locks every fry until the EatPotato
 * coroutine ends.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class FrenchFriesStep3 : MonoBehaviour
{
    public DynamicAsset drop;

    public DynamicAsset boxDown, boxOn;

    public DynamicAsset dropSauce;

    public Transform potatos;

    public Button[] btnScuce = new Button[4];

    /// <summary>
    /// Filled in Start from the first 15 children of boxRoot, so boxRoot needs at least 15
    /// children, each with a Button and a DynamicAsset.
    /// </summary>
    private Button[] btnBox = new Button[15];

    /// <summary>
    /// Start fills one slot per child of potatos, and later loops read all 12 slots, so potatos
    /// must have exactly 12 children.
    /// </summary>
    private GameObject[] potato = new GameObject[12];

    public Transform boxRoot;
    public Transform btnNext;

    public Transform sauceList;

    public Transform gan;

    public ScrollRect sr;

    public UGUIDrag dragSauce;
    private CheckTrigger checkSauce;

    public FrenchFriesEat eatPotato;

    public Button eatTips;

    //拖动块 索引
    private int _dropIndex = 0;
    //下一个按钮 处理事件
    private int _nextStep = 0;

    /// <summary>
    /// Each fry's starting local pose, captured once in InitData and restored by
    /// BtnEvent_ClickEatAgain.
    /// </summary>
    private Vector2[] _pos = new Vector2[12];
    private Vector3[] _angle = new Vector3[12];
    /// <summary>
    /// Rest position of the shared falling sprite; each drop resets it here before the next one
    /// starts.
    /// </summary>
    private Vector3 _oldPos;

    //选择的酱汁
    private int _selSauce = 0;

    //盒子是否可点击
    private bool _boxClick = false;
    //酱汁是否可点击
    private bool _suaceClick = false;

    //吃薯条的次数
    private int _eatCount = 0;

    //是否正在吃
    private bool _isOnEat=false;

    void Start()
    {
        // Fry dragging stays off until EatInit, so the fries can't be moved in earlier phases.
        for (int i = 0; i < potatos.childCount; i++)
        {
            potato[i] = potatos.GetChild(i).gameObject;
            potato[i].GetComponent<UGUIDrag>().enabled = false;
        }

        for (int i = 0; i < 15; i++)
        {
            btnBox[i] = boxRoot.GetChild(i).GetComponent<Button>();
            btnBox[i].GetComponent<DynamicAsset>().url = "LANVORO1081/MakeFoods/FrenchFries/make3/box_icon/" + (i + 1) + ".png";
        }

        AddEvent();

        // Read before any drop tween has moved the sprite.
        _oldPos = drop.transform.localPosition;

        // Must run after the potato array is filled, because it reads each fry's transform.
        InitData();

        StartCoroutine(GameMgr.DelayAction(1f,()=> {
            PotatoDropDown();
        }));

    }

    void AddEvent()
    {
        dragSauce.OnBeginDragAction += OnSauceBeginDrag;
        dragSauce.OnEndDragAction += OnSauceEndDrag;

        checkSauce = dragSauce.GetComponent<CheckTrigger>();
        checkSauce.OnTriggerEnterAction += OnSauceTriggerEnter;
        checkSauce.OnTriggerExitAction += OnSauceTriggerExit;
    }

    void Update()
    {

    }

    void InitData()
    {
        for (int i = 0; i < 12; i++)
        {
            _pos[i] = potato[i].transform.localPosition;
            _angle[i] = potato[i].transform.localEulerAngles;
        }
    }

    /// <summary>
    /// Animates one fry at a time. The drop sprite takes that fry's image and tweens to its
    /// position and angle, then hides; the real fry is shown and the method calls itself with the
    /// next index. The chain stops after index 11. Only the first eight drops play a note: index 0
    /// plays Piano1 and index 7 plays Piano8.
    /// </summary>
    void PotatoDropDown()
    {
        if (_dropIndex <= 7)
        {
            MusicMgr.PlayOnceM("Piano"+(_dropIndex+1));
        }

        // The fry's GameObject name is part of the file name, so each child's name must match its
        // image.
        drop.url = "LANVORO1081/MakeFoods/FrenchFries/make3/french_fries" + potato[_dropIndex].name + ".png";
        drop.gameObject.SetActive(true);

        drop.transform.DOLocalRotate(potato[_dropIndex].transform.localEulerAngles, 0.25f);
        drop.transform.DOLocalMove(potato[_dropIndex].transform.localPosition, 0.25f).OnComplete(() => {
            drop.gameObject.SetActive(false);
            drop.transform.localPosition = _oldPos;
            potato[_dropIndex].SetActive(true);

            if (_dropIndex<11)
            {
                _dropIndex++;
                PotatoDropDown();
            }
            else
            {
                MusicMgr.PlayOnceM("Beautiful");

                SREnter();
            }
        });
    }

    /// <summary>
    /// The scroll rect is disabled while its panel and content slide in. Box clicks and the Next
    /// button are enabled only after both tweens finish.
    /// </summary>
    void SREnter()
    {
        MusicMgr.PlayOnceM("Selection bar move in");
        sr.enabled = false;
        sr.transform.DOLocalMoveY(250f, 0.85f);

        sr.content.DOLocalMoveX(1490f, 0.5f).SetDelay(0.85f).OnComplete(()=> {
            sr.enabled = true;
            _boxClick = true;
            btnNext.gameObject.SetActive(true);
            gan.gameObject.SetActive(true);
        });
    }

    /// <summary>
    /// Adds OnPotatoBeginDrag to every fry. Only step 1 of BtnEvent_Next calls this method.
    /// </summary>
    void EatInit()
    {
        MusicMgr.PlayOnceM("Claps");
        MakeFoodsMgr.mgr.HandPromptMove(new Vector2(-50, 160), new Vector2(55, 420));
        eatTips.gameObject.SetActive(true);
        eatTips.interactable = false;

        for (int i = 0; i < 12; i++)
        {
            potato[i].GetComponent<UGUIDrag>().enabled = true;
            potato[i].GetComponent<UGUIDrag>().OnBeginDragAction += OnPotatoBeginDrag;
        }
    }

    /// <summary>
    /// The default false disables every fry; used to lock dragging while one fry is being eaten.
    /// </summary>
    public void SetPotatoDrag(bool drag=false)
    {
        for (int i = 0; i < 12; i++)
        {
            potato[i].GetComponent<UGUIDrag>().enabled = drag;
        }
    }


    /// <summary>
    /// Plays three bites by moving eatPotato's mask to -90, -200, then -400, with pauses in
    /// between. It then re-enables dragging, clears _isOnEat and counts one eaten fry.
    /// </summary>
    IEnumerator EatPotato()
    {
        yield return new WaitForSeconds(0.85f);

        MusicMgr.PlayOnceM("BITE");

        eatPotato.SetMaskMat(false);
        eatPotato.SetMaskPosY(-90);
        yield return new WaitForSeconds(0.5f);

        MusicMgr.PlayOnceM("BITE");

        eatPotato.SetMaskPosY(-200);
        yield return new WaitForSeconds(0.5f);


        MusicMgr.PlayOnceM("BITE");
        eatPotato.SetMaskPosY(-400);
        yield return new WaitForSeconds(0.25f);

        SetPotatoDrag(true);

        _isOnEat = false;

        _eatCount++;

        CheckEat();
    }

    /// <summary>
    /// After the sixth fry the Next button and its marker appear again. After all 12 the tip
    /// becomes a clickable eat-again button. Other counts change nothing.
    /// </summary>
    void CheckEat()
    {
        if (_eatCount>=12)
        {
            MusicMgr.PlayOnceM("Burp",2);
            eatTips.GetComponent<DynamicAsset>().url = "LANVORO1081/Comm/eat_Again.png";
            eatTips.interactable = true;
            eatTips.gameObject.SetActive(true);

        }
        else if(_eatCount==6)
        {
            btnNext.gameObject.SetActive(true);
            gan.gameObject.SetActive(true);
        }
    }

    public void BtnEvent_ClickBox(int index)
    {
        if (!_boxClick)
        {
            return;
        }
        MusicMgr.PlayOnceM("Click button");
        // Indexes below 10 share one down image, 10.png. From 10 upward the down image matches
        // index+1, and the on image always uses index+1.
        if (index < 10)
        {
                boxDown.url = "LANVORO1081/MakeFoods/FrenchFries/make3/box/down/10.png";
        }
        else
        {
            boxDown.url = "LANVORO1081/MakeFoods/FrenchFries/make3/box/down/" + (index + 1) + ".png";
        }
       
        boxOn.url = "LANVORO1081/MakeFoods/FrenchFries/make3/box/on/" + (index + 1) + ".png";
    }

    /// <summary>
    /// Ignored until the sauce list has slid in. Sets both the bottle sprite and the stream sprite
    /// for the chosen sauce. It slides the bottle on screen only if the bottle is still parked at x
    /// &gt;= 800.
    /// </summary>
    public void BtnEvent_ClickSauce(int index)
    {
        if (!_suaceClick)
        {
            return;
        }

        dragSauce.GetComponent<DynamicAsset>().url = "LANVORO1081/MakeFoods/FrenchFries/make3/suace/sauce" + (index + 1) + ".png";

        _selSauce = index;
        dropSauce.url = "LANVORO1081/MakeFoods/FrenchFries/make3/suace/sauce" + (_selSauce+1)  + "_1.png";


        if (dragSauce.transform.localPosition.x >= 800)
        {
            MusicMgr.PlayOnceM("Tools slide in and out");
            dragSauce.enabled = false;
            dragSauce.transform.DOLocalMoveX(290f, 1.25f).OnComplete(()=> {
                dragSauce.enabled = true;
                MakeFoodsMgr.mgr.HandPromptMove(new Vector2(200, 34), new Vector2(-50, 240));

            });
        }
    }

    public void BtnEvent_ClickEatAgain()
    {
        eatTips.interactable = false;
        // Turns the tip back into the drag prompt. It puts all 12 fries back under potatos at
        // their saved pose, active, draggable and raycast targets again.
        eatTips.GetComponent<DynamicAsset>().url = "LANVORO1081/Comm/drag_to_eat.png";

        for (int i = 0; i < 12; i++)
        {
            potato[i].transform.parent = potatos;
            potato[i].transform.localPosition = _pos[i];
            potato[i].transform.localEulerAngles = _angle[i];
            potato[i].gameObject.SetActive(true);
            potato[i].GetComponent<UGUIDrag>().enabled = true;
            GameMgr.SetRaycastTarget(potato[i].transform, true);
        }
        _eatCount = 0;
        _isOnEat = false;
    }

    /// <summary>
    /// Step 0 hides the box list and brings in the sauces. Step 1 locks the bottle, sends it and
    /// the list away and starts eating. Step 2 loads SelectPage. Each click hides Next and its
    /// marker until a later event shows them again.
    /// </summary>
    public void BtnEvent_Next()
    {
        MusicMgr.PlayOnceM("Click button");
        btnNext.gameObject.SetActive(false);
        gan.gameObject.SetActive(false);

        if (_nextStep == 0)
        {
            _nextStep = 1;
            _boxClick = false;
            sr.transform.DOLocalMoveY(800, 1.25f);
            MusicMgr.PlayOnceM("Slide the sight");
            sauceList.DOLocalMoveX(0, 1.25f).SetDelay(0.5f).OnComplete(()=> {
                MusicMgr.PlayOnceM("Finally, choose your favorite sauce");
                _suaceClick = true;
            });
        }
        else if(_nextStep == 1)
        {
            MenuListMgr.mgr.SetBoolList(MenuListMgr.mgr.list3, 3, true);

            dragSauce.enabled = false;
            _suaceClick = false;
            // With this set, OnSauceTriggerEnter ignores further contacts, so no more sauce is
            // poured.
            checkSauce.IsOnTriggerEnter = true;
            dropSauce.transform.DOKill();
            // The stream's looping tween is killed before it is made transparent.
            GameMgr.SetImageAlpha(dropSauce.transform, 0);

            dragSauce.transform.DOLocalMoveX(800, 1.25f);
            sauceList.DOLocalMoveX(-800, 1.25f);
            MusicMgr.PlayOnceM("Wonderful");
            EatInit();
            _nextStep = 2;
        }
        else if(_nextStep == 2)
        {
            GameMgr.ChangeScene("SelectPage");
        }
        else
        {

        }
    }

    ////事件
    void OnSauceBeginDrag(UGUIDrag drag, PointerEventData eventData)
    {
        MakeFoodsMgr.mgr.HideHandMove();
        dragSauce.transform.DOLocalRotate(new Vector3(0, 0, 120), 0.25f);
    }

    void OnSauceEndDrag(UGUIDrag drag, PointerEventData eventData)
    {
        dropSauce.gameObject.SetActive(false);
    }

    /// <summary>
    /// Each fry the bottle touches while pouring is allowed gets the chosen sauce on its first
    /// child image, faded in; the child's name picks the file. The stream shows a random variant
    /// from 1 to 3, because Random.Range with ints excludes the upper bound.
    /// </summary>
    void OnSauceTriggerEnter(Collider2D coll)
    {
        if (!checkSauce.IsOnTriggerEnter)
        {
            StartCoroutine(MusicMgr.PlayOnceMProtect("Pouring sauce", 1.07f));
            DynamicAsset pic = coll.transform.GetChild(0).GetComponent<DynamicAsset>();
            pic.url = "LANVORO1081/MakeFoods/FrenchFries/make3/suace/sauce" + (_selSauce + 1) + "_" + pic.name + ".png";
            pic.GetComponent<Image>().DOFade(1, 0.25f);

            int rand = Random.Range(1, 4);
            dropSauce.gameObject.SetActive(true);

            // Starts the looping y-scale tween only while the stream's y scale is exactly 0.
            if (dropSauce.transform.localScale.y==0)
            {
                dropSauce.transform.DOScaleY(1, 0.5f).SetLoops(-1);
            }

            dropSauce.url = "LANVORO1081/MakeFoods/FrenchFries/make3/suace/sauce" + (_selSauce + 1) + "_" + rand + ".png";

            btnNext.gameObject.SetActive(true);
            gan.gameObject.SetActive(true);
        }
    }

    void OnSauceTriggerExit(Collider2D coll)
    {
        dropSauce.
        gameObject.SetActive(false);
    }

    //吃
    void OnPotatoBeginDrag(UGUIDrag drag, PointerEventData eventData)
    {
        if (_isOnEat)
        {
            return;
        }

        _isOnEat = true;
        MakeFoodsMgr.mgr.HideHandMove();
        eatTips.gameObject.SetActive(false);

        SetPotatoDrag(false);

        Image pic = drag.transform.GetChild(0).GetComponent<Image>();
        eatPotato.Init(drag.GetComponent<DynamicAsset>().url, pic.GetComponent<DynamicAsset>().url, pic.color.a == 1, pic.transform.localPosition);

        drag.transform.DOLocalRotate(Vector3.zero, 0.5f);
        drag.transform.DOLocalMove(new Vector2(-25, 350), 1.25f).OnComplete(()=> {

            drag.transform.DOLocalMove(new Vector2(234.4f, -53.8f), 1.25f).OnComplete(()=> {
                drag.gameObject.SetActive(false);
                eatPotato.SetMaskPosY(120);
                StartCoroutine(EatPotato());
            });

        });

    }

    void OnPotatoEndDrag(UGUIDrag drag, PointerEventData eventData)
    {
        
    }
}
