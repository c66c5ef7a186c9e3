/*
 * Runs a three-stage preparation scene: the mixer slides in and is stirred in the bowl, the onion
 * is dragged onto it, then a spoon is clicked for three trips. Trigger callbacks wired in Start
 * feed LoadingAnimi, which fills a progress bar, swaps bowl sprites and reveals stars. A full bar
 * sends the mixer out and brings in the plate; the onion landing brings in the spoon. SpoonAnimi
 * chains itself through tween callbacks and shows the next button after the third trip.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class OnoonStep4 : MonoBehaviour
{
    public Transform bowlRoot;
    public Transform spoonMix;
    public Transform there;
    public Transform loading;
    public Transform foodRoot;
    public Transform plate;
    public Transform spoon;
    public Transform gan;

    public DynamicAsset fog;
    public DynamicAsset bowlFlour;
    public UGUIDrag dragSpoonMix;
    public UGUIDrag dragOnion;
    public CheckTrigger checkSpoonMix;
    public CheckTrigger checkOnion;
    public CheckTrigger checkSpoon;

    public Transform[] stars = new Transform[3];
    public Transform[] drops = new Transform[3];
    public Image imgFill;
    public Particle2DUGUI p;

    public Button btnNext;

    /// <summary>
    /// Set only by the stay callback and cleared on exit, so Update counts stirring only while the
    /// mixer overlaps the bowl.
    /// </summary>
    private bool _isInBowl;
    private bool _playOnce1;
    private bool _playOnce2;
    /// <summary>
    /// Last mixer position that was counted; a tick advances the bar only if the mixer has moved
    /// since.
    /// </summary>
    private Vector3 _spoonPos;
    /// <summary>
    /// Seconds accumulated since the last counted tick. It keeps growing while the mixer is
    /// outside, so the first Update after it returns can count at once.
    /// </summary>
    private float _fps;

    /// <summary>
    /// Index of the current spoon trip, from 0 to 2, into spoonPos1, spoonPos2 and drops.
    /// </summary>
    private int _dropIndex = 0;

    private string _path = "LANVORO1081/MakeFoods/Onion/Step3/bowl/";
    /// <summary>
    /// Local positions under foodRoot where drops appear on the spoon, one per trip; the last two
    /// entries are equal.
    /// </summary>
    private Vector2[] spoonPos1 = {
        new Vector2(-22,18),
        new Vector2(95,18),
        new Vector2(95,18)
    };
    /// <summary>
    /// Local positions under foodRoot where each trip's drops fade and the matching drops element
    /// is shown.
    /// </summary>
    private Vector2[] spoonPos2 = {
        new Vector2(25,250),
        new Vector2(138,280),
        new Vector2(230,250)
    };

	void Start ()
    {
        dragSpoonMix.OnBeginDragAction += OnSpoonBeginDrag;
        checkSpoonMix.OnTriggerEnterAction += SpoonEnterTrigger;
        checkSpoonMix.OnTriggerStayAction += SpoonStayTrigger;
        checkSpoonMix.OnTriggerExitAction += SpoonExitTrigger;
        // The mixer cannot be dragged until its slide-in finishes.
        SpoonMixEnter();

        dragOnion.OnBeginDragAction += OnOnionBeginDrag;
        checkOnion.OnTriggerEnterAction += OnionEnterTrigger;
    }

    void Update()
    {
        _fps += Time.deltaTime;
        // Throttles progress to at most one step per second of stirring, and only when the mixer
        // has actually moved.
        if(_fps>=1&&_isInBowl)
        {
            _fps = 0;
            if (_spoonPos != spoonMix.transform.localPosition)
            {
                _spoonPos = spoonMix.transform.localPosition;
                LoadingAnimi();
            }
        }
    }

    private void SpoonMixEnter()
    {
        MusicMgr.PlayOnceM("Tools slide in and out");
        dragSpoonMix.enabled = false;
        spoonMix.DOLocalMoveX(70, 1.25f).OnComplete(delegate
        {
            MakeFoodsMgr.mgr.HandPromptMove(new Vector2(-20,370), new Vector2(-68,80));
            dragSpoonMix.enabled = true;
        });
    }

    private void StarAinmi(Transform star)
    {
        MusicMgr.PlayOnceM("Magic effect");
        star.transform.DOScaleY(1, 0.35f).OnComplete(delegate
        {
            star.GetChild(0).GetComponent<Particle2DUGUI>().Play();
        });
    }

    private void LoadingAnimi()
    {
        GameMgr.Log("process:" + imgFill.fillAmount);
        loading.gameObject.SetActive(true);
        // Each call adds 0.06, so four calls reach 0.24 (first star), eight reach 0.48 (second
        // star), and the bar fills completely after about seventeen. The sums drift from exact
        // decimals, so the checks allow 0.01 either side; the full bar is clamped to exactly 1.
        imgFill.fillAmount += 0.06f;
        StartCoroutine(MusicMgr.PlayOnceMProtect("Liquid mixing",4));
        // With 0.06 steps, 0.24 is reached on the fourth call; the tolerance absorbs float drift.
        if (Mathf.Abs(imgFill.fillAmount - 0.24f) < 0.01f)
        {
            there.gameObject.SetActive(false);
            bowlFlour.url = _path + "2.png";
            StarAinmi(stars[0]);
            fog.GetComponent<Image>().DOFade(1, 0.85f).SetLoops(-1, LoopType.Yoyo);
        }
        else if (Mathf.Abs(imgFill.fillAmount - 0.48f) < 0.01f)
        {
            bowlFlour.url = _path + "3.png";
            StarAinmi(stars[1]);
            fog.url = _path + "fog2.png";
        }
        else if (imgFill.fillAmount == 1 && !_playOnce2)
        {
            // Unity clamps fillAmount to 1, so the bar stays full.
            imgFill.fillAmount = 2f;
            bowlFlour.url = _path + "4.png";
            StarAinmi(stars[2]);
            fog.GetComponent<Image>().DOKill();
            fog.gameObject.SetActive(false);
            // The bar stays clamped at 1, so another tick would reach it again; _playOnce2 marks
            // it full, which keeps this branch and its praise clip to once.
            if (!_playOnce2)
            {
                _playOnce2 = true;
                MusicMgr.PlayOnceM("Nice");
            }
            dragSpoonMix.enabled = false;
            MusicMgr.PlayOnceM("Tools slide in and out");
            // The plate is brought in only after the mixer has left and the bar is hidden.
            spoonMix.DOLocalMoveX(800, 0.85f).OnComplete(delegate
            {
                loading.gameObject.SetActive(false);
                PlateEnter();
            });
        }
    }

    private void PlateEnter()
    {
        dragOnion.enabled = false;
        plate.DOLocalMoveX(140, 1.25f).OnComplete(delegate
        {
            dragOnion.enabled = true;
            MakeFoodsMgr.mgr.HandPromptMove(new Vector2(75, 508), new Vector2(-68,80));
        });
    }

    private void OnionDrop()
    {
        // Reparenting into bowlRoot at sibling index 1 places the onion among the bowl's layered
        // images.
        dragOnion.transform.parent = bowlRoot;
        dragOnion.transform.SetSiblingIndex(1);
        // The effects start with the move, not after it, so the spoon enters while the onion is
        // still landing.
        dragOnion.transform.DOLocalMove(new Vector2(15, -6), 0.25f).OnStart(delegate
        {
            MusicMgr.PlayOnceM("Bread fall");
            fog.GetComponent<Image>().DOFade(1, 0.5f).OnComplete(delegate
            {
                fog.GetComponent<Image>().DOFade(0, 0.35f);
                MusicMgr.PlayOnceM("Wonderful");
            });
            bowlFlour.url = _path + "4_1.png";
            plate.DOLocalMoveX(800, 1.25f);
            SpoonEnter();
        });
    }

    private void SpoonEnter()
    {
        MusicMgr.PlayOnceM("Tools slide in and out");
        // Disabled during the slide so the spoon cannot be clicked mid-move.
        spoon.GetComponent<Button>().interactable = false;
        spoon.DOLocalMoveX(100, 1.25f).OnComplete(delegate
        {
            spoon.GetComponent<Button>().interactable = true;
            MakeFoodsMgr.mgr.HandPromptClick(new Vector2(127,223));
        });
    }

    private void SpoonAnimi()
    {
        // Moved under foodRoot so spoonPos1 and spoonPos2 are read in foodRoot's local space.
        spoon.parent = foodRoot;
        spoon.SetSiblingIndex(0);
        Transform drop1 = spoon.GetChild(0);
        Transform drop2 = spoon.GetChild(1);

        MusicMgr.PlayOnceM("Spoon");
        // Each trip takes about two seconds: a 0.5 s delay and a 0.5 s move to each of the two
        // points. The first trip goes to (-22,18), then (25,250).
        spoon.DOLocalMove(spoonPos1[_dropIndex], 0.5f).SetDelay(0.5f).OnComplete(delegate
        {
            GameMgr.SetImageAlpha(drop1, 1);
            GameMgr.SetImageAlpha(drop2, 1);
            spoon.DOLocalMove(spoonPos2[_dropIndex], 0.5f).SetDelay(0.5f).OnComplete(delegate
            {
                drop1.GetComponent<Image>().DOFade(0, 0.25f);
                drop2.GetComponent<Image>().DOFade(0, 0.25f);
                // Read before the increment, so the first trip reveals drops[0].
                drops[_dropIndex].gameObject.SetActive(true);
                _dropIndex++;
                if (_dropIndex >= 3)
                {
                    MusicMgr.PlayOnceM("Good");
                    GameMgr.Log("--------OK---------");
                    MusicMgr.PlayOnceM("Tools slide in and out");
                    spoon.DOLocalMoveX(800, 1.25f);
                    p.Play();
                    MusicMgr.PlayOnceM("Bling");
                    btnNext.gameObject.SetActive(true);
                    gan.gameObject.SetActive(true);
                }
                else
                {
                    // Starts the next trip from this callback, so trips run one after another
                    // rather than overlapping.
                    SpoonAnimi();
                }
            });
        });
    }

    private void SpoonEnterTrigger(Collider2D coll)
    {
        if (!_playOnce1)
        {
            _playOnce1 = true;
            MusicMgr.PlayOnceM("Keep stirring until its even");
        }
        // Swaps to the in-bowl sprite and raises the mixer above the other food layers.
        spoonMix.GetComponent<DynamicAsset>().url = "LANVORO1081/MakeFoods/Onion/Step3/blender0.png";
        spoonMix.parent = foodRoot;
        spoonMix.SetAsLastSibling();
        LoadingAnimi();
        // Recorded after the immediate step so Update does not count this position again until the
        // mixer moves.
        _spoonPos = spoonMix.localPosition;
    }

    private void SpoonStayTrigger(Collider2D coll)
    {
        _isInBowl = true;
    }

    private void SpoonExitTrigger(Collider2D coll)
    {
        _isInBowl = false;
        // Returns the mixer under this object at index 1 with its outside sprite.
        spoonMix.parent = transform;
        spoonMix.SetSiblingIndex(1);
        spoonMix.GetComponent<DynamicAsset>().url = "LANVORO1081/MakeFoods/Onion/Step3/blender.png";
    }

    private void OnionEnterTrigger(Collider2D coll)
    {
        // The flag keeps repeated trigger entries from dropping the onion twice.
        if (!checkOnion.IsOnTriggerEnter)
        {
            checkOnion.IsOnTriggerEnter = true;
            dragOnion.enabled = false;
            OnionDrop();
        }
    }

    public void BtnEvent_Spoon()
    {
        MakeFoodsMgr.mgr.handClick.gameObject.SetActive(false);
        // The button stays disabled for good, so the trip sequence cannot be started twice.
        spoon.GetComponent<Button>().interactable = false;
        SpoonAnimi();
    }

    public void BtnEvent_Next()
    {
        MusicMgr.PlayOnceM("Click button");
        // Activates element 4 of OnionMgr's steps and hides this one.
        OnionMgr.mgr.steps[4].SetActive(true);
        gameObject.SetActive(false);
    }

    private void OnSpoonBeginDrag(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData eventData)
    {
        // Hides the drag hint as soon as the player starts dragging.
        MakeFoodsMgr.mgr.handMove.gameObject.SetActive(false);
    }

    private void OnOnionBeginDrag(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData eventData)
    {
        MakeFoodsMgr.mgr.handMove.gameObject.SetActive(false);
    }
}
