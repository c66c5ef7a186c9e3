/*
 * Tests the food-making screens: MakeFoodsMgr's start-up, music, store prompt, hint hands and home
 * dialog, EnterMenu's ingredient display and wheel, and MenuListMgr's ingredient list. NewScene
 * sets the GameMgr statics for a food and builds the MaskCanvas with its cover. It also registers
 * a MiniStore object as the resource LockItem loads, optionally buys all foods, then builds the
 * manager and the eating layer. Tests set GameMgr.IngredientsCount and add placeholder children
 * before the first frame. They then step time and check urls, positions, scales, active flags and
 * played clips.
 */
using Billing;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MakeFoodsMgrTests
{
    const string BGM = "LANVORO1081/Sound/BGM/";

    /// <summary>The MakeFoods scene for a food: the manager, the eating layer, and the MaskCanvas the MiniStore opens in.</summary>
    internal static MakeFoodsMgr NewScene(int food, bool unlocked = false)
    {
        Scene.Reset();
        // The scene's components read the food id and module name from these statics.
        GameMgr.foodID = food;
        GameMgr.moudleName = "food" + food;
        // isMiniStoreLoad is static, so each scene starts with it cleared whatever an earlier test
        // left.
        GameMgr.isMiniStoreLoad = false;
        new GameObject("cover").transform.SetParent(new GameObject("MaskCanvas").transform, false);
        GameObject store = new GameObject("MiniStore");
        Scene.Fill(store.AddComponent<MiniStoreMgr>());
        // LockItem.miniStorePath is mapped to the MiniStore object built here.
        FrameDriver.SetResource(LockItem.miniStorePath, store);
        if (unlocked)
        {
            // Only the test's own grant lets the store stand-in answer paid.
            AppStore.GrantPurchase(IAPManager.AllFood);
            // The purchase completes over a frame, before the manager is built.
            IAPManager.GetIAPMgr.BuyAllFood();
            FrameDriver.Step();
        }
        MakeFoodsMgr mgr = Scene.Build<MakeFoodsMgr>("MakeFoods");
        Scene.Fill(mgr.tips);
        Scene.Build<EatFoodMgr>("Eat");
        return mgr;
    }

    [Fact]
    public void StartEntersTheModulePlaysJazzAndOpensTheMiniStoreOnceWhileLocked()
    {
        MakeFoodsMgr mgr = NewScene(2);
        // One second covers entering the module, starting the music and sliding the store in.
        FrameDriver.Run(1f);
        Assert.Equal("food2", ModuleManager.Instance.current);
        Assert.Contains(BGM + "Jazz piano swing", FrameDriver.PlayedClips);
        Transform mask = GameObject.Find("MaskCanvas").transform;
        // Single proves exactly one store was placed under MaskCanvas.
        MiniStoreMgr store = mask.GetComponentsInChildren<MiniStoreMgr>().Single();
        Assert.Same(mgr.foodLock, store.lockItem);
        Assert.Equal(2, mgr.foodLock.id);
        // The cover, MaskCanvas's first child, is shown with the store.
        Assert.True(mask.GetChild(0).gameObject.activeSelf);
        // The store's local y has reached 0, compared to one decimal place.
        Assert.Equal(0f, store.transform.localPosition.y, 1);
    }

    [Fact]
    public void FoodsOneAndThreePlayUpbeatAndAnUnlockedFoodOpensNoStore()
    {
        NewScene(3, unlocked: true);
        FrameDriver.Step();
        // Food 3 plays Upbeat and nothing else.
        Assert.Equal(new[] { BGM + "Upbeat" }, FrameDriver.PlayedClips);
        Assert.Empty(GameObject.Find("MaskCanvas").GetComponentsInChildren<MiniStoreMgr>());
    }

    [Fact]
    public void HintHandsShowLoopAndHide()
    {
        MakeFoodsMgr mgr = NewScene(0, unlocked: true);
        mgr.HandPromptClick(new Vector2(10, 20));
        Assert.True(mgr.handClick.gameObject.activeSelf);
        Assert.Equal(new Vector3(10, 20, 0), mgr.handClick.localPosition);
        mgr.HideHandClick();
        Assert.False(mgr.handClick.gameObject.activeSelf);

        Vector3 a = new Vector3(0, 0, 0), b = new Vector3(300, 0, 0);
        mgr.HandPromptMove(a, b);
        FrameDriver.Run(1.4f);
        // The hand moves from a toward b and starts over: past halfway after 1.4 s, back near a
        // after 1.6 s.
        Assert.InRange(mgr.handMove.localPosition.x, 150f, 300f);
        FrameDriver.Run(0.2f);
        Assert.InRange(mgr.handMove.localPosition.x, 0f, 100f);
        mgr.HideHandMove();
        // The position taken right after hiding must still hold after later frames, so hiding also
        // stops the movement.
        Vector3 stopped = mgr.handMove.localPosition;
        FrameDriver.Run(0.5f);
        Assert.False(mgr.handMove.gameObject.activeSelf);
        Assert.Equal(stopped, mgr.handMove.localPosition);
    }

    [Fact]
    public void HomeDialogPausesEatingCancelResumesOkLeaves()
    {
        MakeFoodsMgr mgr = NewScene(1, unlocked: true);
        FrameDriver.Step();
        // Eating is enabled first so the dialog's pause can be seen.
        EatFoodMgr.mgr._canEat = true;
        mgr.Btnevent_Home();
        Assert.False(EatFoodMgr.mgr._canEat);
        Assert.True(mgr.Mask_Tips.gameObject.activeSelf);
        // The tips mask becomes the last child of the manager, so it is drawn over its siblings.
        Assert.Equal(mgr.transform.childCount - 1, mgr.Mask_Tips.GetSiblingIndex());
        Assert.Equal(TipsManager.backToSelectPage, mgr.tips.txtDes.text);
        mgr.tips.BtnEvent_Cancel();
        Assert.True(EatFoodMgr.mgr._canEat);
        Assert.False(mgr.Mask_Tips.gameObject.activeSelf);
        // Cancel leaves the current scene in place.
        Assert.NotEqual("SelectPage", SceneManager.GetActiveScene().name);

        mgr.Btnevent_Home();
        // OK loads SelectPage, which is active after one frame.
        mgr.tips.BtnEvent_OK();
        FrameDriver.Step();
        Assert.Equal("SelectPage", SceneManager.GetActiveScene().name);
    }
}

