/*
 * Runs the hot-dog decorating step: Start loads the stick and sauce chosen earlier via HotDogMgr,
 * fills twelve icon slots and slides the scroll list in. The tab buttons swap the icons between
 * candies and sprinkles. Picking an icon spawns a piece and ticks the menu, and touches spawn more
 * pieces. Next works in two stages through _stepNext: first it slides the list out and hands the
 * food to EatFoodMgr, and Update shows Next again once eating progress reaches 0.08. The second
 * press loads SelectPage.
 */
using DG.Tweening;
using DigitalRubyShared;
using UnityEngine;
using UnityEngine.UI;

public class HotDogStep5 : MonoBehaviour
{
    public Transform foodRoot;

    public Transform itemRoot;
    public Transform itemList;

    public Transform srMask;
    public Transform selState;

    public Transform gan1;
    public Transform gan2;

    public DynamicAsset stick;
    public DynamicAsset sauce;

    public ScrollRect sr;
    public Button btnCandy;
    public Button btnSprinkle;
    public Button btnNext;
    public Button btnReste;
    public Button btnCreateItem;

    public GameObject itemObj;
    public LockItem[] lockItemList;

    private int _type = 0;
    private int _stepNext = 0;

    private bool _candy = false;
    private bool _sprinkle = false;

    /// <summary>
    /// Filled in Start from the first twelve children of itemList, which must each carry a
    /// DynamicAsset.
    /// </summary>
    DynamicAsset[] items = new DynamicAsset[12];
    int _id = -1;

    void Start()
    {
        HotDogMgr.mgr.SetStick(stick);
        // Stick ID 9 alone gets a local x offset of 46.
        if (HotDogMgr.mgr._stickID == 9)
        {
            stick.transform.localPosition = new Vector2(46, 0);
        }
        sauce.url = "LANVORO1081/MakeFoods/HotDog/Step34/paint" + HotDogMgr.mgr._paintID + ".png";

        //item
        for (int i = 0; i < 12; i++)
        {
            items[i] = itemList.GetChild(i).GetComponent<DynamicAsset>();
            items[i].url = "LANVORO1081/MakeFoods/HotDog/Step5/icon_candies/candies" + (i + 1) + ".png";
        }

        // Type 0 (candies) is the starting type, so its tab starts disabled.
        btnCandy.interactable = false;
        SrEnter();
    }

    void Update()
    {
        // 0.08 matches the eatOverValue set in EatFood.
        if (EatFoodMgr.mgr._canEat && EatFoodMgr.mgr.checkEatOver.Progress >= 0.08f)
        {
            btnNext.gameObject.SetActive(true);
            gan2.gameObject.SetActive(true);
        }
    }

    void SrEnter()
    {
        // Slide the list up, then scroll its content; Next appears and srMask is turned off only
        // after both tweens finish.
        sr.transform.DOLocalMoveY(-338, 1.25f).OnComplete(() =>
        {
            sr.content.DOLocalMoveX(450, 0.5f).OnComplete(() =>
            {
                srMask.gameObject.SetActive(false);
                btnNext.gameObject.SetActive(true);
                gan2.gameObject.SetActive(true);
            });
        });
    }

    void ShowSelState()
    {
        selState.gameObject.SetActive(true);
        selState.parent = itemList;
        selState.SetAsFirstSibling();
        // Slots sit 126.25 apart from x -700, e.g. _id 4 gives -700 + 4 * 126.25 = -195; as first
        // sibling the highlight draws beneath the icons.
        selState.localPosition = new Vector2(-700 + _id * (252.5f / 2), 0);
    }

    /// <summary>
    /// 产生一个物品
    /// </summary>
    /// <param name="root"></param>
    /// <param name="pos"></param>
    void CreatOneItem(Transform root, Vector2 pos)
    {
        GameObject ins = Instantiate(itemObj);
        ins.transform.parent = root;
        ins.transform.position = pos;
        ins.transform.localScale = Vector2.one;

        CreatItem ci = ins.GetComponent<CreatItem>();
        // The piece takes the current _type and _id, so both must be set before calling.
        ci.SetItem(_type, _id);
    }

