/*
 * Runs a two-ingredient pour, a timed blend and a final transfer. The plate and bowl slide in and
 * become draggable. Starting a drag on either disables both drags, moves that item over the
 * processor and lifts the lid; the lid's direction and the arrow shown depend on the item. Tapping
 * that item's arrow tilts it, moves its contents under root[0], re-enables the other item's drag
 * and counts the pour. After two pours the switch panel scales up. Turning the switch runs MixRun,
 * which swaps blend frames about once a second and then brings in the big bowl. Dragging the mix
 * onto an object tagged "plate" pours it, and the next button appears.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class ChickenStep5 : MonoBehaviour
{
    public Transform up;
    public Transform btnMin;
    public Transform switchBig;
    public Transform bigBowl;
    public Transform foodInBigBowl;

    public Transform gan;

    public DynamicAsset mixFood;
    
    public Transform[] root;
    public Transform[] arrow;

    public UGUIDrag plate;
    public UGUIDrag bowl;
    public UGUIDrag dragMixMid;

    public Button btnSwitch;
    public Button btnNext;
    public Particle2DUGUI p;
    public Particle2DUGUI p1;
    
    /// <summary>
    /// These CheckTrigger components are taken from the same objects as the drags in AddEvent.
    /// </summary>
    private CheckTrigger checkPlate;
    private CheckTrigger checkBowl;

    private CheckTrigger checkMix;

    /// <summary>
    /// Set after the first lid lift, so the lid slides off sideways only once; a later lift just
    /// raises it.
    /// </summary>
    private bool _upOut;

    /// <summary>
    /// Each completed pour adds one, and CheckDrop opens the switch at exactly 2.
    /// </summary>
    private int _dropCount;

    void Start()
    {
        AddEvent();
        Enter();
    }

    private void AddEvent()
    {
        plate.OnBeginDragAction += OnPlateBeginDrag;
        bowl.OnBeginDragAction += OnBowlBeginDrag;
        checkPlate = plate.GetComponent<CheckTrigger>();
        checkBowl = bowl.GetComponent<CheckTrigger>();
        dragMixMid.OnBeginDragAction += OnMixBeginDrag;
        checkMix = dragMixMid.GetComponent<CheckTrigger>();
        checkMix.OnTriggerEnterAction += OnMixlTrigger;
        // The mix drag stays off until BowlEnter brings in the big bowl after blending.
        dragMixMid.enabled = false;
    }

    void Update()
    {
        
    }

    private void Enter()
    {
        // Both drags are off during the slide-in so neither item can be grabbed mid-tween. The
        // callback turns them back on.
        plate.enabled = false;
        bowl.enabled = false;
        MusicMgr.PlayOnceM("Mix 500 gram corn flakes and 500 gram chips with food processor");
        plate.transform.DOLocalMoveX(-195,1.25f);
        bowl.transform.DOLocalMoveX(211,1.25f).OnComplete(()=> 
        {
            plate.enabled = true;
            bowl.enabled = true;
            MakeFoodsMgr.mgr.HandPromptMove(new Vector2(168,390),new Vector2(-60,475));
        });
    }

    /// <summary>
    /// The parameter named bowl hides the field inside this method. True takes the bowl path (lid
    /// to the left, arrow[0]); false takes the plate path (lid to the right, arrow[1]).
    /// </summary>
    private void UpAnimi(bool bowl)
    {
        MusicMgr.PlayOnceM("Soda cup");
        up.DOLocalMoveY(464,0.85f).OnComplete(()=> 
        {
            if(bowl)
            {
                // On the second lift _upOut is already true, so the lid only rises and its arrow
                // is shown.
                if(!_upOut)
                {
                    up.DOLocalMoveX(-800,1.25f);
                }
                arrow[0].gameObject.SetActive(true);
                arrow[0].DOLocalRotate(new Vector3(0,0,15),0.25f).SetLoops(-1,LoopType.Yoyo);
                _upOut = true;
            }
            else
            {
                if(!_upOut)
                {
                    up.DOLocalMoveX(800,1.25f);
                }
                arrow[1].gameObject.SetActive(true);
                arrow[1].DOLocalRotate(new Vector3(0,0,-15),0.25f).SetLoops(-1,LoopType.Yoyo);
                _upOut = true;
            }
        });
    }

    void BowlDrop()
    {
        bowl.transform.DOLocalRotate(new Vector3(0,0,30),0.5f).OnComplete(()=> 
        {
            Transform food = bowl.transform.GetChild(0);
            food.GetComponent<Image>().material = GameMgr.LoadMaterial("ChickenMat0");
            MusicMgr.PlayOnceM("Spill corn kernal");
            food.DOLocalMove(new Vector2(-282,-200),0.85f).OnComplete(()=> 
            {
                // Inserting at index 0 means that after both pours the two foods are root[0]'s
                // first two children. MixRun later hides exactly those two.
                food.parent = root[0];
                food.SetSiblingIndex(0);
                // Re-enables the plate drag so the other ingredient can be poured next.
                plate.enabled = true;
                bowl.transform.DOLocalMoveX(800,1.25f);
                // Marks entry 3 of list4 for the bowl ingredient. PlatePop marks entry 4.
                MenuListMgr.mgr.SetBoolList(MenuListMgr.mgr.list4,3,true);
                _dropCount++;
                CheckDrop();
                MusicMgr.PlayOnceM("Great");
            });
            
        });
    }

    void PlateDrop()
    {
        plate.transform.DOLocalRotate(new Vector3(0,0,-30),0.5f).OnComplete(()=> 
        {
            Transform food = plate.transform.GetChild(0);
            food.GetComponent<Image>().material = GameMgr.LoadMaterial("ChickenMat0");
            MusicMgr.PlayOnceM("Spill corn kernal");
            food.DOLocalMove(new Vector2(280,-180),0.85f).OnComplete(()=> 
            {
                food.parent = root[0];
                food.localPosition = new Vector2(0,-68);
                food.SetSiblingIndex(0);
                food.localEulerAngles = Vector3.zero;
                bowl.enabled = true;
                plate.transform.DOLocalMoveX(-800,1.25f);
                MenuListMgr.mgr.SetBoolList(MenuListMgr.mgr.list4,4,true);
                _dropCount++;
                CheckDrop();
                MusicMgr.PlayOnceM("Well done");
            });
        });
    }

    void CheckDrop()
    {
        if(_dropCount ==2)
        {
            SwitchOpen();
        }
    }

    private void SwitchOpen()
    {
        // Kept non-interactive while the panel grows, then enabled in the callback.
        btnSwitch.interactable = false;
        switchBig.DOScale(new Vector2(1,1),0.85f).OnComplete(()=> 
        {
            btnSwitch.interactable = true;
            arrow[2].DOLocalRotate(new Vector3(0,0,-10),0.25f).SetLoops(-1,LoopType.Yoyo);
        });
    }

    private System.Collections.IEnumerator MixRun()
    {
        // Puts the lid back on the processor before blending starts.
        up.localPosition = new Vector2(0,397);
        yield return new WaitForSeconds(0.1f);
        mixFood.gameObject.SetActive(true);
        root[0].GetChild(0).gameObject.SetActive(false);
        root[0].GetChild(1).gameObject.SetActive(false);
        MusicMgr.PlayOnceM("Food processor");
        // Six frame swaps about one second apart. Including the short waits, the blend lasts about
        // 6.35 seconds.
        yield return new WaitForSeconds(1);
        mixFood.url = "LANVORO1081/MakeFoods/Chicken/Step5/blender_mix2.png";
        yield return new WaitForSeconds(1);
        mixFood.url = "LANVORO1081/MakeFoods/Chicken/Step5/blender_mix3.png";
        yield return new WaitForSeconds(1);
        mixFood.url = "LANVORO1081/MakeFoods/Chicken/Step5/blender_mix4.png";
        yield return new WaitForSeconds(1);
        mixFood.url = "LANVORO1081/MakeFoods/Chicken/Step5/blender_mix5.png";
        yield return new WaitForSeconds(1);
        mixFood.url = "LANVORO1081/MakeFoods/Chicken/Step5/blender_mix6.png";
        yield return new WaitForSeconds(1);
        mixFood.url = "LANVORO1081/MakeFoods/Chicken/Step5/blender_mix7.png";
        yield return new WaitForSeconds(0.25f);
        MusicMgr.PlayOnceM("Ding");
        MusicMgr.StopOnceM("Food processor");
        MusicMgr.PlayOnceM("Oh yeah");
        btnMin.localEulerAngles = Vector3.zero;
        p.Play(); 
        // This class's BowlEnter brings in the big bowl and enables the mix drag.
        BowlEnter();
    }

    private void BowlEnter()
    {
        bigBowl.DOLocalMoveX(-210,1.25f).OnComplete(()=> 
        {
            MakeFoodsMgr.mgr.HandPromptMove(new Vector2(-66,218),new Vector2(-174,180));
            dragMixMid.enabled = true;
        });
    }

    private void DropMixFood()
    {
        dragMixMid.transform.DOLocalMove(new Vector2(-50,334),0.25f);
        // The 0.25 s delay starts the tilt after the 0.25 s move ends. OnComplete is attached to
        // the tilt, not the move.
        Tweener t = dragMixMid.transform.DOLocalRotate(new Vector3(0,0,100),0.25f).SetDelay(0.25f);
        t.OnComplete(()=> 
        {
            // Cross-fades the mix out of the processor and into the big bowl over the same 0.85
            // seconds.
            mixFood.GetComponent<Image>().DOFade(0,0.85f);
            foodInBigBowl.GetComponent<Image>().DOFade(1,0.85f).OnComplete(()=> 
            {
                dragMixMid.transform.DOLocalRotate(Vector3.zero,0.25f);
                root[1].DOLocalMoveX(800,1.25f).SetDelay(0.25f);
                p1.Play();
                btnNext.gameObject.SetActive(true);
                gan.gameObject.SetActive(true);
            });
        });
    }

    public void BtnEvent_Plate()
    {
        arrow[1].gameObject.SetActive(false);
        PlateDrop();
    }

    public void BtnEvent_Bowl()
    {
        arrow[0].gameObject.SetActive(false);
        BowlDrop();
    }

    public void BtnEvent_Switch()
    {
        btnSwitch.interactable = false;
        arrow[2].gameObject.SetActive(false);
        MusicMgr.PlayOnceM("Clock wind-up");
        btnSwitch.transform.DOLocalRotate(new Vector3(0,0,-67),2).OnComplete(()=> 
        {
            MusicMgr.PlayOnceM("Ding");
            MusicMgr.PlayOnceM("Wow you are very talented");
            btnMin.localEulerAngles = new Vector3(0,0,-67);
           // The panel shrinks away before the blend coroutine starts.
           switchBig.DOScale(Vector2.zero,0.85f).OnComplete(()=>
           {
               StartCoroutine(MixRun());
           });
        });
    }

    public void BtnEvent_Next()
    {
        MusicMgr.PlayOnceM("Click button");
        ChickenMgr.mgr.steps[5].SetActive(true);
        gameObject.SetActive(false);
    }

    #region 拖拽事件

    private void OnPlateBeginDrag(UGUIDrag drag,UnityEngine.EventSystems.PointerEventData eventData)
    {
        MakeFoodsMgr.mgr.HideHandMove();
        // Starting a drag runs the trigger logic immediately with a null collider, which that
        // method does not read.
        OnPlateTrigger(null);
    }

    private void OnBowlBeginDrag(UGUIDrag drag,UnityEngine.EventSystems.PointerEventData eventData)
    {
        MakeFoodsMgr.mgr.HideHandMove();
        OnBowlTrigger(null);
    }

    private void OnPlateTrigger(Collider2D coll)
    {
        checkPlate.IsOnTriggerEnter = true;
        // Both drags are disabled so only one item moves to the processor at a time.
        plate.enabled =false;
        bowl.enabled = false;
        plate.transform.DOLocalMove(new Vector2(-175,380),0.5f).OnComplete(()=> 
        {
            UpAnimi(false);
        });
    }

    private void OnBowlTrigger(Collider2D coll)
    {
        checkBowl.IsOnTriggerEnter = true;
        bowl.enabled =false;
        plate.enabled = false;
        bowl.transform.DOLocalMove(new Vector2(175,380),0.5f).OnComplete(()=> 
        {
            UpAnimi(true);
        });
    }

    void OnMixBeginDrag(UGUIDrag drag,UnityEngine.EventSystems.PointerEventData eventData)
    {
        MakeFoodsMgr.mgr.HideHandMove();
        up.gameObject.SetActive(false);
    }

    void OnMixlTrigger(Collider2D coll)
    {
        // The flag is set before DropMixFood, so repeated trigger entries pour only once.
        if(checkMix.IsOnTriggerEnter == false)
        {
            // Colliders without the "plate" tag are ignored.
            if(coll.transform.CompareTag("plate"))
            {
                checkMix.IsOnTriggerEnter = true;
                dragMixMid.enabled = false;
                DropMixFood();
            }
        }
    }
    #endregion
}
