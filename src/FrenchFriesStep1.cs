/*
 * Runs the potato-cutting step of making fries. Tapping the basin button brings out a potato.
 * Dragging the knife into a cut line plays a scripted chop, first along four lines
 * (line1/cutRoot1) and then along six (line2/cutRoot2). After that the cut potato is dragged onto
 * the plate. The cycle repeats until three potatoes are done, and then the Next button appears.
 * The trigger and drag callbacks share _cutLine, _isCutSecond and _potatoCount, and
 * checkKnife.IsOnTriggerEnter gates each cut until the code re-arms it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

public class FrenchFriesStep1 : MonoBehaviour
{
    public Transform bowl;//盘子。用来放土豆
    public Transform plate;
    public Transform potato_1;//第一次默认土豆
    public Transform lines1;
    public Transform lines2;
    public Transform board;
    public Transform gan;
    public Transform[] cutRoot1;
    public Transform[] cutRoot2;
    public Button btnPotato;
    public Button btnNext;
    public UGUIDrag dragKnife;
    public UGUIDrag[] dragToPlate;
    /// <summary>
    /// Sized four and six, so lines1 and lines2 must not have more children than that.
    /// </summary>
    GameObject[] line1 = new GameObject[4];
    GameObject[] line2 = new GameObject[6];
    /// <summary>
    /// One-based number of the potato being worked on. It is used minus one as an index into
    /// dragToPlate.
    /// </summary>
    int _potatoCount = 1;         //土豆数量
    CheckTrigger checkKnife;
    CheckTrigger checkPotato;
    /// <summary>
    /// Index of the active cut line in the current pass: 0 to 3 in the first pass, 0 to 5 in the
    /// second.
    /// </summary>
    int _cutLine;//第几条切割线
    /// <summary>
    /// Chooses which pass OnKnifeTriggerEnter runs: PotatoCut1 when false, PotatoCut2 when true.
    /// </summary>
    bool _isCutSecond;

    void Start()
    {
        for (int i = 0; i < lines1.childCount; i++)
        {
            line1[i] = lines1.GetChild(i).gameObject;
        }
        for (int i = 0; i < lines2.childCount; i++)
        {
            line2[i] = lines2.GetChild(i).gameObject;
        }
        checkKnife = dragKnife.transform.GetChild(0).GetComponent<CheckTrigger>();
        checkKnife.OnTriggerEnterAction += OnKnifeTriggerEnter;                 //进入切割线触发切割事件
        dragKnife.OnBeginDragAction += OnKnifeBeginDrag;
        dragKnife.OnEndDragAction += OnKnifeEndDrag;
        MusicMgr.PlayOnceM("Firstly, let's cut 3 potatoes");
        Enter();
    }

    void Update()
    {

    }

    void Enter()
    {
        plate.DOLocalMoveX(-228, 1.25f);
        btnPotato.interactable = false;
        // The basin button stays disabled until the bowl has finished sliding in, and only then is
        // the tap prompt shown.
        bowl.DOLocalMoveX(200, 1.25f).OnComplete(() =>
        {
            btnPotato.interactable = true;
            MakeFoodsMgr.mgr.HandPromptClick(new Vector2(270, 200));
        });
    }
    /// <summary>
    /// 显示土豆切割线
    /// </summary>
    void ShowLine()
    {
        line1[_cutLine].SetActive(true);
    }

    /// <summary>
    /// 土豆进行切割
    /// </summary>
    void PotatoCut1()
    {
        line1[_cutLine].gameObject.SetActive(false);
        potato_1.gameObject.SetActive(false);
        // Taken before the knife is re-parented, because sibling index 0 then belongs to the knife
        // and no longer to the potato piece.
        Transform t = cutRoot1[_cutLine].GetChild(0);
        cutRoot1[_cutLine].gameObject.SetActive(true);
        MusicMgr.PlayOnceM("Cut food");
        dragKnife.transform.parent = cutRoot1[_cutLine];
        // As the first child, the knife draws behind the potato piece during the chop.
        dragKnife.transform.SetSiblingIndex(0);
        Vector2[] knifePos0 =
            {
            new Vector2(40, -40),
            new Vector2(0,-60),
            new Vector2(-40,-70),
            new Vector2(-88,-70)
        };
        Vector2[] knifePos1 =
            {
            new Vector2(55, -70),
            new Vector2(17,-80),
            new Vector2(-27,-80),
            new Vector2(-70,-90)
        };
        // Image frames per cut. A value of 3 shows the _1 and then the _2 piece images, while 2
        // stops at _1.
        int[] potatoChangeCount =
            {
            3,
            2,
            2,
            3
        };
        dragKnife.transform.localPosition = knifePos0[_cutLine];
        // Two yoyo loops move the knife down and back, so each chop lasts 1 s before the callback
        // runs.
        dragKnife.transform.DOLocalMove(knifePos1[_cutLine], 0.5f).SetLoops(2, LoopType.Yoyo).OnComplete(() =>
        {
            // Reads _cutLine before the increment below, so it uses the frame count of the line
            // that was just cut.
            StartCoroutine(PotatoChange1(t, potatoChangeCount[_cutLine]));
            dragKnife.transform.parent = board;
            dragKnife.transform.SetAsLastSibling();
            if (_cutLine < 3)
            {
                // Fades the finished piece, then shows the next line and re-arms the knife trigger
                // and dragging.
                GameMgr.SetImageAlpha(cutRoot1[_cutLine], 0);
                _cutLine++;
                line1[_cutLine].gameObject.SetActive(true);
                cutRoot1[_cutLine].gameObject.SetActive(true);
                checkKnife.IsOnTriggerEnter = false;
                dragKnife.enabled = true;
                GameMgr.SetRaycastTarget(dragKnife.transform, true);
            }
            else
            {
                //第一次切割结束
                for (int i = 0; i < cutRoot1.Length; i++)
                {
                    cutRoot1[i].gameObject.SetActive(false);
                    line1[i].gameObject.SetActive(false);
                }
                //开始第二轮切割
                _cutLine = 0;
                _isCutSecond = true;
                line2[_cutLine].gameObject.SetActive(true);
                cutRoot2[_cutLine].gameObject.SetActive(true);
                checkKnife.IsOnTriggerEnter = false;
                dragKnife.enabled = true;
                GameMgr.SetRaycastTarget(dragKnife.transform, true);
            }
        });
    }

    IEnumerator PotatoChange1(Transform t, int count)
    {
        // Images are named after the cut root. For example, a parent named 2 loads
        // potatoes_1/2_1.png and then, 0.1 s later, 2_2.png.
        string index = t.parent.name;
        t.GetComponent<DynamicAsset>().url = "LANVORO1081/MakeFoods/FrenchFries/make1/potatoes_1/" + index + "_1.png";
        if (count > 2)
        {
            yield return new WaitForSeconds(0.1f);
            t.GetComponent<DynamicAsset>().url = "LANVORO1081/MakeFoods/FrenchFries/make1/potatoes_1/" + index + "_2.png";
        }
    }

    void PotatoCut2()
    {
        MusicMgr.PlayOnceM("Cut food");
        line2[_cutLine].SetActive(false);
        Transform t = cutRoot2[_cutLine].GetChild(0);
        dragKnife.transform.parent = cutRoot2[_cutLine];
        dragKnife.transform.SetSiblingIndex(0);
        Vector2[] knifePos2 =
            {
                new Vector2(143,-40),
                new Vector2(105,-40),
                new Vector2(56.5f,-51),
                new Vector2(5,-45),
                new Vector2(-41.6f,-49),
                new Vector2(-90,-47)

            };
        Vector2[] knifePos3 =
            {
            new Vector2(157,-78),
            new Vector2(120,-72),
            new Vector2(73,-83),
            new Vector2(23.5f,-78),
            new Vector2(-26,-72),
            new Vector2(-76.6f,-72)
        };
        dragKnife.transform.localPosition = knifePos2[_cutLine];
        dragKnife.transform.DOLocalMove(knifePos3[_cutLine], 0.5f).SetLoops(2, LoopType.Yoyo).OnComplete(() =>
        {
            PotatoChange2(t);
            dragKnife.transform.parent = board;
            dragKnife.transform.SetAsLastSibling();
            // Same chop as the first pass, but over six lines, so the pass ends after index 5.
            if (_cutLine < 5)
            {
                GameMgr.SetImageAlpha(cutRoot2[_cutLine], 0);
                _cutLine++;
                line2[_cutLine].gameObject.SetActive(true);
                cutRoot2[_cutLine].gameObject.SetActive(true);
                checkKnife.IsOnTriggerEnter = false;
                dragKnife.enabled = true;
                GameMgr.SetRaycastTarget(dragKnife.transform, true);
            }
            else
            {
                for (int i = 0; i < cutRoot2.Length; i++)
                {
                    cutRoot2[i].gameObject.SetActive(false);
                    line2[i].gameObject.SetActive(false);
                }
                // After the last line: random praise, the whole cut potato shown in potato_1, and
                // the knife locked so the potato can be dragged.
                string[] menuList = { "Wow! You are so talented", "Good job.mp3", "Delicious" };
                MusicMgr.PlayRandM(menuList);
                potato_1.gameObject.SetActive(true);
                potato_1.GetComponent<DynamicAsset>().url = "LANVORO1081/MakeFoods/FrenchFries/make1/potatoes_2/potatoes.png";
                StartCoroutine(GameMgr.SetImgNativeSize(potato_1, 0.2f));
                dragKnife.enabled = false;
                DragPotato();
            }
        });
    }

    void PotatoChange2(Transform t)
    {
        string index = t.parent.name;
        t.GetComponent<DynamicAsset>().url = "LANVORO1081/MakeFoods/FrenchFries/make1/potatoes_2/" + index + "_3.png";
        // Shows every child of the cut root so the separate strips appear.
        for (int i = 0; i < cutRoot2[_cutLine].childCount; i++)
        {
            cutRoot2[_cutLine].GetChild(i).gameObject.SetActive(true);
        }
    }
    void DragPotato()
    {
        MakeFoodsMgr.mgr.HandPromptMove(new Vector2(12, 46), new Vector2(-290, 307));
        // Activates this potato's own drag object and subscribes its handlers. For example, potato
        // 1 uses dragToPlate[0].
        dragToPlate[_potatoCount - 1].gameObject.SetActive(true);
        checkPotato = dragToPlate[_potatoCount - 1].GetComponent<CheckTrigger>();
        dragToPlate[_potatoCount - 1].OnBeginDragAction += OnPotatoBeginDrag;  //土豆拖拽事件
        checkPotato.OnTriggerEnterAction += OnPotatoEnterTrigger;              //进入盘子触发事件
    }

    void DropPotato()
    {
        MusicMgr.PlayOnceM("Fall down", 0.25f);
        string[] menuList = { "Ah ha", "Fabulous", "Nice" };
        MusicMgr.PlayRandM(menuList);
        // The potato is placed above the plate and falls to y 190. Its pieces get random angles,
        // since the int Random.Range gives -90 to 89.
        dragToPlate[_potatoCount - 1].transform.parent = plate.parent;
        dragToPlate[_potatoCount - 1].transform.localPosition = new Vector2(-217, 263);
        dragToPlate[_potatoCount - 1].transform.DOLocalMoveY(190, 0.5f);
        for (int i = 0; i < dragToPlate[_potatoCount - 1].transform.childCount; i++)
        {
            float rotate = Random.Range(-90, 90);
            dragToPlate[_potatoCount - 1].transform.GetChild(i).DOLocalRotate(new Vector3(0, 0, rotate), 0.4f);
        }
        // The third potato ends the step: the knife slides off to x -800, the Next button and gan
        // appear, and MenuListMgr.mgr.SetBoolList is called on list3 with index 0 and true.
        if (_potatoCount >= 3)
        {
            dragKnife.transform.DOLocalMoveX(-800, 1.25f);
            btnNext.gameObject.SetActive(true);
            gan.gameObject.SetActive(true);
            MenuListMgr.mgr.SetBoolList(MenuListMgr.mgr.list3, 0, true);
        }
        else
        {
            btnPotato.interactable = true;
            MakeFoodsMgr.mgr.HandPromptClick(new Vector2(270, 200));
            // Otherwise counts the next potato and re-arms the knife for a fresh first pass.
            _potatoCount++;
            _cutLine = 0;
            checkKnife.IsOnTriggerEnter = false;
            dragKnife.enabled = true;
            GameMgr.SetRaycastTarget(dragKnife.transform, true);
            _isCutSecond = false;
            // Resets both passes: pass-one pieces get their _0 images and pass-two roots get _2
            // images, all with full alpha.
            for (int i = 0; i < cutRoot1.Length; i++)
            {
                cutRoot1[i].gameObject.SetActive(false);
                GameMgr.SetImageAlpha(cutRoot1[i], 1);
                string index = cutRoot1[i].name;
                cutRoot1[i].GetChild(0).GetComponent<DynamicAsset>().url = "LANVORO1081/MakeFoods/FrenchFries/make1/potatoes_1/" + index + "_0.png";
            }
            for (int i = 0; i < cutRoot2.Length; i++)
            {
                cutRoot2[i].gameObject.SetActive(false);
                GameMgr.SetImageAlpha(cutRoot2[i], 1);
                for (int j = 0; j < cutRoot2[i].childCount; j++)
                {
                    cutRoot2[i].GetChild(j).gameObject.SetActive(false);
                    string index = cutRoot2[i].name;
                    cutRoot2[i].GetChild(0).gameObject.SetActive(true);
                    cutRoot2[i].GetChild(0).GetComponent<DynamicAsset>().url =
                        "LANVORO1081/MakeFoods/FrenchFries/make1/potatoes_2/" + index + "_2.png";
                }

            }
        }
    }
    /// <summary>
    /// 切割按钮
    /// </summary>
    public void BtnEvent_Potato()
    {
        MusicMgr.PlayOnceM("Click button");
        btnPotato.interactable = false;
        MakeFoodsMgr.mgr.HideHandClick();
        // At this point a count of 3 means the last potato, so the basin button is hidden instead
        // of getting a new image.
        if (_potatoCount >= 3)
        {
            GameMgr.Log("3个土豆切完");
            btnPotato.gameObject.SetActive(false);
            potato_1.gameObject.SetActive(true);
            GameMgr.SetImageAlpha(potato_1, 1);
            potato_1.GetComponent<DynamicAsset>().url = "LANVORO1081/MakeFoods/FrenchFries/make1/potatoes_1/1.png";
            StartCoroutine(GameMgr.SetImgNativeSize(potato_1, 0.2f));
            ShowLine();
        }
        else
        {
            // Shows the basin for the count that follows. For example, at count 1 it loads
            // basin2.png.
            btnPotato.GetComponent<DynamicAsset>().url = "LANVORO1081/MakeFoods/FrenchFries/make1/basin" + (_potatoCount + 1) + ".png";
            potato_1.gameObject.SetActive(true);
            GameMgr.SetImageAlpha(potato_1, 1);
            potato_1.GetComponent<DynamicAsset>().url = "LANVORO1081/MakeFoods/FrenchFries/make1/potatoes_1/1.png";
            StartCoroutine(GameMgr.SetImgNativeSize(potato_1, 0.2f));
            // The knife is slid in to x 145 only when it sits exactly at x 800, and dragging stays
            // off until it arrives.
            if (dragKnife.transform.localPosition.x == 800)
            {
                dragKnife.enabled = false;
                dragKnife.transform.DOLocalMoveX(145, 1.25f).OnComplete(() =>
                {
                    dragKnife.enabled = true;
                });
            }
            ShowLine();
        }
    }

    /// <summary>
    /// 第二步
    /// </summary>
    public void BtnEvent_Next()
    {
        MusicMgr.PlayOnceM("Click button");
        FrenchFriesMgr.mgr.steps[1].SetActive(true);
        this.gameObject.SetActive(false);
    }

    void OnKnifeBeginDrag(UGUIDrag drag, PointerEventData eventData)
    {
        dragKnife.GetComponent<DynamicAsset>().url = "LANVORO1081/MakeFoods/FrenchFries/make1/kitchenknife1.png";
        StartCoroutine(GameMgr.SetImgNativeSize(dragKnife.transform, 0.1f));
    }
    void OnKnifeEndDrag(UGUIDrag drag, PointerEventData eventData)
    {
    }
    void OnKnifeTriggerEnter(Collider2D coll)
    {
        // Ignores plate colliders and any hit after the first until the flag is cleared. Disabling
        // the drag lets the scripted chop tween move the knife.
        if (!checkKnife.IsOnTriggerEnter && !coll.transform.CompareTag("plate"))
        {
            checkKnife.IsOnTriggerEnter = true;
            dragKnife.enabled = false;
            if (_isCutSecond)
            {
                PotatoCut2();
            }
            else
            {
                PotatoCut1();
            }
        }
    }

    void OnPotatoBeginDrag(UGUIDrag drag, PointerEventData eventData)
    {
        MakeFoodsMgr.mgr.HideHandMove();
        for (int i = 0; i < drag.transform.childCount; i++)
        {
            // Shows every piece and hides potato_1 with alpha 0, so the dragged object stands in
            // for the cut potato.
            drag.transform.GetChild(i).gameObject.SetActive(true);
        }
        drag.transform.parent = plate.parent;
        GameMgr.SetImageAlpha(potato_1, 0);
    }
    void OnPotatoEnterTrigger(Collider2D coll)
    {
        if (coll.transform.CompareTag("plate"))
        {
            // The flag stops further plate contacts during the same drop from calling DropPotato
            // again.
            if (!checkPotato.IsOnTriggerEnter)
            {
                checkPotato.IsOnTriggerEnter = true;
                dragToPlate[_potatoCount - 1].GetComponent<UGUIDrag>().enabled = false;
                DropPotato();
            }
        }

    }
}
