/*
 * Runs the second onion step: the player drags the cut onion into a bowl of egg wash, then drags a
 * spoon three times to pour egg onto it. Start subscribes the drag and trigger handlers and slides
 * the plate in. Dropping the onion plays the bowl animation and brings in the spoon. Each spoon
 * drop runs one tweened scoop-and-pour, indexed by _spoonDropCount. After the third pour, the step
 * ends and shows the Next button.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class OnoonStep2 : MonoBehaviour
{
    public Transform plate;
    public Transform eggOut;
    public Transform bowl; //大碗
    public Transform spoonEgg;
    public Transform gan;
    public DynamicAsset eggInBowl; //大碗里的蛋
    public UGUIDrag dragOnion;
    public UGUIDrag dragSpoon;
    public CheckTrigger checkOnion;
    public CheckTrigger CheckSpoon;
    public Particle2DUGUI p;
    public Button btnNext;

    /// <summary>
    /// Index of the current scoop (0 to 2). It picks the spoon stop points and which eggOnOnion
    /// image to show, and it only advances after a pour finishes.
    /// </summary>
    private int _spoonDropCount;

    public GameObject[] eggOnOnion = new GameObject[3];

    private string _path = "LANVORO1081/MakeFoods/Onion/Step2/";

    //勺子动画停靠点
    private Vector2[] spoonPos1 = new Vector2[]
    {
        new Vector2(-60f, 80f), new Vector2(47f, 22f), new Vector2(214f, 64f)
    };
    //勺子动画停靠点
    private Vector2[] spoonPos2 = new Vector2[]
    {
        new Vector2(24f, 260f), new Vector2(133f, 262f), new Vector2(229f, 237f)
    };
    //勺子演示提示点击位置
    private Vector2[] handPos = new Vector2[]
    {
        new Vector2(-83f, 287f), new Vector2(37f, 296f)
    };

    void Start()
    {
        dragOnion.OnBeginDragAction += OnOnionBeginDrag;
        checkOnion.OnTriggerEnterAction += OnOnionEnterTrigger;

        dragSpoon.OnBeginDragAction += OnSpoonBeginDrag;
        CheckSpoon.OnTriggerEnterAction += OnSpoonEnterTrigger;
        PlateEnter();
    }

    //盘子移入
    void PlateEnter()
    {
        MusicMgr.PlayOnceM("Tools slide in and out");
        MusicMgr.PlayOnceM("Then, wrap the blooming onion with 300 milliliter egg wash");
        // The hand hint starts only once the plate has arrived, so it points at the plate's final
        // position.
        Tweener t = plate.DOLocalMoveX(140f, 0.5f).SetDelay(0.25f);
        t.OnComplete(() =>
        {
            MakeFoodsMgr.mgr.HandPromptMove(new Vector2(85f, 410f), new Vector2(-120f, 90f));
        });
    }

    //洋葱落入
    void OnionDrop()
    {
        // The onion moves under the bowl at sibling index 1, and the spoon later goes to index 2,
        // which fixes their draw order inside the bowl.
        dragOnion.transform.parent = bowl;
        dragOnion.transform.SetSiblingIndex(1);
        MusicMgr.PlayOnceM("Liquid hit");

        Tweener t = dragOnion.transform.DOLocalMove(new Vector2(0f, 0f), 0.25f);
        t.OnComplete(() =>
        {
            MusicMgr.PlayOnceM("Fabulous");
            plate.DOLocalMoveX(800f, 0.25f);
            MusicMgr.PlayOnceM("Tools slide in and out");
        });

        // The bowl image changes at once, while eggOut rises and fades. The spoon only enters
        // after that rise completes, so it cannot be dropped before the onion is in.
        eggInBowl.url = _path + "egg1.png";
        eggOut.gameObject.SetActive(true);
        eggOut.DOLocalMoveY(200f, 0.25f).OnComplete(() =>
        {
            eggOut.GetComponent<Image>().DOFade(0f, 0.5f);
            SpoonEnter();
        });
    }

    //勺子移入
    void SpoonEnter()
    {
        MusicMgr.PlayOnceM("Tools slide in and out");
        Tweener t = dragSpoon.transform.DOLocalMoveX(100f, 0.5f).SetDelay(0.25f);
        t.OnComplete(() => 
        {
            MakeFoodsMgr.mgr.HandPromptMove(new Vector2(-50f, 308f), new Vector2(-75f, 75f));
        });
    }

    //勺子动画
    void SpoonAnimi()
    {
        // One scoop: tilt and move to the spoonPos1 stop, level out and show the egg on the spoon,
        // move to the spoonPos2 stop, then fade the egg as it pours. Each stage starts in the
        // previous tween's completion callback.
        dragSpoon.transform.parent = bowl;
        dragSpoon.transform.SetSiblingIndex(2);
        dragSpoon.transform.DOLocalRotate(new Vector3(0f, 0f, 30f), 0.25f);
        dragSpoon.transform.DOLocalMove(spoonPos1[_spoonDropCount], 0.25f).OnComplete(() =>
        {
            dragSpoon.transform.DOLocalRotate(Vector3.zero, 0.25f).OnComplete(() =>
            {
                GameMgr.SetImageAlpha(spoonEgg, 1f);
                dragSpoon.transform.DOLocalMove(spoonPos2[_spoonDropCount], 0.5f).OnComplete(() =>
                {
                    MusicMgr.PlayOnceM("Pouring sauce");
                    spoonEgg.GetComponent<Image>().DOFade(0f, 0.25f).OnComplete(() =>
                    {
                        eggOnOnion[_spoonDropCount].SetActive(true);
                        // Clearing the trigger flag and re-enabling drag lets the same spoon
                        // trigger another scoop. The final branch below sets both back to block
                        // further drops.
                        CheckSpoon.IsOnTriggerEnter = false;
                        dragSpoon.enabled = true;
                        
                        // Count 2 is the third pour. On earlier pours the hint uses handPos[count]
                        // before the increment, so only handPos entries 0 and 1 are read. For
                        // example, after the first pour handPos[0] is shown and the count becomes
                        // 1.
                        if (_spoonDropCount >= 2)
                        {
                            MusicMgr.PlayOnceM("Well done");
                            GameMgr.Log("-------OK------");
                            CheckSpoon.IsOnTriggerEnter = true;
                            dragSpoon.enabled = false;

                            //菜单解锁
                            MenuListMgr.mgr.SetBoolList(MenuListMgr.mgr.list1, 1, true);
                            // The spoon stays under the bowl and slides out of view along its
                            // local X axis.
                            dragSpoon.transform.DOLocalMoveX(800f, 0.5f);
                            MusicMgr.PlayOnceM("Tools slide in and out");
                            gan.gameObject.SetActive(true);
                            btnNext.gameObject.SetActive(true);
                            p.Play();
                        }
                        else
                        {
                            MakeFoodsMgr.mgr.HandPromptMove(handPos[_spoonDropCount], new Vector2(-120f, 90f));
                            _spoonDropCount++;
                        }
                    });
                });
            });
        });
    }

    //BtnEvent Next
    public void BtnEvent_Next()
    {
        // Activates the next step object and hides this one.
        MusicMgr.PlayOnceM("Click button");
        OnionMgr.mgr.steps[2].SetActive(true);
        this.gameObject.SetActive(false);
    }

    void OnOnionEnterTrigger(Collider2D coll)
    {
        // The flag makes the onion drop run once. With dragging disabled, further trigger contacts
        // do nothing.
        if (checkOnion.IsOnTriggerEnter == false)
        {
            checkOnion.IsOnTriggerEnter = true;
            dragOnion.enabled = false;
            OnionDrop();
        }
    }

    void OnOnionBeginDrag(UGUIDrag drag, PointerEventData data)
    {
        // Starting a drag hides the moving hand hint, for both the onion and the spoon.
        MakeFoodsMgr.mgr.HideHandMove();
    }

    void OnSpoonEnterTrigger(Collider2D coll)
    {
        if (CheckSpoon.IsOnTriggerEnter == false)
        {
            CheckSpoon.IsOnTriggerEnter = true;
            dragSpoon.enabled = false;
            SpoonAnimi();
        }
    }

    void OnSpoonBeginDrag(UGUIDrag drag, PointerEventData data)
    {
        MakeFoodsMgr.mgr.HideHandMove();
    }
}
