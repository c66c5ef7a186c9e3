/*
 * Drives the corn-dog flow one step at a time. NewHotDog builds the MakeFoods shell, the menu list
 * and HotDogMgr, and Step<T> attaches one step script to its slot, fills it and shows it. Each
 * test then advances simulated time with FrameDriver, calls the step's handlers or drags objects,
 * and checks positions, texture paths and the tick flags. The steps share HotDogMgr.mgr: the
 * _stickID and _paintID set in one step pick the art of later steps.
 */
using System;
using System.Linq;
using Billing;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class HotDogTests
{
    const string Art = "LANVORO1081/MakeFoods/HotDog/";

    /// <summary>
    /// The ticks are the menu list's list5 flags, and each step sets its own indices. For example,
    /// step 1 sets index 1 when a stick is picked and index 0 once both hot dogs are skewered.
    /// </summary>
    static bool[] Ticks { get { return MenuListMgr.mgr.list5; } }

    /// <summary>The MakeFoods scene for the corn dog: the shell, the menu list, and HotDogMgr with its steps hidden.</summary>
    static HotDogMgr NewHotDog()
    {
        MakeFoodsMgrTests.NewScene(4, unlocked: true);
        Scene.Build<MenuListMgr>("MenuList");
        HotDogMgr hd = Scene.Build<HotDogMgr>("HotDog");
        // All steps start hidden. HotDogMgr's Start then shows steps[0] while steps[1] stays
        // hidden, as the first test checks.
        foreach (GameObject s in hd.steps)
            s.SetActive(false);
        return hd;
    }

    /// <summary>Step T on HotDogMgr.steps[i], its arrays sized by the caller, filled and shown; its Start runs on the next frame.</summary>
    static T Step<T>(int i, Action<T> arrays = null) where T : MonoBehaviour
    {
        GameObject go = NewHotDog().steps[i];
        T step = go.AddComponent<T>();
        // Arrays are sized before Scene.Fill so the fill has slots to populate, and the object is
        // shown last so the step's Start sees every field set.
        if (arrays != null)
            arrays(step);
        Scene.Fill(step);
        go.SetActive(true);
        return step;
    }

    static T Add<T>(Component c) where T : Component
    {
        return c.gameObject.AddComponent<T>();
    }

    static T Child<T>(Component parent, string name = "child") where T : Component
    {
        return Scene.Build<T>(name, parent.transform);
    }

    static void AssertNextOpens(MonoBehaviour step, int i, Action next)
    {
        next();
        Assert.True(HotDogMgr.mgr.steps[i + 1].activeSelf);
        Assert.False(step.gameObject.activeSelf);
    }

    [Fact]
    public void StartShowsStepOneAndSetStickShowsTheChosenStick()
    {
        HotDogMgr hd = NewHotDog();
        DynamicAsset stick = Scene.Build<DynamicAsset>("stick");
        // The art is registered at the path the chosen stick maps to: _stickID 3 loads stick4.png,
        // which is the id plus one.
        FrameDriver.SetResource(Art + "Step1/Stick/stick4.png", new Texture2D(30, 200));
        FrameDriver.Step();
        Assert.True(hd.steps[0].activeSelf);
        Assert.False(hd.steps[1].activeSelf);

        hd._stickID = 3;
        hd.SetStick(stick);
        Assert.Equal(Art + "Step1/Stick/stick4.png", stick.url);
        // The texture's 30 by 200 size becomes the stick's sizeDelta once the load has had 0.25 s.
        FrameDriver.Run(0.25f);
        Assert.Equal(new Vector2(30, 200), ((RectTransform)stick.transform).sizeDelta);
    }

    static HotDogStep1 NewStep1()
    {
        HotDogStep1 s = Step<HotDogStep1>(0, st => st.foodRoot = new Transform[2]);
        s.srStick.content = (RectTransform)new GameObject("content").transform;
        s.srStick.content.SetParent(s.srStick.transform, false);
        // The sticks are named 0 and 1, and each gets a Button whose interactable flag the
        // ordering test reads.
        s.stick0.name = "0";
        s.stick1.name = "1";
        Add<Button>(s.stick0);
        Add<Button>(s.stick1);
        s.btnNext.gameObject.SetActive(false);
        return s;
    }

    /// <summary>The four taps on a stick: it flies onto its hot dog, then three pushes.</summary>
    static void PushIn(HotDogStep1 s, Component stick)
    {
        // Each tap gets 1.3 s to finish before the next, so a full push takes 5.2 s.
        for (int k = 0; k < 4; k++)
        {
            s.BtnEvent_ClickHotdog(stick.transform);
            FrameDriver.Run(1.3f);
        }
    }

    [Fact]
    public void Step1PicksAStickAndPushesOneIntoEachHotDog()
    {
        HotDogStep1 s = NewStep1();
        // After 3.5 s, srMask is hidden and a stick pick is taken.
        FrameDriver.Run(3.5f);
        Assert.False(s.srMask.gameObject.activeSelf);
        s.BtnEvent_SelStick(3);
        Assert.Equal(3, HotDogMgr.mgr._stickID);
        Assert.True(Ticks[1]);
        Assert.Equal(Art + "Step1/Stick/stick4.png", s.stick0.url);
        FrameDriver.Run(1.3f);
        Assert.True(s.btnNext.gameObject.activeSelf);

        s.BtnEvent_Next();
        FrameDriver.Run(2.6f);
        Assert.Equal(150f, s.plate.localPosition.x, 1);
        Assert.True(MakeFoodsMgr.mgr.handClick.gameObject.activeSelf);
        PushIn(s, s.stick0);
        Assert.Same(s.foodRoot[0], s.stick0.transform.parent);
        Assert.Equal(new Vector3(0, 60, 0), s.stick0.transform.localPosition);
        Assert.False(Ticks[0]);
        Assert.Equal(150f, s.plate.localPosition.x, 1);
        // After the first stick, the plate holds at x 150, the first hot dog leaves to x -800 and
        // the second stick arrives at x 0. Only the second skewered hot dog moves the plate to 800
        // and sets tick 0.
        FrameDriver.Run(2.6f);
        Assert.Equal(-800f, s.foodRoot[0].localPosition.x, 1);
        Assert.Equal(0f, s.stick1.transform.localPosition.x, 1);
        PushIn(s, s.stick1);
        Assert.Same(s.foodRoot[1], s.stick1.transform.parent);
        Assert.Equal(800f, s.plate.localPosition.x, 1);
        Assert.True(Ticks[0]);
        Assert.True(s.btnNext.gameObject.activeSelf);
        AssertNextOpens(s, 0, s.BtnEvent_Next);
    }

    [Fact]
    public void Step1IgnoresTapsOutOfOrderAndPicksDuringTheDrop()
    {
        HotDogStep1 s = NewStep1();
        FrameDriver.Run(3.5f);
        // A pick of 9 is accepted. A second pick one frame later, while the first is still
        // dropping, is ignored, so _stickID stays 9.
        s.BtnEvent_SelStick(9);
        FrameDriver.Step();
        s.BtnEvent_SelStick(2);
        Assert.Equal(9, HotDogMgr.mgr._stickID);
        FrameDriver.Run(1.3f);
        s.BtnEvent_Next();
        FrameDriver.Run(2.6f);

        // Tapping the second hot dog before the first is ignored: it neither moves nor loses its
        // button.
        Vector3 at = s.stick1.transform.position;
        s.BtnEvent_ClickHotdog(s.stick1.transform);
        FrameDriver.Run(1.3f);
        Assert.Equal(at, s.stick1.transform.position);
        Assert.True(s.stick1.GetComponent<Button>().interactable);
        s.BtnEvent_ClickHotdog(s.stick0.transform);
        FrameDriver.Run(1.3f);
        // The first tap on the right stick flies it onto its hot dog at (-36, 326).
        Assert.Equal(new Vector3(-36, 326, 0), s.stick0.transform.localPosition);
    }

    [Fact]
    public void Step2DipsEachHotDogInCornSyrupInTurn()
    {
        HotDogStep2 s = Step<HotDogStep2>(1, st =>
        {
            st.foodRoot = new Transform[2];
            st.food = new Transform[2];
            st.foodOld = new Transform[2];
            st.stick = new DynamicAsset[2];
        });
        // The dipped food starts fully transparent, so its fade-in can be checked at alpha 1.
        foreach (Transform f in s.food)
            Add<Image>(f).color = new Color(1, 1, 1, 0);
        Add<Image>(s.cornSteep);
        s.btnNext.gameObject.SetActive(false);
        FrameDriver.Run(1.3f);
        // By 1.3 s the second stick sits at x 43 and the first hot dog can be tapped.
        Assert.Equal(new Vector3(43, 0, 0), s.stick[1].transform.localPosition);
        Assert.True(s.btnFood0.interactable);

        // A tap locks its button and hides the hand. The hot dog is in the cup by 1.1 s and coated
        // by 4.1 s with its old look hidden, and the second hot dog is tappable by 5.4 s.
        s.BtnEvent_ClickHotdog(s.btnFood0.transform);
        Assert.False(s.btnFood0.interactable);
        Assert.False(MakeFoodsMgr.mgr.handClick.gameObject.activeSelf);
        FrameDriver.Run(1.1f);
        Assert.Same(s.cupRoot, s.foodRoot[0].parent);
        FrameDriver.Run(3f);
        Assert.Equal(1f, s.food[0].GetComponent<Image>().color.a, 2);
        Assert.False(s.foodOld[0].gameObject.activeSelf);
        // Tick 2 waits until both hot dogs are dipped.
        Assert.False(Ticks[2]);
        FrameDriver.Run(1.3f);
        Assert.True(s.btnFood1.interactable);

        s.BtnEvent_ClickHotdog(s.btnFood1.transform);
        FrameDriver.Run(4.2f);
        Assert.Same(s.cupRoot, s.foodRoot[1].parent);
        Assert.False(s.foodOld[1].gameObject.activeSelf);
        Assert.True(Ticks[2]);
        Assert.True(s.btnNext.gameObject.activeSelf);
        AssertNextOpens(s, 1, s.BtnEvent_Next);
    }

    [Fact]
    public void Step3CountsBlinksThenFriesThePlateDraggedOntoTheColander()
    {
        HotDogStep3 s = Step<HotDogStep3>(2, st =>
        {
            st.food = new DynamicAsset[2];
            st.stick = new DynamicAsset[2];
            st.foodNew = new DynamicAsset[2];
            st.stars = new Transform[3];
        });
        // The thermometer number art loads into a child of templater, and three bubbles sit under
        // paopaoRoot.
        DynamicAsset numbers = Child<DynamicAsset>(Add<DynamicAsset>(s.templater), "numbers");
        for (int i = 0; i < 3; i++)
            Child<Image>(s.paopaoRoot, "bubble" + i);
        Child<DynamicAsset>(Add<DynamicAsset>(s.colander));
        // The colander and plate start on opposite sides. The plate is draggable, and both carry
        // 2D colliders so the trigger can fire when they meet.
        s.colander.localPosition = new Vector3(800, -100, 0);
        s.checkPlate = Add<CheckTrigger>(s.colander);
        Add<BoxCollider2D>(s.colander);
        s.plate.localPosition = new Vector3(-800, 300, 0);
        s.dragPlate = Add<UGUIDrag>(s.plate);
        Add<BoxCollider2D>(s.plate);
        Add<Image>(s.gas);
        foreach (DynamicAsset f in s.foodNew)
            Child<Image>(f);
        foreach (Transform star in s.stars)
        {
            // The stars start flat at y scale 0 and are expected at 1 once earned.
            star.localScale = new Vector3(1, 0, 1);
            Child<Particle2DUGUI>(star);
        }
        s.btnTem.interactable = false;
        s.imgFill.fillAmount = 0;
        s.loading.gameObject.SetActive(false);
        s.btnNext.gameObject.SetActive(false);
        const string Make2 = "LANVORO1081/MakeFoods/FrenchFries/make2/";

        // The count uses the french-fries art: 2.png at 1.6 s, thermometer_4 at 9.4 s (when the
        // thermometer button turns on), and thermometer_3 at 9.95 s.
        FrameDriver.Run(1.6f);
        Assert.Equal(Make2 + "2.png", numbers.url);
        FrameDriver.Run(7.8f);
        Assert.Equal(Make2 + "thermometer_4.png", numbers.url);
        Assert.True(s.btnTem.interactable);
        FrameDriver.Run(0.55f);
        Assert.Equal(Make2 + "thermometer_3.png", numbers.url);
        // Before the thermometer is tapped, a drag leaves the plate at (-800, 300).
        Scene.Drag(s.plate.gameObject, new Vector3(0, -100, 0));
        Assert.Equal(new Vector3(-800, 300, 0), s.plate.position);

        // The tap shows thermometer_1 and slides the plate in to x 0 with the move hint. Dropping
        // the plate on the colander hides the hint, stops dragging, moves the sticks under the
        // colander and shows the loading bar.
        s.BtnEvent_TemClick();
        Assert.Equal(Make2 + "thermometer_1.png", s.templater.GetComponent<DynamicAsset>().url);
        FrameDriver.Run(2.6f);
        Assert.Equal(0f, s.plate.localPosition.x, 1);
        Assert.True(MakeFoodsMgr.mgr.handMove.gameObject.activeSelf);
        Scene.Drag(s.plate.gameObject, new Vector3(0, -100, 0));
        Assert.False(MakeFoodsMgr.mgr.handMove.gameObject.activeSelf);
        Assert.True(s.checkPlate.IsOnTriggerEnter);
        Assert.False(s.dragPlate.enabled);
        Assert.Same(s.colander, s.stick[0].transform.parent);
        Assert.True(s.loading.gameObject.activeSelf);

        // Frying fills the bar: 12 s in, it is between 0.5 and 0.8 with two stars up. 11 s later
        // it is full, the third star is up, the colander sits at y -190 and tick 3 is set.
        FrameDriver.Run(12f, 0.1f);
        Assert.InRange(s.imgFill.fillAmount, 0.5f, 0.8f);
        Assert.Equal(new[] { 1f, 1f, 0f }, s.stars.Select(t => t.localScale.y));
        Assert.False(Ticks[3]);
        FrameDriver.Run(11f, 0.1f);
        Assert.Equal(1f, s.imgFill.fillAmount);
        Assert.Equal(1f, s.stars[2].localScale.y);
        Assert.Equal(-190f, s.colander.localPosition.y, 1);
        Assert.True(Ticks[3]);
        Assert.False(s.loading.gameObject.activeSelf);
        Assert.True(s.btnNext.gameObject.activeSelf);
        AssertNextOpens(s, 2, s.BtnEvent_Next);
    }

    static HotDogStep4 NewStep4()
    {
        HotDogStep4 s = Step<HotDogStep4>(3, st =>
        {
            st.stick = new DynamicAsset[2];
            st.food = new DynamicAsset[2];
            st.dragPainter = new MyDrag[3];
        });
        HotDogMgr.mgr._stickID = 2;
        for (int i = 0; i < 3; i++)
        {
            MyDrag bottle = s.dragPainter[i];
            bottle.name = i.ToString();
            bottle.autoBack = true;
            // The bottles start stacked at (-600, -200), each with autoBack on and a nozzle child.
            // The 1.8 s wait lets Start spread them to x -200, 0 and 200.
            bottle.transform.localPosition = new Vector3(-600, -200, 0);
            Add<DynamicAsset>(bottle);
            new GameObject("nozzle").transform.SetParent(bottle.transform, false);
        }
        Add<DynamicAsset>(s.sourceTexture);
        // The checker is placed where the painter is then expected to sit, at (15, 35).
        s.checker.transform.localPosition = new Vector3(15, 35, 0);
        foreach (Button b in new[] { s.btnNext, s.btnReset })
            b.gameObject.SetActive(false);
        s.p.gameObject.SetActive(false);
        FrameDriver.Run(1.8f);
        return s;
    }

    /// <summary>A stroke of the middle bottle up through the hot dogs (the painter's rect spans x -35..65, y -15..85).</summary>
    static void PourUp(HotDogStep4 s)
    {
        Scene.Drag(s.dragPainter[1].gameObject, new Vector3(15, 85, 0), 60);
    }

    [Fact]
    public void Step4PaintsSauceUnderTheBottleUntilHalfIsCovered()
    {
        HotDogStep4 s = NewStep4();
        Assert.Equal(new[] { -200f, 0f, 200f }, s.dragPainter.Select(d => d.transform.localPosition.x));
        Assert.Equal(new Vector3(15, 35, 0), s.painter.transform.localPosition);
        Assert.True(s.boxUp.activeSelf);

        // One stroke with the middle bottle picks sauce 1: paint1.png goes to the source texture
        // and 1.png to the bottle. Covering more than half finishes the step with the tick, both
        // buttons and the effect.
        PourUp(s);
        Assert.Equal(1, HotDogMgr.mgr._paintID);
        Assert.Equal(Art + "Step34/paint1.png", s.sourceTexture.GetComponent<DynamicAsset>().url);
        Assert.Equal(Art + "Step34/1.png", s.dragPainter[1].GetComponent<DynamicAsset>().url);
        Assert.InRange(s.checker.Progress, 0.5f, 0.8f);
        Assert.Equal(1f, s.painter.canvas.GetPixel(50, 50).a);
        Assert.True(s.p.isPlaying);
        Assert.True(s.btnNext.gameObject.activeSelf && s.btnReset.gameObject.activeSelf);
        Assert.True(Ticks[4]);

        // Reset clears the canvas and progress and hides Reset again. Next then opens step 5 and
        // hides boxUp.
        s.BtnEvent_Reset();
        Assert.False(s.btnReset.gameObject.activeSelf);
        Assert.Equal(0f, s.checker.Progress);
        Assert.Equal(0f, s.painter.canvas.GetPixel(50, 50).a);
        s.BtnEvent_Next();
        Assert.False(s.boxUp.activeSelf);
        Assert.True(HotDogMgr.mgr.steps[4].activeSelf);
        Assert.False(s.gameObject.activeSelf);
    }

    [Fact]
    public void Step4PaintsOnlyWhileABottleIsHeldAndAnotherSauceStartsAfresh()
    {
        HotDogStep4 s = NewStep4();
        // A stroke only up to y 25 covers between 0.4 and 0.5, short of half. After release,
        // another second adds neither paint nor sound, and the pixel at y 90 stays clear.
        Scene.Drag(s.dragPainter[1].gameObject, new Vector3(15, 25, 0), 30);
        float p = s.checker.Progress;
        Assert.InRange(p, 0.4f, 0.5f);
        Assert.False(s.btnNext.gameObject.activeSelf);
        int clips = FrameDriver.PlayedClips.Count;
        FrameDriver.Run(1f);
        Assert.Equal(p, s.checker.Progress);
        Assert.Equal(clips, FrameDriver.PlayedClips.Count);
        Assert.Equal(0f, s.painter.canvas.GetPixel(50, 90).a);

        // Picking up another bottle selects sauce 2 and clears what sauce 1 painted.
        Scene.Drag(s.dragPainter[2].gameObject, new Vector3(300, -200, 0), 30);
        Assert.Equal(0f, s.checker.Progress);
        Assert.Equal(0f, s.painter.canvas.GetPixel(50, 10).a);
        Assert.Equal(2, HotDogMgr.mgr._paintID);
        // The step completes twice here, before and after Reset, yet the bling plays only once.
        PourUp(s);
        s.BtnEvent_Reset();
        PourUp(s);
        Assert.True(s.btnReset.gameObject.activeSelf);
        Assert.Single(FrameDriver.PlayedClips, c => c.EndsWith("/bling"));
    }

    [Fact]
    public void Step4ABottleReleasedWithinTheTextureDelayPaintsNothing()
    {
        HotDogStep4 s = NewStep4();
        s.dragPainter[1].autoBack = false;
        // The bottle is released at the centre before the sauce texture delay ends, so progress
        // stays 0.
        Scene.Drag(s.dragPainter[1].gameObject, new Vector3(15, 35, 0), 3);
        FrameDriver.Run(1f);
        Assert.Equal(0f, s.checker.Progress);
    }

    static HotDogStep5 NewStep5()
    {
        HotDogStep5 s = Step<HotDogStep5>(4, st => st.lockItemList = new LockItem[2]);
        Add<RawImage>(s);
        s.sr.content = (RectTransform)new GameObject("content").transform;
        s.sr.content.SetParent(s.sr.transform, false);
        // Twelve item slots fill the icon list, and the two locks cover ids 4 and 9.
        for (int i = 0; i < 12; i++)
            Child<DynamicAsset>(s.itemList, "item" + i);
        Add<Image>(s.foodRoot);
        s.sauce.transform.SetParent(s.foodRoot, false);
        GameObject item = Scene.Build<CreatItem>("item").gameObject;
        // The item object is served from HotDog/item and also set as itemObj.
        FrameDriver.SetResource("HotDog/item", item);
        s.itemObj = item;
        s.lockItemList[0].id = 4;
        s.lockItemList[1].id = 9;
        foreach (Button b in new[] { s.btnNext, s.btnReste })
            b.gameObject.SetActive(false);
        return s;
    }

    [Fact]
    public void Step5DecoratesWithCandiesAndSprinklesThenTheHotDogIsEaten()
    {
        HotDogStep5 s = NewStep5();
        // _paintID 1 from step 4 picks paint1.png for the sauce.
        HotDogMgr.mgr._paintID = 1;
        FrameDriver.Run(1.8f);
        Assert.Equal(Art + "Step34/paint1.png", s.sauce.url);
        // Icon paths use the index plus one, so slot 11 shows candies12.
        Assert.Equal(Art + "Step5/icon_candies/candies12.png", s.itemList.GetChild(11).GetComponent<DynamicAsset>().url);
        Assert.False(s.btnCandy.interactable);
        Assert.True(s.btnNext.gameObject.activeSelf);

        // Picking candy 3 sets tick 6 but not tick 5 and moves the highlight under itemList to
        // -700 + 3 × 126.25 = -321.25. It also places one candy at (0, 2), and CreateItem then
        // adds another at the mouse with candies4.png.
        s.BtnEvent_SelItem(3);
        Assert.Equal((true, false), (Ticks[6], Ticks[5]));
        Assert.Same(s.itemList, s.selState.parent);
        Assert.Equal(-700 + 3 * 126.25f, s.selState.localPosition.x);
        FrameDriver.MousePosition = new Vector3(0.5f, 3, 0);
        s.BtnEvent_CreateItem();
        CreatItem[] made = s.itemRoot.GetComponentsInChildren<CreatItem>();
        Assert.Equal(new Vector3(0, 2, 0), made[0].transform.position);
        Assert.Equal(new Vector3(0.5f, 3, 0), made[1].transform.position);
        Assert.Equal(Art + "Step5/candies/candies4.png", made[1].img.url);
        Assert.True(s.btnReste.gameObject.activeSelf);

        // Switching to sprinkles swaps which type button is disabled and reloads the icons.
        // Picking sprinkle 0 sets tick 5 and adds a third item with sprinkle1.png.
        s.BtnEvent_SelType(1);
        Assert.True(s.btnCandy.interactable);
        Assert.False(s.btnSprinkle.interactable);
        Assert.Equal(Art + "Step5/icon_sprinkles/sprinkle1.png", s.itemList.GetChild(1).GetComponent<DynamicAsset>().url);
        s.BtnEvent_SelItem(0);
        Assert.True(Ticks[5]);
        Assert.Equal(Art + "Step5/sprinkles/sprinkle1.png", s.itemRoot.GetChild(2).GetComponent<CreatItem>().img.url);
        s.BtnEvent_Reset();
        // Unity removes destroyed objects at the end of the frame, so the child count is read
        // after one step.
        FrameDriver.Step();
        Assert.Equal(0, s.itemRoot.childCount);
        Assert.False(s.btnReste.gameObject.activeSelf);

        // The eating layer spans the screen at 100 pixels a world unit, centred on the food's box.
        EatFoodMgr eat = EatFoodMgr.mgr;
        foreach (Component c in new Component[] { eat.paint, eat.checkEatOver })
        {
            c.transform.SetParent(null, false);
            c.transform.position = new Vector3(0.09f, 1.95f, 0);
            ((RectTransform)c.transform).sizeDelta = new Vector2(11.36f, 6.4f);
        }
        // Next hides the decorations, fades the sauce and allows eating with a 0.08 finish
        // threshold. Next stays hidden until enough has been eaten.
        s.BtnEvent_Next();
        Assert.False(s.btnNext.gameObject.activeSelf);
        FrameDriver.Run(1.3f);
        Assert.True(eat._canEat);
        Assert.Equal(0.08f, eat.eatOverValue);
        Assert.False(s.itemRoot.gameObject.activeSelf);
        Assert.Equal(0f, s.sauce.GetComponent<Image>().color.a);
        Assert.False(s.btnNext.gameObject.activeSelf);
        // Five vertical strokes, at x -0.75, -0.3, 0.15, 0.6 and 1.05, each run from y -0.25 to
        // 4.15. Together they eat between 0.08 and 0.2, enough to show Next, which loads
        // SelectPage.
        for (float x = -0.75f; x < 1.1f; x += 0.45f)
        {
            eat.transform.position = new Vector3(x, -0.25f, 0);
            Scene.Drag(eat.gameObject, new Vector3(x, 4.15f, 0), 20);
        }
        Assert.InRange(eat.checkEatOver.Progress, 0.08f, 0.2f);
        Assert.True(s.btnNext.gameObject.activeSelf);
        s.BtnEvent_Next();
        FrameDriver.Step();
        Assert.Equal("SelectPage", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void Step5LocksStayOverTheDecorationsUntilAPackIsBought()
    {
        HotDogStep5 s = NewStep5();
        FrameDriver.Run(1.8f);
        s.BtnEvent_SelType(1);
        s.BtnEvent_SelType(0);
        // Both locks are shown after the type round trip, and CreateItem adds no item at this
        // point.
        Assert.All(s.lockItemList, l => Assert.True(l.gameObject.activeSelf));
        s.BtnEvent_CreateItem();
        Assert.Equal(0, s.itemRoot.childCount);

        // A buy without a granted purchase leaves the locks up. After the store grants the
        // decorations pack, the next buy and type refresh hide both locks.
        IAPManager.GetIAPMgr.BuyAllDecorations();
        FrameDriver.Step();
        s.BtnEvent_SelType(1);
        Assert.All(s.lockItemList, l => Assert.True(l.gameObject.activeSelf));
        AppStore.GrantPurchase(IAPManager.AllDecorations);
        IAPManager.GetIAPMgr.BuyAllDecorations();
        FrameDriver.Step();
        s.BtnEvent_SelType(0);
        Assert.All(s.lockItemList, l => Assert.False(l.gameObject.activeSelf));
    }

    [Fact]
    public void CreatItemShowsItsItemStaysInItsBoxAndTurnsOrFlipsCandies()
    {
        Scene.Reset();
        CreatItem turn = Scene.Build<CreatItem>("candy3");
        // Candy 3 loads candies4.png and stays in its box: a drag to (1.2, 4) stops at (0.85,
        // 3.77), and one to (-3, -1) stops at (-0.85, -0.06).
        turn.SetItem(0, 3);
        Assert.Equal(Art + "Step5/candies/candies4.png", turn.img.url);
        Scene.Drag(turn.gameObject, new Vector3(1.2f, 4, 0));
        Assert.Equal(new Vector3(0.85f, 3.77f, 0), turn.transform.position);
        Scene.Drag(turn.gameObject, new Vector3(-3, -1, 0));
        Assert.Equal(new Vector3(-0.85f, -0.06f, 0), turn.transform.position);
        // Clicking candy 3 turns it to 270° after one click and 90° after the next.
        turn.OnClick();
        Assert.Equal(270f, turn.transform.localEulerAngles.z, 1);
        turn.OnClick();
        Assert.Equal(90f, turn.transform.localEulerAngles.z, 1);

        CreatItem flip = Scene.Build<CreatItem>("candy6");
        // Candy 6 mirrors instead: its x scale goes to -1 and back to 1.
        flip.SetItem(0, 6);
        flip.OnClick();
        Assert.Equal(-1f, flip.transform.localScale.x);
        flip.OnClick();
        Assert.Equal(1f, flip.transform.localScale.x);

        CreatItem sprinkle = Scene.Build<CreatItem>("sprinkle6");
        // Sprinkles use type 1 and the index plus one, so 6 loads sprinkle7.png, and a click
        // leaves the scale unchanged.
        sprinkle.SetItem(1, 6);
        Assert.Equal(Art + "Step5/sprinkles/sprinkle7.png", sprinkle.img.url);
        sprinkle.OnClick();
        Assert.Equal(Vector3.one, sprinkle.transform.localScale);
    }
}
