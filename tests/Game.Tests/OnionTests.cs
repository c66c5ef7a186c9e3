/*
 * Plays the blooming onion through OnionMgr, the OnoonStep stages and OnionEat, driving each with
 * taps, drags and simulated time and checking art URLs, MenuListMgr.list1 ticks and which objects
 * are shown. Step<T> builds the shell with OnionMgr's steps hidden, then builds the step under
 * test as its own object. Each test then wires the buttons it uses with Wire, places objects on 20
 * by 20 trigger boxes with Box and Trigger, and adds the children a step reaches for with Kids.
 * Images runs after those children exist, so they get graphics too. Steps one to five end with
 * NextOpens, which taps Next and checks the hand-off.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The blooming onion (food 0): OnionMgr, OnoonStep1-6 and OnionEat, each step played by the player's input.</summary>
public class OnionTests
{
    /// <summary>
    /// Folder prefix of the one-shot sound clips, matched against FrameDriver.PlayedClips.
    /// </summary>
    const string OnceM = "LANVORO1081/Sound/OnceM/";

    /// <summary>The MakeFoods shell around a step (hint hands, checklist, OnionMgr with six hidden steps), then the step.</summary>
    static T Step<T>() where T : Component
    {
        Scene.Reset();
        // A static flag survives from one test to the next, so it is cleared here together with
        // the scene.
        MusicMgr._isPlayOnceM = false;
        Scene.Build<MakeFoodsMgr>("MakeFoods").enabled = false; // its Start (music, store) is the shell's own job
        Scene.Build<MenuListMgr>("MenuList");
        // OnionMgr's own step slots are hidden, and the step under test is built as a separate
        // object; NextOpens then checks that Next shows a given slot and hides this object.
        foreach (GameObject s in Scene.Build<OnionMgr>("Onion").steps)
            s.SetActive(false);
        // The object is named after its type, for example "OnoonStep3".
        return Scene.Build<T>(typeof(T).Name);
    }

    /// <summary>Every object under root without a graphic gets an Image, as the scene's UI objects have.</summary>
    static void Images(Component root)
    {
        // With true, GetComponentsInChildren includes inactive objects and root itself, so hidden
        // parts, knives and lines get images too.
        foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
            if (t.GetComponent<Graphic>() == null)
                t.gameObject.AddComponent<Image>();
    }

    static Button Wire(Component c, UnityAction a)
    {
        // Reuses a Button already on the object or adds one, then adds the step's handler, so Tap
        // reaches it through the button's click handler.
        Button b = c.GetComponent<Button>() ?? c.gameObject.AddComponent<Button>();
        b.onClick.AddListener(a);
        return b;
    }

    static void Tap(Component c)
    {
        // A direct pointer click without raycasting; a Button that is inactive or not interactable
        // ignores it.
        ExecuteEvents.Execute(c.gameObject, new PointerEventData(null), ExecuteEvents.pointerClickHandler);
    }

    /// <summary>Puts c at a world point with a small trigger box.</summary>
    static void Box(Component c, float x, float y)
    {
        c.transform.position = new Vector3(x, y, 0f);
        // A 20 by 20 box centred on the object at world (x, y). Objects meant to meet are placed
        // so that their boxes overlap at the drop point, usually the origin.
        c.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(20f, 20f);
    }

    /// <summary>A dragged tool with its own trigger box and CheckTrigger.</summary>
    static CheckTrigger Trigger(Component drag, float x, float y)
    {
        Box(drag, x, y);
        return drag.gameObject.AddComponent<CheckTrigger>();
    }

    static GameObject[] Kids(Component parent, int n)
    {
        GameObject[] kids = new GameObject[n];
        for (int i = 0; i < n; i++)
            (kids[i] = new GameObject("kid" + i)).transform.SetParent(parent.transform, false);
        return kids;
    }

    static void NextOpens(Component step, Button next, int index)
    {
        Assert.True(next.gameObject.activeSelf);
        Tap(next);
        Assert.True(OnionMgr.mgr.steps[index].activeSelf);
        Assert.False(step.gameObject.activeSelf);
    }

    [Fact]
    public void OnionMgrStartShowsStepOne()
    {
        // Scene.New builds OnionMgr alone, without the shell; one frame is enough for it to show
        // slot 0 and only that slot.
        OnionMgr m = Scene.New<OnionMgr>();
        foreach (GameObject s in m.steps)
            s.SetActive(false);
        FrameDriver.Step();
        Assert.True(m.steps[0].activeSelf);
        Assert.False(m.steps[1].activeSelf);
    }

    [Fact]
    public void Step1FourTapsPeelAndFourKnifeDragsCutTheOnion()
    {
        OnoonStep1 s = Step<OnoonStep1>();
        Wire(s.onion, s.BtnEvent_Onion);
        Button next = Wire(s.btnNext, s.BtnEvent_Next);
        GameObject cut = Kids(s, 1)[0];
        for (int i = 0; i < 4; i++)
        {
            // The four onion parts are moved under one child of the step and hidden, so each knife
            // cut has its own part to reveal.
            s.parts[i].SetParent(cut.transform, false);
            s.parts[i].gameObject.SetActive(false);
            // All four cut lines share the box at (300, -200) and start hidden. Only knife 0 is
            // shown, at (-300, 200), where its trigger touches no line until it is dragged.
            Box(s.lines[i], 300f, -200f);
            s.lines[i].gameObject.SetActive(false);
            s.knifes[i].gameObject.AddComponent<UGUIDrag>();
            s.knifes[i].position = new Vector3(-300f, 200f);
            // The knife's trigger sits on a child, kid0, with its own 20 by 20 box at the knife's
            // position.
            Kids(s.knifes[i], 1)[0].AddComponent<CheckTrigger>().gameObject.AddComponent<BoxCollider2D>().size = new Vector2(20f, 20f);
            s.knifes[i].gameObject.SetActive(i == 0);
        }
        Images(s);
        FrameDriver.Step();
        Tap(s.onion);
        Tap(s.onion); // a quick double tap peels once
        FrameDriver.Run(0.3f);
        // The double tap counted once, so one more tap is still needed; taps 2 to 4 below bring
        // the art to onion2.
        Assert.EndsWith("onion1_1.png", s.onion.url);
        for (int i = 2; i <= 4; i++)
        {
            Tap(s.onion);
            FrameDriver.Run(0.3f);
        }
        Assert.EndsWith("onion2.png", s.onion.url);
        FrameDriver.Run(1.3f);
        for (int i = 0; i < 4; i++)
        {
            Assert.True(s.lines[i].gameObject.activeSelf);
            Scene.Drag(s.knifes[i].gameObject, s.lines[i].position);
            Assert.True(s.parts[i].gameObject.activeSelf);
            // 1.6 s between cuts gives the next knife and line time to appear before the loop
            // asserts on them.
            FrameDriver.Run(1.6f);
        }
        Assert.EndsWith("cut5.png", s.onion.url);
        Assert.True(MenuListMgr.mgr.list1[0]);
        NextOpens(s, next, 1);
    }

    [Fact]
    public void Step2OnionIntoTheBowlThenThreeSpoonfulsOfEgg()
    {
        OnoonStep2 s = Step<OnoonStep2>();
        Button next = Wire(s.btnNext, s.BtnEvent_Next);
        // Bowl at the origin, onion at (-300, 200) and spoon at (300, 300), so every drop below is
        // a drag to Vector3.zero.
        Box(s.bowl, 0f, 0f);
        s.checkOnion = Trigger(s.dragOnion, -300f, 200f);
        s.CheckSpoon = Trigger(s.dragSpoon, 300f, 300f);
        foreach (GameObject egg in s.eggOnOnion)
            egg.SetActive(false);
        Images(s);
        FrameDriver.Run(1f);
        Scene.Drag(s.dragOnion.gameObject, Vector3.zero);
        FrameDriver.Run(1.5f);
        Assert.Same(s.bowl, s.dragOnion.transform.parent);
        Assert.EndsWith("egg1.png", s.eggInBowl.url);
        for (int i = 0; i < 3; i++)
        {
            Assert.False(s.eggOnOnion[i].activeSelf);
            Scene.Drag(s.dragSpoon.gameObject, Vector3.zero);
            FrameDriver.Run(1.5f);
            Assert.True(s.eggOnOnion[i].activeSelf);
        }
        Assert.True(MenuListMgr.mgr.list1[1]);
        // After the third spoonful the spoon's drag is switched off, so no fourth can be made.
        Assert.False(s.dragSpoon.enabled);
        NextOpens(s, next, 2);
    }

    [Fact]
    public void Step3FlourThenChilliSaltAndPepperInTheirOrder()
    {
        OnoonStep3 s = Step<OnoonStep3>();
        Wire(s.spoon, s.BtnEvent_ClickSpoon);
        Wire(s.griddle, s.BtnEvent_ClickGriddle);
        Wire(s.chilliPlate, s.BtnEvent_Chilli);
        Wire(s.salt, s.BtnEvent_Salt);
        Wire(s.papper, s.BtnEvent_Paper);
        Button next = Wire(s.btnNext, s.BtnEvent_Next);
        Kids(s.chilliPlate, 2);
        Kids(s.salt, 2);
        s.dragSpoon = s.spoon.gameObject.AddComponent<UGUIDrag>();
        // The spoon is both dragged and tapped; its trigger sits at (-600, 300) and the griddle's
        // box at (-600, -200).
        s.checkSpoon = Trigger(s.spoon, -600f, 300f);
        Box(s.griddle, -600f, -200f);
        Images(s);
        FrameDriver.Run(1.6f);
        Tap(s.spoon);
        FrameDriver.Run(0.6f);
        Scene.Drag(s.spoon.gameObject, s.griddle.position);
        FrameDriver.Run(2.6f);
        Tap(s.griddle);
        FrameDriver.Run(10.6f);
        Assert.True(MenuListMgr.mgr.list1[2]);
        Tap(s.papper); // pepper waits for the salt
        Tap(s.salt); // salt waits for the chilli
        FrameDriver.Run(0.6f);
        // The early taps had no effect: after 0.6 s pepper is still at local x 230 and salt at
        // local y 238, compared to one decimal place.
        Assert.Equal(230f, s.papper.localPosition.x, 1);
        Assert.Equal(238f, s.salt.localPosition.y, 1);
        Component[] spices = { s.chilliPlate, s.salt, s.papper };
        // Chilli, salt and pepper in that order, each tapped twice 0.6 s apart and then given 2.2
        // s, tick list1 entries 3, 4 and 5.
        for (int i = 0; i < 3; i++)
        {
            Tap(spices[i]);
            FrameDriver.Run(0.6f);
            Tap(spices[i]);
            FrameDriver.Run(2.2f);
            Assert.True(MenuListMgr.mgr.list1[3 + i]);
        }
        NextOpens(s, next, 3);
    }

    static OnoonStep4 Step4()
    {
        OnoonStep4 s = Step<OnoonStep4>();
        Kids(s.spoon, 2);
        foreach (Transform star in s.stars)
        {
            Kids(star, 1)[0].AddComponent<Particle2DUGUI>();
            // Stars start flat at y scale 0; the stirring test counts a star as lit once its y
            // scale grows above 0.
            star.localScale = new Vector3(1f, 0f, 1f);
        }
        s.spoonMix.gameObject.AddComponent<DynamicAsset>();
        s.dragSpoonMix = s.spoonMix.gameObject.AddComponent<UGUIDrag>();
        s.checkSpoonMix = Trigger(s.spoonMix, -600f, 300f);
        s.checkOnion = Trigger(s.dragOnion, -300f, -250f);
        Box(s.bowlRoot, 0f, 0f);
        Images(s);
        s.imgFill.fillAmount = 0f;
        FrameDriver.Run(1.3f);
        return s;
    }

    [Fact]
    public void Step4StirringFillsTheBarThenTheOnionIsCoatedAndSpoonedThreeTimes()
    {
        OnoonStep4 s = Step4();
        Button next = Wire(s.btnNext, s.BtnEvent_Next);
        Wire(s.spoon, s.BtnEvent_Spoon);
        float[] starAt = new float[3];
        // Drops alternate between x = 0 and x = 6 (n % 2 * 6), one second apart, for at most 30
        // moves or until star 2 lights. starAt records the fill amount at the moment each star
        // first shows.
        for (int n = 0; n < 30 && starAt[2] == 0f; n++)
        {
            Scene.Drag(s.spoonMix.gameObject, new Vector3(n % 2 * 6f, 0f));
            FrameDriver.Run(1f);
            for (int k = 0; k < 3; k++)
                if (starAt[k] == 0f && s.stars[k].localScale.y > 0f)
                    starAt[k] = s.imgFill.fillAmount;
        }
        Assert.Equal(new[] { 0.24f, 0.48f, 1f }, starAt);
        FrameDriver.Run(2.2f); // the spoon leaves, the plate enters
        Assert.All(s.stars, t => Assert.True(t.GetChild(0).GetComponent<Particle2DUGUI>().isPlaying));
        Scene.Drag(s.dragOnion.gameObject, Vector3.zero);
        Assert.Same(s.bowlRoot, s.dragOnion.transform.parent);
        Assert.EndsWith("4_1.png", s.bowlFlour.url);
        FrameDriver.Run(1.4f);
        Tap(s.spoon);
        FrameDriver.Run(6.2f);
        Assert.All(s.drops, d => Assert.True(d.gameObject.activeSelf));
        NextOpens(s, next, 4);
    }

    [Fact]
    public void Step4SpoonHeldStillInTheBowlFillsNothing()
    {
        OnoonStep4 s = Step4();
        // Held at the origin for 3 s the bar reaches only 0.06; one move to x = 6 pushes it past
        // 0.1 within a second, so movement rather than time in the bowl fills it.
        Scene.Drag(s.spoonMix.gameObject, Vector3.zero);
        FrameDriver.Run(3f);
        Assert.Equal(0.06f, s.imgFill.fillAmount);
        Scene.Drag(s.spoonMix.gameObject, new Vector3(6f, 0f));
        FrameDriver.Run(1f);
        Assert.True(s.imgFill.fillAmount > 0.1f);
    }

    [Fact]
    public void Step5OilFlameThermometerFryingAndClamp()
    {
        OnoonStep5 s = Step<OnoonStep5>();
        Wire(s.btnBottle, s.BtnEvent_Bottle);
        Wire(s.btnSwitchBig, s.BtnEvent_BigSwitch);
        Wire(s.btnClamp, s.BtnEvent_Clamp);
        Button next = Wire(s.btnNext, s.BtnEvent_Next);
        s.dragOnion.gameObject.AddComponent<DynamicAsset>();
        // The onion's second child, kid1, carries the particle that GetChild(1) checks after the
        // clamp.
        Kids(s.dragOnion, 2)[1].AddComponent<Particle2DUGUI>();
        s.checkTem = Trigger(s.dragTem, -600f, 300f);
        s.checkOnion = Trigger(s.dragOnion, 300f, -250f);
        Box(s.pot, 0f, 0f);
        Images(s);
        FrameDriver.Run(1.3f);
        Tap(s.btnBottle);
        FrameDriver.Run(3.6f);
        Assert.True(MenuListMgr.mgr.list1[6]);
        Tap(s.btnSwitchBig);
        FrameDriver.Run(2.6f);
        Assert.True(s.potLight.gameObject.activeSelf);
        Assert.Contains(OnceM + "Freezer running", FrameDriver.PlayedClips);
        Scene.Drag(s.dragTem.gameObject, Vector3.zero);
        FrameDriver.Run(4.5f);
        Assert.InRange(s.temline.maskSize.y, 40f, 60f); // -186.2 + one unit for each of the ~240 frames
        // In all, 4.5 + 4.6 = 9.1 s of heating pass between the thermometer drop and the onion
        // drop.
        FrameDriver.Run(4.6f);
        Scene.Drag(s.dragOnion.gameObject, Vector3.zero);
        FrameDriver.Run(0.5f);
        Assert.EndsWith("fry_onion1.png", s.dragOnion.GetComponent<DynamicAsset>().url);
        FrameDriver.Run(12f);
        Assert.EndsWith("fry_onion5.png", s.dragOnion.GetComponent<DynamicAsset>().url);
        Assert.False(s.potLight.gameObject.activeSelf);
        FrameDriver.Run(1.3f);
        Tap(s.btnClamp);
        FrameDriver.Run(2f);
        Assert.Same(s.plate, s.dragOnion.transform.parent);
        Assert.True(s.dragOnion.transform.GetChild(1).GetComponent<Particle2DUGUI>().isPlaying);
        NextOpens(s, next, 5);
    }

    static OnoonStep6 Step6()
    {
        OnoonStep6 s = Step<OnoonStep6>();
        Box(s.sauceCenter, 0f, 250f);
        Kids(s.sauceCenter, 1)[0].AddComponent<Particle2DUGUI>();
        // The cast needs sauceList to be a RectTransform, otherwise it throws.
        s.sr.content = (RectTransform)s.sauceList;
        s.eatTips.gameObject.AddComponent<DynamicAsset>();
        Wire(s.eatTips, s.BtnEvent_EatAgain);
        Wire(s.btnNext, s.BtnEvent_Next);
        for (int i = 0; i < 4; i++)
        {
            Trigger(s.dragOnion[i], -300f + 200f * i, -250f);
            // The pieces sit at x = -300, -100, 100 and 300 on y = -250, each with its own
            // OnionEat whose fields Scene.Fill supplies.
            Scene.Fill(s.dragOnion[i].gameObject.AddComponent<OnionEat>());
        }
        Images(s);
        FrameDriver.Run(1.3f);
        return s;
    }

    static void EatRound(OnoonStep6 s)
    {
        // Feeds each piece in turn to sauceCenter at (0, 250), 3.5 s apart, so one round takes 14
        // s.
        foreach (UGUIDrag piece in s.dragOnion)
        {
            Scene.Drag(piece.gameObject, new Vector3(0f, 250f));
            FrameDriver.Run(3.5f);
        }
    }

    [Fact]
    public void Step6SauceThenFourPiecesEatenTwiceThenSelectPage()
    {
        OnoonStep6 s = Step6();
        s.BtnEvent_SelSauce(2);
        Assert.EndsWith("sauce2.png", s.sauceCenter.url);
        Assert.True(MenuListMgr.mgr.list1[7]);
        Tap(s.btnNext);
        Assert.False(s.btnNext.gameObject.activeSelf);
        Assert.True(s.eatTips.gameObject.activeSelf);
        OnionEat first = s.dragOnion[0].GetComponent<OnionEat>();
        EatRound(s);
        Assert.EndsWith("eat/2.png", first.eatSauce.url);
        Assert.Equal(-80f, first.eatMask.maskSize.y);
        Assert.True(first.p1.isPlaying && first.p2.isPlaying);
        Assert.EndsWith("eat_Again.png", s.eatTips.GetComponent<DynamicAsset>().url);
        Assert.True(s.btnNext.gameObject.activeSelf);
        // Tapping eatTips starts the second round and disables the tips until that round ends;
        // after it every piece is hidden.
        Tap(s.eatTips);
        Assert.False(s.eatTips.interactable);
        EatRound(s);
        Assert.True(s.eatTips.interactable); // the second round ended too
        Assert.All(s.dragOnion, d => Assert.False(d.gameObject.activeSelf));
        Tap(s.btnNext);
        // One frame after the second Next, SelectPage is the active scene.
        FrameDriver.Step();
        Assert.Equal("SelectPage", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void Step6PickingTheSameSauceAgainChangesNothing()
    {
        OnoonStep6 s = Step6();
        // Choosing sauce 1 twice plays the click clip only once, so a repeated pick is ignored; a
        // different sauce still switches the art.
        s.BtnEvent_SelSauce(1);
        s.BtnEvent_SelSauce(1);
        Assert.Single(FrameDriver.PlayedClips, c => c == OnceM + "Click button");
        s.BtnEvent_SelSauce(3);
        Assert.EndsWith("sauce3.png", s.sauceCenter.url);
    }

    [Fact]
    public void OnionEatSetsThePieceAndItsSauceAndMovesTheBiteMask()
    {
        // OnionEat on its own: after its first frame the onion image is transparent, and Init(3)
        // makes it opaque and points the still-hidden sauce at the eat/3 art.
        OnionEat e = Scene.New<OnionEat>();
        Images(e);
        FrameDriver.Step();
        Assert.Equal(0f, e.onion.color.a);
        e.Init(3);
        Assert.Equal(1f, e.onion.color.a);
        Assert.EndsWith("Step6/eat/3.png", e.eatSauce.url);
        Assert.False(e.eatSauce.gameObject.activeSelf);
        // Moving the bite mask to y 0 starts p1 alone, and moving it on to -80 starts p2;
        // InitEatAgain then makes the onion transparent again.
        e.SetMaskPosY(0f);
        Assert.True(e.p1.isPlaying);
        Assert.False(e.p2.isPlaying);
        e.SetMaskPosY(-80f);
        Assert.Equal(new Rect(-45.6f, -80f, 100f, 100f), e.eatMask.maskSize);
        Assert.True(e.p2.isPlaying);
        e.InitEatAgain();
        Assert.Equal(0f, e.onion.color.a);
    }
}
