/*
 * Runs a scripted, tween-animated cooking step. First the spoon is clicked to scoop flour and
 * dragged until it hits a trigger, which pours the flour onto the griddle. Then the griddle is
 * clicked and shaken to empty the flour into the bowl. Chilli, salt and pepper each take two
 * clicks, and a next button then hands off to the following step object. Each stage moves forward
 * only when a tween's OnComplete enables the next button or drag, so clicks cannot jump ahead.
 * Progress is marked in a shared menu list at indexes 2 to 5, and the shared food manager's hand
 * prompts show where to tap or drag.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class OnoonStep3 : MonoBehaviour
{

    public Transform flour;
    public Transform bowl;
    public Transform spoon;
    public Transform spoon_flour;
    public Transform spoonFlourDrop;
    public Transform griddle;
    public Transform griddle_flour;
    /// <summary>
    /// GriddleDrop reads elements 0, 1 and 2 directly, so the array needs at least three entries. A
    /// size set in the inspector replaces this one.
    /// </summary>
    public Transform[] griddleFlourDrop = new Transform[3];
    public Transform gan;
    public DynamicAsset bowlFlour;

    public UGUIDrag dragSpoon;
    public CheckTrigger checkSpoon;

    //--------

    public Transform papper;
    public Transform papperHandle;
    public Transform papperDrop;
    public Transform bowlPaper;
    /// <summary>
    /// Is 0 before the first pepper click and 1 once the shaker has moved into place. It is never
    /// set back to 0, so the second-click branch runs only once because its button stays disabled
    /// afterwards.
    /// </summary>
    private int _papperClick = 0;

    //--------

    public Transform salt;
    public Transform saltDrop;
    public Transform bowlSalt;
    /// <summary>
    /// Has the same two-state role as _papperClick, for the salt shaker.
    /// </summary>
    private int _saltClick = 0;

    //--------

    public Transform chilliPlate;

    public Transform chiiliPower;
    public Transform bowlChilli;
    /// <summary>
    /// Has the same two-state role as _papperClick, for the chilli plate.
    /// </summary>
    private int _chilliClick = 0;

    //--------

    public Button btnNext;


    // Use this for initialization
    void Start()
    {
        // A drag that starts only hides the move prompt. Entering the trigger is what ends the
        // drag and starts the pour.
        dragSpoon.OnBeginDragAction += OnSpoonBeginDrag;
        checkSpoon.OnTriggerEnterAction += OnSpoonEnterTrigger;

        MusicMgr.PlayOnceM("Next, add 100 gram flour, 20 gram chili pepper", 0f, 1f);
        SpoonEnter();
    }

    // flour enter
    //-------------------------------------------
    void SpoonEnter()
    {
        MusicMgr.PlayOnceM("Tools slide in and out", 0f, 1f);
        // Dragging stays off until the spoon has scooped flour, and the griddle stays locked until
        // flour has landed on it.
        dragSpoon.enabled = false;
        spoon.GetComponent<Button>().interactable = false;
        griddle.GetComponent<Button>().interactable = false;
        griddle.DOLocalMoveX(0, 1.5f);
        // The spoon can be clicked only once it has finished sliding to x 270, which takes 1.5 s.
        spoon.DOLocalMoveX(270, 1.5f).OnComplete(()=> 
        {
            spoon.GetComponent<Button>().interactable = true;
            MakeFoodsMgr.mgr.HandPromptClick(new Vector2(330, 366));
        });

    }

    void SpoonAnimi()
    {
        // The spoon tilts 30 degrees and back. When the tilt ends, flour appears on the spoon and
        // dragging is turned on, so the spoon cannot be dragged before it has scooped.
        spoon.DOLocalRotate(new Vector3(0, 0, 30), 0.25f).OnComplete(()=> 
        {
            spoon.DOLocalRotate(Vector3.zero, 0.25f);
            spoon_flour.gameObject.SetActive(true);

            MakeFoodsMgr.mgr.HandPromptMove(new Vector2(150, 568), new Vector2(-77, 305));

            dragSpoon.enabled = true;
            
            
        });
    }


    void DropFlour()
    {
        spoon.DOLocalMove(new Vector2(60, 315), 0.25f);
        // The stream restarts its scale-in 4 times after a 0.3 s delay. The 2.5 s fades below, not
        // this loop, decide when the pour stage ends.
        spoonFlourDrop.DOScaleY(1, 0.85f).SetDelay(0.3f).SetLoops(4, LoopType.Restart);

        spoon_flour.GetComponent<Image>().DOFade(0, 2.5f);
        // When the griddle flour has faded in, the stream is hidden, the spoon exits to x 800, and
        // the griddle becomes clickable.
        griddle_flour.GetComponent<Image>().DOFade(1, 2.5f).OnComplete(()=> 
        {
            spoonFlourDrop.gameObject.SetActive(false);
            spoon.DOLocalMoveX(800, 0.5f);

            MakeFoodsMgr.mgr.HandPromptClick(new Vector2(106, 94));

            griddle.GetComponent<Button>().interactable = true;
        });
    }


    // griddle enter
    //-------------------------------------------
    void GriddleDrop()
    {
        MusicMgr.PlayOnceM("Shake bowl", 0f, 1f);
        // The second call starts 1.25 s later, so the two shake sounds overlap during the shake.
        MusicMgr.PlayOnceM("Shake bowl", 1.25f, 1f);

        // 40 yoyo loops of 0.25 s give about 10 s of shaking. Only when it finishes do the griddle
        // and flour leave, menu index 2 get marked, and the seasonings come in.
        griddle.DOLocalMoveX(-20, 0.25f).SetLoops(40, LoopType.Yoyo).OnComplete(()=> 
        {
            griddleFlourDrop[0].gameObject.SetActive(false);
            griddleFlourDrop[1].gameObject.SetActive(false);
            griddleFlourDrop[2].gameObject.SetActive(false);

            MusicMgr.PlayOnceM("Yo Ho", 0f, 1f);

            griddle.DOLocalMoveX(-800, 0.5f);
            flour.DOLocalMoveX(800, 0.5f);
            MusicMgr.PlayOnceM("Tools slide in and out", 0f, 1f);
            MenuListMgr.mgr.SetBoolList(MenuListMgr.mgr.list1, 2, true);

            EnterThree();
        });

        // These 16 s fades keep running after the 10 s shake has ended.
        griddle_flour.GetComponent<Image>().DOFade(0, 16);
        bowlFlour.GetComponent<Image>().DOFade(1, 16);

        for (int i = 0; i < griddleFlourDrop.Length; i++)
        {
            griddleFlourDrop[i].DOScaleY(1, 0.5f).SetLoops(16, LoopType.Restart);
        }
    }

    /// <summary>
    /// All three buttons are locked first. The chilli button is enabled when its tween arrives,
    /// salt only after chilli is poured, and pepper only after salt, which fixes the order to
    /// chilli, then salt, then pepper.
    /// </summary>
    void EnterThree()
    {
        chilliPlate.GetComponent<Button>().interactable = false;
        salt.GetComponent<Button>().interactable = false;
        papper.GetComponent<Button>().interactable = false;

        chilliPlate.DOLocalMoveX(-220, 0.5f).OnComplete(()=> 
        {
            chilliPlate.GetComponent<Button>().interactable = true;
            MakeFoodsMgr.mgr.HandPromptClick(new Vector2(-136, 140));
        });
        salt.DOLocalMoveY(238, 0.5f);
        papper.DOLocalMoveX(230, 0.5f);
    }

    public void BtnEvent_ClickSpoon()
    {
        spoon.GetComponent<Button>().interactable = false;
        MakeFoodsMgr.mgr.handClick.gameObject.SetActive(false);

        SpoonAnimi();

        GameMgr.Log("-------------click spoon-----------");
    }

    public void BtnEvent_ClickGriddle()
    {
        griddle.GetComponent<Button>().interactable = false;
        MakeFoodsMgr.mgr.handClick.gameObject.SetActive(false);

        GriddleDrop();

        GameMgr.Log("-------------click griddle-----------");
    }

    //chilli power
    public void BtnEvent_Chilli()
    {
        // The button is locked during every tween, so a second click cannot arrive mid-move. The
        // first click moves the plate and unlocks it again, and the second click pours, after
        // which the button stays locked. Child index 1 is shown only between the two clicks.
        chilliPlate.GetComponent<Button>().interactable = false;
        if (_chilliClick == 0)
        {
            MakeFoodsMgr.mgr.handClick.gameObject.SetActive(false);
            chilliPlate.DOLocalMove(new Vector2(-112, 158), 0.25f).OnComplete(() => 
            {
                chilliPlate.GetChild(1).gameObject.SetActive(true);
                chilliPlate.GetComponent<Button>().interactable = true;
                _chilliClick = 1;
            });
        }
        else if (_chilliClick == 1)
        {
            chilliPlate.GetChild(1).gameObject.SetActive(false);
            // The plate tilts, the powder flies to (240, -160) and is swapped for the bowl's
            // chilli layer. Index 3 is then marked and the salt unlocked.
            chilliPlate.DOLocalRotate(new Vector3(0, 0, -30), 0.5f).OnComplete(()=> 
            {
                MusicMgr.PlayOnceM("Pour flour", 0f, 1f);

                chiiliPower.DOLocalMove(new Vector2(240, -160), 0.5f).OnComplete(() => 
                {
                    chiiliPower.gameObject.SetActive(false);
                    bowlChilli.gameObject.SetActive(true);

                    MusicMgr.PlayOnceM("Delicious", 0f, 1f);
                    MenuListMgr.mgr.SetBoolList(MenuListMgr.mgr.list1, 3, true);

                    chilliPlate.DOLocalMoveX(-800, 0.5f);
                    salt.GetComponent<Button>().interactable = true;
                    MakeFoodsMgr.mgr.HandPromptClick(new Vector2(90, 158));
                });
            });
        }
    }

    //salt
    public void BtnEvent_Salt()
    {
        salt.GetComponent<Button>().interactable = false;
        if (_saltClick == 0)
        {
            MakeFoodsMgr.mgr.handClick.gameObject.SetActive(false);
            salt.DOLocalMove(new Vector2(47, 108), 0.25f).OnComplete(() => 
            {
                salt.GetChild(1).gameObject.SetActive(true);
                salt.GetComponent<Button>().interactable = true;
                _saltClick = 1;
            });
        }
        else if (_saltClick == 1)
        {
            salt.GetChild(1).gameObject.SetActive(false);
            salt.DOLocalRotate(new Vector3(0, 0, -120), 0.85f).OnComplete(() =>
            {
                // The shaker bobs 6 yoyo loops of 0.25 s (1.5 s), while child 0 travels into the
                // bowl in 0.85 s. That travel tween is the one that ends the stage.
                salt.DOLocalMoveY(128, 0.25f).SetLoops(6, LoopType.Yoyo);
                Transform t = salt.GetChild(0);
                t.gameObject.SetActive(true);

                MusicMgr.PlayOnceM("Salt shaker", 0f, 1f);
                MusicMgr.PlayOnceM("Salt shaker", 0.5f, 1f);

                t.DOLocalMove(new Vector2(225, 80), 0.85f).OnComplete(() => 
                {
                    t.gameObject.SetActive(false);
                    bowlSalt.gameObject.SetActive(true);
                    MusicMgr.PlayOnceM("Emmmmm~~~ I know what I want", 0f, 1f);
                    MenuListMgr.mgr.SetBoolList(MenuListMgr.mgr.list1, 4, true);

                    // Unlike the other exits, this one starts after a 0.25 s delay.
                    salt.DOLocalMoveX(-800, 0.5f).SetDelay(0.25f);
                    papper.GetComponent<Button>().interactable = true;
                    MakeFoodsMgr.mgr.HandPromptClick(new Vector2(313, 260));
                });
            });

        }
    }

    //papper
    public void BtnEvent_Paper()
    {
        papper.GetComponent<Button>().interactable = false;
        if (_papperClick == 0)
        {
            // The first pepper click keeps the hand prompt and moves it to (0, 250) for the second
            // click. The prompt is hidden only when the grinding starts.
            papper.DOLocalMove(new Vector2(-56, 188), 0.5f).OnComplete(() => 
            {
                MakeFoodsMgr.mgr.HandPromptClick(new Vector2(0, 250));
                _papperClick = 1;
                papper.GetComponent<Button>().interactable = true;
            });
        }
        else if (_papperClick == 1)
        {
            MakeFoodsMgr.mgr.handClick.gameObject.SetActive(false);

            MusicMgr.PlayOnceM("Rubbing", 0f, 1f);
            MusicMgr.PlayOnceM("Rubbing", 1.5f, 1f);

            // The handle flips 4 times, but the 8 drop loops of 0.25 s (2 s) are what drive
            // completion.
            papperHandle.DOScaleX(-1, 0.5f).SetLoops(4);

            papperDrop.DOScaleY(1, 0.25f).SetLoops(8).OnComplete(() => 
            {

                MusicMgr.PlayOnceM("Oh yeah", 0f, 1f);

                bowlPaper.gameObject.SetActive(true);
                papperDrop.gameObject.SetActive(false);
                papper.DOLocalMoveX(800, 0.5f);
                MenuListMgr.mgr.SetBoolList(MenuListMgr.mgr.list1, 5, true);
                gan.gameObject.SetActive(true);

                // The next button appears only after pepper, the last seasoning, is done.
                btnNext.gameObject.SetActive(true);

            });
        }




    }

    public void BtnEvent_Next()
    {
        MusicMgr.PlayOnceM("Click button", 0f, 1f);

        // Turns on the step object at index 3 in the shared list and turns this one off, which
        // stops all input here.
        OnionMgr.mgr.steps[3].SetActive(true);
        this.gameObject.SetActive(false);
    }

    void OnSpoonEnterTrigger(Collider2D coll)
    {
        // The flag makes the pour start only once even if the trigger fires again. Nothing in this
        // code resets it.
        if (!checkSpoon.IsOnTriggerEnter)
        {
            checkSpoon.IsOnTriggerEnter = true;
            dragSpoon.enabled = false;
            DropFlour();
        }
    }


    /// <summary>
    /// The parameters match the UGUIDrag begin-drag action. Only the prompt is hidden, and the drag
    /// data is not used.
    /// </summary>
    void OnSpoonBeginDrag(UGUIDrag drag, PointerEventData data )
    {
        MakeFoodsMgr.mgr.handMove.gameObject.SetActive(false);
    }
}
