/*
 * Drives NachosMgr and its three steps through simulated frames and pointer events, checking which
 * objects each stage shows and which MenuListMgr.list2 entries it ticks. Kitchen resets the scene,
 * builds the shared managers and hides every step. Step then builds a new step component into one
 * slot of mgr.steps. The helpers below give that step's objects the images, rect sizes and 2D
 * colliders its logic meets in the scene. All layout and hiding happens before the first
 * FrameDriver frame, and most tests end by asserting that nothing was logged as an error.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class NachosTests
{
    /// <summary>
    /// The full URL prefix of the step-3 spoon art, so those asserts compare whole URLs rather than
    /// endings.
    /// </summary>
    const string Step3Art = "LANVORO1081/MakeFoods/Nachos/Step3/";

    /// <summary>The MakeFoods shell the steps call and NachosMgr with its steps turned off.</summary>
    static NachosMgr Kitchen()
    {
        // Reset comes first so objects from an earlier test cannot carry over into this one.
        Scene.Reset();
        Scene.Build<MakeFoodsMgr>("MakeFoodsMgr").enabled = false; // only its hint hands and btnHome are used here
        Scene.Build<MenuListMgr>("MenuListMgr");
        Scene.Build<EatFoodMgr>("EatFoodMgr");
        NachosMgr mgr = Scene.Build<NachosMgr>("NachosMgr");
        // Every step starts hidden, so any step that becomes active was turned on by NachosMgr or
        // by a step's BtnEvent_Next, and the tests read activeSelf to see those hand-offs.
        foreach (GameObject s in mgr.steps)
            s.SetActive(false);
        return mgr;
    }

    static T Step<T>(NachosMgr mgr, int i) where T : Component
    {
        // Builds step i + 1 as a child of the manager, so i = 1 is named "step2". Writing it into
        // mgr.steps[i] replaces the slot's object, so the manager and the previous step's Next act
        // on this component.
        T step = Scene.Build<T>("step" + (i + 1), mgr.transform);
        // Hidden so only the manager or the test shows it; the step 2 and step 3 setups set it
        // active by hand.
        step.gameObject.SetActive(false);
        mgr.steps[i] = step.gameObject;
        return step;
    }

    /// <summary>Every UI object of the tree gets an Image, as in the scene.</summary>
    static void Images(Transform t)
    {
        // Recurses over t and all its descendants; objects that already carry a Graphic, such as
        // the RawImage step 3 adds, keep it rather than gaining a second one.
        if (t.GetComponent<Graphic>() == null)
            t.gameObject.AddComponent<Image>();
        foreach (Transform c in t)
            Images(c);
    }

    static Transform Named(Transform parent, string name)
    {
        GameObject go = new GameObject(name);
        // SetParent with worldPositionStays false leaves the new child at its parent's origin.
        go.transform.SetParent(parent, false);
        return go.transform;
    }

    static GameObject Put(Component c, float x, float y, float size = 100)
    {
        // The cast needs c to sit on a UI object, otherwise it throws InvalidCastException; the
        // size is square, 100 by 100 by default.
        RectTransform rt = (RectTransform)c.transform;
        rt.position = new Vector3(x, y, 0);
        rt.sizeDelta = new Vector2(size, size);
        return c.gameObject;
    }

    static void Box(Component c, float x, float y, float size = 100)
    {
        Put(c, x, y, size).AddComponent<BoxCollider2D>();
    }

    /// <summary>A draggable item with its box collider and trigger, as the steps' items have.</summary>
    static CheckTrigger Item(Component c, float x, float y)
    {
        Box(c, x, y);
        return c.GetComponent<CheckTrigger>() ?? c.gameObject.AddComponent<CheckTrigger>();
    }

    /// <summary>What the scene holds hidden until a stage shows it.</summary>
    static void Hide(params Component[][] groups)
    {
        // Takes arrays of arrays, so field arrays such as dropBeans and loose objects wrapped in a
        // new Component[] can be hidden in one call.
        foreach (Component[] g in groups)
            foreach (Component c in g)
                c.gameObject.SetActive(false);
    }

    static void Click(Button b)
    {
        // Sends the click straight to the object's handler without raycasting; a Button that is
        // inactive or not interactable ignores it, which the double click on the bean spoon relies
        // on.
        ExecuteEvents.Execute(b.gameObject, new PointerEventData(null), ExecuteEvents.pointerClickHandler);
    }

    static void NoErrors()
    {
        // Fails if any captured log line begins with "[Error]".
        Assert.DoesNotContain(FrameDriver.Logs, l => l.StartsWith("[Error]"));
    }

    [Fact]
    public void StartTurnsOnTheFirstStepOnly()
    {
        NachosMgr mgr = Kitchen();
        FrameDriver.Step();
        Assert.True(mgr.steps[0].activeSelf);
        Assert.False(mgr.steps[1].activeSelf);
    }

    [Fact]
    public void Step1NachosBeansBowlsAndCheeseTickTheListThenNextOpensStep2()
    {
        NachosMgr mgr = Kitchen();
        NachosStep1 s = Step<NachosStep1>(mgr, 0);
        s.btnSpoon_Bean.gameObject.AddComponent<DynamicAsset>();
        Images(s.transform);
        // Everything a later stage reveals starts hidden, so each activeSelf assert sees only what
        // the step itself turned on.
        Hide(s.dropBeans, s.dropTomoto, s.dropOnion, s.dropPepper, s.potButter, new Component[] { s.dropButter, s.btnNext, s.gan });
        Box(s.pot, 0, 0);
        // The three nacho pieces sit at x = -400, -200 and 0, all at y = 400, away from the pot at
        // the origin.
        for (int i = 0; i < 3; i++)
            Item(s.dragNachos[i], -400 + 200 * i, 400);
        UGUIDrag[][] bowls = { s.dragTomoto, s.dragOnion, s.dragPepper };
        for (int b = 0; b < 3; b++)
            for (int i = 0; i < 2; i++)
            {
                // Bowl b sits at x = 400 + 200b, so tomato, onion and pepper are at 400, 600 and
                // 800; both items of a bowl share that spot.
                Item(bowls[b][i], 400 + 200 * b, 400);
                bowls[b][i].gameObject.SetActive(i == 0); // the second item shows once the first has landed
            }
        Item(s.dragGrinder, -1000, -560);
        // A 300-wide box centred at (0, -350) spans x from -150 to 150 and y from -500 to -200.
        Box(Named(s.transform, "grinder"), 0, -350, 300);
        // ticks holds the list2 array itself, so later ticks show up in it without reading the
        // field again.
        bool[] ticks = MenuListMgr.mgr.list2;
        FrameDriver.Step();

        Scene.Drag(s.dragNachos[2].gameObject, Vector3.zero); // only the first piece may be dragged yet
        Assert.False(ticks[0]);
        foreach (UGUIDrag piece in s.dragNachos)
            Scene.Drag(piece.gameObject, Vector3.zero);
        Assert.True(ticks[0]);
        Assert.Equal(s.pot, s.dragNachos[2].transform.parent);

        s.BtnEvent_Next();
        FrameDriver.Run(2.6f);
        // The test wires the spoon's click handler itself, so Click reaches BtnEvent_SpoonBean the
        // way a wired button would.
        s.btnSpoon_Bean.onClick.AddListener(s.BtnEvent_SpoonBean);
        Click(s.btnSpoon_Bean);
        Click(s.btnSpoon_Bean); // not interactable while scooping
        FrameDriver.Run(6f);
        Assert.True(ticks[1]);
        Assert.True(s.dropBeans[1].gameObject.activeSelf);

        // Each bowl needs its own Next. Then both of its items are dropped on the origin 0.3 s
        // apart, and list2 entry 2 + b must be set, so tomato, onion and pepper tick entries 2, 3
        // and 4.
        for (int b = 0; b < 3; b++)
        {
            Assert.True(s.btnNext.gameObject.activeSelf);
            s.BtnEvent_Next();
            FrameDriver.Run(1.3f);
            foreach (UGUIDrag item in bowls[b])
            {
                Scene.Drag(item.gameObject, Vector3.zero);
                FrameDriver.Run(0.3f);
            }
            Assert.True(ticks[2 + b]);
        }

        s.BtnEvent_Next();
        FrameDriver.Run(2.6f);
        GameObject g = s.dragGrinder.gameObject;
        // Raw pointer events stand in for Scene.Drag here so the pointer can stay held: it begins
        // at the grinder's own position and moves to (0, -330), inside the grinder box.
        PointerEventData e = new PointerEventData(null) { position = g.transform.position };
        ExecuteEvents.Execute(g, e, ExecuteEvents.beginDragHandler);
        e.position = new Vector2(0, -330);
        ExecuteEvents.Execute(g, e, ExecuteEvents.dragHandler);
        FrameDriver.Run(3f); // held still over the grinder: nothing falls
        Assert.False(s.potButter[0].gameObject.activeSelf);
        // Each frame nudges the held pointer 0.1 to the right and sends a drag event, stopping
        // once entry 5 is ticked or after 900 frames. 900 × 0.1 = 90 units, so the pointer stays
        // within the box's x range.
        for (int f = 0; f < 900 && !ticks[5]; f++)
        {
            e.position += new Vector2(0.1f, 0);
            ExecuteEvents.Execute(g, e, ExecuteEvents.dragHandler);
            FrameDriver.Step();
        }
        Assert.All(s.potButter, p => Assert.True(p.gameObject.activeSelf));
        // Step 1 ticks entries 0 to 5 and leaves 6 and 7 false.
        Assert.Equal(new[] { true, true, true, true, true, true, false, false }, ticks);

        Assert.True(s.btnNext.gameObject.activeSelf);
        s.BtnEvent_Next();
        Assert.True(mgr.steps[1].activeSelf);
        Assert.False(s.gameObject.activeSelf);
        NoErrors();
    }

    [Fact]
    public void Step2OvenRoastsThePotAndTheGloveSetsItDownThenNextOpensStep3()
    {
        NachosMgr mgr = Kitchen();
        NachosStep2 s = Step<NachosStep2>(mgr, 1);
        // Four door frames under doorRoot with only frame 0 shown. The asserts read child 3 as the
        // open door and child 0 as the shut one.
        for (int i = 0; i < 4; i++)
            Named(s.doorRoot, "door" + i).gameObject.SetActive(i == 0);
        for (int i = 0; i < 6; i++)
            Named(s.pao1, "pao" + i);
        for (int i = 0; i < 3; i++)
            Named(s.pao2, "pao" + i);
        Named(s.dragGlove.transform, "glove").gameObject.AddComponent<DynamicAsset>();
        Images(s.transform);
        // The pot's trigger is stored in checkPot. It starts at (-400, -300), the position the
        // first drag, made while the door is shut, must leave unchanged.
        s.checkPot = Item(s.dragPot, -400, -300);
        Box(s.oven, 0, 100);
        Put(s.dragGlove, 1000, 200).name = "Glove";
        s.dragGlove.gameObject.AddComponent<CircleCollider2D>();
        Box(s.potPosCheck, -400, 300, 300);
        s.potPosCheck.name = "PotPosCheck";
        Hide(new Component[] { s.pao2, s.controller, s.gas, s.btnNext, s.gan, s.potPosCheck });
        // Step 2 is shown by hand rather than through step 1's Next; the next frame is its first.
        mgr.steps[1].SetActive(true);
        FrameDriver.Step();

        Scene.Drag(s.dragPot.gameObject, s.oven.transform.position); // the door is shut: the pot stays
        Assert.Equal(new Vector3(-400, -300, 0), s.dragPot.transform.position);
        s.BtnEvent_Door();
        FrameDriver.Run(0.6f);
        Assert.True(s.doorRoot.GetChild(3).gameObject.activeSelf);
        Scene.Drag(s.dragPot.gameObject, s.oven.transform.position);
        FrameDriver.Run(1f);
        Assert.True(s.doorRoot.GetChild(0).gameObject.activeSelf);
        Assert.Equal(new Vector3(0, -215, 0), s.dragPot.transform.localPosition);
        Assert.True(s.controller.gameObject.activeSelf);
        Assert.False(s.btnTime.interactable); // time only after temperature

        // The temperature switch has to come first: btnTime becomes interactable only 0.6 s after
        // it.
        s.BtnEvent_SwitchTem(s.btnTem);
        FrameDriver.Run(0.6f);
        Assert.True(s.btnTime.interactable);
        s.BtnEvent_SwitchTim(s.btnTime);
        FrameDriver.Run(3f, 0.1f);
        Assert.True(s.pao2.gameObject.activeSelf); // bubbles while roasting
        // 3 + 11.5 = 14.5 s after the timer switch the roast is over, and the asserts below check
        // that from the bubbles, the door, the pot's particle and the art.
        FrameDriver.Run(11.5f, 0.1f);
        Assert.False(s.pao1.gameObject.activeSelf);
        Assert.True(s.doorRoot.GetChild(3).gameObject.activeSelf);
        Assert.True(s.pPot.isPlaying);
        Assert.EndsWith("oven0.png", s.oven.url);
        Assert.EndsWith("pop4.png", s.pop.url);

        // Dropping the glove on the pot makes the glove the pot's parent, and only then is
        // PotPosCheck shown as the place to set it down.
        Scene.Drag(s.dragGlove.gameObject, s.dragPot.transform.position);
        FrameDriver.Run(0.3f);
        Assert.Equal(s.dragGlove.transform, s.dragPot.transform.parent);
        Assert.True(s.potPosCheck.gameObject.activeSelf);
        Scene.Drag(s.dragGlove.gameObject, s.potPosCheck.position);
        Assert.Equal(new Vector3(-150, 140, 0), s.dragPot.transform.localPosition);
        Assert.True(s.btnNext.gameObject.activeSelf);
        s.BtnEvent_Next();
        Assert.True(mgr.steps[2].activeSelf);
        Assert.False(s.gameObject.activeSelf);
        NoErrors();
    }

    /// <summary>Step 3 as the scene holds it: the pot's layers (sauces at 2 and 3), the bowls and the spoon.</summary>
    static NachosStep3 Step3(NachosMgr mgr)
    {
        NachosStep3 s = Step<NachosStep3>(mgr, 2);
        // The RawImage is added before Images runs, so Images skips the step object instead of
        // adding an Image to it.
        s.gameObject.AddComponent<RawImage>();
        // Children are added in the order bottom, nachos, cream, sala, top: bottom and nachos take
        // indices 0 and 1, the sauces 2 and 3, and top goes to 4.
        Named(s.potRoot, "bottom");
        Named(s.potRoot, "nachos");
        s.cream.SetParent(s.potRoot, false);
        s.sala.SetParent(s.potRoot, false);
        Named(s.potRoot, "top");
        Images(s.transform);
        Hide(new Component[] { s.cream, s.sala, s.btnNext, s.btnReset, s.gan1, s.gan2 });
        Box(s.potRoot, 0, -300);
        s.potRoot.name = "Pot";
        // The cream bowl and the spoon get circle colliders and the salsa bowl gets a box; all of
        // them sit well away from the pot at (0, -300).
        Put(s.bowlCream, -1000, 200).AddComponent<CircleCollider2D>();
        Box(s.bowlSala, 1000, 200);
        Put(s.spoon, 1000, 400).AddComponent<CircleCollider2D>();
        // The spoon's drag and trigger are written into the step's own fields.
        s.dragSpoon = s.spoon.gameObject.AddComponent<UGUIDrag>();
        s.checkSpoon = s.spoon.gameObject.AddComponent<CheckTrigger>();
        mgr.steps[2].SetActive(true);
        // After 2.4 s the step is ready for the spoon; the sauce test asserts that btnNext is
        // already showing by then.
        FrameDriver.Run(2.4f);
        return s;
    }

    static void Spoon(NachosStep3 s, Transform to)
    {
        // One spoon move: drop it at the target's world position, then allow 0.6 s for the
        // reaction.
        Scene.Drag(s.spoon.gameObject, to.position);
        FrameDriver.Run(0.6f);
    }

    /// <summary>One bite: a drag across the food's box at height y.</summary>
    static void Bite(EatFoodMgr eat, float y)
    {
        // Swipes from x = -2 to 2 in steps of 0.05, about 81 drag events, at a fixed height, then
        // runs one frame.
        PointerEventData e = new PointerEventData(null) { position = new Vector2(-2f, y) };
        ExecuteEvents.Execute(eat.gameObject, e, ExecuteEvents.beginDragHandler);
        for (float x = -2f; x <= 2f; x += 0.05f)
        {
            e.position = new Vector2(x, y);
            ExecuteEvents.Execute(eat.gameObject, e, ExecuteEvents.dragHandler);
        }
        FrameDriver.Step();
    }

    [Fact]
    public void Step3SaucesGoOnThePotThenEatingThroughEatFoodMgrAndNextLoadsSelectPage()
    {
        NachosMgr mgr = Kitchen();
        NachosStep3 s = Step3(mgr);
        Assert.True(s.btnNext.gameObject.activeSelf);

        // Cream first, then salsa: each scoop changes the spoon art, and each drop on the pot
        // shows that sauce's layer.
        Spoon(s, s.bowlCream.transform);
        Assert.Equal(Step3Art + "spoon_cream.png", s.spoon.url);
        Spoon(s, s.potRoot);
        Spoon(s, s.bowlSala.transform);
        Assert.Equal(Step3Art + "spoon_salsa.png", s.spoon.url);
        Spoon(s, s.potRoot);
        Assert.True(s.cream.gameObject.activeSelf && s.sala.gameObject.activeSelf);
        Assert.Equal(2, s.cream.GetSiblingIndex());
        Assert.Equal(3, s.sala.GetSiblingIndex());
        FrameDriver.Run(1.3f);
        Assert.Equal(800f, s.spoon.transform.localPosition.x); // two layers: the spoon leaves
        Assert.True(s.btnReset.gameObject.activeSelf);

        EatFoodMgr eat = EatFoodMgr.mgr;
        // Both are sized 4.2 by 2.6 and centred at (-0.06, -0.94), so they span x from -2.16 to
        // 2.04 and y from -2.24 to 0.36. Each Bite swipe, at y = -0.94 and then y = -0.3, falls
        // inside.
        foreach (Component c in new Component[] { eat.paint, eat.checkEatOver })
        {
            ((RectTransform)c.transform).sizeDelta = new Vector2(4.2f, 2.6f); // the picture spread over the box
            c.transform.position = new Vector3(-0.06f, -0.94f, 0);
        }
        // Next first hides itself, and one frame later EatFoodMgr accepts bites.
        s.BtnEvent_Next();
        Assert.False(s.btnNext.gameObject.activeSelf);
        FrameDriver.Step();
        Assert.True(eat._canEat);
        Bite(eat, -0.94f);
        // One bite on the centre row leaves progress between 1% and 7.9%; a second row is needed
        // before btnNext returns.
        Assert.InRange(eat.checkEatOver.Progress, 0.01f, 0.079f);
        Assert.False(s.btnNext.gameObject.activeSelf); // not eaten enough yet
        Bite(eat, -0.3f);
        Assert.True(s.btnNext.gameObject.activeSelf);
        // The second Next leaves the kitchen and loads the SelectPage scene.
        s.BtnEvent_Next();
        Assert.Equal("SelectPage", SceneManager.GetActiveScene().name);
        NoErrors();
    }

    [Fact]
    public void Step3SpoonHoldingOneSauceSkipsTheOtherBowlAndResetClearsTheLayers()
    {
        NachosMgr mgr = Kitchen();
        NachosStep3 s = Step3(mgr);
        // Salsa first: the spoon keeps its salsa art when it then touches the cream bowl, and that
        // bowl's collider stays enabled.
        Spoon(s, s.bowlSala.transform);
        Spoon(s, s.bowlCream.transform);
        Assert.Equal(Step3Art + "spoon_salsa.png", s.spoon.url);
        Assert.True(s.bowlCream.GetComponent<CircleCollider2D>().enabled);
        Spoon(s, s.potRoot);
        Assert.True(s.sala.gameObject.activeSelf);
        Assert.False(s.cream.gameObject.activeSelf);

        // Reset is tested twice, once after a full pour and once while the salsa is still pouring;
        // both times the salsa bowl must fill the spoon again 1.3 s later.
        s.BtnEvent_Reset();
        Assert.False(s.sala.gameObject.activeSelf);
        Assert.False(s.btnReset.gameObject.activeSelf);
        Assert.Equal(new Vector3(80, 400, 0), s.spoon.transform.localPosition);
        FrameDriver.Run(1.3f);
        Spoon(s, s.bowlSala.transform); // the bowl takes the spoon again
        Assert.Equal(Step3Art + "spoon_salsa.png", s.spoon.url);
        Scene.Drag(s.spoon.gameObject, s.potRoot.position);
        s.BtnEvent_Reset(); // while the salsa still pours
        FrameDriver.Run(1.3f);
        Spoon(s, s.bowlSala.transform);
        Assert.Equal(Step3Art + "spoon_salsa.png", s.spoon.url);
        NoErrors();
    }
}
