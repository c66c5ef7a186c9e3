/*
 * Runs the frying step as a chain of stages started by tweens, taps and triggers. A thermometer
 * slides in, counts up, then blinks until tapped. The tap sends it away and brings in the plate
 * and colander. Dragging the plate onto the trigger drops the sticks into the colander and starts
 * the loading bar. Update advances the bar once a second while it is shown, lighting three stars
 * at set fill levels. When the bar is full, the colander lifts, steam starts and the next button
 * appears. _flashTemNum links the tap to the blinking coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HotDogStep3 : MonoBehaviour
{
    public Transform templater;
    public Transform paopaoRoot;

    public Transform colander;

    public Transform plate;
    public Transform loading;
    public Transform gas;
    public Transform gan;
    /// <summary>
    /// PaoPaoAnimi fills one slot per child of paopaoRoot.
    /// </summary>
    private Transform[] paopao = new Transform[11];

    public DynamicAsset[] food;//0 1
    public DynamicAsset[] stick;
    public DynamicAsset[] foodNew;
    public Transform[] stars;

    public UGUIDrag dragPlate;
    public CheckTrigger checkPlate;
    public Image imgFill;
    public Particle2DUGUI p;
    public Button btnTem;
    public Button btnNext;

    /// <summary>
    /// Local targets inside the colander for stick 0 and stick 1 when they drop.
    /// </summary>
    private Vector2[] dropPos = new Vector2[] { new Vector2(53, 40), new Vector2(50, 99) };

    /// <summary>
    /// Cleared by the thermometer tap to end the blink loop in TemEnter.
    /// </summary>
    private bool _flashTemNum = true;
    private int _index =0;
    /// <summary>
    /// Seconds since the last loading tick; it keeps counting while the bar is hidden, so the first
    /// tick comes on the first frame after the bar is shown.
    /// </summary>
    private float _fps;
    void Start()
    {
        HotDogMgr.mgr.SetStick(stick[0]);
        HotDogMgr.mgr.SetStick(stick[1]);
        if (HotDogMgr.mgr._stickID == 9)
        {
            stick[0].transform.localPosition = new Vector2(120, 46.6f);
            stick[1].transform.localPosition = new Vector2(92, 6);

            food[0].transform.localPosition = new Vector2(-46, -177);
            food[1].transform.localPosition = new Vector2(-46, -174);

            foodNew[0].transform.localPosition = new Vector2(-41, -176);
            foodNew[1].transform.localPosition = new Vector2(-48, -170);
        }

        AddEvent();
        PaoPaoAnimi();
        StartCoroutine(TemEnter());
    }

    #region Events

    private void AddEvent()
    {
        dragPlate.OnBeginDragAction += OnPlateBeginDrag;
        // Plate dragging stays off until PlateEnter finishes its slide-in.
        dragPlate.enabled = false;
        checkPlate.OnTriggerEnterAction += OnPlateTriggerEnter;
    }

    void Update()
    {
        _fps += Time.deltaTime;
        if (loading.gameObject.activeSelf && _fps > 1)
        {
            _fps = 0;
            LoadingAnimi();
        }
    }
    #endregion

    private void PaoPaoAnimi()
    {
        for (int i = 0; i < paopaoRoot.childCount; i++)
        {
            paopao[i] = paopaoRoot.GetChild(i);
            GameMgr.SetImageAlpha(paopao[i],0);
            // Each bubble uses one random delay for both its fade and its rise, so the two stay in
            // step; each loop restarts from the start value.
            float d = Random.Range(0.2f,1.25f);
            paopao[i].GetComponent<Image>().DOFade(1,1.25f).SetLoops(-1).SetDelay(d);
            paopao[i].DOLocalMoveY(paopao[i].localPosition.y + 20, 1.25f).SetLoops(-1).SetDelay(d);
        }
    }

    IEnumerator TemEnter()
    {
        MusicMgr.PlayOnceM("Tools slide in and out");
        // The tween chain and the waits below run side by side; the waits add up to 9.35 s before
        // the tap is allowed.
        templater.DOLocalMoveX(260f,1.25f).OnComplete(()=> {
            MusicMgr.PlayOnceM("Liquid hit", 0.5f);
            templater.DOLocalMove(new Vector2(147, 43), 0.85f).OnComplete(() => {
                templater.GetComponent<DynamicAsset>().url = "LANVORO1081/MakeFoods/FrenchFries/make2/thermometer_2.png";
            });
        });
        {
            DynamicAsset numbers = templater.GetChild(0).GetComponent<DynamicAsset>();
            yield return new WaitForSeconds(1.5f);
            numbers.url = "LANVORO1081/MakeFoods/FrenchFries/make2/2.png";
            yield return new WaitForSeconds(2);
            numbers.url = "LANVORO1081/MakeFoods/FrenchFries/make2/3.png";
            yield return new WaitForSeconds(1.5f);
            numbers.url = "LANVORO1081/MakeFoods/FrenchFries/make2/4.png";
            yield return new WaitForSeconds(2.5f);
            numbers.url = "LANVORO1081/MakeFoods/FrenchFries/make2/5.png";
            yield return new WaitForSeconds(1.85f);
            numbers.url = "LANVORO1081/MakeFoods/FrenchFries/make2/thermometer_4.png";//温度计闪动
            MakeFoodsMgr.mgr.HandPromptClick(new Vector2(270f, 96f));
            btnTem.interactable = true;
            // Each pass takes 1 s; after the tap clears the flag, the current pass still finishes
            // before the loop ends.
            while (_flashTemNum)
            {
                StartCoroutine(MusicMgr.PlayOnceMProtect("Press 1", 0.365f));
                yield return new WaitForSeconds(0.5f);
                numbers.url = "LANVORO1081/MakeFoods/FrenchFries/make2/thermometer_3.png";//温度计闪动
                yield return new WaitForSeconds(0.5f);
                numbers.url = "LANVORO1081/MakeFoods/FrenchFries/make2/thermometer_4.png";//温度计闪动

            }

        }

          


    }

    void PlateEnter()
    {
        plate.DOLocalMoveX(0, 1.25f);
        colander.DOLocalMoveX(0f,1.25f).OnComplete(()=> {
            colander.GetComponent<DynamicAsset>().url = "LANVORO1081/MakeFoods/FrenchFries/make2/colander_down2.png";
            colander.GetChild(0).GetComponent<DynamicAsset>().url = "LANVORO1081/MakeFoods/FrenchFries/make2/colander_on2.png";
            MakeFoodsMgr.mgr.HandPromptMove(new Vector2(-60, 360), new Vector2(-60, 0));
            dragPlate.enabled = true;
        });
    }

    private void DropFood()
    {
        MusicMgr.PlayOnceM("Liquid hit");
        for (int i = 0; i < 2; i++)
        {
            stick[i].transform.parent = colander;
            stick[i].transform.SetAsFirstSibling();
            // A negative y scale flips each stick upside down as it lands; first-sibling order
            // draws it behind the colander's other children.
            stick[i].transform.DOScale(new Vector2(0.5f,-0.5f),0.25f);
            stick[i].transform.DOLocalMove(dropPos[i], 0.5f);
        }
        plate.DOLocalMoveX(800, 1.25f).SetDelay(0.25f);
        loading.gameObject.SetActive(true);
        MusicMgr.PlayOnceM("Frying food");
        // The cooked images fade in over 16 s, while the bar needs 20 ticks of about 1 s each to
        // fill.
        foodNew[0].GetComponent<Image>().DOFade(1,16);
        foodNew[1].GetComponent<Image>().DOFade(1,16);
        foodNew[0].transform.GetChild(0).GetComponent<Image>().DOFade(1, 0.25f).SetLoops(-1, LoopType.Yoyo);
        foodNew[1].transform.GetChild(0).GetComponent<Image>().DOFade(1, 0.25f).SetLoops(-1, LoopType.Yoyo);

    }

    void StarAinmi(Transform star)
    {
        MusicMgr.PlayOnceM("Magic effect");
        star.transform.DOScaleY(1, 0.35f).OnComplete(()=> {
            star.transform.GetChild(0).GetComponent<Particle2DUGUI>().Play();
        });
    }

    private void LoadingAnimi()
    {
        GameMgr.Log("process:" + imgFill.fillAmount);
        loading.gameObject.SetActive(true);
        // Twenty ticks of 0.05 fill the bar; the fill setter clamps to 1, so the full-bar check
        // below is met once the sum reaches or passes 1.
        imgFill.fillAmount += 0.05f;
        GameMgr.LogError("" + imgFill.fillAmount);

        // The star windows are 0.24 to under 0.5, 0.5 to under 0.8, and 0.9 to under 1. A y scale
        // of 0 marks an unlit star; StarAinmi scales it to 1, so each star lights once.
        if(imgFill.fillAmount>=0.24f && imgFill.fillAmount<0.5f)
        {
            if(stars[0].localScale.y == 0)
            {
                StarAinmi(stars[0]);
            }
        }
        else if(imgFill.fillAmount >= 0.5f && imgFill.fillAmount < 0.8f)
        {
            if (stars[1].localScale.y == 0)
            {
                StarAinmi(stars[1]);
            }
        }
        else if (imgFill.fillAmount >= 0.9f && imgFill.fillAmount < 1)
        {
            if (stars[2].localScale.y == 0)
            {
                StarAinmi(stars[2]);
            }
        }
        if (imgFill.fillAmount == 1)
        {
            MusicMgr.StopOnceM("Frying food");
            StartCoroutine(MusicMgr.PlayOnceMProtect("Wonderful", 200f));
            foodNew[0].transform.GetChild(0).gameObject.SetActive(false);
            foodNew[1].transform.GetChild(0).gameObject.SetActive(false);
            // Hiding the bar after 0.85 s, before the next 1 s tick, keeps Update from running
            // this full-bar branch again.
            StartCoroutine(GameMgr.DelayAction(0.85f,()=> 
            {
                loading.gameObject.SetActive(false);
            }));
            colander.DOLocalMoveY(-190, 0.5f).OnComplete(()=> {
                MusicMgr.PlayOnceM("Ding");
                gas.DOLocalMoveY(180, 1.25f).SetLoops(-1, LoopType.Yoyo);
                gas.GetComponent<Image>().DOFade(1, 1.25f).SetLoops(-1, LoopType.Yoyo);
                p.Play();
                MenuListMgr.mgr.SetBoolList(MenuListMgr.mgr.list5, 3, true);
                loading.gameObject.SetActive(false);
                btnNext.gameObject.SetActive(true);

                gan.gameObject.SetActive(true);
            });

        }
        
    }


    #region BtnEvnet
    public void BtnEvent_TemClick()
    {
        MakeFoodsMgr.mgr.HideHandClick();
        btnTem.interactable = false;
        _flashTemNum = false;
        MusicMgr.StopOnceM("Press 1");
        templater.GetComponent<DynamicAsset>().url = "LANVORO1081/MakeFoods/FrenchFries/make2/thermometer_1.png";
        // The plate and colander come in only once the thermometer has left the screen.
        Tweener t = templater.DOLocalMoveX(800, 1.25f);
        t.OnComplete(()=> {
            PlateEnter();
        });

    }
    public void BtnEvent_Next()
    {
        MusicMgr.PlayOnceM("Click button");
        HotDogMgr.mgr.steps[3].SetActive(true);
        gameObject.SetActive(false);
    }
    #endregion



    #region OtherEvents
    private void OnPlateBeginDrag(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData eventData)
    {
        MakeFoodsMgr.mgr.handMove.gameObject.SetActive(false);
    }

    private void OnPlateTriggerEnter(Collider2D coll)
    {
        // The flag makes only the first trigger entry drop the food; later overlaps are ignored.
        if (!checkPlate.IsOnTriggerEnter)
        {
            checkPlate.IsOnTriggerEnter = true;
            dragPlate.enabled = false;
            DropFood();
        }
    }
    #endregion
}
