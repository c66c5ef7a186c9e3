/*
 * Runs the first onion step: the player taps the onion four times to peel it, then drags four
 * knives in turn to cut it. Start shows a tap hint and calls Init, which caches each knife's drag
 * and trigger components with dragging disabled. Each tap advances _count and swaps the onion
 * sprite, and the fourth tap brings in the first knife. After that, _lineIndex selects the knife,
 * line and piece in play; each cut tween either readies the next knife or, after the fourth cut,
 * shows the finished onion and the Next button.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;

public class OnoonStep1 : MonoBehaviour
{
    public DynamicAsset onion;
    public Particle2DUGUI particle;

    public Button btnNext;
    public GameObject gan;

    /// <summary>
    /// Number of onion taps so far; the value after incrementing picks the sprite, and 4 ends
    /// peeling.
    /// </summary>
    private int _count;
    /// <summary>
    /// Index (0 to 3) of the current knife, which is also the index into lines, parts and the four
    /// knife tables below.
    /// </summary>
    private int _lineIndex;

    private string _path = "LANVORO1081/MakeFoods/Onion/Step1/";

    //块
    public Transform[] parts = new Transform[4];
    //线
    public Transform[] lines = new Transform[4];
    //刀
    public Transform[] knifes = new Transform[4];
    //刀检测
    private CheckTrigger[] knifeCheck = new CheckTrigger[4];
    //刀拖动
    private UGUIDrag[] dragKnife = new UGUIDrag[4];

    //刀对应的初始位置
    private Vector2[] knifeStart = new Vector2[4]
    {
        new Vector2(-45f, 250f), new Vector2(-19f, -105f),
        new Vector2(150f, 240f), new Vector2(-137f, 265f)
    };
    //刀运动结束位置
    private Vector2[] knifePlay = new Vector2[4]
    {
        new Vector2(285f, 180f), new Vector2(17f, -280f),
        new Vector2(235f, 30f), new Vector2(-265f, 45f)
    };
    //块对应的层级
    private int[] knifeDepth = new int[4]
    {
        1, 2, 4, 3
    };
    //块对应的角度
    private float[] knifeAngle = new float[4]
    {
        40f, 10f, 100f, -100f
    };

    void Start()
    {
        MakeFoodsMgr.mgr.HandPromptClick(new Vector2(159f, -170f));
        MusicMgr.PlayOnceM("Firstly, let°Æs peel an onion and cut it ionto blooming onion");
        Init();
    }

    /// <summary>
    /// Subscribes all four knife triggers to one handler, which always acts on the knife at
    /// _lineIndex. Dragging stays off until KnifeEnter or the previous cut turns it on.
    /// </summary>
    void Init()
    {
        for (int i = 0; i < 4; i++)
        {
            dragKnife[i] = knifes[i].GetComponent<UGUIDrag>();
            dragKnife[i].enabled = false;

            knifeCheck[i] = knifes[i].GetChild(0).GetComponent<CheckTrigger>();
            knifeCheck[i].OnTriggerEnterAction += OnKnifeTriggerEnter;
        }
    }

    /// <summary>
    /// Taps 1 to 3 show onion1_1 to onion1_3 and re-enable the button after 0.25 s. The fourth tap
    /// shows onion2, leaves the button off and starts the knives, so later taps cannot push _count
    /// past 4.
    /// </summary>
    IEnumerator OnionOption(int count)
    {
        MusicMgr.PlayOnceM("Leaf fall");
        if (count < 4)
        {
            onion.url = _path + "onion1_" + count + ".png";
            yield return new WaitForSeconds(0.25f);
            onion.GetComponent<Button>().interactable = true;
        }
        else
        {
            onion.url = _path + "onion2.png";
            onion.GetComponent<Button>().interactable = false;
            yield return null;
            MusicMgr.PlayOnceM("Great");
            KnifeEnter();
        }
    }

    //BtnEvent Onion
    public void BtnEvent_Onion()
    {
        // The button is turned off here and back on by the coroutine, so taps during the 0.25 s
        // wait are ignored.
        onion.GetComponent<Button>().interactable = false;
        StartCoroutine(OnionOption(++_count));
        MakeFoodsMgr.mgr.handClick.gameObject.SetActive(false);
    }

    //刀片滑入
    void KnifeEnter()
    {
        MusicMgr.PlayOnceM("Tools slide in and out");
        Tweener t = knifes[0].DOLocalMoveX(50f, 1.25f).SetEase(Ease.OutBack);
        t.OnComplete(() =>
        {
            dragKnife[0].enabled = true;
            lines[_lineIndex].gameObject.SetActive(true);
        });
    }

    /// <summary>
    /// The IsOnTriggerEnter flag lets each knife cut only once, even if its trigger fires again
    /// during the cut tweens.
    /// </summary>
    void OnKnifeTriggerEnter(Collider2D coll)
    {
        if (knifeCheck[_lineIndex].IsOnTriggerEnter == false)
        {
            knifeCheck[_lineIndex].IsOnTriggerEnter = true;
            dragKnife[_lineIndex].enabled = false;
            KnifeCut();
        }
    }

    //切刀
    void KnifeCut()
    {
        GameMgr.Log("切. " + _lineIndex);
        // Parenting the knife under its piece and setting its sibling index from knifeDepth places
        // it among the piece's images. For _lineIndex 1 it goes to sibling index 2 at (-19, -105),
        // turns to 10 degrees, then moves to (17, -280).
        knifes[_lineIndex].transform.parent = parts[_lineIndex];
        knifes[_lineIndex].transform.SetSiblingIndex(knifeDepth[_lineIndex]);
        
        knifes[_lineIndex].transform.localPosition = knifeStart[_lineIndex];
        lines[_lineIndex].gameObject.SetActive(false);
        parts[_lineIndex].gameObject.SetActive(true);

        //切刀旋转
        Tweener t1 = knifes[_lineIndex].DOLocalRotate(new Vector3(0f, 0f, knifeAngle[_lineIndex]), 0.25f);
        t1.OnComplete(() =>
        {
            MusicMgr.PlayOnceM("Cut food");
            // _lineIndex is a field, so this nested callback reads its value when the tween
            // finishes. It still matches because the index only changes later in the same
            // callback.
            Tweener t2 = knifes[_lineIndex].transform.DOLocalMove(knifePlay[_lineIndex], 1.25f);
            t2.OnComplete(() =>
            {
                // Index 3 is the last of four cuts. The whole group of pieces is hidden and
                // replaced by the single cut5 image.
                if (_lineIndex >= 3) //切换结束，变为大宽花
                {
                    MusicMgr.PlayOnceM("Good job");
                    onion.url = _path + "cut5.png";
                    StartCoroutine(GameMgr.SetImgNativeSize(onion.transform, 0.15f));
                    onion.transform.localPosition = new Vector2(0f, -100f);
                    parts[0].parent.gameObject.SetActive(false);
                    particle.Play();
                    MusicMgr.PlayOnceM("bling");
                    gan.SetActive(true);
                    btnNext.gameObject.SetActive(true);
                    //菜单解锁
                    MenuListMgr.mgr.SetBoolList(MenuListMgr.mgr.list1, 0, true);
                }
                else //下一个刀片
                {
                    // The finished knife goes back under this object and is parked hidden before
                    // the index moves on. Only then are the next line, knife and drag shown.
                    knifes[_lineIndex].gameObject.SetActive(false);
                    knifes[_lineIndex].transform.parent = transform;
                    knifes[_lineIndex].transform.localPosition = new Vector2(50f, 380f);
                    ++_lineIndex;
                    lines[_lineIndex].gameObject.SetActive(true);
                    knifes[_lineIndex].gameObject.SetActive(true);
                    dragKnife[_lineIndex].enabled = true;
                }
            });
        });
    }

    //BtnEvent Next
    public void BtnEvent_Next()
    {
        // Activates the next step object and hides this one.
        MusicMgr.PlayOnceM("Click button");
        OnionMgr.mgr.steps[1].SetActive(true);
        this.gameObject.SetActive(false);
    }
}
