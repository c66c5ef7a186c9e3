/*
 * Tests for FoodSelectPage on a SelectPage scene loaded through GameMgr. The page's scroll list is
 * filled and its food particles are switched off. The tests cover the intro scroll, a food tap and
 * the scene it leads to, the rate-us popup after picks, wheel turns driven by list moves, and the
 * home button. Results are read from GameMgr statics, ModuleManager, the active scene and the
 * page's own fields.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class FoodSelectPageTests : NoErrorLogs
{
    // The select scene, loaded through GameMgr so that curScene matches it; the list's content is filled too.
    static FoodSelectPage Page()
    {
        Popups.New();
        GameMgr.ChangeScene("SelectPage");
        FoodSelectPage page = Scene.Build<FoodSelectPage>("SelectPage");
        Scene.Fill(page.loopSV);
        // Switched off so that isPlaying later shows only the particle a tap started.
        foreach (Particle2DUGUI p in page.particleFoods)
            p.gameObject.SetActive(false);
        return page;
    }

    [Fact]
    public void IntroScrollsTheListOutAndBackWithTheMaskOnTheFirstLeg()
    {
        FoodSelectPage page = Page();
        FrameDriver.Step();
        Assert.Equal("food1.0_select", ModuleManager.Instance.current);
        // At 4.2 s the list is expected near its far end (x -3000 to -3136) with the mask up. 0.1
        // s later the mask is gone, and about 2 s on the list is back at x 0.
        FrameDriver.Run(4.2f);
        Assert.True(page.svMask.activeSelf);
        Assert.InRange(page.loopSV.content.localPosition.x, -3136f, -3000f);
        FrameDriver.Run(0.1f);
        Assert.False(page.svMask.activeSelf);
        FrameDriver.Run(2f);
        Assert.Equal(0f, page.loopSV.content.localPosition.x, 1);
    }

    /// <summary>
    /// Each food id is expected to set its module name and ingredient count in GameMgr.
    /// </summary>
    [Theory]
    [InlineData(0, "food1.0_core_bloomingonion", 8)]
    [InlineData(1, "food1.0_core_nachos", 8)]
    [InlineData(2, "food1.0_core_chips", 4)]
    [InlineData(3, "food1.0_core_chickennuggets", 6)]
    [InlineData(4, "food1.0_core_corndog", 7)]
    public void FoodTapSetsTheFoodThenLoadsMakeFoods(int id, string module, int count)
    {
        FoodSelectPage page = Page();
        FrameDriver.Step();
        page.BtnEvent_OnclickFood(id);
        // An immediate tap on the next food must be ignored: foodID, module and playing particle
        // all stay those of the first tap.
        page.BtnEvent_OnclickFood((id + 1) % 5);
        Assert.Equal(id, GameMgr.foodID);
        Assert.Equal(module, GameMgr.moudleName);
        Assert.Equal(count, GameMgr.IngredientsCount);
        Assert.True(GameMgr.selectPageAds);
        Assert.True(page.particleFoods[id].isPlaying);
        Assert.False(page.particleFoods[(id + 1) % 5].isPlaying);
        // The rate-us count and the scene change wait about one second: the count is unchanged at
        // 0.95 s and done by 1.05 s.
        FrameDriver.Run(0.95f);
        Assert.Equal(0, GameMgr.rateUsCount);
        FrameDriver.Run(0.1f);
        Assert.Equal(1, GameMgr.rateUsCount);
        Assert.Equal("MakeFoods", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void RateUsOpensByItselfAfterTheSecondPick()
    {
        FoodSelectPage page = Page();
        // Starting at 1 makes this the second pick. The count reaches 2, but the popup is not
        // loaded yet.
        GameMgr.rateUsCount = 1;
        page.BtnEvent_OnclickFood(0);
        FrameDriver.Run(1.1f);
        Assert.Equal(2, GameMgr.rateUsCount);
        Assert.False(GameMgr.isRateUsLoad);

        // Coming back to the select page with the count at 2 opens the popup on the first frame
        // and resets the count to 0.
        GameMgr.ChangeScene("SelectPage");
        Popups.MaskCanvas();
        page = Scene.Build<FoodSelectPage>("SelectPage");
        Scene.Fill(page.loopSV);
        page.maskTips.gameObject.SetActive(false);
        FrameDriver.Step();
        Assert.Equal(0, GameMgr.rateUsCount);
        Assert.True(page.maskTips.gameObject.activeSelf);
        Assert.NotNull(page.tipsCanvas.GetComponentInChildren<RateUSManager>());
        FrameDriver.Run(1f);
        // A second later tipsCanvas is expected to hold exactly one child.
        Assert.Equal(1, page.tipsCanvas.childCount);
    }

    [Fact]
    public void ListMovesTurnTheWheelsAndHomeGoesBackWithTheCover()
    {
        FoodSelectPage page = Page();
        Transform content = page.loopSV.content;
        // Each OnSVMove sets the wheel angles from the content x: x -10 puts wheel 7 at 2 degrees,
        // x -9.6 puts wheel 0 at 2 degrees, and x 0 brings wheel 0 back to a multiple of 360.
        content.localPosition = new Vector3(-10f, 0f, 0f);
        page.OnSVMove();
        Assert.Equal(2f, page.wheels[7].localEulerAngles.z, 2);
        content.localPosition = new Vector3(-9.6f, 0f, 0f);
        page.OnSVMove();
        Assert.Equal(2f, page.wheels[0].localEulerAngles.z, 2);
        content.localPosition = new Vector3(0f, 0f, 0f);
        page.OnSVMove();
        Assert.Equal(0f, page.wheels[0].localEulerAngles.z % 360f, 2);

        // Set here so the test can see BtnEvent_Home clear it while setting the black-cover flag
        // for Home.
        GameMgr._homePageMoudle = true;
        page.BtnEvent_Home();
        FrameDriver.Step();
        Assert.Equal("Home", SceneManager.GetActiveScene().name);
        Assert.True(GameMgr._showHomePageBlack);
        Assert.False(GameMgr._homePageMoudle);
    }
}
