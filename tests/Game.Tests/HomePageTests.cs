/*
 * Checks the home page by building a fresh one with Home, advancing simulated time with
 * FrameDriver, and reading back the recorded clips, logs, opened URLs and the active scene. Home
 * sets the static GameMgr flags and the ad-removal state before it activates the page, so the
 * page's start-up sees them.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class HomePageTests : NoErrorLogs
{
    // The home scene: the black cover hidden, the logo and Play at scale 0, the Play particle as Play's child 0.
    static HomePage Home(bool black = false, bool adsRemoved = false, bool reset = true)
    {
        // Passing reset false keeps the popup state of an earlier page, which the scene-load test
        // needs when it builds a second home.
        if (reset)
            Popups.New();
        GameMgr._showHomePageBlack = black;
        PluginManager.Instance.SetAdRemovedByIAP(adsRemoved);
        GameObject go = new GameObject("HomePage");
        // The object stays inactive while the component is added and filled, so Unity holds back
        // the page's Awake and OnEnable until the fields and start poses are set.
        go.SetActive(false);
        HomePage home = go.AddComponent<HomePage>();
        Scene.Fill(home);
        home.blackMask.SetActive(false);
        home.logo.localScale = new Vector3(1f, 0f, 1f);
        home.btnPlay.transform.localScale = Vector3.zero;
        GameObject particle = new GameObject("particle");
        particle.SetActive(false);
        // The Play test reads this particle back as child 0 of the Play button, so nothing may be
        // parented under Play before it.
        particle.AddComponent<Particle2DUGUI>().transform.SetParent(home.btnPlay.transform, false);
        go.SetActive(true);
        return home;
    }

    [Fact]
    public void BlackCoverShowsThenHidesAfterHalfASecond()
    {
        HomePage home = Home(black: true);
        Assert.True(home.blackMask.activeSelf);
        // The cover is still up at 0.45 s and gone by 0.55 s, so it hides between those two times.
        FrameDriver.Run(0.45f);
        Assert.True(home.blackMask.activeSelf);
        FrameDriver.Run(0.1f);
        Assert.False(home.blackMask.activeSelf);

        Assert.False(Home(black: false).blackMask.activeSelf);
        Assert.False(Home(black: true, adsRemoved: true).blackMask.activeSelf);
    }

    [Fact]
    public void AnAdRemovalReachesOnlyTheHomePageOfTheLoadedScene()
    {
        HomePage old = Home(black: true);
        SceneManager.LoadScene("SelectPage");
        FrameDriver.Step();
        // Unity's overloaded equality reports a destroyed component as null, which shows that the
        // scene load removed the first page.
        Assert.True(old == null);
        HomePage home = Home(black: true, reset: false);
        var raise = (System.Action<AdType>)typeof(PluginManager).GetField("OnAdsWillRemoveHandler",
            System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(PluginManager.Instance);
        raise(AdType.Interstitial);
        Assert.False(home.blackMask.activeSelf);
        // A single matching log line shows that only the live page handled the event.
        Assert.Single(FrameDriver.Logs, l => l.Contains("关闭黑屏"));
    }

    [Fact]
    public void StartBringsInTheLogoAndPlayThenMovesTheMoreGamesIcon()
    {
        HomePage home = Home();
        GameMgr._homePageMoudle = true;
        FrameDriver.Step();
        Assert.Equal("food1.0_home", ModuleManager.Instance.current);
        Assert.Equal("LANVORO1081/Sound/BGM/Midnight In Tokyo", FrameDriver.PlayedClips[0]);
        // Times add up from the first frame: the more-games icon has moved by 1.05 s, the logo is
        // at full height by 1.8 s, and Play is full size and tappable by 2.35 s.
        FrameDriver.Run(1.05f);
        Assert.Equal(new Vector3(0, 17f, 0f), home.btnMoreGame.transform.GetChild(0).localPosition);
        Assert.Contains("LANVORO1081/Sound/OnceM/Deep Fry Maker", FrameDriver.PlayedClips);
        FrameDriver.Run(0.75f);
        Assert.Equal(1f, home.logo.localScale.y, 2);
        Assert.False(home.btnPlay.interactable);
        FrameDriver.Run(0.55f);
        Assert.Equal(Vector2.one, (Vector2)home.btnPlay.transform.localScale);
        Assert.True(home.btnPlay.interactable);
    }

    [Fact]
    public void PlayLoadsTheSelectPageOnceAfterItsDelay()
    {
        HomePage home = Home();
        GameMgr.btnProtect = true;
        GameMgr.selectPageAds = true;
        FrameDriver.Step();
        home.BtnEvent_Play();
        FrameDriver.Run(1f);
        // A second tap one second after the first is ignored, so the bell sounds once.
        home.BtnEvent_Play();
        Assert.True(home.btnPlay.transform.GetChild(0).GetComponent<Particle2DUGUI>().isPlaying);
        Assert.Single(FrameDriver.PlayedClips, c => c.EndsWith("Shop door bell"));
        // The scene switch lands between 1.8 and 1.9 s after the first tap.
        FrameDriver.Run(0.8f);
        Assert.NotEqual("SelectPage", SceneManager.GetActiveScene().name);
        FrameDriver.Run(0.1f);
        Assert.Equal("SelectPage", SceneManager.GetActiveScene().name);
        Assert.False(GameMgr.selectPageAds);
        Assert.True(GameMgr.btnProtect);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void StoreAndRateUsDropInOnceUnderTipsRoot(bool store)
    {
        HomePage home = Home();
        FrameDriver.Step();
        for (int i = 0; i < 2; i++)
        {
            if (store)
                home.BtnEvent_Store();
            else
                home.BtnEvent_RateUS();
            FrameDriver.Run(0.3f);
        }
        Assert.True(home.mask_1.activeSelf);
        Assert.Equal(1, home.tipsRoot.childCount);
        Transform win = home.tipsRoot.GetChild(0);
        Assert.Equal(store, win.GetComponent<ShopManager>() != null);
        Assert.Equal(0f, win.localPosition.y, 1);
    }

    [Fact]
    public void PrivacyPolicyOpensThePrivacyUrl()
    {
        Home().BtnEvent_PrivacyPolicy();
        Assert.Equal("https://www.studio-site.example/privacy/", FrameDriver.OpenedUrls.Single());
    }
}
