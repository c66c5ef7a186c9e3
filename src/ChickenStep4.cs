/*
 * Runs a shake-to-mix cooking step. Chained DOTween callbacks slide a bowl in, tilt it, pour its
 * contents into a pot and move the pot into place. Only after that does the code turn on
 * accelerometer shake detection. Each frame with a shake raises a counter that drives a progress
 * fill. Roughly once per accumulated second of shaking frames, it swaps the mix sprite, plays a
 * sound, jiggles the pot and pops a splash. At 150 shakes detection stops, the chicken sprite
 * changes and the next button appears; that button activates steps[4] on the shared manager and
 * hides this object.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class ChickenStep4 : MonoBehaviour
{
    public Transform pot;
    public Transform bowl;
    public Transform eggInBowl;
    public Transform chicken;

    public Transform shakeTips;

    public Transform gan;

    public Transform[] outEgg;

    public Button btnNext;

    public GameObject loading;
    public Image fill;

    /// <summary>
    /// Gates CheckShake. It is set only in the pot's arrival callback and cleared when the count
    /// reaches 150.
    /// </summary>
    private bool _isCkeckShake;

    /// <summary>
    /// Starts at 0.5 and grows only on shaking frames, so the first animation tick needs about half
    /// a second of shaking. At 60 fps that is about 30 frames.
    /// </summary>
    private float _fps = 0.5f;

    private bool _shaking;

    /// <summary>
    /// Previous frame's acceleration. It starts at 0, so the first checked frame is compared
    /// against zero.
    /// </summary>
    private float old_x;

    private float old_y;

    private float new_x;

    private float new_y;

    private float min_x;
    private float min_y;
    private float max_x;
    private float max_y;

    private float d_x;

    private float d_y;

    /// <summary>
    /// Shake count. It drives both the fill (shake/150) and the completion check in eggPlay.
    /// </summary>
    private int shake;

    void Start()
    {
        BowlEnter();
    }

    void Update()
    {
        // CheckShake also stores the current reading as the previous one, so it must run exactly
        // once per frame for deltas to be frame-to-frame.
        if(CheckShake())
        {
            shake++;
            GameMgr.LogError("====shake=="+shake);
            eggPlay();
        }
        else if (_isCkeckShake)
        {
            MusicMgr.StopOnceM("Shake water bottle");
            // Snaps the pot back whenever a shake-checked frame has no shake, which can cut short
            // the yoyo tween started in eggPlay; the pot's slide-in runs before checking starts.
            pot.localPosition = Vector2.zero;
        }

        if(loading.activeSelf)
        {
            // For example, 75 shakes give a fill of 0.5.
            fill.fillAmount = shake /150f;
        }
    }

    private void BowlEnter()
    {
        bowl.DOLocalMoveX(60, 1.25f).OnComplete(()=> 
        {
            DropEgg();
        });
    }

    private void DropEgg()
    {
        bowl.DOLocalRotate(new Vector3(0,0,-25),0.5f).OnComplete(()=> 
        {
            MusicMgr.PlayOnceM("Pouring sauce");
            eggInBowl.DOLocalMove(new Vector2(-238,-172),0.25f).OnComplete(()=> 
            {
                MusicMgr.PlayOnceM("Nice");
                // Reparenting to the pot and resetting the local transform puts the egg at the
                // pot's origin so it moves with the pot. SetAsLastSibling draws it above the pot's
                // other children.
                eggInBowl.parent = pot;
                eggInBowl.SetAsLastSibling();
                eggInBowl.localScale = Vector2.one;
                eggInBowl.localEulerAngles = Vector2.zero;
                eggInBowl.localPosition = Vector2.zero;
                pot.DOLocalMove(Vector2.zero,1.25f).OnComplete(()=> 
                {
                    shakeTips.gameObject.SetActive(true);
                    loading.SetActive(true);
                    shakeTips.DOLocalRotate(new Vector3(0,0,-15),0.5f).SetLoops(-1,LoopType.Yoyo);
                    _isCkeckShake =true;
                });
                // The bowl leaves at the same time as the pot slides in, not after it.
                bowl.DOLocalMoveX(800,1.25f);
            });
        });
    }

    private bool CheckShake()
    {
        if(_isCkeckShake)
        {
            new_x =  Input.acceleration.x;
            new_y =  Input.acceleration.y;

            d_x = new_x - old_x;
            d_y = new_y - old_y;

            old_x = new_x;
            old_y = new_y;

            // Only increases count. For example, x going from 0.1 to 0.35 (delta 0.25) is a shake,
            // but the swing back (delta -0.25) is not.
            if(d_x>0.2f||d_y>0.2f)
            {
                return true;
            }
        }
        return false;
    }
    private void eggPlay()
    {
        _fps +=Time.deltaTime;
        if(_fps>1)
        {
            _fps = 0;
            int ran_0 = Random.Range(1,2);
            DynamicAsset sp = eggInBowl.GetComponent<DynamicAsset>();
            sp.url = "LANVORO1081/MakeFoods/Chicken/Step4/mix5_"+ran_0+".png";
            StartCoroutine(GameMgr.SetImgNativeSize(sp.transform,0.2f));
            StartCoroutine(MusicMgr.PlayOnceMProtect("Shake water bottle",3.631f));
            pot.DOLocalMoveX(20,0.25f).SetLoops(4,LoopType.Yoyo);
            eggInBowl.DOLocalMoveX(eggInBowl.localPosition.x + 10,0.25f).SetLoops(4,LoopType.Yoyo);

            // The integer overload excludes the upper bound, giving 0 to 2, so outEgg needs at
            // least three entries.
            int ran_1 = Random.Range(0,3);
            float ran_2 = Random.Range(0.25f,0.8f);
            GameMgr.SetImageAlpha(outEgg[ran_1],1);
            // The splash scales to a random size between 0.25 and 0.8, then fades out over 2
            // seconds.
            outEgg[ran_1].DOScale(new Vector2(ran_2,ran_2),0.25f).OnComplete(()=> 
            {
                outEgg[ran_1].GetComponent<Image>().DOFade(0,2);
            });
        }

        // After this block runs, _isCkeckShake is false and CheckShake returns false, so eggPlay
        // is not called again and the block runs once.
        if(shake >= 150)
        {
            eggInBowl.gameObject.SetActive(false);
            chicken.GetComponent<DynamicAsset>().url = "LANVORO1081/MakeFoods/Chicken/Step4/chicken_chunk2.png";
            _isCkeckShake=false;
            btnNext.gameObject.SetActive(true);
            gan.gameObject.SetActive(true);
            shakeTips.DOKill();
            shakeTips.gameObject.SetActive(false);
            loading.SetActive(false);
            MusicMgr.PlayOnceM("Ding");
            MusicMgr.PlayOnceM("It smells sooooo good");
            MusicMgr.StopOnceM("Shake water bottle");
        }
    }

    public void BtnEvent_Next()
    {
        MusicMgr.PlayOnceM("Click button");
        ChickenMgr.mgr.steps[4].SetActive(true);
        gameObject.SetActive(false);
    }

}
