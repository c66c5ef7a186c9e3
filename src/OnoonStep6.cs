/*
 * Runs the sauce-and-tasting step. A scrollable sauce list slides in, and picking a sauce shows it
 * in the centre. The first Next click hides the list and lets the player drag four onion pieces,
 * one at a time, into the sauce, after which each is eaten. _dragIndex is the shared cursor: the
 * drag, trigger and eating code all act on the onion at that index, and EatOnion advances it until
 * the fourth is eaten. _nextStep makes BtnEvent_Next first start eating and then load the
 * SelectPage scene.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class OnoonStep6 : MonoBehaviour
{
    public DynamicAsset sauceCenter;
    public Transform sauceRoot;
    public Transform sauceList;
    public Transform srMask;
    public GameObject[] foods = new GameObject[4];
    public UGUIDrag[] dragOnion = new UGUIDrag[4];
    public Transform gan;

    public ScrollRect sr;
    public Button eatTips;
    public Button btnNext;

    /// <summary>
    /// Index of the one onion that is currently draggable, 0 to 3; it also selects that onion's
    /// food slot, parking position and hint position.
    /// </summary>
    int _dragIndex = 0;
    /// <summary>
    /// It is 0 before eating starts and 1 afterwards.
    /// </summary>
    int _nextStep = 0;
    private OnionEat _curEatOnion;
    CheckTrigger[] checkOnion = new CheckTrigger[4];
    /// <summary>
    /// Local positions, indexed like foods, where each eaten onion is parked inside its food slot.
    /// </summary>
    Vector2[] OnionEatPos = new Vector2[] {
        new Vector2(-155,64),
        new Vector2(73,97),
        new Vector2(-84,-37),
        new Vector2(155,-65)
    };
    /// <summary>
    /// Starts at -1, so the first selection always counts as a change.
    /// </summary>
    int _sauceId = -1;
    string _sauceCenterPath = "BELRATIA/MakeFoods/Onion/Step6/sauce/sauce";
    /// <summary>
    /// Hand hint position for each onion index; entry 0 matches the literal used in InitEat and
    /// EatAgainInit.
    /// </summary>
    Vector2[] handPos = new Vector2[] {
        new Vector2(-70, -50), new Vector2(180, 0) , new Vector2(32, -166),new Vector2(238, -136) };
    #region>>>锁定方法
    private void Start()
    {
        sauceCenter.gameObject.SetActive(false);
        sauceCenter.GetComponent<BoxCollider2D>().enabled = false;

        // Every onion starts with dragging off, and InitEat and EatOnion enable them one at a
        // time. Each onion's CheckTrigger is cached at the same index.
        for (int i = 0; i < dragOnion.Length; i++)
        {
            dragOnion[i].OnBeginDragAction += OnOnionBeginDrag;
            dragOnion[i].OnEndDragAction += OnOnionEndDrag;
            dragOnion[i].enabled = false;
            checkOnion[i] = dragOnion[i].GetComponent<CheckTrigger>();
            checkOnion[i].OnTriggerEnterAction += OnOnionTrigger;
        }

        MusicMgr.PlayOnceM("Voila cant wait to try",0);

        SauceListEnter();
    }
    private void Update()
    {

    }
    #endregion
    void SauceListEnter()
    {
        MusicMgr.PlayOnceM("Selection bar move in", 0);
        // Scrolling is off during the slide-in and turned back on after the content has been
        // positioned.
        sr.enabled = false;
        var tweener = sauceRoot.DOLocalMoveY(-380, 1.25f);
        tweener.SetEase(Ease.OutBack);
        tweener.OnComplete(()=> {
            sr.content.SetLocalPosX(455);
            sr.enabled = true;
        });
    }
    void InitEat()
    {

        sauceRoot.DOLocalMoveY(-880, 1.25f);

        dragOnion[_dragIndex].GetComponent<UGUIDrag>().enabled = true;
        MakeFoodsMgr.mgr.HandPromptClick(new Vector2(-70, -50));

        eatTips.GetComponent<DynamicAsset>().url = "BELRATIA/Comm/drag_to_eat.png";
        eatTips.gameObject.SetActive(true);
        eatTips.interactable = false;

    }
    IEnumerator EatOnion()
    {
        yield return new WaitForSeconds(0.5f);
        MusicMgr.PlayOnceM("BITE", 0);
        _curEatOnion.SetMaskMat(false);
        _curEatOnion.SetMaskPosY(0);

        yield return new WaitForSeconds(0.5f);
        MusicMgr.PlayOnceM("BITE", 0);
        _curEatOnion.SetMaskPosY(-80);

        yield return new WaitForSeconds(0.5f);
        _curEatOnion.gameObject.SetActive(false);
        _curEatOnion.transform.parent = foods[_dragIndex].transform;
        _curEatOnion.transform.localPosition = OnionEatPos[_dragIndex];
        // Index 3 is the fourth onion: the round ends and Eat Again is offered. Otherwise the next
        // onion is enabled and hinted.
        if (_dragIndex>=3)
        {
            btnNext.gameObject.SetActive(true);
            gan.gameObject.SetActive(true);
            GameMgr.Log("------eat Over------");
            eatTips.GetComponent<DynamicAsset>().url = "BELRATIA/Comm/eat_Again.png";
            eatTips.interactable = true;
            sauceCenter.gameObject.SetActive(false);

            MusicMgr.PlayOnceM("Burp", 0);
        }
        else
        {
            _dragIndex++;
            dragOnion[_dragIndex].enabled = true;
            MakeFoodsMgr.mgr.HandPromptClick(handPos[_dragIndex]);
        }



    }

    void EatAgainInit()
    {
        for (int i = 0; i < foods.Length; i++)
        {
            // EatOnion parked the eaten onion in its food slot. Here it is reactivated, reset and
            // moved back to the slot's parent, and its trigger flag and raycast target are
            // restored so it can be dipped again.
            foods[i].transform.GetChild(0).gameObject.SetActive(true);
            OnionEat oe = foods[i].transform.GetChild(0).GetComponent<OnionEat>();
            oe.InitEatAgain();
            oe.transform.parent = foods[i].transform.parent;
            foods[i].SetActive(true);
            checkOnion[i].IsOnTriggerEnter = false;
            GameMgr.SetRaycastTarget(checkOnion[i].transform, true);
        }
        eatTips.GetComponent<DynamicAsset>().url = "BELRATIA/Comm/drag_to_eat.png";
        _dragIndex = 0;
        dragOnion[_dragIndex].GetComponent<UGUIDrag>().enabled = true;
        sauceCenter.gameObject.SetActive(true);
        MakeFoodsMgr.mgr.HandPromptClick(new Vector2(-70, -50));
        _curEatOnion = null;
    }
    #region>>>按钮事件
    public void BtnEvent_SelSauce(int index)
    {
        if (index != _sauceId)
        {
            MusicMgr.PlayOnceM("Click button", 0);
            _sauceId = index;
            // The menu entry is set only on the first selection, while the centre sauce is still
            // hidden.
            if (!sauceCenter.gameObject.activeSelf)
            {
                sauceCenter.gameObject.SetActive(true);
                MenuListMgr.mgr.SetBoolList(MenuListMgr.mgr.list1,7,true);
            }
            // For index 2 the path becomes BELRATIA/MakeFoods/Onion/Step6/sauce/sauce2.png.
            sauceCenter.url = _sauceCenterPath + _sauceId + ".png";
            sauceCenter.transform.GetChild(0).GetComponent<Particle2DUGUI>().Play();
            MusicMgr.PlayOnceM("Bling", 0);

            gan.gameObject.SetActive(true);
            btnNext.gameObject.SetActive(true);
        }
    }
    public void BtnEvent_EatAgain()
    {
        eatTips.interactable = false;
        EatAgainInit();
    }
    public void BtnEvent_Next()
    {
        gan.gameObject.SetActive(false);
        btnNext.gameObject.SetActive(false);
        MusicMgr.PlayOnceM("Click button", 0);
        if (_nextStep == 0)
        {
            InitEat();
            _nextStep = 1;
        }
        else if (_nextStep == 1)
        {
            GameMgr.ChangeScene("SelectPage");
        }
    }
    #endregion

    #region>>>拖拽和触发事件
    void OnOnionBeginDrag(UGUIDrag drag, PointerEventData eventData)
    {
        MakeFoodsMgr.mgr.HideHandClick();
        MakeFoodsMgr.mgr.HideHandMove();
        // The lifted onion receives the chosen sauce id, and its food slot is hidden.
        drag.GetComponent<OnionEat>().Init(_sauceId);
        foods[_dragIndex].SetActive(false);
        MusicMgr.PlayOnceM("Drag corn", 0);
    }
    void OnOnionEndDrag(UGUIDrag drag, PointerEventData eventData)
    {
        drag.transform.parent = transform;
        drag.transform.SetAsLastSibling();
        // Wherever the drag ends, the onion snaps to (0, 250), and the sauce collider is enabled
        // so the next trigger can register.
        drag.transform.localPosition = new Vector2(0, 250);
        sauceCenter.GetComponent<BoxCollider2D>().enabled = true;
        MakeFoodsMgr.mgr.HandPromptMove(new Vector2(-60, 370), new Vector2(-85, 150));
    }
    void OnOnionTrigger(Collider2D coll)
    {
        // Acts on _dragIndex rather than on the collider argument, since only that onion is
        // draggable. The flag limits each onion to one dip per round.
        if (!checkOnion[_dragIndex].IsOnTriggerEnter)
        {
            MusicMgr.PlayOnceM("Pouring sauce", 0);
            srMask.gameObject.SetActive(true);
            checkOnion[_dragIndex].IsOnTriggerEnter = true;
            sauceCenter.GetComponent<BoxCollider2D>().enabled = false;
            dragOnion[_dragIndex].GetComponent<UGUIDrag>().enabled = false;
           
            _curEatOnion = checkOnion[_dragIndex].GetComponent<OnionEat>();
            _curEatOnion.ShowSauce(true);
            // After a 0.85-second delay the onion moves to (200, 250) over one second, and then
            // the bites begin.
            checkOnion[_dragIndex].transform.DOLocalMove(new Vector2(200, 250),1).SetDelay(0.85f).OnComplete(()=> {
                StartCoroutine(EatOnion());
            });
           
        }
    }
    #endregion
}
