/*
 * Tests for the French fries flow: FrenchFriesMgr and its three steps. Each step component is
 * added to its step object by Step, wired with child objects by hand, and driven through its
 * button handlers, drags and frame time. Shell builds the MakeFoods and menu objects the steps
 * report to, with MakeFoodsMgr disabled, and switches every step off so a test turns on only the
 * one it checks. Each step helper lays out positions so that drags land on or off their targets.
 * Images gives every object an Image and a DynamicAsset so art paths can be read back through Url.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class FrenchFriesTests
{
    /// <summary>
    /// Folder prefix of the fries art; most asserted image paths are built from it.
    /// </summary>
    const string Art = "LANVORO1081/MakeFoods/FrenchFries/";

    // The MakeFoods shell (its Start, the module and lock part, left out) and FrenchFriesMgr with its steps off.
    static FrenchFriesMgr Shell()
    {
        Scene.Reset();
        Scene.Build<MakeFoodsMgr>("MakeFoods").enabled = false;
        Scene.Build<MenuListMgr>("MenuList");
        FrenchFriesMgr ff = Scene.Build<FrenchFriesMgr>("FrenchFries");
        foreach (GameObject s in ff.steps)
            s.SetActive(false);
        return ff;
    }

    // Step T on steps[i], its fields filled (arrays sized first); it wakes when the step is switched on.
    static T Step<T>(FrenchFriesMgr ff, int i, Action<T> arrays = null) where T : Component
    {
        // Fill runs after the arrays callback, so array fields already have their lengths when
        // Fill fills them.
        T step = ff.steps[i].AddComponent<T>();
        arrays?.Invoke(step);
        Scene.Fill(step);
        return step;
    }

    static Transform Kid(Transform parent, string name, float x = 0, float y = 0, bool active = true)
    {
        GameObject go = new GameObject(name);
        // Parenting with worldPositionStays false keeps the child in parent-local space before its
        // position is set.
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector2(x, y);
        go.SetActive(active);
        return go.transform;
    }

    static T Add<T>(Component c) where T : Component
    {
        // Returns the component already on the object, or adds a new one.
        return c.GetComponent<T>() ?? c.gameObject.AddComponent<T>();
    }

    static void Box(Component c)
    {
        // Every drag source and target gets a 20 by 20 box, so whether contacts happen depends
        // only on the layout.
        Add<BoxCollider2D>(c).size = new Vector2(20, 20);
    }

    // Every object of the step is an image that may load its art by path.
    static void Images(Transform t)
    {
        Add<Image>(t);
        Add<DynamicAsset>(t);
        // Recurses over all descendants, so only children added before the call get an image. This
        // is why each step helper calls it last.
        for (int i = 0; i < t.childCount; i++)
            Images(t.GetChild(i));
    }

    static string Url(Component c)
    {
        // Null when no art was assigned, which the early-click test relies on.
        return c.GetComponent<DynamicAsset>().url;
    }

    static bool[] Ticks
    {
        // Flags of the menu's third list. Step 1 sets index 0, step 2 sets indexes 2 and 1, and
        // step 3 sets index 3.
        get { return MenuListMgr.mgr.list3; }
    }

    [Fact]
    public void MgrStartActivatesTheFirstStep()
    {
        FrenchFriesMgr ff = Shell();
        // One frame runs FrenchFriesMgr's Start, which registers it as mgr and leaves only the
        // first step active.
        FrameDriver.Step();
        Assert.Same(ff, FrenchFriesMgr.mgr);
        Assert.Equal(new[] { true, false, false }, ff.steps.Select(s => s.activeSelf));
    }

    // Lines at y -200, cut roots at y -400 (the knife rests there after a cut), spare potatoes at (300, 0), plate at (-228, 250).
    static FrenchFriesStep1 Step1(FrenchFriesMgr ff)
    {
        // Four cut roots for the first set of lines, six for the second, and three pieces to drag
        // to the plate, one per potato.
        FrenchFriesStep1 s = Step<FrenchFriesStep1>(ff, 0, x =>
        {
            x.cutRoot1 = new Transform[4];
            x.cutRoot2 = new Transform[6];
            x.dragToPlate = new UGUIDrag[3];
        });
        // Lines are 160 apart starting at x -400: lines1 spans -400 to 80 and lines2 spans -400 to
        // 400, all hidden at y -200 until a potato is placed.
        for (int i = 0; i < 6; i++)
        {
            if (i < 4)
                Box(Kid(s.lines1, "l" + i, -400 + 160 * i, -200, false));
            Box(Kid(s.lines2, "l" + i, -400 + 160 * i, -200, false));
        }
        foreach (Transform root in s.cutRoot1.Concat(s.cutRoot2))
        {
            root.localPosition = new Vector2(0, -400);
            root.gameObject.SetActive(false);
            // The piece is child 0, whose art the test reads. The strip is child 1, expected to
            // show after the cuts.
            Kid(root, "piece");
            Kid(root, "strip", 0, 0, false);
        }
        foreach (UGUIDrag piece in s.dragToPlate)
        {
            // Pieces wait hidden at (300, 0). Each has a strip child that is expected to show once
            // the piece lands on the plate.
            piece.transform.localPosition = new Vector2(300, 0);
            Add<CheckTrigger>(piece);
            Box(piece);
            Kid(piece.transform, "strip", 0, 0, false);
            piece.gameObject.SetActive(false);
        }
        s.dragKnife.transform.localPosition = new Vector2(0, -450);
        // The trigger and box sit on the knife's blade child, not on the knife itself.
        Box(Add<CheckTrigger>(Kid(s.dragKnife.transform, "blade")));
        s.btnNext.gameObject.SetActive(false);
        s.plate.tag = "plate";
        // The plate starts at x -500, and the step is expected to slide it in to x -228.
        s.plate.localPosition = new Vector2(-500, 250);
        Box(s.plate);
        Images(s.transform);
        return s;
    }

    static void CutAlong(FrenchFriesStep1 s, Transform lines)
    {
        for (int i = 0; i < lines.childCount; i++)
        {
            Assert.True(lines.GetChild(i).gameObject.activeSelf);
            Scene.Drag(s.dragKnife.gameObject, lines.GetChild(i).position);
            Assert.False(lines.GetChild(i).gameObject.activeSelf);
            // Each cut hides its line at once. 1.1 s of 0.05 s frames lets the cut finish before
            // the next drag.
            FrameDriver.Run(1.1f, 0.05f);
        }
    }

    [Fact]
    public void Step1CutsThreePotatoesIntoFriesOnThePlate()
    {
        FrenchFriesMgr ff = Shell();
        FrenchFriesStep1 s = Step1(ff);
        // Lets the plate slide from x -500 to -228 before the first potato.
        FrameDriver.Run(1.3f, 0.05f);
        Assert.Equal(-228, s.plate.localPosition.x, 2);
        for (int n = 0; n < 3; n++)
        {
            // The potato button and the hint hand are on at the start of each round, and tapping
            // hides the hand. The button hides after the third tap, hence n < 2.
            Assert.True(s.btnPotato.interactable);
            Assert.True(MakeFoodsMgr.mgr.handClick.gameObject.activeSelf);
            s.BtnEvent_Potato();
            Assert.False(MakeFoodsMgr.mgr.handClick.gameObject.activeSelf);
            Assert.Equal(n < 2, s.btnPotato.gameObject.activeSelf);
            CutAlong(s, s.lines1);
            Assert.False(s.potato_1.gameObject.activeSelf);
            // After the first set of cuts, the first two roots show different art from the
            // potatoes_1 folder.
            Assert.EndsWith("potatoes_1/cutRoot10_2.png", Url(s.cutRoot1[0].GetChild(0)));
            Assert.EndsWith("potatoes_1/cutRoot11_1.png", Url(s.cutRoot1[1].GetChild(0)));
            CutAlong(s, s.lines2);
            Assert.Equal(Art + "make1/potatoes_2/potatoes.png", Url(s.potato_1));
            Assert.True(s.cutRoot2[5].GetChild(1).gameObject.activeSelf);
            UGUIDrag piece = s.dragToPlate[n];
            Assert.True(piece.gameObject.activeSelf);
            // The list tick stays off until all three potatoes are plated.
            Assert.False(Ticks[0]);
            Scene.Drag(piece.gameObject, s.plate.position);
            FrameDriver.Run(0.6f, 0.05f);
            Assert.False(piece.enabled);
            // Dropped on the plate, the piece snaps to (-217, 190), loses its drag and shows its
            // strip.
            Assert.Equal(new Vector3(-217, 190, 0), piece.transform.localPosition);
            Assert.True(piece.transform.GetChild(0).gameObject.activeSelf);
        }
        Assert.Equal(Art + "make1/basin3.png", Url(s.btnPotato));
        Assert.True(Ticks[0]);
        Assert.True(s.btnNext.gameObject.activeSelf);
        s.BtnEvent_Next();
        Assert.True(ff.steps[1].activeSelf);
        Assert.False(ff.steps[0].activeSelf);
    }

    [Fact]
    public void Step1KnifeOnThePlateDoesNotCut()
    {
        FrenchFriesStep1 s = Step1(Shell());
        FrameDriver.Run(1.3f, 0.05f);
        s.BtnEvent_Potato();
        // The knife dropped on the plate, over no line, cuts nothing. The next drop, onto the line
        // itself, does cut.
        Scene.Drag(s.dragKnife.gameObject, s.plate.position);
        FrameDriver.Run(1.1f, 0.05f);
        Assert.True(s.lines1.GetChild(0).gameObject.activeSelf);
        Assert.False(s.cutRoot1[0].gameObject.activeSelf);
        Scene.Drag(s.dragKnife.gameObject, s.lines1.GetChild(0).position);
        Assert.True(s.cutRoot1[0].gameObject.activeSelf);
    }

    // Colander slides in from the left to x 0, plate and salt wait off screen on the right.
    static FrenchFriesStep2 Step2(FrenchFriesMgr ff)
    {
        FrenchFriesStep2 s = Step<FrenchFriesStep2>(ff, 1, x =>
        {
            // Three potato parts, each given four fries below, and three stars.
            x.potatoPart = new Transform[3];
            x.stars = new Transform[3];
        });
        Kid(s.paopaoRoot, "bubble");
        Kid(s.templater, "level");
        Kid(s.colander, "down");
        Kid(s.colander, "on");
        foreach (Transform part in s.potatoPart)
            for (int i = 0; i < 4; i++)
                Kid(part, "fry" + i);
        foreach (Transform star in s.stars)
        {
            // Stars start flat (y scale 0) so the test can see them grow to 1 at the end. Each has
            // a hidden shine particle.
            star.localScale = new Vector3(1, 0, 1);
            Kid(star, "shine", 0, 0, false).gameObject.AddComponent<Particle2DUGUI>();
        }
        s.loading.gameObject.SetActive(false);
        s.btnNext.gameObject.SetActive(false);
        s.imgFill.fillAmount = 0;
        // The colander starts off screen on the left, and the plate and salt start off screen on
        // the right.
        s.colander.localPosition = new Vector2(-800, 0);
        s.plate.localPosition = new Vector2(800, 0);
        s.salt.localPosition = new Vector2(800, -300);
        Box(s.colander);
        // Plate and salt are dragged onto the colander, so each gets a drag, a trigger and a box.
        foreach (Transform tool in new[] { s.plate, s.salt })
        {
            Add<UGUIDrag>(tool);
            Add<CheckTrigger>(tool);
            Box(tool);
        }
        Images(s.transform);
        return s;
    }

    [Fact]
    public void Step2HeatsFriesAndSaltsThem()
    {
        FrenchFriesMgr ff = Shell();
        FrenchFriesStep2 s = Step2(ff);
        ff.steps[1].SetActive(true);
        // The timing traced here: at 10.2 s the thermometer button is still off and shows 5.png,
        // by 10.5 s it is on, and by 11 s the thermometer shows thermometer_3.png and is tapped.
        FrameDriver.Run(10.2f, 0.05f);
        Assert.False(s.btnTem.interactable);
        Assert.Equal(Art + "make2/5.png", Url(s.templater.GetChild(0)));
        FrameDriver.Run(0.3f, 0.05f);
        Assert.True(s.btnTem.interactable);
        FrameDriver.Run(0.5f, 0.05f);
        Assert.Equal(Art + "make2/thermometer_3.png", Url(s.templater.GetChild(0)));
        s.BtnEvent_TemClick();
        // 2.6 s after the tap the colander art changes and the plate becomes draggable. Dropping
        // the plate moves the fries under the colander and shows the loading bar.
        FrameDriver.Run(2.6f, 0.05f);
        Assert.Equal(Art + "make2/colander_down2.png", Url(s.colander));
        Assert.True(s.plate.GetComponent<UGUIDrag>().enabled);
        Scene.Drag(s.plate.gameObject, s.colander.position);
        FrameDriver.Run(1f, 0.05f);
        Assert.Same(s.colander, s.potatoPart[2].parent);
        Assert.True(s.loading.gameObject.activeSelf);
        // Frying then runs about 15 s. At 14.8 s the fill is past 0.8 and tick 2 is still off; 0.6
        // s later tick 2 is set and every star has grown and sparkles.
        FrameDriver.Run(14.8f, 0.05f);
        Assert.Equal(Art + "make2/Fries/4_6.png", Url(s.potatoPart[1].GetChild(3)));
        Assert.True(s.imgFill.fillAmount > 0.8f);
        Assert.False(Ticks[2]);
        FrameDriver.Run(0.6f, 0.05f);
        Assert.True(Ticks[2]);
        Assert.True(s.stars.All(t => t.localScale.y == 1 && t.GetChild(0).GetComponent<Particle2DUGUI>().isPlaying));
        FrameDriver.Run(1.3f, 0.05f);
        // Salt dropped on the colander sets tick 1 within 2.4 s and moves dropSalt under the
        // colander. The next button appears only after another 3.1 s.
        Scene.Drag(s.salt.gameObject, s.colander.position);
        FrameDriver.Run(2.4f, 0.05f);
        Assert.True(Ticks[1]);
        Assert.Same(s.colander, s.dropSalt.parent);
        Assert.False(s.btnNext.gameObject.activeSelf);
        FrameDriver.Run(3.1f, 0.05f);
        Assert.True(s.btnNext.gameObject.activeSelf);
        Assert.True(s.p.isPlaying);
        s.BtnEvent_Next();
        Assert.True(ff.steps[2].activeSelf);
        Assert.False(ff.steps[1].activeSelf);
    }

    // Twelve fries in two rows left of x 100 (fry 0 nearest the sauce bottle, which slides in to x 290).
    static FrenchFriesStep3 Step3(FrenchFriesMgr ff)
    {
        FrenchFriesStep3 s = Step<FrenchFriesStep3>(ff, 2);
        for (int i = 0; i < 12; i++)
        {
            // Names cycle 1 to 4. Fries 0 to 5 form the top row at y 0 and fries 6 to 11 the
            // bottom row at y -150; within each row x runs from 100 down to -500 in steps of 120.
            // Fry i is turned 10*i degrees, so the eat-again check can find fry 3 back at 30.
            Transform fry = Kid(s.potatos, (i % 4 + 1).ToString(), 100 - 120 * (i % 6), i < 6 ? 0 : -150, false);
            fry.localEulerAngles = new Vector3(0, 0, 10 * i);
            fry.gameObject.AddComponent<UGUIDrag>();
            Box(fry);
            // The fry's child is its sauce image, read by the sauce checks.
            Kid(fry, "1");
        }
        for (int i = 0; i < 15; i++)
            Kid(s.boxRoot, "box" + i).gameObject.AddComponent<Button>();
        s.sr.content = (RectTransform)Kid(s.sr.transform, "content");
        s.btnNext.gameObject.SetActive(false);
        s.dragSauce.transform.localPosition = new Vector2(800, 0);
        Box(Add<CheckTrigger>(s.dragSauce));
        Scene.Fill(s.eatPotato);
        Images(s.transform);
        for (int i = 0; i < 12; i++)
            GameMgr.SetImageAlpha(s.potatos.GetChild(i).GetChild(0), 0);
        return s;
    }

    static Transform Fry(FrenchFriesStep3 s, int i)
    {
        return s.potatos.GetChild(i);
    }

    static void Eat(FrenchFriesStep3 s, int i)
    {
        Scene.Drag(Fry(s, i).gameObject, new Vector2(234, -54), 2);
        // 4.7 s of 0.05 s frames lets the eating of one fry finish before the next drag.
        FrameDriver.Run(4.7f, 0.05f);
    }

    [Fact]
    public void Step3BoxesSaucesAndEatsTheFries()
    {
        FrenchFriesMgr ff = Shell();
        FrenchFriesStep3 s = Step3(ff);
        ff.steps[2].SetActive(true);
        // By 4.1 s every fry is shown, and by 5.5 s the next button is on.
        FrameDriver.Run(4.1f, 0.05f);
        Assert.True(Enumerable.Range(0, 12).All(i => Fry(s, i).gameObject.activeSelf));
        Assert.False(s.btnNext.gameObject.activeSelf);
        Assert.Equal(Art + "make3/french_fries4.png", Url(s.drop));
        FrameDriver.Run(1.4f, 0.05f);
        Assert.True(s.btnNext.gameObject.activeSelf);
        s.BtnEvent_ClickBox(3);
        Assert.Equal(Art + "make3/box/down/10.png", Url(s.boxDown));
        Assert.Equal(Art + "make3/box/on/4.png", Url(s.boxOn));
        s.BtnEvent_Next();
        FrameDriver.Run(1.8f, 0.05f);
        // Sauce 1 is picked 1.8 s after Next. 1.3 s later the bottle can be dropped on fry 0,
        // whose sauce image then turns opaque with sauce2_1 art.
        s.BtnEvent_ClickSauce(1);
        FrameDriver.Run(1.3f, 0.05f);
        Scene.Drag(s.dragSauce.gameObject, Fry(s, 0).position);
        FrameDriver.Run(0.3f, 0.05f);
        Transform sauce0 = Fry(s, 0).GetChild(0);
        Assert.Equal(Art + "make3/suace/sauce2_1.png", Url(sauce0));
        Assert.Equal(1, sauce0.GetComponent<Image>().color.a);
        Assert.True(s.btnNext.gameObject.activeSelf);
        Assert.False(Ticks[3]);
        s.BtnEvent_Next();
        // This Next sets tick 3 and starts eating, shown by the eat tips.
        Assert.True(Ticks[3]);
        Assert.True(s.eatTips.gameObject.activeSelf);
        Eat(s, 0);
        Assert.False(Fry(s, 0).gameObject.activeSelf);
        // The eat view takes the fry's art. Fry 0 had sauce, so the sauce shows; fry 1 had none,
        // so the sauce hides. After a full eat the mask y ends at -400.
        Assert.Equal(Url(Fry(s, 0)), s.eatPotato.potato.url);
        Assert.True(s.eatPotato.sauce.gameObject.activeSelf);
        Assert.Equal(-400, s.eatPotato.eatMask.maskSize.y);
        Eat(s, 1);
        Assert.False(s.eatPotato.sauce.gameObject.activeSelf);
        for (int i = 2; i < 12; i++)
        {
            // Next becomes available once six fries have been eaten.
            Assert.Equal(i >= 6, s.btnNext.gameObject.activeSelf);
            Eat(s, i);
        }
        // After the twelfth fry the tips turn into eat-again, which restores every fry as
        // draggable and at its first rotation.
        Assert.True(s.eatTips.interactable);
        Assert.Equal("LANVORO1081/Comm/eat_Again.png", Url(s.eatTips));
        s.BtnEvent_ClickEatAgain();
        Assert.True(Enumerable.Range(0, 12).All(i => Fry(s, i).gameObject.activeSelf && Fry(s, i).GetComponent<UGUIDrag>().enabled));
        Assert.Equal(new Vector3(0, 0, 30), Fry(s, 3).localEulerAngles);
        Eat(s, 3);
        Assert.False(Fry(s, 3).gameObject.activeSelf);
        s.BtnEvent_Next();
        // The final Next leaves for SelectPage.
        Assert.Equal("SelectPage", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void Step3IgnoresClicksBeforeTheirTurnAndASecondFryWhileEating()
    {
        FrenchFriesMgr ff = Shell();
        FrenchFriesStep3 s = Step3(ff);
        ff.steps[2].SetActive(true);
        FrameDriver.Step();
        s.BtnEvent_ClickBox(12);
        s.BtnEvent_ClickSauce(0);
        // Box and sauce taps before their turn are ignored, so neither boxOn nor the bottle gets
        // art.
        Assert.Null(Url(s.boxOn));
        Assert.Null(Url(s.dragSauce));
        FrameDriver.Run(5.5f, 0.05f);
        s.BtnEvent_ClickBox(12);
        Assert.Equal(Art + "make3/box/down/13.png", Url(s.boxDown));
        s.BtnEvent_Next();
        FrameDriver.Run(1.8f, 0.05f);
        s.BtnEvent_Next();
        // While fry 0 is being eaten, a drag of fry 1 is ignored. After 4.7 s fry 0 is gone and
        // fry 1 is still at its place.
        Scene.Drag(Fry(s, 0).gameObject, Vector2.zero, 2);
        Vector3 at = Fry(s, 1).localPosition;
        Scene.Drag(Fry(s, 1).gameObject, new Vector2(500, 500), 2);
        FrameDriver.Run(4.7f, 0.05f);
        Assert.False(Fry(s, 0).gameObject.activeSelf);
        Assert.True(Fry(s, 1).gameObject.activeSelf);
        Assert.Equal(at, Fry(s, 1).localPosition);
    }

    [Fact]
    public void EatInitSetsImagesAndMaskBitesPlayTheirParticles()
    {
        FrenchFriesEat eat = Scene.New<FrenchFriesEat>();
        Images(eat.transform);
        // With sauce true, Init sets both urls and moves the sauce to the given spot. With false
        // it hides the sauce and keeps its earlier url.
        eat.Init("fry.png", "sauce.png", true, new Vector2(5, 6));
        Assert.Equal("fry.png", eat.potato.url);
        Assert.Equal("sauce.png", eat.sauce.url);
        Assert.Equal(new Vector3(5, 6, 0), eat.sauce.transform.localPosition);
        eat.Init("fry2.png", "sauce2.png", false, Vector2.zero);
        Assert.False(eat.sauce.gameObject.activeSelf);
        Assert.Equal("sauce.png", eat.sauce.url);
        // Particles are hidden first, so isPlaying shows only what SetMaskPosY starts.
        eat.p1.gameObject.SetActive(false);
        eat.p2.gameObject.SetActive(false);
        eat.p3.gameObject.SetActive(false);
        // At y -200 the mask rect becomes (-45.6, -200, 100, 100) and only p2 plays. With no
        // argument y goes to -402, and p1 and p3 stay stopped.
        eat.SetMaskPosY(-200);
        Assert.Equal(new Rect(-45.6f, -200, 100, 100), eat.eatMask.maskSize);
        Assert.Equal(new[] { false, true, false }, new[] { eat.p1, eat.p2, eat.p3 }.Select(p => p.isPlaying));
        eat.SetMaskPosY();
        Assert.Equal(-402, eat.eatMask.maskSize.y);
        Assert.False(eat.p1.isPlaying || eat.p3.isPlaying);
    }
}
