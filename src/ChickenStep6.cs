/*
 * Runs a second shake step, with the same accelerometer check as step 4 but a target of 200
 * shakes. A bowl slides in and pours the mix into the pot, and detection starts as soon as the mix
 * lands. Each shaking frame shows fog and starts a fog-frame coroutine. About once per accumulated
 * second of shaking frames, it lowers the mix's alpha by 0.1 and nudges the pot. At 200 shakes the
 * chicken sprite changes and the next button appears; that button activates steps[6] and hides
 * this object.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class ChickenStep6 : MonoBehaviour
{
    public Transform pot;
    public Transform bowl;
    public Transform mix;
    public Transform chicken;

    public Transform shakeTips;

    public Transform gan;

    public DynamicAsset fog;

    public Button btnNext;

    public GameObject loading;
    public Image fill;

    /// <summary>
    /// Starts at 0, so the first fade needs a full accumulated second of shaking frames.
    /// </summary>
    private float _fps;

    /// <summary>
    /// Drops 0.1 per tick. For example, after 5 ticks the mix alpha is about 0.5.
    /// </summary>
    private float _fade = 1f;

    private bool _isCkeckShake;

    private bool _shaking;

    private float _fogIndex = 1f;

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

    private int shake;


    void Start()
    {
        BowlEnter();
    }

    void Update()
    {
        if(CheckShake())
        {
            shake++;
            // A sound coroutine is started on every shaking frame, with the clip name and a 1.436
            // duration.
            StartCoroutine(MusicMgr.PlayOnceMProtect("Shake bow",1.436f));
            GameMgr.LogError("====shake=="+shake);
            ShakeAnimi();
        }
        else
        {
            // This branch also runs on every frame before detection starts, so the fog stays
            // hidden and the pot held at its origin.
            fog.gameObject.SetActive(false);
            pot.localPosition = Vector2.zero;
        }

        if(loading.activeSelf)
        {
            // For example, 100 shakes give a fill of 0.5.
            fill.fillAmount = shake /200f;
        }
    }

    private void BowlEnter()
    {
        bowl.DOLocalMoveX(157,1.25f).OnComplete(()=> 
        {
            DropMix();
        });
    }

    private void DropMix()
    {
        bowl.DOLocalRotate(new Vector3(0,0,-25),0.5f).OnComplete(()=> 
        {
            MusicMgr.PlayOnceM("Pour Cereal");
            mix.DOLocalMove(new Vector2(-238,-172),0.25f).OnComplete(()=> 
            {
                mix.parent = pot;
                // Index 2 sets the mix's draw order among the pot's children instead of putting it
                // on top.
                mix.SetSiblingIndex(2);
                mix.localScale = Vector2.one;
                mix.localEulerAngles = Vector2.zero;
                mix.localPosition = new Vector2(-35,-35);
                MusicMgr.PlayOnceM("Delicious");
                shakeTips.gameObject.SetActive(true);
                loading.SetActive(true);
                shakeTips.DOLocalRotate(new Vector3(0,0,-15),0.5f).SetLoops(-1,LoopType.Yoyo);
                // Detection turns on right after the mix lands, while the bowl slides out.
                _isCkeckShake =true;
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

            // Only increases of more than 0.2 on x or y count, as in step 4.
            if(d_x>0.2f||d_y>0.2f)
            {
                return true;
            }
        }
        return false;
    }

    private void ShakeAnimi()
    {
        fog.gameObject.SetActive(true);
        _fps +=Time.deltaTime;
        if(_fps>1)
        {
            _fps = 0;
            _fade = _fade -0.1f;
            GameMgr.SetImageAlpha(mix,_fade);
            pot.DOLocalMoveX(10,0.25f).SetLoops(2,LoopType.Yoyo);
        }
        // A new PlayFog starts on every shaking frame. Each run steps through four frames 0.1 s
        // apart and ends on dust1.
        StartCoroutine(PlayFog());
        // After this block _isCkeckShake is false, so ShakeAnimi is not called again and the block
        // runs once.
        if(shake >= 200)
        {
            chicken.GetComponent<DynamicAsset>().url = "LANVORO1081/MakeFoods/Chicken/Step6/chicken_chunk3.png";
            _isCkeckShake=false;
            btnNext.gameObject.SetActive(true);
            gan.gameObject.SetActive(true);
            shakeTips.DOKill();
            shakeTips.gameObject.SetActive(false);
            loading.SetActive(false);
            fog.gameObject.SetActive(false);
            mix.gameObject.SetActive(false);
            MusicMgr.PlayOnceM("Ding");
            MusicMgr.StopOnceM("Shake bow");
            MusicMgr.PlayOnceM("Good job");
        }
    }


    private System.Collections.IEnumerator PlayFog()
    {
        yield return new WaitForSeconds(0.1f);
        fog.url = "LANVORO1081/MakeFoods/Chicken/Step6/dust2.png";
        yield return new WaitForSeconds(0.1f);
        fog.url = "LANVORO1081/MakeFoods/Chicken/Step6/dust3.png";
        yield return new WaitForSeconds(0.1f);
        fog.url = "LANVORO1081/MakeFoods/Chicken/Step6/dust4.png";
        yield return new WaitForSeconds(0.1f);
        fog.url = "LANVORO1081/MakeFoods/Chicken/Step6/dust1.png";
    }

    public void BtnEvent_Next()
    {
        MusicMgr.PlayOnceM("Click button");
        ChickenMgr.mgr.steps[6].SetActive(true);
        gameObject.SetActive(false);
    }
}
