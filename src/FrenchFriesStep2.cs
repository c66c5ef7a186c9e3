/*
 * Runs the frying step of a french-fries cooking scene as a chain of tweens and coroutines. Start
 * animates the oil bubbles and runs TemEnter, which slides the thermometer in, steps its readout,
 * then flashes it until BtnEvent_TemClick clears _flashTemNum and calls PlateEnter. Dropping the
 * plate onto its trigger runs DropPotato, which tips the pieces into the colander and starts
 * AllPotatoChange; three PotatoChange coroutines swap fry images while Update fills the loading
 * bar. When the colander lifts, SaltEnter enables the salt drag, then DropSalt and Toss follow,
 * and Toss finally shows btnNext, which switches to the next step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class FrenchFriesStep2 : MonoBehaviour
{
    public Transform templater, paopaoRoot, colander, plate,salt,dropSalt,loading,gan;
    public Transform[] potatoPart, stars;
    public Button btnNext, btnTem;
    public Image imgFill;
    public Particle2DUGUI p;
    private UGUIDrag dragPlate,dragSalt;
    private CheckTrigger checkPlate,checkSalt;
    /// <summary>
    /// Has room for 11 bubbles, so Start expects paopaoRoot to have no more than 11 children.
    /// </summary>
    private Transform[] paopao = new Transform[11];
    /// <summary>
    /// Keeps the thermometer flash loop in TemEnter running; only BtnEvent_TemClick sets it to
    /// false.
    /// </summary>
    private bool _flashTemNum = true;
    /// <summary>
    /// Resting local positions inside the colander, one per entry of potatoPart, used by index 0 to
    /// 2 in DropPotato.
    /// </summary>
    private Vector2[] potatoPos = new Vector2[] {
       new Vector2(-29.2f,73),new Vector2(-114.5f,73),new Vector2(-99,73)
   };

    /// <summary>
    /// Seconds since the last loading-bar tick. It starts at 1, above the 0.5 threshold, so the
    /// first tick happens on the first frame the bar is active.
    /// </summary>
    private float _fps = 1;
    private void Start()
    {
        for (int i = 0; i < paopaoRoot.childCount; i++)
        {
            paopao[i] = paopaoRoot.GetChild(i);
            GameMgr.SetImageAlpha(paopao[i], 0);
            // A random delay for each bubble keeps the looping fade and rise out of step, so the
            // bubbles don't pulse together.
            float delay = Random.Range(0.2f,1.25f);
            paopao[i].GetComponent<Image>().DOFade(1, 1.25f).
            SetLoops(-1).SetDelay(delay);
            paopao[i].DOLocalMoveY(paopao[i].localPosition.y + 20, 1.25f)
                .SetLoops(-1).SetDelay(delay);
        }

        StartCoroutine(TemEnter());
    }

    private void Update()
    {
        _fps += Time.deltaTime;

        // One tick every 0.5 s at 0.03 per tick: 33 ticks give about 0.99, and the 34th is clamped
        // to 1 by Image.fillAmount, so the bar fills in about 17 s.
        if (loading.gameObject.activeSelf && _fps > 0.5f)
        {
            _fps = 0;
            LoadingAnimi();
        }
    }

    IEnumerator TemEnter()
    {
        MusicMgr.PlayOnceM("Tools slide in and out");
        btnTem.interactable = false;

        // Slides in over 1.25 s and then settles over 0.85 s, about 2.1 s in all, which ends
        // before the first readout change at 2.5 s.
        templater.DOLocalMoveX(260, 1.25f).
        OnComplete(() =>
        {
            MusicMgr.PlayOnceM("Liquid hit", 0.5f);

            templater.DOLocalMove(new Vector2(147, 43), 0.85f).
            OnComplete(() =>
            {
                templater.GetComponent<DynamicAsset>().url = "LANVORO1081/MakeFoods/FrenchFries/make2/thermometer_2.png";
            });
        });

        DynamicAsset temImg = templater.GetChild(0).GetComponent<DynamicAsset>();

        // The readout waits add up to 2.5 + 2 + 1.5 + 2.5 + 1.85 = 10.35 s, and only then is the
        // button made clickable.
        yield return new WaitForSeconds(2.5f);

        temImg.url = "LANVORO1081/MakeFoods/FrenchFries/make2/2.png";

        yield return new WaitForSeconds(2);

        temImg.url = "LANVORO1081/MakeFoods/FrenchFries/make2/3.png";

        yield return new WaitForSeconds(1.5f);

        temImg.url = "LANVORO1081/MakeFoods/FrenchFries/make2/4.png";

        yield return new WaitForSeconds(2.5f);

        temImg.url = "LANVORO1081/MakeFoods/FrenchFries/make2/5.png";

        yield return new WaitForSeconds(1.85f);

        temImg.url = "LANVORO1081/MakeFoods/FrenchFries/make2/thermometer_4.png";

        MakeFoodsMgr.mgr.HandPromptClick(new Vector2(270, 96));

        btnTem.interactable = true;
        // The flag is checked only at the top of each 1 s cycle, so after a click the loop ends
        // once the cycle in progress has finished.
        while (_flashTemNum)
        {
            StartCoroutine(MusicMgr.PlayOnceMProtect("Press 1", 0.365f));

            yield return new WaitForSeconds(0.5f);
            temImg.url = "LANVORO1081/MakeFoods/FrenchFries/make2/thermometer_3.png";

            yield return new WaitForSeconds(0.5f);
            temImg.url = "LANVORO1081/MakeFoods/FrenchFries/make2/thermometer_4.png";
        }
    }

    void PlateEnter()
    {
        MusicMgr.PlayOnceM("Tools slide in and out");
        dragPlate = plate.GetComponent<UGUIDrag>();
        checkPlate = plate.GetComponent<CheckTrigger>();

        // PlateEnter runs once per TemEnter click, and the button is disabled on click, so each
        // handler is subscribed only once. Dragging stays off until the colander has slid in.
        dragPlate.OnBeginDragAction += OnPlateBeginDrag;
        checkPlate.OnTriggerEnterAction += OnPlateTriggerEnter;
        dragPlate.enabled = false;
        plate.DOLocalMoveX(200, 1.25f);
        colander.DOLocalMoveX(0, 1.25f).
        OnComplete(() =>
        {
            MusicMgr.PlayOnceM("Hit");
            colander.GetComponent<DynamicAsset>().url = "LANVORO1081/MakeFoods/FrenchFries/make2/colander_down2.png";
            colander.GetChild(1).GetComponent<DynamicAsset>().url = "LANVORO1081/MakeFoods/FrenchFries/make2/colander_on2.png";

            MakeFoodsMgr.mgr.HandPromptMove(new Vector2(150, 340), new Vector2(-60, 0));

            dragPlate.enabled = true;
        });
    }

    void DropPotato()
    {
        // Reparenting to this step makes the target (90, 8) local to the step, not to the plate's
        // earlier parent.
        plate.parent = transform;
        plate.DOLocalMove(new Vector2(90, 8), 0.5f).
        OnComplete(() =>
        {
            plate.DOLocalRotate(new Vector3(0, 0, 35), 0.25f)
            .OnComplete(() =>
            {
                MusicMgr.PlayOnceM("Fall down");
                MusicMgr.PlayOnceM("Well done");
                for (int i = 0; i < 3; i++)
                {
                    // Parenting the pieces to the colander makes them follow its later lift and
                    // toss tweens.
                    potatoPart[i].parent = colander;
                    potatoPart[i].DOLocalMove(potatoPos[i], 0.5f);
                    potatoPart[i].DOLocalRotate(Vector3.zero, 0.5f);
                }

                plate.DOLocalMoveX(800, 1.25f);

                //薯条刚下到油锅中
                AllPotatoChange();
            });
        });
    }

    /// <summary>
    /// 三个薯条块状态改变,起始状态
    /// </summary>
    void AllPotatoChange()
    {
        DynamicAsset[] p1Imgs = new DynamicAsset[4];
        DynamicAsset[] p2Imgs = new DynamicAsset[4];
        DynamicAsset[] p3Imgs = new DynamicAsset[4];
        for (int i = 0; i < 4; i++)
        {
            p1Imgs[i] = potatoPart[0].GetChild(i).GetComponent<DynamicAsset>();
            p2Imgs[i] = potatoPart[1].GetChild(i).GetComponent<DynamicAsset>();
            p3Imgs[i] = potatoPart[2].GetChild(i).GetComponent<DynamicAsset>();
        }
        loading.gameObject.SetActive(true);
        MusicMgr.PlayOnceM("Frying food");

        //每个薯条块状态
        StartCoroutine(PotatoChange(p1Imgs));
        StartCoroutine(PotatoChange(p2Imgs));
        StartCoroutine(PotatoChange(p3Imgs));

        // The 15 s delay equals the six 2.5 s stages in PotatoChange, so the colander lifts just
        // as the last fry image is shown.
        colander.DOLocalMoveY(-190, 0.5f).SetDelay(15).OnComplete(() =>
        {
            MusicMgr.PlayOnceM("Ding");
            colander.GetComponent<DynamicAsset>().url = "LANVORO1081/MakeFoods/FrenchFries/make2/colander_down1.png";
            colander.GetChild(1).GetComponent<DynamicAsset>().url = "LANVORO1081/MakeFoods/FrenchFries/make2/colander_on3.png";

            SaltEnter();
            MenuListMgr.mgr.SetBoolList(MenuListMgr.mgr.list3, 2, true);
        });
    }

    /// <summary>
    /// Each of the three coroutines gets the four child images of one piece. Every 2.5 s, stages 1
    /// to 6, child i is given image i+1 of that stage. Stars 0, 1 and 2 appear after stages 2, 4
    /// and 6.
    /// </summary>
    IEnumerator PotatoChange(DynamicAsset[] potato)
    {
        // 切好的薯条
        yield return new WaitForSeconds(2.5f);

        potato[0].url = "LANVORO1081/MakeFoods/FrenchFries/make2/Fries/" + 1 + "_1.png";
        potato[1].url = "LANVORO1081/MakeFoods/FrenchFries/make2/Fries/" + 2 + "_1.png";
        potato[2].url = "LANVORO1081/MakeFoods/FrenchFries/make2/Fries/" + 3 + "_1.png";
        potato[3].url = "LANVORO1081/MakeFoods/FrenchFries/make2/Fries/" + 4 + "_1.png";

        yield return new WaitForSeconds(2.5f);

        potato[0].url = "LANVORO1081/MakeFoods/FrenchFries/make2/Fries/" + 1 + "_2.png";
        potato[1].url = "LANVORO1081/MakeFoods/FrenchFries/make2/Fries/" + 2 + "_2.png";
        potato[2].url = "LANVORO1081/MakeFoods/FrenchFries/make2/Fries/" + 3 + "_2.png";
        potato[3].url = "LANVORO1081/MakeFoods/FrenchFries/make2/Fries/" + 4 + "_2.png";

        // All three PotatoChange coroutines reach this check in the same frame; after the first,
        // StarAinmi has already made the scale nonzero, so the star animates once, not three
        // times.
        if (stars[0].localScale.y == 0)
        {
            StarAinmi(stars[0]);
        }

        yield return new WaitForSeconds(2.5f);

        potato[0].url = "LANVORO1081/MakeFoods/FrenchFries/make2/Fries/" + 1 + "_3.png";
        potato[1].url = "LANVORO1081/MakeFoods/FrenchFries/make2/Fries/" + 2 + "_3.png";
        potato[2].url = "LANVORO1081/MakeFoods/FrenchFries/make2/Fries/" + 3 + "_3.png";
        potato[3].url = "LANVORO1081/MakeFoods/FrenchFries/make2/Fries/" + 4 + "_3.png";

        yield return new WaitForSeconds(2.5f);

        potato[0].url = "LANVORO1081/MakeFoods/FrenchFries/make2/Fries/" + 1 + "_4.png";
        potato[1].url = "LANVORO1081/MakeFoods/FrenchFries/make2/Fries/" + 2 + "_4.png";
        potato[2].url = "LANVORO1081/MakeFoods/FrenchFries/make2/Fries/" + 3 + "_4.png";
        potato[3].url = "LANVORO1081/MakeFoods/FrenchFries/make2/Fries/" + 4 + "_4.png";
        // Each of these checks relies on every star starting at a Y scale of exactly 0.
        if (stars[1].localScale.y == 0)
        {
            StarAinmi(stars[1]);
        }

        yield return new WaitForSeconds(2.5f);

        potato[0].url = "LANVORO1081/MakeFoods/FrenchFries/make2/Fries/" + 1 + "_5.png";
        potato[1].url = "LANVORO1081/MakeFoods/FrenchFries/make2/Fries/" + 2 + "_5.png";
        potato[2].url = "LANVORO1081/MakeFoods/FrenchFries/make2/Fries/" + 3 + "_5.png";
        potato[3].url = "LANVORO1081/MakeFoods/FrenchFries/make2/Fries/" + 4 + "_5.png";

        yield return new WaitForSeconds(2.5f);

        potato[0].url = "LANVORO1081/MakeFoods/FrenchFries/make2/Fries/" + 1 + "_6.png";
        potato[1].url = "LANVORO1081/MakeFoods/FrenchFries/make2/Fries/" + 2 + "_6.png";
        potato[2].url = "LANVORO1081/MakeFoods/FrenchFries/make2/Fries/" + 3 + "_6.png";
        potato[3].url = "LANVORO1081/MakeFoods/FrenchFries/make2/Fries/" + 4 + "_6.png";

        //小星星
        if (stars[2].localScale.y == 0)
        {
            StarAinmi(stars[2]);
            // This sits inside the guard, so the frying sound is stopped once and not by each
            // coroutine.
            MusicMgr.StopOnceM("Frying food");
        }
    }

    void StarAinmi(Transform star)
    {
        MusicMgr.PlayOnceM("Magic effect");

        // The tween moves the scale only on a later update, so a hair above 0 marks it started now.
        star.localScale = new Vector3(star.localScale.x, 0.001f, star.localScale.z);
        // The particle child plays only after the 0.35 s scale-up has finished.
        star.transform.DOScaleY(1, 0.35f).
        OnComplete(() =>
        {
            star.GetChild(0).GetComponent<Particle2DUGUI>().Play();
        });
    }

    /// <summary>
    /// 薯条进度条动画
    /// </summary>
    void LoadingAnimi()
    {
        GameMgr.Log("process:" + imgFill.fillAmount);
        loading.gameObject.SetActive(true);
        imgFill.fillAmount += 0.03f;

        // Once the bar is full, it hides after 0.85 s. The Update check on activeSelf then stops
        // the ticks.
        if (imgFill.fillAmount == 1)
        {
            StartCoroutine(GameMgr.DelayAction(0.85f, delegate
            {
                loading.gameObject.SetActive(false);
            }));
        }
    }

    void SaltEnter()
    {
        dragSalt = salt.GetComponent<UGUIDrag>();
        checkSalt = salt.GetComponent<CheckTrigger>();

        dragSalt.OnBeginDragAction += OnSaltBeginDrag;
        checkSalt.OnTriggerEnterAction += OnSaltTriggerEnter;
        // Dragging is turned on only after the 1.25 s slide-in, so the shaker can't be grabbed
        // while it moves.
        dragSalt.enabled = false;
        MusicMgr.PlayOnceM("Tools slide in and out");
        salt.DOLocalMoveX(222, 1.25f).
        OnComplete(() =>
        {
            dragSalt.enabled = true;

            MusicMgr.PlayOnceM("Now, let's add 5 gram salt to the french fries");
            MakeFoodsMgr.mgr.HandPromptMove(new Vector2(150, 340), new Vector2(-60, 0));
        });
    }



    void DropSalt()
    {
        salt.parent = transform;
        // After the 0.25 s move and the 0.5 s tilt, the shaker bobs up and back in one 3 s yoyo
        // while the salt falls for 1.5 s.
        salt.DOLocalMove(new Vector2(50, 68), 0.25f).
        OnComplete(() =>
        {
            salt.DOLocalRotate(new Vector3(0, 0, 120), 0.5f)
            .OnComplete(() =>
            {
                MusicMgr.PlayOnceM("Salt shaker");
                MusicMgr.PlayOnceM("Salt shaker", 0.5f);

                dropSalt.gameObject.SetActive(true);
                dropSalt.parent = transform;
                salt.DOLocalMoveY(80, 1.5f).SetLoops(2, LoopType.Yoyo);
                dropSalt.DOLocalMoveY(-107, 1.5f).OnComplete(() =>
                {
                    // Moving the salt under the colander at a fixed spot makes it ride along with
                    // the toss that follows.
                    dropSalt.parent = colander;
                    dropSalt.localPosition = new Vector2(23, 120);
                    salt.DOLocalRotate(Vector3.zero, 0.25f);
                    salt.DOLocalMoveX(800, 1.25f).SetDelay(0.25f);

                    MenuListMgr.mgr.SetBoolList(MenuListMgr.mgr.list3, 1, true);

                    MusicMgr.PlayOnceM("Ah ha");

                    Toss();
                });
            });
        });
    }

    //颠锅
    void Toss()
    {
        MusicMgr.PlayOnceM("Spill corn kernal");
        MusicMgr.PlayOnceM("Spill corn kernal", 0.6f);
        // Six restart loops of 0.5 s give a 3 s toss, and only then do the fade, the particles and
        // the next button run.
        colander.DOLocalMoveY(-180, 0.5f).SetLoops(6).OnComplete(() =>
        {
            dropSalt.GetComponent<Image>().DOFade(0, 0.85f);

            MusicMgr.PlayOnceM("Yummy");

            p.Play();

            MusicMgr.PlayOnceM("Bling");

            btnNext.gameObject.SetActive(true);
            gan.gameObject.SetActive(true);
        });

        // Each piece hops 10 units three times in 0.75 s, while the colander is still tossing.
        potatoPart[0].DOLocalMoveY(potatoPart[0].localPosition.y + 10, 0.25f).SetLoops(3);
        potatoPart[1].DOLocalMoveY(potatoPart[1].localPosition.y + 10, 0.25f).SetLoops(3);
        potatoPart[2].DOLocalMoveY(potatoPart[2].localPosition.y + 10, 0.25f).SetLoops(3);
    }

    public void BtnEvent_TemClick()
    {
        MakeFoodsMgr.mgr.HideHandClick();
        btnTem.interactable = false;

        // Stops the flash loop in TemEnter. The thermometer then leaves, and PlateEnter starts
        // only once it is off screen.
        _flashTemNum = false;
        MusicMgr.StopOnceM("Press 1");
        templater.GetComponent<DynamicAsset>().url = "LANVORO1081/MakeFoods/FrenchFries/make2/thermometer_1.png";
        var t = templater.DOLocalMoveX(800, 1.25f);

        t.OnComplete(delegate
        {
            PlateEnter();
        });

    }

    /// <summary>
    /// 下一步
    /// </summary>
    public void BtnEvent_Next()
    {
        MusicMgr.PlayOnceM("Click button");
        // Deactivating this GameObject also stops any coroutines and Update on this component.
        FrenchFriesMgr.mgr.steps[2].SetActive(true);
        gameObject.SetActive(false);
    }

    void OnPlateBeginDrag(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData eventData)
    {
        MakeFoodsMgr.mgr.handMove.gameObject.SetActive(false);
        // Making the plate the last sibling draws it above the other UI children while it is
        // dragged.
        plate.parent = transform;
        plate.SetAsLastSibling();
    }

    void OnPlateEndDrag(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData eventData)
    {
        plate.parent = transform;
        plate.SetAsLastSibling();
    }

    void OnPlateTriggerEnter(Collider2D coll)
    {
        // The IsOnTriggerEnter flag and the disabled drag make sure that repeated trigger contacts
        // start DropPotato only once.
        if (!checkPlate.IsOnTriggerEnter)
        {
            checkPlate.IsOnTriggerEnter = true;
            dragPlate.enabled = false;

            DropPotato();
        }
    }

    void OnSaltBeginDrag(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData eventData)
    {
        MakeFoodsMgr.mgr.handMove.gameObject.SetActive(false);
    }


    void OnSaltTriggerEnter(Collider2D coll)
    {
        // The same once-only guard as the plate, so DropSalt and Toss run a single time.
        if (!checkSalt.IsOnTriggerEnter)
        {
            checkSalt.IsOnTriggerEnter = true;
            dragSalt.enabled = false;

            DropSalt();
        }
    }

}
