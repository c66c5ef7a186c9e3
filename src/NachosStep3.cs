/*
 * Runs the sauce step. The bowls and spoon slide in, and the player scoops cream or salsa with the
 * dragged spoon and drops it on the pot, for up to two pours. OnSpoonTrigger keeps the state in
 * _haveCream, _haveSala and _spoonCount, and BtnEvent_Reset clears it. The first press of Next
 * sets up eating through EatFoodMgr and a screenshot. Update shows the button again once enough
 * has been eaten, and the next press leaves for the selection scene.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/*
 * 添加调味料
 * 
 * 基本思路
 * 1、添加勺子拖拽和碰撞组件
 * 2、添加到调料碗
 * a，沾取调料（显示沾了该调料的大图）
 * b，还原拖拽勺子位置
 * 3、添加到锅
 * a,隐藏沾了该调料的大图
 * b，勺子还原拖拽
 * c，显示第几次添加的调料位置
 * d，勺子移出
 * 
 */

public class NachosStep3 : MonoBehaviour
{
    public Transform potRoot; //芝士洋葱圈的锅
    public Transform bowlRoot; //调料碗
    public Transform cream; //添加的沙司酱
    public Transform sala; //添加的莎莎酱
    public Transform gan1; //演示该步骤是什么
    public Transform gan2; //演示该炒什么
    public DynamicAsset bowlCream; //调料碗·沙司酱
    public DynamicAsset bowlSala; //调料碗·莎莎酱
    public DynamicAsset spoon; //调料勺
    public UGUIDrag dragSpoon; //拖拽组件
    public CheckTrigger checkSpoon; //碰撞组件

    public Button btnNext, btnReset;

    /// <summary>
    /// Pours since the last reset; the second pour sends the spoon off screen.
    /// </summary>
    int _spoonCount;//添加调味料计数
    /// <summary>
    /// At most one of these two flags is true, because a bowl only fills the spoon when the other
    /// sauce isn't held.
    /// </summary>
    bool _haveCream; //取了沙司酱
    bool _haveSala; //取了莎莎酱

