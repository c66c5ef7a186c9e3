/*
 * Drives the food selection screen. On start it enters the selection module, plays music and
 * scrolls the food list out and back as an intro. Picking a food stores its module name,
 * ingredient count and id in GameMgr, then loads the MakeFoods scene a second later. Scroll
 * movement spins the wheel images in the direction of travel, and a rate-us panel opens when the
 * shared counter reaches two.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class FoodSelectPage : MonoBehaviour
{

    public Particle2DUGUI[] particleFoods = new Particle2DUGUI[5];
    public Transform tipsCanvas;
    public Transform maskTips;
    public Transform blaskMask; //splash screen
    public LoopScrollView loopSV;
    public GameObject svMask;
    public Button btnHome;
    public Transform[] wheels = new Transform[8];
    private float contentPosX;
    private bool _selFood;
    private bool _showBlack;

    private void Start()
    {
        ModuleManager.Instance.EnterModule("food1.0_select", GameMgr.selectPageAds);
        MusicMgr.PlayBGM("Midnight In Tokyo");
        MusicMgr.PlayOnceM("Come out to the street to seek the yummiest deep fry street foods");
        FoodEnter();

    }

    private void Update()
    {
        // ShowRateUs resets rateUsCount to 0, so this check fires once and then waits until the
        // count climbs back to 2, and only while this scene is the one GameMgr records as current.
        if (GameMgr.rateUsCount == 2)
        {
            if (SceneManager.GetActiveScene().name == GameMgr.curScene)
                ShowRateUs();
        }
        // Once the home button sets _showBlack, the home module is requested with the cover object
        // on every frame from then on.
        if (_showBlack)
            GameMgr.ShowModule(SceneManager.GetActiveScene().name, "food1.0_home", true, blaskMask.gameObject);
    }


    private void ShowRateUs()
    {
        maskTips.gameObject.SetActive(true);
        GameMgr.rateUsCount = 0;
        GameMgr.LoadRateUs(tipsCanvas, new Vector2(0f, 1200f), Vector2.one);
    }

    /// <summary>
    /// svMask blocks input while the content scrolls to x = -3136 over 4.25 s and is lifted as the
    /// 2 s return to 0 begins; contentPosX is seeded first so scroll checks compare against the
    /// real start.
    /// </summary>
    private void FoodEnter()
    {
        svMask.SetActive(true);
        contentPosX = loopSV.content.localPosition.x;
        Tweener t = loopSV.content.DOLocalMoveX(-3136f, 4.25f);
        t.OnComplete(() =>
           {
               loopSV.content.DOLocalMoveX(0f, 2f).OnComplete(() =>
               {

               });
               svMask.SetActive(false);
           });
    }

    public void BtnEvent_OnclickFood(int foodId)
    {
        // _selFood accepts only the first pick; later clicks return here.
        if (_selFood)
            return;
        _selFood = true;
        GameMgr.selectPageAds = true;
        MusicMgr.PlayOnceM("Sparkle Pop Bonus");
        // foodId must index particleFoods (0 to 4), and only those ids set the module name and
        // ingredient count in the switch.
        particleFoods[foodId].Play();
        MusicMgr.PlayOnceM("Window pop up");
        switch (foodId)
        {
            case 0:
                MusicMgr.PlayOnceM("Blooming onion");
                GameMgr.moudleName = "food1.0_core_bloomingonion";
                GameMgr.IngredientsCount = 8;
                break;
            case 1:
                MusicMgr.PlayOnceM("Nachos");
                GameMgr.moudleName = "food1.0_core_nachos";
                GameMgr.IngredientsCount = 8;
                break;
            case 2:
                MusicMgr.PlayOnceM("Chips");
                GameMgr.moudleName = "food1.0_core_chips";
                GameMgr.IngredientsCount = 4;
                break;
            case 3:
                MusicMgr.PlayOnceM("Popcorn chicken");
                GameMgr.moudleName = "food1.0_core_chickennuggets";
                GameMgr.IngredientsCount = 6;
                break;
            case 4:
                MusicMgr.PlayOnceM("Corn dog");
                GameMgr.moudleName = "food1.0_core_corndog";
                GameMgr.IngredientsCount = 7;
                break;
        }
        GameMgr.foodID = foodId;

        // rateUsCount stops at 2, the value Update waits for, before the scene changes.
        StartCoroutine(GameMgr.DelayAction(1f, () =>
               {
                   if (GameMgr.rateUsCount < 2)
                   {
                       GameMgr.rateUsCount++;
                   }
                   GameMgr.ChangeScene("MakeFoods");
               }));
    }
    public void BtnEvent_Home()
    {
        GameMgr.BtnOnClickAnimation(btnHome.transform, true);
        MusicMgr.BtnOnclickAudio("LANVORO1081/Sound/OnceM/Click button", 1f, true);
        _showBlack = true;
        GameMgr._homePageMoudle = false;
        GameMgr._showHomePageBlack = true;
        GameMgr.ChangeScene("Home");

    }

    public void OnSVMove()
    {
        CheckScrollDic(loopSV.content.localPosition.x);
    }

    /// <summary>
    /// Moves of 0.5 or less are ignored: with a last x of 100, a new x of 98 turns every wheel by
    /// +2 degrees and 103 turns them by -2. The stored x is updated either way, so a run of tiny
    /// steps never turns the wheels.
    /// </summary>
    private void CheckScrollDic(float x)
    {
        if (x < contentPosX && contentPosX - x > 0.5f)
        {
            WheelPlay(2f);
        }
        else if (x > contentPosX && x - contentPosX > 0.5f)
        {
            WheelPlay(-2f);
        }
        contentPosX = x;
    }

    private void WheelPlay(float z)
    {
        for (int i = 0; i < wheels.Length; i++)
        { wheels[i].Rotate(new Vector3(0f, 0f, z)); }
    }


}
