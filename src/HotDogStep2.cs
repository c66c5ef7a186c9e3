/*
 * Runs the hot-dog coating step: each of two hot dogs slides in, waits for a tap, then flips over
 * the cup while syrup pours and its coated image fades in. One counter, _index, picks which hot
 * dog a tap moves and which coated and plain images change. It only advances when the fade ends,
 * so the second hot dog cannot start before the first is finished.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HotDogStep2 : MonoBehaviour
{
    /// <summary>
    /// foodRoot, food and foodOld are indexed together by _index, so each needs at least two
    /// entries in matching order.
    /// </summary>
    public Transform[] foodRoot;//0 1
    public Transform[] food;
    public Transform[] foodOld;
    public DynamicAsset[] stick;

    public Transform cupRoot;
    public Transform cornSteep;
    public Transform gan;
    public Button btnFood0;
    public Button btnFood1;
    public Button btnNext;


    private int _index = 0;
    void Start()
    {
        HotDogMgr.mgr.SetStick(stick[0]);
        HotDogMgr.mgr.SetStick(stick[1]);
        // For stick id 9 both sticks are moved to local x 43; other ids keep their scene
        // placement.
        if (HotDogMgr.mgr._stickID == 9)
        {
            stick[0].transform.localPosition = new Vector2(43, 0);
            stick[1].transform.localPosition = new Vector2(43, 0);
        }
        FoodEnter();
    }

  
    
    void FoodEnter()
    {
        // The button stays off until the 1.25 s slide-in ends, so a tap cannot start the pour
        // mid-slide.
        btnFood0.interactable = false;
        foodRoot[0].DOLocalMoveX(180f, 1.25f).OnComplete(()=> {
            btnFood0.interactable = true;
            MakeFoodsMgr.mgr.HandPromptClick(new Vector2(288f, 100f));
            MusicMgr.PlayOnceM("Now, wrap the hot dogs with 300 milliliter corn syrup");
        });
    }

    void FoodAnimi(Transform t)
    {
        t.DOLocalMove(new Vector2(-152, 527), 1);
        t.DOLocalRotate(new Vector3(0, 0, 180), 1).OnComplete(()=> {
            t.parent = cupRoot;
            t.SetSiblingIndex(2);
            MusicMgr.PlayOnceM("Liquid hit");
            // Four yoyo loops of 0.85 s make two up-and-down bobs, 3.4 s in all, before the hot
            // dog slides off to x -800.
            t.DOLocalMoveY(200f, 0.85f).SetLoops(4, LoopType.Yoyo).OnComplete(()=> {
                t.DOLocalMoveX(-800f, 1.25f);
            });

            cornSteep.gameObject.SetActive(true);
            cornSteep.DOLocalMoveY(100f, 0.5f).OnComplete(()=> {
                cornSteep.GetComponent<Image>().DOFade(0,0.35f).OnComplete(()=> {
                    cornSteep.gameObject.SetActive(false);
                    cornSteep.localPosition = Vector2.zero;
                    GameMgr.SetImageAlpha(cornSteep, 1);
                });
            });
            // _index is read when the 3 s fade ends, not at the tap; it is only changed here, so
            // it still names the same hot dog.
            food[_index].GetComponent<Image>().DOFade(1,3f).OnComplete(()=> {
                foodOld[_index].gameObject.SetActive(false);
                _index++;
                if(_index == 1)
                {
                    MusicMgr.PlayOnceM("Fabulous");
                    btnFood1.interactable = false;
                    foodRoot[1].DOLocalMoveX(180f, 1.25f).OnComplete(() => {
                        btnFood1.interactable = true;
                        MakeFoodsMgr.mgr.HandPromptClick(new Vector2(288f, 100f));
                    });

                }
                else
                {
                    MusicMgr.PlayOnceM("Great");
                    btnNext.gameObject.SetActive(true);
                    gan.gameObject.SetActive(true);
                    MenuListMgr.mgr.SetBoolList(MenuListMgr.mgr.list5, 2, true);
                }
            });
        });
    }

    public void BtnEvent_ClickHotdog(Transform  t)
    {
        t.GetComponent<Button>().interactable = false;
        MakeFoodsMgr.mgr.HideHandClick();
        FoodAnimi(foodRoot[_index]);
    }

    public void BtnEvent_Next()
    {
        MusicMgr.PlayOnceM("Click button");
        HotDogMgr.mgr.steps[2].SetActive(true);
        gameObject.SetActive(false);
    }

}
