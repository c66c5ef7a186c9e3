/*
 * Runs the home screen. Awake may show a black cover, which is hidden after half a second or when
 * an ad is about to be removed, and it tells the Android activity that the game was entered. Start
 * bounces the logo in and then reveals the play button, and both keep bobbing. The buttons lead to
 * the select scene, the shop or rate-us panels, or the privacy page.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections.Generic;

public class HomePage : MonoBehaviour
{
    public GameObject mask_1;
    public GameObject blackMask;
    public Transform logo;//游戏标题
    public Transform tipsRoot;//TipsRoot
    public Button btnPlay;
    public Button btnStore;
    public Button btnRateUs;
    public Button btnPrivacy;
    public MoreGameButton btnMoreGame;


    private string iosPrivacyUrl = "https://www.studio-site.example/privacy/";
    private string androidPrivacyUrl = "https://www.studio-site.example/privacy/";
    private Vector3 iconPos = new Vector3(0, 17f, 0f);
    private System.Action<AdType> onAdsWillRemove;

    public void SendEnterGame()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // Calls sendEnterGame on the current Unity activity through JNI; other platforms skip
            // this.
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("sendEnterGame");
        }
    }
    void Awake()
    {
        // The cover is shown only when GameMgr._showHomePageBlack is set and ads have not been
        // removed by purchase.
        if (GameMgr._showHomePageBlack && !PluginManager.Instance.IsAdRemovedByIAP)
        { blackMask.gameObject.SetActive(true); }

        // Hides the cover as soon as an ad is about to be removed. The handler is added on every
        // Awake and removed in OnDestroy.
        onAdsWillRemove = delegate (AdType a)
        {
            blackMask.gameObject.SetActive(false);
            GameMgr.Log("关闭黑屏");
        };
        PluginManager.Instance.OnAdsWillRemoveHandler += onAdsWillRemove;
        if (blackMask.gameObject.activeSelf)
            StartCoroutine(GameMgr.DelayAction(0.5f, () =>
            {
                blackMask.gameObject.SetActive(false);
                GameMgr.Log("自动关闭黑屏");
            }));

        SendEnterGame();

    }
    /// <summary>
    /// Removes the same delegate instance added in Awake, which is why it is kept in a field.
    /// </summary>
    void OnDestroy()
    {
        PluginManager.Instance.OnAdsWillRemoveHandler -= onAdsWillRemove;
    }
    void Start()
    {

        // The launcher sets this flag true before loading Home, and the select page's home button
        // sets it false.
        if (GameMgr._homePageMoudle)
            ModuleManager.Instance.EnterModule("food1.0_home", true);

        PlayLogo();
        GameMgr.btnProtect = false;
        MusicMgr.PlayBGM("Midnight In Tokyo");
        StartCoroutine(GameMgr.DelayAction(1f, () =>
       {
           SetMoreGameBtn();
       }));
    }

    /// <summary>
    /// Runs one second after Start and moves the more-game button's first child, if it has one, to
    /// iconPos.
    /// </summary>
    private void SetMoreGameBtn()
    {
        if (btnMoreGame.transform.childCount > 0)
        {
            btnMoreGame.transform.GetChild(0).localPosition = iconPos;
        }
    }

    void Update()
    {

    }

    private void PlayLogo()
    {
        // The logo's Y scale bounces to 1 after 0.5 s; only when that ends do its endless Yoyo bob
        // and the play button's reveal start.
        Tweener t = logo.DOScaleY(1f, 1.25f).SetDelay(0.5f);
        t.SetEase(Ease.OutBounce);
        t.OnStart(() =>
       {
           MusicMgr.PlayOnceM("Deep Fry Maker");
       });
        t.OnComplete(() =>
        {
            logo.DOLocalMoveY(580f, 0.85f).SetDelay(1.25f).SetLoops(-1, LoopType.Yoyo);
            ShowBtnPlay();

        });
    }

    private void ShowBtnPlay()
    {
        // The play button cannot be clicked until it has scaled up to full size over 0.5 s.
        btnPlay.interactable = false;
        Tweener t = btnPlay.transform.DOScale(Vector2.one, 0.5f);
        t.OnComplete(() =>
        {
            btnPlay.interactable = true;
            btnPlay.transform.DOLocalMoveY(10f, 0.85f).SetDelay(1.25f).SetLoops(-1, LoopType.Yoyo);
        });
    }


    /// <summary>
    /// selectPageAds is cleared before SelectPage loads, and that page passes it to EnterModule;
    /// choosing a food sets it back to true.
    /// </summary>
    IEnumerator DelayChangeScene(float t)
    {
        yield return new WaitForSeconds(t);
        GameMgr.selectPageAds = false;
        GameMgr.ChangeScene("SelectPage");
    }

    public void BtnEvent_Play()
    {
        // The button is disabled even when btnProtect is set, in which case nothing else happens;
        // otherwise the scene change follows 1.85 s later.
        btnPlay.interactable = false;
        if (!GameMgr.btnProtect)
        {
            MusicMgr.PlayOnceM("Shop door bell");
            MusicMgr.PlayOnceM("Let's play", 0.5f);
            GameMgr.Log("playclick");
            StartCoroutine(GameMgr.SetBtnCanBeClick(5f));
            MusicMgr.PlayOnceM("bling");
            btnPlay.transform.GetChild(0).GetComponent<Particle2DUGUI>().Play();
            StartCoroutine(DelayChangeScene(1.85f));
        }

    }

    public void BtnEvent_Store()
    {
        GameMgr.Log("点击了商店");
        // mask_1 is shown before the panel is loaded under tipsRoot at (0, 1200).
        mask_1.SetActive(true);
        GameMgr.BtnOnClickAnimation(btnStore.transform, true);
        MusicMgr.BtnOnclickAudio();

        GameMgr.LoadShop(tipsRoot, new Vector2(0f, 1200f), Vector3.one);
    }

    public void BtnEvent_RateUS()
    {
        GameMgr.Log("点击了RateUS");
        mask_1.SetActive(true);
        GameMgr.BtnOnClickAnimation(btnRateUs.transform, true);
        MusicMgr.BtnOnclickAudio();
        GameMgr.LoadRateUs(tipsRoot, new Vector2(0f, 1200f), Vector2.one);
    }

    public void BtnEvent_PrivacyPolicy()
    {
        GameMgr.Log("点击了PrivacyPolicy");
        GameMgr.BtnOnClickAnimation(btnPrivacy.transform, true);
        MusicMgr.BtnOnclickAudio();
        // Opens the stored privacy address in the system browser.
        Application.OpenURL(androidPrivacyUrl);
    }
}