public class EnterMenuTests
{
    const string Path = "LANVORO1081/MakeFoods/EnterMenu/";

    [Fact]
    public void ShowsTheFoodSlidesItsIngredientsOntoTheWheelThenStartOpensTheFood()
    {
        MakeFoodsMgr mgr = MakeFoodsMgrTests.NewScene(3, unlocked: true);
        // Food 3 has six ingredients shown in eight item slots, so two slots stay unused.
        GameMgr.IngredientsCount = 6;
        // The food object starts hidden so the test can see Start show it.
        mgr.foods[3].SetActive(false);
        EnterMenu menu = Scene.Build<EnterMenu>("EnterMenu");
        for (int i = 0; i < 8; i++)
            Scene.Build<DynamicAsset>("item" + i, menu.Ingredients);
        for (int i = 0; i < 6; i++)
        {
            Transform slot = new GameObject("slot" + i).transform;
            slot.SetParent(menu.roll6, false);
            slot.localPosition = new Vector3(i * 40, 100, 0);
        }
        // The start button starts at zero scale and grows to full size once the ingredients are
        // placed.
        menu.btnStart.transform.localScale = Vector3.zero;

        FrameDriver.Step();
        Assert.Equal(Path + "3.png", menu.food.url);
        DynamicAsset[] items = menu.Ingredients.GetComponentsInChildren<DynamicAsset>(true);
        Assert.Equal(Path + "chicken_breast.png", items[0].url);
        Assert.Equal(Path + "oil.png", items[5].url);
        // Slots past the ingredient count are hidden and get no url.
        Assert.False(items[6].gameObject.activeSelf);
        Assert.Null(items[6].url);

        // The wait allows 0.85 s per ingredient plus 1 s, 6.1 s in all.
        FrameDriver.Run(6 * 0.85f + 1f);
        for (int i = 0; i < 6; i++)
        {
            // Each item is reparented to the wheel and sits at its slot's position.
            Assert.Same(menu.roll6, items[i].transform.parent);
            Assert.Equal(new Vector3(i * 40, 100, 0), items[i].transform.localPosition);
        }
        Assert.NotEqual(0f, menu.roll6.localEulerAngles.z);
        Assert.Equal(Vector2.one, (Vector2)menu.btnStart.transform.localScale);
        Assert.Contains("LANVORO1081/Sound/OnceM/Dont leave out any of them", FrameDriver.PlayedClips);

        menu.BtnEvent_Start();
        Assert.False(menu.btnStart.interactable);
        // Start disables the button at once. The food object appears between 1.1 s and 1.3 s
        // later, by which time the menu is hidden.
        FrameDriver.Run(1.1f);
        Assert.False(mgr.foods[3].activeSelf);
        FrameDriver.Run(0.2f);
        Assert.True(mgr.foods[3].activeSelf);
        Assert.False(menu.gameObject.activeSelf);
    }
    [Theory]
    [InlineData(0, 8, "roll8", "onion", "suace", "Before we get started, please check all the food ingredients")]
    [InlineData(1, 8, "roll8", "nachos", "ketchup", "Dont leave out any of them")]
    [InlineData(2, 4, "roll4", "potatoes", "suace", "Before we get started, please check all the food ingredients")]
    [InlineData(4, 7, "roll7", "hot_dog", "candies", "Before we get started, please check all the food ingredients")]
    public void EachFoodGetsItsOwnIngredientsWheelAndVoice(int food, int count, string roll, string first, string last, string voice)
    {
        MakeFoodsMgrTests.NewScene(food, unlocked: true);
        GameMgr.IngredientsCount = count;
        EnterMenu menu = Scene.Build<EnterMenu>("EnterMenu");
        for (int i = 0; i < 8; i++)
            Scene.Build<DynamicAsset>("item" + i, menu.Ingredients);
        // The wheel is picked by field name, rollN for N ingredients.
        Transform wheel = (Transform)typeof(EnterMenu).GetField(roll).GetValue(menu);
        for (int i = 0; i < count; i++)
            new GameObject("slot" + i).transform.SetParent(wheel, false);
        FrameDriver.Step();
        DynamicAsset[] items = menu.Ingredients.GetComponentsInChildren<DynamicAsset>(true);
        Assert.Equal(Path + food + ".png", menu.food.url);
        Assert.Equal(Path + first + ".png", items[0].url);
        Assert.Equal(Path + last + ".png", items[count - 1].url);
        // This gives every ingredient time to reach the wheel: 0.85 s each plus 3 s.
        FrameDriver.Run(count * 0.85f + 3f);
        Assert.Same(wheel, items[count - 1].transform.parent);
        Assert.Contains("LANVORO1081/Sound/OnceM/" + voice, FrameDriver.PlayedClips);
    }
}