    #region 吃食物
    void EatFood()
    {
        GetComponent<RawImage>().enabled = false;
        MakeFoodsMgr.mgr.btnHome.gameObject.SetActive(false);
        MenuListMgr.mgr.btnMenu.gameObject.SetActive(false);

        GameMgr.SetImageAlpha(stick.transform, 0);
        EatFoodMgr.mgr.SetBoxInfo(new Vector2(0.09f, 1.95f), new Vector2(2, 4.5f));
        EatFoodMgr.mgr.eatOverValue = 0.08f;
        EatFoodMgr.mgr.paint.brushScale = 0.75f;
        StartCoroutine(EatFoodMgr.mgr.ScreenshotToEat()); 
        GameMgr.SetImageAlpha(sauce.transform.parent, 0);
        GameMgr.SetImageAlpha(sauce.transform, 0);
        itemRoot.gameObject.SetActive(false);

        GetComponent<RawImage>().enabled = true;
        MakeFoodsMgr.mgr.btnHome.gameObject.SetActive(true);
        GameMgr.SetImageAlpha(stick.transform, 1);
    }
    #endregion

    #region 按钮事件
    public void BtnEvent_SelType(int type)
    {
        MusicMgr.PlayOnceM("Click button");
        _type = type;
        // Only the other type's tab stays clickable: type 0 enables the sprinkle button, type 1
        // the candy button.
        btnCandy.interactable = type == 1;
        btnSprinkle.interactable = type == 0;

        //修改选项软糖的图片
        if (type == 0)
        {
            for (int i = 0; i < 12; i++)
            {
                items[i].url = "LANVORO1081/MakeFoods/HotDog/Step5/icon_candies/candies" + (i + 1) + ".png";
            }
        }
        else
        {
            for (int i = 0; i < 12; i++)
            {
                items[i].url = "LANVORO1081/MakeFoods/HotDog/Step5/icon_sprinkles/sprinkle" + (i + 1) + ".png";
            }
        }

        //解锁
        for (int i = 0; i < lockItemList.Length; i++)
        {
            lockItemList[i].SetDecorateType(type);
            // Each lock object is active exactly when CheckUnlockState returns true for the new
            // type.
            lockItemList[i].gameObject.SetActive(lockItemList[i].CheckUnlockState());
        }
    }

    public void BtnEvent_SelItem(int id)
    {
        MusicMgr.PlayOnceM("Click button");
        _id = id;
        ShowSelState();

        //解锁进度
        if (_type == 0)
        {
            if (!_candy)
            {
                _candy = true;
                MenuListMgr.mgr.SetBoolList(MenuListMgr.mgr.list5, 6);
            }
        }
        else if (!_sprinkle)
        {
            _sprinkle = true;
            MenuListMgr.mgr.SetBoolList(MenuListMgr.mgr.list5, 5);
        }
        //产生一个零食
        CreatOneItem(itemRoot, new Vector2(0, 2));
    }

    public void BtnEvent_CreateItem()
    {
        // Nothing spawns until an icon has been picked, since _id starts at -1.
        if (_type == -1 || _id == -1) return;
        MusicMgr.PlayOnceM("Click button");
        CreatOneItem(itemRoot, GameMgr.GetTouchWorldPos());
        if (!btnReste.gameObject.activeSelf)
        {
            btnReste.gameObject.SetActive(true);
            gan1.gameObject.SetActive(true);
        }
    }

    public void BtnEvent_Reset()
    {
        btnReste.gameObject.SetActive(false);
        gan1.gameObject.SetActive(false);

        MusicMgr.PlayOnceM("Fall down");
        // Destroy is deferred to the end of the frame, so childCount stays constant while the loop
        // visits every child.
        for (int i = 0; i < itemRoot.childCount; i++)
        {
            Destroy(itemRoot.GetChild(i).gameObject);
        }
    }

    public void BtnEvent_Next()
    {
        MusicMgr.PlayOnceM("Click button");
        // The first press hides the controls and starts eating after the slide; _stepNext then
        // stays 1, so every later press loads SelectPage.
        if (_stepNext == 0)
        {
            MusicMgr.PlayOnceM("Claps");
            btnNext.gameObject.SetActive(false);
            gan2.gameObject.SetActive(false);
            btnReste.gameObject.SetActive(false);
            gan1.gameObject.SetActive(false);

            srMask.gameObject.SetActive(true);
            sr.transform.DOLocalMoveY(-800, 1.25f).OnComplete(() =>
            {
                MusicMgr.PlayOnceM("Voila cant wait to try");
                EatFood();
                srMask.gameObject.SetActive(false);
            });
            _stepNext = 1;
        }
        else if (_stepNext == 1)
        {
            GameMgr.ChangeScene("SelectPage");
        }
    }
    #endregion
}