    void Start()
    {
        BowlEnter();

        checkSpoon.OnTriggerEnterAction += OnSpoonTrigger;
    }
    /// <summary>
    /// The 0.08 threshold matches the eatOverValue set in BtnEvent_Next; the button and hint are
    /// switched on every frame the condition holds.
    /// </summary>
    void Update()
    {
        if (EatFoodMgr.mgr._canEat && EatFoodMgr.mgr.checkEatOver.Progress >= 0.08f)
        {
            btnNext.gameObject.SetActive(true);
            gan1.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Staggers the slide-in: the cream bowl moves at once, the salsa bowl after 0.5s and the spoon
    /// after 1s, each over 1.25s. The spoon becomes draggable when it arrives at 2.25s, and the
    /// next button and its hint appear at the same moment.
    /// </summary>
    void BowlEnter()
    {
        MusicMgr.PlayOnceM("Tools slide in and out", 0, 1);

        dragSpoon.enabled = false;
        bowlCream.transform.DOLocalMoveX(-100, 1.25f);
        bowlSala.transform.DOLocalMoveX(178, 1.25f).SetDelay(0.5f);
        spoon.transform.DOLocalMoveX(96, 1.25f).SetDelay(1).OnComplete(() => {
            dragSpoon.enabled = true;
            btnNext.transform.gameObject.SetActive(true);
            gan1.gameObject.SetActive(true);
        });
    }

    //还原
    public void BtnEvent_Reset()
    {
        // Undoes every pour: counters, bowl colliders, sauce layers, spoon image and position.
        // Both bowls slide back to their entry spots.
        MusicMgr.PlayOnceM("Fall down", 0, 1);

        btnReset.gameObject.SetActive(false);
        gan2.gameObject.SetActive(false);
        _spoonCount = 0;
        _haveCream = _haveSala = false;

        bowlCream.GetComponent<CircleCollider2D>().enabled = true;
        bowlSala.GetComponent<BoxCollider2D>().enabled = true;

        cream.gameObject.SetActive(false);
        sala.gameObject.SetActive(false);

        // Kills any slide-out tween still running so the spoon isn't pulled away after it's been
        // put back. A pour cut short this way never ends, so its collider and drag come back here.
        spoon.transform.DOKill();
        // The same spot the spoon returns to after a first pour.
        spoon.transform.localPosition = new Vector2(80, 400);
        spoon.transform.localEulerAngles = Vector3.zero;
        spoon.GetComponent<CircleCollider2D>().enabled = true;
        dragSpoon.enabled = true;
        spoon.url = "LANVORO1081/MakeFoods/Nachos/Step3/spoon.png";
        bowlCream.transform.DOLocalMoveX(-100, 1.25f);
        bowlSala.transform.DOLocalMoveX(178, 1.25f);
    }

    //下一步（BOSS）
    public void BtnEvent_Next()
    {
        // Two stages: while eating isn't enabled it prepares the eat view; once EatFoodMgr reports
        // _canEat, the press changes scene.
        MusicMgr.PlayOnceM("Click button", 0, 1);

        if (EatFoodMgr.mgr._canEat)
        {
            GameMgr.ChangeScene("SelectPage");
        }
        else
        {
            MusicMgr.PlayOnceM("Voila cant wait to try", 0, 1);

            //将锅中的食物截图设置为eat图片
            GetComponent<RawImage>().enabled = false;
            // This object's RawImage, the buttons, hints, bowls, spoon and pot children 0 and 4
            // are hidden before ScreenshotToEat starts. Most are turned back on right after
            // StartCoroutine returns, but pot child 1 and both sauce layers stay off.
            btnNext.gameObject.SetActive(false);
            btnReset.gameObject.SetActive(false);
            gan1.gameObject.SetActive(false);
            gan2.gameObject.SetActive(false);
            potRoot.GetChild(0).gameObject.SetActive(false);
            potRoot.GetChild(4).gameObject.SetActive(false);
            bowlRoot.gameObject.SetActive(false);
            dragSpoon.gameObject.SetActive(false);
            MakeFoodsMgr.mgr.btnHome.gameObject.SetActive(false);
            MenuListMgr.mgr.btnMenu.gameObject.SetActive(false);

            // Eating settings: the box, a 0.08 progress target that Update also checks, and the
            // brush scale.
            EatFoodMgr.mgr.SetBoxInfo(new Vector2(-0.06f, -0.94f), new Vector2(4.2f, 2.6f));
            EatFoodMgr.mgr.eatOverValue = 0.08f;
            EatFoodMgr.mgr.paint.brushScale = 0.85f;
            StartCoroutine(EatFoodMgr.mgr.ScreenshotToEat());

            GetComponent<RawImage>().enabled = true;
            MakeFoodsMgr.mgr.btnHome.gameObject.SetActive(true);
            potRoot.GetChild(0).gameObject.SetActive(true);
            potRoot.GetChild(1).gameObject.SetActive(false);
            potRoot.GetChild(4).gameObject.SetActive(true);
            cream.gameObject.SetActive(false);
            sala.gameObject.SetActive(false);
        }
    }

    void OnSpoonBeginDrag(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData eventData)
    {

    }

    /// <summary>
    /// Sorts spoon hits by the other object's name; the pour sound plays on every hit, matched or
    /// not.
    /// </summary>
    void OnSpoonTrigger(Collider2D coll)
    {
        MusicMgr.PlayOnceM("Pouring sauce", 0, 1);

        // The bowl's collider is switched off and the bowl slides away after the scoop, so each
        // sauce can be taken once per reset and a second pour has to use the other bowl.
        if (coll.transform.name == "bowlCream" && !_haveSala)
        {
            _haveCream = true;

            coll.GetComponent<CircleCollider2D>().enabled = false;
            dragSpoon.enabled = false;

            spoon.transform.DOLocalRotate(new Vector3(0, 0, 10), 0.5f, RotateMode.Fast);
            // Drag is off while the spoon moves to the bowl; the filled image and drag return when
            // the 0.25s move ends.
            spoon.transform.DOLocalMove(new Vector2(-50, 245), 0.25f).OnComplete(() =>
            {
                spoon.transform.DOLocalRotate(Vector3.zero, 0.2f, RotateMode.Fast);
                spoon.url = "LANVORO1081/MakeFoods/Nachos/Step3/spoon_cream.png";
                dragSpoon.enabled = true;
                GameMgr.SetRaycastTarget(spoon.transform, true);

                bowlCream.transform.DOLocalMoveX(-800, 1.25f);
            });
        }
        else if (coll.transform.name == "bowlSala" && !_haveCream)
        {
            _haveSala = true;

            coll.GetComponent<BoxCollider2D>().enabled = false;
            dragSpoon.enabled = false;

            spoon.transform.DOLocalRotate(new Vector3(0, 0, 10), 0.5f, RotateMode.Fast);
            spoon.transform.DOLocalMove(new Vector2(222, 222), 0.25f).OnComplete(() =>
            {
                spoon.transform.DOLocalRotate(Vector3.zero, 0.2f, RotateMode.Fast);
                spoon.url = "LANVORO1081/MakeFoods/Nachos/Step3/spoon_salsa.png";
                dragSpoon.enabled = true;
                GameMgr.SetRaycastTarget(spoon.transform, true);

                bowlSala.transform.DOLocalMoveX(800, 1.25f);
            });
        }
        else if (coll.transform.name == "Pot")
        {
            // An empty spoon on the pot matches neither branch and only plays the sound.
            if (_haveCream)
            {
                MusicMgr.PlayOnceM("Nice", 0, 1);

                // Collider and drag stay off until the tilt ends, so one scoop can't trigger the
                // pot twice.
                spoon.GetComponent<CircleCollider2D>().enabled = false;
                dragSpoon.enabled = false;

                btnReset.gameObject.SetActive(true);
                gan2.gameObject.SetActive(true);

                spoon.transform.DOLocalMove(new Vector2(7, 60), 0.25f);
                spoon.transform.DOLocalRotate(new Vector3(0, 0, 20), 0.5f, RotateMode.Fast).OnComplete(() =>
                {
                    spoon.url = "LANVORO1081/MakeFoods/Nachos/Step3/spoon.png";
                    spoon.transform.DOLocalRotate(Vector3.zero, 0.5f, RotateMode.Fast);

                    cream.gameObject.SetActive(true);
                    // The first pour goes to sibling index 2 and the second to 3, so the later
                    // sauce draws over the earlier one. For example, cream then salsa puts salsa
                    // on top.
                    cream.SetSiblingIndex(_spoonCount == 0 ? 2 : 3);

                    spoon.GetComponent<CircleCollider2D>().enabled = true;
                    _haveCream = false;
                    dragSpoon.enabled = true;
                    GameMgr.SetRaycastTarget(spoon.transform, true);
                    _spoonCount++;

                    // After two pours the spoon slides out to x 800; after one it snaps back to
                    // its start for the second scoop.
                    if (_spoonCount >= 2)
                    {
                        spoon.transform.DOLocalMoveX(800, 1.25f);
                    }
                    else
                    {
                        spoon.transform.localPosition = new Vector2(80, 400);
                    }
                });

            }
            else if (_haveSala)
            {
                MusicMgr.PlayOnceM("Oh yeah", 0, 1);

                spoon.GetComponent<CircleCollider2D>().enabled = false;
                dragSpoon.enabled = false;

                btnReset.gameObject.SetActive(true);
                gan2.gameObject.SetActive(true);

                spoon.transform.DOLocalMove(new Vector2(128, 50), 0.25f);
                spoon.transform.DOLocalRotate(new Vector3(0, 0, 20), 0.5f, RotateMode.Fast).OnComplete(() =>
                {
                    spoon.url = "LANVORO1081/MakeFoods/Nachos/Step3/spoon.png";
                    spoon.transform.DOLocalRotate(Vector3.zero, 0.5f, RotateMode.Fast);

                    sala.gameObject.SetActive(true);
                    // Same layering rule as the cream pour.
                    sala.SetSiblingIndex(_spoonCount == 0 ? 2 : 3);

                    spoon.GetComponent<CircleCollider2D>().enabled = true;
                    _haveSala = false;
                    dragSpoon.enabled = true;
                    GameMgr.SetRaycastTarget(spoon.transform, true);
                    _spoonCount++;

                    if (_spoonCount >= 2)
                    {
                        spoon.transform.DOLocalMoveX(800, 1.25f);
                    }
                    else
                    {
                        spoon.transform.localPosition = new Vector2(80, 400);
                    }
                });
            }
        }
    }
}