public class MenuListMgrTests
{
    [Fact]
    public void OpenMenuFillsTheFoodsCellsWithIconsAndTicksThenHides()
    {
        Scene.Reset();
        GameMgr.foodID = 3;
        GameMgr.IngredientsCount = 6;
        MenuListMgr menu = Scene.Build<MenuListMgr>("MenuList");
        // The root starts at zero scale so OpenMenu's scale-in can be seen.
        menu.root.localScale = Vector3.zero;
        for (int i = 0; i < 8; i++)
        {
            MenuListCell cell = Scene.Build<MenuListCell>("cell" + i, menu.list);
            cell.gameObject.AddComponent<DynamicAsset>();
            // Each cell's first child, named ok, is the tick that OpenMenu shows or hides.
            new GameObject("ok").transform.SetParent(cell.transform, false);
        }
        FrameDriver.Step();

        // Marking index 2 sets its flag and plays the particle and the bling sound.
        menu.SetBoolList(menu.list4, 2);
        Assert.True(menu.list4[2]);
        Assert.True(menu.particle.isPlaying);
        Assert.Equal("LANVORO1081/Sound/OnceM/bling", FrameDriver.PlayedClips.Last());

        menu.OpenMenu();
        MenuListCell[] cells = menu.list.GetComponentsInChildren<MenuListCell>(true);
        // Food 3's six ingredients fill the first six cells with MenuList icons, and the remaining
        // cells are hidden.
        Assert.Equal("LANVORO1081/MakeFoods/MenuList/chicken_breast.png", cells[0].GetComponent<DynamicAsset>().url);
        Assert.Equal("LANVORO1081/MakeFoods/MenuList/oil500ml.png", cells[5].GetComponent<DynamicAsset>().url);
        Assert.True(cells[5].gameObject.activeSelf);
        Assert.False(cells[6].gameObject.activeSelf);
        // Cell 2 shows its tick because index 2 was marked, while cell 1 was not.
        Assert.True(cells[2].transform.GetChild(0).gameObject.activeSelf);
        Assert.False(cells[1].transform.GetChild(0).gameObject.activeSelf);
        // OpenMenu scales the root to 1 within 0.4 s.
        FrameDriver.Run(0.4f);
        Assert.Equal(Vector2.one, (Vector2)menu.root.localScale);

        // HideMenu scales the root back to zero within the same 0.4 s.
        menu.HideMenu();
        FrameDriver.Run(0.4f);
        Assert.Equal(Vector3.zero, menu.root.localScale);
    }
}
