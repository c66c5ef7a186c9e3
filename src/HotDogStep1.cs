/*
 * Runs the first hot-dog step: a stick list slides in, the player picks a stick, then works two
 * hot dogs in turn, each with one move and three pushes. BtnEvent_SelStick stores the choice here
 * and in HotDogMgr and drops the stick in. The first Next swaps the list for the plate, and the
 * second opens HotDogMgr's next step. For each hot dog, a click with _hotdogClick at 0 runs
 * HotdogMove and later clicks run HotdogDown. _isPlayAnimi blocks stick changes and moves while
 * animations play.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HotDogStep1 : MonoBehaviour
{
    public ScrollRect srStick;

    public Transform srMask;

    public Transform plate;

    public Transform gan;

    public Transform[] foodRoot;

    public DynamicAsset stick0;
    public DynamicAsset stick1;

    public Button btnNext;


    public Particle2DUGUI p1;
    public Particle2DUGUI p2;

    /// <summary>
    /// -1 means no stick is chosen yet, so the first selection always passes the same-id check.
    /// </summary>
    private int _stickId = -1;

    /// <summary>
    /// 0 means the hot dog is not moved yet and the move sets 1. Each push adds one, and HotdogDown
    /// treats 4 as finished.
    /// </summary>
    private int _hotdogClick = 0;

    /// <summary>
    /// Index of the active hot dog, 0 or 1; clicks on a hot dog whose name is a different number
    /// are ignored.
    /// </summary>
    private int _hotdogCount = 0;
    private int _stepNext = 0;

    private bool _isPlayAnimi = false;

    void Start()
    {
        SrEnter();
    }

    void Update()
    {

    }

    void SrEnter()
    {
        MusicMgr.PlayOnceM("Slide the sight");
        srStick.transform.DOLocalMoveY(246, 1.25f).OnComplete(() => {
            // The content scrolls one way and then back, and only after that is srMask
            // deactivated.
            srStick.content.DOLocalMoveX(-1116, 0.85f).OnComplete(() => {
                srStick.content.DOLocalMoveX(1116, 1.25f).OnComplete(() => {
                    srMask.gameObject.SetActive(false);
                });
            });
        });
    }

    void SetStick()
    {
        _isPlayAnimi = true;
        stick0.url = "LANVORO1081/MakeFoods/HotDog/Step1/Stick/stick" + (_stickId + 1) + ".png";
        StartCoroutine(GameMgr.SetImgNativeSize(stick0.transform, 0.1f));
        stick0.transform.localPosition = new Vector2(0, 1000);
        stick0.transform.DOLocalMoveY(-105, 1.25f).SetEase(Ease.OutBack).OnComplete(()=> {
            _isPlayAnimi = false;

            btnNext.gameObject.SetActive(true);
            gan.gameObject.SetActive(true);
        });


        stick1.url = "LANVORO1081/MakeFoods/HotDog/Step1/Stick/stick" + (_stickId + 1) +  ".png";
        StartCoroutine(GameMgr.SetImgNativeSize(stick1.transform, 0.1f));
    }

    void PlateEnter()
    {
        plate.DOLocalMoveX(150, 1.25f).OnComplete(()=> {
            MusicMgr.PlayOnceM("First of all, drag the sticks into 2 hot dogs");
            MakeFoodsMgr.mgr.HandPromptClick(new Vector2(247, 133));

        });
    }

    void HotdogMove(Transform t)
    {
        _isPlayAnimi = true;

        Vector2 v2 = Vector2.zero;

        // Stick id 9 gets an x offset of -36 instead of 0.
        if (_stickId==9)
        {
            v2 = new Vector2(-36, 326);
        }
        else
        {
            v2 = new Vector2(0, 326);
        }

        

        GameMgr.LogError("_hotdogCount  =="+ _hotdogCount);
        // Reparented under this hot dog's root, so the root's later slide carries it along.
        t.parent = foodRoot[_hotdogCount];

        t.DOLocalRotate(Vector3.zero, 1.25f);
        t.DOScale(Vector2.one, 1.25f);

        t.DOLocalMove(v2, 1.25f).OnComplete(()=> {
            MakeFoodsMgr.mgr.HandPromptClick(new Vector2(84, 255));
            t.GetComponent<Button>().interactable = true;

            _hotdogClick = 1;
        });


        if (_hotdogCount == 1)
        {
            plate.DOLocalMoveX(800, 1.25f);
        }


    }

    void HotdogDown(Transform t)
    {
        GameMgr.LogError("_hotdogClick==" + _hotdogClick);
        // HotdogDown runs before the caller increments. With _hotdogClick 1 it targets 200 and the
        // counter becomes 2; then 120 and 3; then 60 and 4. The completion check reads the
        // incremented value, so the third push finishes the hot dog.
        float y = _hotdogClick == 1 ? 200 : _hotdogClick == 2 ? 120 : 60;

        t.DOLocalMoveY(y, 1.25f).OnComplete(()=> {
            t.GetComponent<Button>().interactable = true;

            if (_hotdogClick == 4)
            {
                t.GetComponent<Button>().interactable = false;
                foodRoot[_hotdogCount].DOLocalMoveX(-800, 1.25f).SetDelay(1.26f);
                // After the first hot dog, the second stick slides in and the counter resets to 0
                // for the next move. After the second, Next appears.
                _hotdogCount++;

                if (_hotdogCount==2)
                {
                    MusicMgr.PlayOnceM("Sweet");
                    p2.Play();
                    MusicMgr.PlayOnceM("Bling");
                    GameMgr.LogError("2  OK");
                    btnNext.gameObject.SetActive(true);
                    gan.gameObject.SetActive(true);

                    MenuListMgr.mgr.SetBoolList(MenuListMgr.mgr.list5,0,true);
                }
                else
                {
                    MusicMgr.PlayOnceM("Nice");
                    p1.Play();
                    MusicMgr.PlayOnceM("Bling");
                    stick1.transform.DOLocalMoveX(0, 1.25f).SetDelay(1.3f).OnComplete(()=> {
                        _hotdogClick = 0;

                        _isPlayAnimi = false;
                    });
                }
            }

        });
    }

    public void BtnEvent_SelStick(int id)
    {
        if (id==_stickId||_isPlayAnimi)
        {
            return;
        }


        MusicMgr.PlayOnceM("Click button");
        _stickId = id;
        HotDogMgr.mgr._stickID = id;
        SetStick();
        MenuListMgr.mgr.SetBoolList(MenuListMgr.mgr.list5, 1, true);
    }

    public void BtnEvent_ClickHotdog(Transform t)
    {
        // Hot dog buttons must be named by their index number.
        if (int.Parse(t.name) != _hotdogCount)
        {
            return;
        }

        t.GetComponent<Button>().interactable = false;

        MakeFoodsMgr.mgr.HideHandClick();

        if (_hotdogClick == 0)
        {
            if (!_isPlayAnimi)
            {
               HotdogMove(t);

            }
        }
        else
        {
            MusicMgr.PlayOnceM("Rubber");
            HotdogDown(t);
            _hotdogClick++;
        }
    }

    public void BtnEvent_Next()
    {
        MusicMgr.PlayOnceM("Click button");
        btnNext.gameObject.SetActive(false);
        gan.gameObject.SetActive(false);

        if (_stepNext == 0)
        {
            // PlateEnter waits until the stick list has left.
            srStick.transform.DOLocalMoveY(800, 1.25f).
            OnComplete(()=> {
                PlateEnter();

            });

            _stepNext = 1;
        }
        else if(_stepNext==1)
        {
            HotDogMgr.mgr.steps[1].SetActive(true);
            gameObject.SetActive(false);
        }
    }
}
