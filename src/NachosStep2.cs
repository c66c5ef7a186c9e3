/*
 * Runs the oven step of the nachos recipe as a chain of player actions, tweens and coroutines. The
 * door button opens the door, and dropping the dragged pot on the oven closes it and shows the
 * controller. The temperature and time buttons each feed CheckSwitch, and the second finished dial
 * starts Roast. Roast and PaoPaoAnimi play the baking effects on parallel timers, after which
 * PaoPaoAnimi stops the roast, reopens the door and brings in the glove. Dropping the pot on the
 * glove, then the carried pot on its target, shows the button that hands off to the third step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class NachosStep2 : MonoBehaviour
{
    public DynamicAsset oven, pop;
    /// <summary>
    /// Indexes 0 and 1 are indicators that the code sets and then sweeps during baking; 2 and 3 are
    /// the dials the buttons turn.
    /// </summary>
    public Transform[] switchs = new Transform[4];
    public Transform doorRoot;
    public Transform controller;
    public Transform pao1, pao2;
    public Transform gas;
    public Transform potPosCheck;
    public Transform gan;

    /// <summary>
    /// Door frames from closed at 0 to fully open at 3; OpenDoor and CloseDoor step through them,
    /// hiding one frame and showing the next.
    /// </summary>
    Transform[] doors = new Transform[4];
    /// <summary>
    /// Filled from the children of pao1 and pao2 in Start; those loops and the ones in PaoPaoAnimi
    /// assume exactly six and three children.
    /// </summary>
    Transform[] pao1s = new Transform[6];
    Transform[] pao2s = new Transform[3];

    public Button btnDoor1;
    public Button btnTem;
    public Button btnTime;
    public Button btnNext;

    public UGUIDrag dragPot;
    public UGUIDrag dragGlove;
    public CheckTrigger checkPot;
    /// <summary>
    /// 出炉时锅上的热气粒子
    /// </summary>
    public Particle2DUGUI pPot;

    //切换开关状态计数
    int _switchCount;
    //烤的过程中
    bool _roast;
    /// <summary>
    /// Kept so PaoPaoAnimi can stop the roast loop directly.
    /// </summary>
    Coroutine _roastLoop;

    void Start()
    {
        // Only the first four children of doorRoot are read as door frames.
        for (int i = 0; i < doors.Length; i++)
        {
            doors[i] = doorRoot.GetChild(i);
        }
        for (int i = 0; i < pao1.childCount; i++)
        {
            pao1s[i] = pao1.GetChild(i);
        }
        for (int i = 0; i < pao2.childCount; i++)
        {
            pao2s[i] = pao2.GetChild(i);
        }

        dragPot.OnBeginDragAction += OnPotBeginDrag;
        checkPot.OnTriggerEnterAction += OnPotTrigger;
        dragGlove.OnBeginDragAction += OnGloveBeginDrag;

        // The pot stays undraggable until OpenDoor runs with showHand.
        dragPot.enabled = false;

        MakeFoodsMgr.mgr.HandPromptClick(new Vector2(120, -66));
    }

    /// <summary>
    /// Plays the door frames forward at 0.25s, 0.15s and 0.05s intervals. With showHand it also
    /// prompts the pot drag and enables it. PaoPaoAnimi passes false because the pot is already
    /// inside and the glove comes next.
    /// </summary>
    IEnumerator OpenDoor(bool showHand = true)
    {
        MusicMgr.PlayOnceM("Open and close door", 0, 1);

        yield return new WaitForSeconds(0.25f);
        doors[0].gameObject.SetActive(false);
        doors[1].gameObject.SetActive(true);

        yield return new WaitForSeconds(0.15f);
        doors[1].gameObject.SetActive(false);
        doors[2].gameObject.SetActive(true);

        yield return new WaitForSeconds(0.05f);
        doors[2].gameObject.SetActive(false);
        doors[3].gameObject.SetActive(true);

        if (showHand)
        {
            yield return new WaitForSeconds(0.05f);
            MakeFoodsMgr.mgr.HandPromptMove(new Vector2(-70, 430), new Vector2(-60, -70));

            dragPot.enabled = true;
        }
    }
    /// <summary>
    /// Plays the frames in reverse, then after half a second shows the controller and prompts the
    /// temperature dial. The time button is turned off here so temperature is set first;
    /// BtnEvent_SwitchTem turns it back on.
    /// </summary>
    IEnumerator CloseDoor()
    {
        MusicMgr.PlayOnceM("Open and close door", 0, 1);

        yield return new WaitForSeconds(0.25f);
        doors[3].gameObject.SetActive(false);
        doors[2].gameObject.SetActive(true);

        yield return new WaitForSeconds(0.15f);
        doors[2].gameObject.SetActive(false);
        doors[1].gameObject.SetActive(true);

        yield return new WaitForSeconds(0.05f);
        doors[1].gameObject.SetActive(false);
        doors[0].gameObject.SetActive(true);

        yield return new WaitForSeconds(0.5f);
        controller.gameObject.SetActive(true);
        MakeFoodsMgr.mgr.HandPromptClick(new Vector2(-70, -136));

        btnTime.interactable = false;
    }

    /// <summary>
    /// Turns a dial to -57 degrees over half a second and counts it when the tween ends. Each dial
    /// button disables itself, so the count reaches 2 only after both dials finish. The second
    /// completion hides the controller and starts Roast; the first only plays a short cue.
    /// </summary>
    void CheckSwitch(Transform t)
    {
        MusicMgr.PlayOnceM("Clock wind-up", 0, 1);

        t.DOLocalRotate(new Vector3(0, 0, -57), 0.5f).OnComplete(() => {
            MusicMgr.PlayOnceM("Ding", 0, 1);

            _switchCount++;
            if (_switchCount == 2)
            {
                MusicMgr.PlayOnceM("Great", 0, 1);

                controller.gameObject.SetActive(false);
                _roast = true;
                _roastLoop = StartCoroutine(Roast());
            }
            else
            {
                MusicMgr.PlayOnceM("Uh-huh", 0, 1);
            }
        });
    }

    /// <summary>
    /// Starts the bubbles, then sweeps the indicators: switchs[0] to 111 over ten seconds, and
    /// switchs[1] to 0 over five and then, after a five-second delay, to 111 over five more. Each
    /// 3.35s cycle shows the lit oven image for 2.5s and restarts the running sound, until
    /// PaoPaoAnimi clears _roast and stops this coroutine.
    /// </summary>
    IEnumerator Roast()
    {
        StartCoroutine(PaoPaoAnimi());

        switchs[0].DOLocalRotate(new Vector3(0, 0, 111), 10, RotateMode.Fast);
        switchs[1].DOLocalRotate(new Vector3(0, 0, 0), 5, RotateMode.Fast);
        switchs[1].DOLocalRotate(new Vector3(0, 0, 111), 5, RotateMode.Fast).SetDelay(5);


        while (_roast)
        {
            yield return new WaitForSeconds(0.85f);
            oven.url = "LANVORO1081/MakeFoods/Nachos/Step2/oven1.png";
            yield return new WaitForSeconds(2.5f);
            oven.url = "LANVORO1081/MakeFoods/Nachos/Step2/oven0.png";

            StartCoroutine(MusicMgr.PlayOnceMProtect("Freezer running", 6.034f));
        }
    }

    /// <summary>
    /// Timeline from its start: bubbles at 0.85s and 1.2s, pop images at 4.2s, 7.2s and 10.2s,
    /// roast stopped at 7.2s, door reopened at 11.2s, and steam, particles and glove at 12s.
    /// </summary>
    IEnumerator PaoPaoAnimi()
    {
        yield return new WaitForSeconds(0.85f);

        for (int i = 0; i < pao1s.Length; i++)
        {
            // Infinite loops with random delays so the bubbles don't grow in step; they run until
            // the DOKill calls below.
            pao1s[i].DOScaleY(1, 3.25f).SetDelay(Random.Range(1f, 3.5f)).SetLoops(-1);
        }

        yield return new WaitForSeconds(0.35f);
        pao2.gameObject.SetActive(true);
        for (int i = 0; i < pao2s.Length; i++)
        {
            // The int overload of Range gives a target Y from 185 to 194. The delay grows with the
            // index: i = 0 waits 0.425–0.85s and i = 2 waits 1.425–2.85s.
            pao2s[i].DOLocalMoveY(Random.Range(185, 195), 2.15f).SetDelay(Random.Range(0.5f, 1f) * (i + 0.85f)).SetLoops(-1);
        }

        yield return new WaitForSeconds(3);
        pop.url = "LANVORO1081/MakeFoods/Nachos/Step2/pop2.png";

        yield return new WaitForSeconds(3);
        pop.url = "LANVORO1081/MakeFoods/Nachos/Step2/pop3.png";
        // Clearing _roast ends the Roast loop at its next check; StopCoroutine ends it now, so a
        // glow frame still waiting can't come back after the unlit one below.
        _roast = false;
        StopCoroutine(_roastLoop);
        oven.url = "LANVORO1081/MakeFoods/Nachos/Step2/oven0.png";


        yield return new WaitForSeconds(3);
        pop.url = "LANVORO1081/MakeFoods/Nachos/Step2/pop4.png";

        MusicMgr.StopOnceM("Freezer running");
        MusicMgr.PlayOnceM("Ding", 0, 1);
        MusicMgr.PlayOnceM("It smells sooooo good", 0, 1);

        //熄火烤制特效
        pao1.gameObject.SetActive(false);
        // Hiding the parents would leave the looping tweens running, so each child's tweens are
        // killed.
        for (int i = 0; i < pao1s.Length; i++)
        {
            pao1s[i].DOKill();
        }
        pao2.gameObject.SetActive(false);
        for (int i = 0; i < pao2s.Length; i++)
        {
            pao2s[i].DOKill();
        }

        yield return new WaitForSeconds(1);
        StartCoroutine(OpenDoor(false));

        yield return new WaitForSeconds(0.8f);

        gas.gameObject.SetActive(true);
        // Ten rises of 2.5s each, 25s in all; OnComplete fires after the last loop and hides the
        // steam.
        gas.DOLocalMoveY(150, 2.5f).SetLoops(10).OnComplete(() =>
        {
            gas.gameObject.SetActive(false);
        });

        pPot.Play();
        GloveEnter();
    }

    /// <summary>
    /// Slides the glove in, then prompts the drag from glove to pot.
    /// </summary>
    void GloveEnter()
    {
        dragGlove.transform.DOLocalMoveX(240, 1.25f).OnComplete(() => {
            MakeFoodsMgr.mgr.HandPromptMove(new Vector2(188, -157), new Vector2(-17, -56));
        });
    }

    //打开烤箱门
    public void BtnEvent_Door()
    {
        MakeFoodsMgr.mgr.HideHandClick();
        btnDoor1.interactable = false;

        StartCoroutine(OpenDoor());
    }
    //设置烤箱温度
    public void BtnEvent_SwitchTem(Button btn)
    {
        btn.interactable = false;
        CheckSwitch(switchs[2]);
        // Snaps the temperature indicator to match the turned dial; Roast later sweeps it from
        // here.
        switchs[0].localEulerAngles = new Vector3(0, 0, -57);

        MakeFoodsMgr.mgr.HandPromptClick(new Vector2(250, -136));

        btnTime.interactable = true;
    }
    //设置烤箱时间
    public void BtnEvent_SwitchTim(Button btn)
    {
        btn.interactable = false;
        CheckSwitch(switchs[3]);
        // Snaps the time indicator to -72; Roast sweeps it from here.
        switchs[1].localEulerAngles = new Vector3(0, 0, -72);

        MakeFoodsMgr.mgr.HideHandClick();
    }

    //下一步（第三步）
    public void BtnEvent_Next()
    {
        MusicMgr.PlayOnceM("Click button", 0, 1);

        btnNext.gameObject.SetActive(false);
        gan.gameObject.SetActive(false);
        // Hands off by activating the third step object at index 2 and deactivating this one.
        NachosMgr.mgr.steps[2].SetActive(true);

        gameObject.SetActive(false);
    }

    /// <summary>
    /// Both drag starts only hide the hand prompt that pointed at them.
    /// </summary>
    void OnPotBeginDrag(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData eventData)
    {
        MakeFoodsMgr.mgr.HideHandMove();
    }
    void OnGloveBeginDrag(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData eventData)
    {
        MakeFoodsMgr.mgr.HideHandMove();
    }

    /// <summary>
    /// Handles the pot's trigger hits by the other object's name. Each branch switches off the
    /// collider or object it matched, so it acts once, and PotPosCheck is only activated by the
    /// Glove branch.
    /// </summary>
    void OnPotTrigger(Collider2D coll)
    {
        if (coll.transform.name == "oven")
        {
            coll.GetComponent<BoxCollider2D>().enabled = false;
            checkPot.IsOnTriggerEnter = true;

            dragPot.enabled = false;
            // Moved beside the door frames at sibling index 1 and placed at a fixed spot, so where
            // it was dropped doesn't matter.
            dragPot.transform.parent = doorRoot.parent;
            dragPot.transform.SetSiblingIndex(1);
            dragPot.transform.localPosition = new Vector2(0, -215);

            StartCoroutine(CloseDoor());
        }
        else if (coll.transform.name == "Glove")
        {
            coll.GetComponent<CircleCollider2D>().enabled = false;
            dragGlove.enabled = false;

            // As the glove's child, the pot follows later glove drags, and index 0 draws it
            // beneath the glove's own images.
            dragPot.transform.parent = dragGlove.transform;
            dragPot.transform.SetSiblingIndex(0);
            // Glove drag stays off during this 0.25s move of child 1 and returns along with the
            // changed image.
            dragGlove.transform.GetChild(1).DOLocalMove(new Vector2(-70, 50), 0.25f).OnComplete(() =>
            {
                dragGlove.transform.GetChild(1).GetComponent<DynamicAsset>().url = "LANVORO1081/MakeFoods/Nachos/Step2/glove1.png";
                dragGlove.enabled = true;

                MakeFoodsMgr.mgr.HandPromptMove(new Vector2(-60, -50), new Vector2(-95, 400));
                potPosCheck.gameObject.SetActive(true);
            });
        }
        else if (coll.transform.name == "PotPosCheck")
        {
            // Both drags stop so the pot stays at its final spot, and the glove's child 1 is
            // hidden.
            dragPot.enabled = false;
            dragGlove.enabled = false;

            potPosCheck.gameObject.SetActive(false);
            dragPot.transform.localPosition = new Vector2(-150, 140);
            dragGlove.transform.GetChild(1).gameObject.SetActive(false);

            btnNext.gameObject.SetActive(true);
            gan.gameObject.SetActive(true);
        }
    }
}
