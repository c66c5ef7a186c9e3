/*
 * Exercises the chicken recipe of the MakeFoods scene one step at a time: each test puts one step
 * into ChickenMgr's steps array through Open and builds, in its setup callback, the parts that
 * step reads. Time passes through FrameDriver.Run and Step, drags go through Scene.Drag and
 * shaking through FrameDriver.Acceleration, and the asserts check each step's timed stages, its
 * art URLs, the list4 entries of MenuListMgr that turn true, and that Next opens the following
 * step. The last four tests pin single rules the steps rest on: how jolts are counted, where step
 * 2 stops, how the spoon stirs, and how a sprinkle item sizes itself.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ChickenTests
{
    /// <summary>
    /// Prefix of the chicken art URLs that the asserts compare DynamicAsset urls with.
    /// </summary>
    const string Art = "LANVORO1081/MakeFoods/Chicken/";

    /// <summary>
    /// The MakeFoods scene of the chicken (food 3) with its menu list, and step T as ChickenMgr's steps[index], the
    /// other steps inactive. setup places the step's parts before its Start runs on the first frame.
    /// </summary>
    static T Open<T>(int index, Action<T> setup) where T : MonoBehaviour
    {
        // Food 3 is the chicken; the menu list is built so the steps can set its list4 entries.
        MakeFoodsMgrTests.NewScene(3, unlocked: true);
        Scene.Build<MenuListMgr>("MenuList");
        ChickenMgr chicken = Scene.Build<ChickenMgr>("Chicken");
        T step = Scene.Build<T>(typeof(T).Name, chicken.transform);
        // The step ChickenMgr made at this index is hidden and replaced by the new one, so
        // steps[index] points at the step under test.
        chicken.steps[index].SetActive(false);
        chicken.steps[index] = step.gameObject;
        // The other steps are hidden so none of them starts alongside the step under test.
        foreach (GameObject s in chicken.steps.Where(s => s != step.gameObject))
            s.SetActive(false);
        setup(step);
        return step;
    }

    /// <summary>n new children of the step named name0, name1, ... with the given components, each at its place.</summary>
    static Transform[] Kids(Component step, string name, int n, Func<int, Vector2> place, params Type[] comps)
    {
        Transform[] kids = new Transform[n];
        for (int i = 0; i < n; i++)
        {
            GameObject go = Obj(name + i, step, comps);
            go.transform.localPosition = place(i);
            kids[i] = go.transform;
        }
        return kids;
    }

    static GameObject Obj(string name, Component parent, params Type[] comps)
    {
        GameObject go = new GameObject(name);
        // A null parent leaves the object at the scene root, as the SprinkeItem test uses.
        if (parent != null)
            go.transform.SetParent(parent.transform, false);
        foreach (Type t in comps)
            go.AddComponent(t);
        return go;
    }

    static T Add<T>(Component c) where T : Component
    {
        // Reuses a component the part already has, so setup can call it on parts whether or not
        // they come with one.
        return c.GetComponent<T>() ?? c.gameObject.AddComponent<T>();
    }

    /// <summary>A part that takes part in trigger contacts, at a place of its parent.</summary>
    static void Collide(Component c, Vector2 at, string tag = null)
    {
        // The tag is set only when given; the tests tag the targets "egg" and "plate".
        c.gameObject.AddComponent<BoxCollider2D>();
        c.transform.localPosition = at;
        if (tag != null)
            c.gameObject.tag = tag;
    }

    static void Hide(params Component[] parts)
    {
        foreach (Component c in parts)
            c.gameObject.SetActive(false);
    }

    /// <summary>Shakes the device: the acceleration jumps up, then back, one frame each; each jump is a jolt.</summary>
    static void Shake(int jolts)
    {
        // Each jolt takes two frames, a rise to 0.5 on x and a fall back to zero, which does not
        // count, so n jolts take 2n steps.
        for (int i = 0; i < jolts; i++)
        {
            FrameDriver.Acceleration = new Vector3(0.5f, 0f, 0f);
            FrameDriver.Step();
            FrameDriver.Acceleration = Vector3.zero;
            FrameDriver.Step();
        }
    }

    /// <summary>Next was shown; pressing it hides this step and activates steps[next].</summary>
    static void NextOpens(MonoBehaviour step, Component btnNext, int next, Action press)
    {
        Assert.True(btnNext.gameObject.activeSelf);
        press();
        // One frame lets the switch of steps run before the checks.
        FrameDriver.Step();
        Assert.True(ChickenMgr.mgr.steps[next].activeSelf);
        Assert.False(step.gameObject.activeSelf);
        // No line in FrameDriver.Logs may mention an exception, so one logged while switching
        // fails the test.
        Assert.DoesNotContain(FrameDriver.Logs, l => l.Contains("Exception"));
    }

    static string Url(Component c) { return c.GetComponent<DynamicAsset>().url; }

    [Fact]
    public void StartActivatesStepOne()
    {
        Scene.Reset();
        ChickenMgr chicken = Scene.Build<ChickenMgr>("Chicken");
        // Every step is hidden first, so the test sees which one ChickenMgr's Start turns on.
        foreach (GameObject s in chicken.steps)
            s.SetActive(false);
        // After the first frame ChickenMgr.mgr is this instance, steps[0] is active and steps[1]
        // is not.
        FrameDriver.Step();
        Assert.Same(chicken, ChickenMgr.mgr);
        Assert.True(chicken.steps[0].activeSelf);
        Assert.False(chicken.steps[1].activeSelf);
    }

    [Fact]
    public void Step1FiveHammerHitsThenAFirstCutAndFourMoreTickTheChicken()
    {
        ChickenStep1 s = Open<ChickenStep1>(0, c =>
        {
            // Five hit marks with Images, whose alpha shows each hammer hit, and five cut lines.
            c.hit = Kids(c, "hit", 5, i => Vector2.zero, typeof(Image));
            c.line = Kids(c, "line", 5, i => Vector2.zero);
            // The pieces lie apart, so a knife back from one cut does not touch the next piece.
            c.cutPart = Kids(c, "cutPart", 5, i => new Vector2(-300, 400 - 200 * i), typeof(BoxCollider2D));
            foreach (Transform part in c.cutPart)
                new GameObject("piece").transform.SetParent(part, false);
            Add<DynamicAsset>(c.dragHammer);
            // Each knife carries an Image, a CheckTrigger and a collider, so a drag onto a piece
            // gives a trigger contact.
            foreach (UGUIDrag knife in new[] { c.dragKnife1, c.dragKnife2 })
            {
                Add<Image>(knife);
                Add<CheckTrigger>(knife);
                Collide(knife, new Vector2(800, -300));
            }
            // Knife 2, the cut parts and the lines start hidden; the step shows them as the cuts
            // go on.
            Hide(c.btnNext, c.gan, c.cutOver, c.dragKnife2);
            Hide(c.cutPart.Concat(c.line).ToArray());
        });
        // After 1.3 s the step shows MakeFoodsMgr's hint hand.
        FrameDriver.Run(1.3f);
        Assert.True(MakeFoodsMgr.mgr.handMove.gameObject.activeSelf);
        for (int i = 0; i < 5; i++)
        {
            Scene.Drag(s.dragHammer.gameObject, Vector3.zero, 1);
            Scene.Drag(s.dragHammer.gameObject, Vector3.zero, 1);   // during the swing: no second hit
            // A second after each swing hit mark i shows, and the chicken stays shown through the
            // first four hits; the fifth hides it.
            FrameDriver.Run(1f);
            Assert.True(s.hit[i].GetComponent<Image>().color.a > 0.5f);
            Assert.Equal(i < 4, s.chicken.gameObject.activeSelf);
        }
        // After five hits the hammer has the c2 art and the first cut part is shown.
        Assert.Equal(Art + "c2.png", Url(s.dragHammer));
        Assert.True(s.cutPart[0].gameObject.activeSelf);

        FrameDriver.Run(1.3f);
        Scene.Drag(s.dragKnife1.gameObject, s.cutPart[0].position);
        FrameDriver.Run(2.5f);
        Assert.False(s.dragKnife1.gameObject.activeSelf);
        Assert.True(s.cutPart[1].gameObject.activeSelf && s.line[1].gameObject.activeSelf);
        // Knife 2 cuts pieces 1 to 4, 1.1 s apart, and list4[0] stays false until the last of
        // them, the fifth cut in all.
        for (int i = 1; i < 5; i++)
        {
            Assert.False(MenuListMgr.mgr.list4[0]);
            Scene.Drag(s.dragKnife2.gameObject, s.cutPart[i].position);
            FrameDriver.Run(1.1f);
        }
        Assert.True(MenuListMgr.mgr.list4[0]);
        // After the last cut the cut-over part shows and the part root is hidden.
        Assert.True(s.cutOver.gameObject.activeSelf);
        Assert.False(s.partRoot.gameObject.activeSelf);
        NextOpens(s, s.btnNext, 1, s.BtnEvent_Next);
    }

    [Fact]
    public void Step2SpoonAddsTheFlourAndAHundredJoltsCoatTheChicken()
    {
        ChickenStep2 s = Open<ChickenStep2>(1, c =>
        {
            Add<DynamicAsset>(c.chicken);
            Add<DynamicAsset>(c.potFlour);
            Add<Image>(c.spoonFlour);
            Hide(c.btnNext, c.gan, c.shakeTips, c.loading.transform, c.fog);
        });
        // By 6.6 s the chicken has moved into the pot and the spoon button is enabled.
        FrameDriver.Run(6.6f);
        Assert.Same(s.pot, s.chicken.parent);
        Assert.True(s.btnSpoon.interactable);
        // The spoon adds the flour: 3.5 s later list4[1] is set and the loading bar is shown.
        s.BtnEvent_Spoon();
        FrameDriver.Run(3.5f);
        Assert.True(MenuListMgr.mgr.list4[1]);
        Assert.True(s.loading.activeSelf);

        // The fill is jolts over 100: 99 jolts give 0.99 with the flour4 art, and Next stays
        // hidden.
        Shake(99);
        Assert.Equal(0.99f, s.fill.fillAmount, 3);
        Assert.Equal(Art + "Step2/flour4.png", Url(s.potFlour));
        Assert.False(s.btnNext.gameObject.activeSelf);
        // The hundredth jolt ends the coating: 0.3 s later the chicken has the chunk2 art and the
        // bar is hidden.
        Shake(1);
        FrameDriver.Run(0.3f);
        Assert.Equal(Art + "Step2/chicken_chunk2.png", Url(s.chicken));
        Assert.False(s.loading.activeSelf);
        NextOpens(s, s.btnNext, 2, s.BtnEvent_Next);
    }

    /// <summary>Step 3 with the bowl that takes the eggs ("egg") and the bowl to stir in ("plate").</summary>
    static ChickenStep3 OpenStep3(out Transform eggTarget, out Transform plate)
    {
        ChickenStep3 s = Open<ChickenStep3>(2, c =>
        {
            // Three places for eggs in the bowl and three stars, each star with a hidden
            // Particle2DUGUI child; the stirring test expects the one on star 2 to be playing at
            // the end.
            c.eggInBowl = Kids(c, "eggInBowl", 3, i => Vector2.zero);
            c.star = Kids(c, "star", 3, i => Vector2.zero);
            foreach (Transform star in c.star)
                Scene.Build<Particle2DUGUI>("p", star).gameObject.SetActive(false);
            // The eggs lie at x 300 and y = 200 - 150 * i, that is 200, 50 and -100; each is a
            // drag with a DynamicAsset, a CheckTrigger and a collider.
            c.dragEggs = Kids(c, "egg", 3, i => new Vector2(300, 200 - 150 * i),
                typeof(DynamicAsset), typeof(CheckTrigger), typeof(BoxCollider2D)).Select(t => t.gameObject.AddComponent<UGUIDrag>()).ToArray();
            Add<CheckTrigger>(c.dragSpoon);
            Add<DynamicAsset>(c.dragSpoon);
            Add<CheckTrigger>(c.dragMix);
            // Spoon and mixer rest at (-800, -300) and (800, -300), away from the bowl at (-200,
            // 100) and the plate at (0, -300).
            Collide(c.dragSpoon, new Vector2(-800, -300));
            Collide(c.dragMix, new Vector2(800, -300));
            Collide(Obj("bowl", c).transform, new Vector2(-200, 100), "egg");
            Collide(Obj("plate", c).transform, new Vector2(0, -300), "plate");
            // The bar starts at 0.036, so one stir of 0.06 reads 0.036 + 0.06 = 0.096.
            c.imgFill.fillAmount = 0.036f;
            Hide(c.btnNext, c.gan, c.loading, c.mixEgg);
            Hide(c.eggInBowl);
        });
        eggTarget = s.transform.Find("bowl");
        plate = s.transform.Find("plate");
        return s;
    }

    [Fact]
    public void Step3ThreeEggsInTheBowlThenTheMixerFillsTheBar()
    {
        ChickenStep3 s = OpenStep3(out Transform eggTarget, out Transform plate);
        // After the 1.3 s start, each egg dragged onto the bowl is hidden within 2 s and its place
        // in the bowl shows; the third egg sets list4[2].
        FrameDriver.Run(1.3f);
        for (int i = 0; i < 3; i++)
        {
            Scene.Drag(s.dragEggs[i].gameObject, eggTarget.position);
            FrameDriver.Run(2f);
            Assert.False(s.dragEggs[i].gameObject.activeSelf);
            Assert.True(s.eggInBowl[i].gameObject.activeSelf);
        }
        Assert.True(MenuListMgr.mgr.list4[2]);

        FrameDriver.Run(1.3f);
        // The mixer dragged onto the plate mixes: by 5 s the mix shows and the eggs in the bowl
        // are hidden; 14 s more fill the bar to 1, with the mix5 art and star 2's particles
        // playing.
        Scene.Drag(s.dragMix.gameObject, plate.position);
        FrameDriver.Run(5f);
        Assert.True(s.mixEgg.gameObject.activeSelf);
        Assert.False(s.eggInBowl[0].gameObject.activeSelf);
        Assert.False(s.btnNext.gameObject.activeSelf);
        FrameDriver.Run(14f);
        Assert.Equal(1f, s.imgFill.fillAmount);
        Assert.Equal(Art + "Step3/mix5.png", s.mixEgg.url);
        Assert.True(s.star[2].GetComponentInChildren<Particle2DUGUI>().isPlaying);
        NextOpens(s, s.btnNext, 3, s.BtnEvent_Next);
    }

    [Fact]
    public void Step4TheBowlPoursTheEggAndAHundredAndFiftyJoltsCoatTheChunk()
    {
        ChickenStep4 s = Open<ChickenStep4>(3, c =>
        {
            Add<DynamicAsset>(c.eggInBowl);
            Add<DynamicAsset>(c.chicken);
            c.outEgg = Kids(c, "outEgg", 3, i => Vector2.zero, typeof(Image));
            Hide(c.btnNext, c.gan, c.shakeTips, c.loading.transform);
        });
        // By 3.4 s the egg bowl is in the pot and the loading bar is shown.
        FrameDriver.Run(3.4f);
        Assert.Same(s.pot, s.eggInBowl.parent);
        Assert.True(s.loading.activeSelf);
        // Coating here takes 150 jolts: 149 leave Next hidden, and the 150th turns the chicken to
        // chunk2 and hides the egg bowl.
        Shake(149);
        Assert.False(s.btnNext.gameObject.activeSelf);
        Shake(1);
        Assert.Equal(Art + "Step4/chicken_chunk2.png", Url(s.chicken));
        Assert.False(s.eggInBowl.gameObject.activeSelf);
        NextOpens(s, s.btnNext, 4, s.BtnEvent_Next);
    }

    [Fact]
    public void Step5BowlAndPlatePourTheSwitchMixesAndTheMixGoesIntoTheBigBowl()
    {
        ChickenStep5 s = Open<ChickenStep5>(4, c =>
        {
            // Two roots and three arrows; the plate and the bowl each get a food Image child.
            c.root = Kids(c, "root", 2, i => Vector2.zero);
            c.arrow = Kids(c, "arrow", 3, i => Vector2.zero);
            foreach (UGUIDrag d in new[] { c.plate, c.bowl })
            {
                Add<CheckTrigger>(d);
                Obj("food", d, typeof(Image));
            }
            Add<CheckTrigger>(c.dragMixMid);
            // The blender's drag sits at (200, -300), away from the big bowl at (-800, 300), which
            // carries the "plate" tag.
            Collide(c.dragMixMid, new Vector2(200, -300));
            Collide(c.bigBowl, new Vector2(-800, 300), "plate");
            Add<Image>(c.foodInBigBowl);
            c.switchBig.localScale = Vector3.zero;
            Hide(c.btnNext, c.gan, c.mixFood);
            Hide(c.arrow);
        });
        FrameDriver.Run(1.3f);
        // A drag of the bowl to its own place is enough to lift it: 1.5 s later the first arrow
        // shows, and the bowl button then pours it and sets list4[3].
        Scene.Drag(s.bowl.gameObject, s.bowl.transform.position, 1);
        FrameDriver.Run(1.5f);
        Assert.True(s.arrow[0].gameObject.activeSelf);
        s.BtnEvent_Bowl();
        FrameDriver.Run(1.5f);
        Assert.True(MenuListMgr.mgr.list4[3]);
        // The plate goes the same way; 2.5 s after its button list4[4] is set, root[0] holds two
        // children and the switch can be pressed.
        Scene.Drag(s.plate.gameObject, s.plate.transform.position, 1);
        FrameDriver.Run(1.5f);
        s.BtnEvent_Plate();
        FrameDriver.Run(2.5f);
        Assert.True(MenuListMgr.mgr.list4[4]);
        Assert.Equal(2, s.root[0].childCount);
        Assert.True(s.btnSwitch.interactable);

        // The switch runs the blender for 10.6 s, ending on blender_mix7 with the first child of
        // root[0] hidden; Next waits for the pour.
        s.BtnEvent_Switch();
        FrameDriver.Run(10.6f);
        Assert.Equal(Art + "Step5/blender_mix7.png", s.mixFood.url);
        Assert.False(s.root[0].GetChild(0).gameObject.activeSelf);
        Assert.False(s.btnNext.gameObject.activeSelf);
        // Dragging the blender's mix onto the big bowl brings the food there to full alpha within
        // 1.5 s.
        Scene.Drag(s.dragMixMid.gameObject, s.bigBowl.position);
        FrameDriver.Run(1.5f);
        Assert.Equal(1f, s.foodInBigBowl.GetComponent<Image>().color.a, 2);
        NextOpens(s, s.btnNext, 5, s.BtnEvent_Next);
    }

    [Fact]
    public void Step6TwoHundredJoltsCrumbTheChunk()
    {
        ChickenStep6 s = Open<ChickenStep6>(5, c =>
        {
            Add<Image>(c.mix);
            Add<DynamicAsset>(c.chicken);
            Hide(c.btnNext, c.gan, c.shakeTips, c.loading.transform, c.fog);
        });
        // By 2.1 s the mix is in the pot; here 200 jolts are needed, and 199 leave Next hidden.
        FrameDriver.Run(2.1f);
        Assert.Same(s.pot, s.mix.parent);
        Shake(199);
        Assert.False(s.btnNext.gameObject.activeSelf);
        Shake(1);
        // The last jolt gives the chunk3 art and hides the mix.
        Assert.Equal(Art + "Step6/chicken_chunk3.png", Url(s.chicken));
        Assert.False(s.mix.gameObject.activeSelf);
        NextOpens(s, s.btnNext, 6, s.BtnEvent_Next);
    }

    [Fact]
    public void Step7ThePanFriesTheChickenAndThreeSpoonfulsFillTheBowl()
    {
        ChickenStep7 s = Open<ChickenStep7>(6, c =>
        {
            // Eleven chicken pieces to fry, each with a DynamicAsset, eleven places in the bowl
            // and four spoon pieces; the last two groups start hidden.
            Kids(c.chickenRoot, "chicken", 11, i => Vector2.zero, typeof(DynamicAsset));
            Kids(c.bowl, "chicken", 11, i => Vector2.zero);
            Kids(c.dragSpoon, "piece", 4, i => Vector2.zero);
            Hide(c.bowl.Cast<Transform>().Concat(c.dragSpoon.transform.Cast<Transform>()).ToArray());
            // The pan becomes a drag here, and the CheckTriggers of pan and spoon are stored on
            // the step.
            c.dragPan = c.pan.gameObject.AddComponent<UGUIDrag>();
            c.checkPan = Add<CheckTrigger>(c.pan);
            c.checkSpoon = Add<CheckTrigger>(c.dragSpoon);
            Add<Image>(c.dragSpoon);
            // Pan at (-300, 300) and spoon at (900, 285) lie apart from the pot at (0, -800).
            Collide(c.pan, new Vector2(-300, 300));
            Collide(c.dragSpoon, new Vector2(900, 285));
            Collide(c.pot, new Vector2(0, -800));
            Hide(c.btnNext, c.gan, c.chickenRoot, c.oilPao);
        });
        // Oil shows at 4.4 s; dragging the pan onto the pot shows the chicken 1.3 s later, with
        // the chicken1 art on piece 10.
        FrameDriver.Run(4.4f);
        Assert.True(s.oilPao.gameObject.activeSelf);
        Scene.Drag(s.pan.gameObject, s.pot.position);
        FrameDriver.Run(1.3f);
        Assert.True(s.chickenRoot.gameObject.activeSelf);
        Assert.Equal("MLABS1081/MakeFoods/Chicken/Step7/chicken1.png", Url(s.chickenRoot.GetChild(10)));
        // The frying reaches chicken2 after 5 s and chicken3 after 10 s, and list4[5] is set only
        // at the third art.
        FrameDriver.Run(5f);
        Assert.Equal("MLABS1081/MakeFoods/Chicken/Step7/chicken2.png", Url(s.chickenRoot.GetChild(10)));
        Assert.False(MenuListMgr.mgr.list4[5]);
        FrameDriver.Run(5f);
        Assert.Equal("MLABS1081/MakeFoods/Chicken/Step7/chicken3.png", Url(s.chickenRoot.GetChild(0)));
        Assert.True(MenuListMgr.mgr.list4[5]);

        FrameDriver.Run(1.3f);
        // Three spoonfuls, 3.5 s each, move all eleven pieces: every place in the bowl shows and
        // every piece in the pan is hidden.
        for (int i = 0; i < 3; i++)
        {
            Scene.Drag(s.dragSpoon.gameObject, s.pot.position);
            FrameDriver.Run(3.5f);
        }
        Assert.All(s.bowl.Cast<Transform>(), t => Assert.True(t.gameObject.activeSelf));
        Assert.All(s.chickenRoot.Cast<Transform>(), t => Assert.False(t.gameObject.activeSelf));
        NextOpens(s, s.btnNext, 7, s.BtnEvent_Next);
    }

    [Fact]
    public void Step8BoxPourSprinklesEatingThenSelectPage()
    {
        ChickenStep8 s = Open<ChickenStep8>(7, c =>
        {
            // The step gets a RawImage, each scroll view a content, and the box root a background
            // with a Rigidbody2D.
            Add<RawImage>(c);
            foreach (ScrollRect sr in new[] { c.sr, c.sr_Sprinke })
                sr.content = (RectTransform)Obj("content", sr).transform;
            Obj("bg", c.boxRoot, typeof(Rigidbody2D));
            c.dragPan = c.pan.gameObject.AddComponent<UGUIDrag>();
            c.pan_Chicken.SetParent(c.pan, false);
            // The sprinkle template gets its SprinkeItem with the DynamicAsset it shows.
            c.item.AddComponent<SprinkeItem>().img = c.item.AddComponent<DynamicAsset>();
            Hide(c.btnNext, c.gan1, c.gan2, c.btnCreateSp, c.btnReset, c.boxChicken, c.selState, c.item.transform);
            // The eating layer spans the screen in the camera's world units (11.36 x 6.4), where the step's bite box
            // lies; it stays put while the pointer's drags start where the test puts the eating object.
            foreach (Component e in new Component[] { EatFoodMgr.mgr.paint, EatFoodMgr.mgr.checkEatOver })
            {
                e.transform.SetParent(null, false);
                ((RectTransform)e.transform).sizeDelta = new Vector2(11.36f, 6.4f);
            }
        });
        // At 3.1 s the box list's mask is off; box 2 gives the box3 art, index plus one, and shows
        // Next.
        FrameDriver.Run(3.1f);
        Assert.False(s.srMask.gameObject.activeSelf);
        s.BtnEvent_SelBox(2);
        Assert.Equal("MLABS1081/MakeFoods/Chicken/Step8/box3.png", s.box.url);
        Assert.True(s.btnNext.gameObject.activeSelf);

        s.BtnEvent_Next();
        FrameDriver.Run(1.3f);
        // The pan dragged to its own place pours: within 1.6 s the chicken is in the box and gone
        // from the pan.
        Scene.Drag(s.pan.gameObject, s.pan.position, 1);
        FrameDriver.Run(1.6f);
        Assert.True(s.boxChicken.gameObject.activeSelf);
        Assert.False(s.pan_Chicken.gameObject.activeSelf);

        s.BtnEvent_Next();
        FrameDriver.Run(2.3f);
        // Creating before a sprinkle is picked adds nothing to the item root.
        Assert.True(s.btnCreateSp.gameObject.activeSelf);
        s.BtnEvent_createSprinke();
        Assert.Equal(0, s.itemRoot.childCount);
        // Sprinkle 1 moves the marker to x = -500 + 112.6 = -387.4.
        s.BtnEvent_SelSprinke(1);
        Assert.Equal(-500 + 112.6f, s.selState.localPosition.x, 3);
        FrameDriver.MousePosition = new Vector3(120, 80, 0);
        // A new sprinkle is placed at the pointer, (120, 80), with the sprinkles2 art for index 1,
        // and the reset button appears.
        s.BtnEvent_createSprinke();
        SprinkeItem sprinkle = s.itemRoot.GetComponentInChildren<SprinkeItem>();
        Assert.Equal(new Vector3(120, 80, 0), sprinkle.transform.position);
        Assert.Equal("MLABS1081/MakeFoods/Chicken/Step8/Sprink/sprinkles2.png", sprinkle.img.url);
        Assert.True(s.btnReset.gameObject.activeSelf);
        // The frame lets the removal take effect; one more sprinkle is then made before eating.
        s.BtnEvent_Reset();
        FrameDriver.Step();
        Assert.Equal(0, s.itemRoot.childCount);
        s.BtnEvent_createSprinke();

        s.BtnEvent_Next();
        // The next stage lets eating start, hides the sprinkles and keeps Next hidden until enough
        // is eaten.
        FrameDriver.Run(1.4f);
        EatFoodMgr eat = EatFoodMgr.mgr;
        Assert.True(eat._canEat);
        Assert.False(s.itemRoot.gameObject.activeSelf);
        Assert.False(s.btnNext.gameObject.activeSelf);
        // Two bites drag the eating object from x = -1.6 to 1.5 at heights 0.6 and 1.4; Next shows
        // only after the second, with an eaten share of 0.03 to 0.06.
        foreach (float y in new[] { 0.6f, 1.4f })
        {
            Assert.False(s.btnNext.gameObject.activeSelf);
            eat.transform.position = new Vector3(-1.6f, y, 0);
            Scene.Drag(eat.gameObject, new Vector3(1.5f, y, 0));
        }
        Assert.InRange(eat.checkEatOver.Progress, 0.03f, 0.06f);
        Assert.True(s.btnNext.gameObject.activeSelf);
        // Next on the last stage loads the SelectPage scene within a frame.
        s.BtnEvent_Next();
        FrameDriver.Step();
        Assert.Equal("SelectPage", SceneManager.GetActiveScene().name);
        Assert.DoesNotContain(FrameDriver.Logs, l => l.Contains("Exception"));
    }

    // The rules the steps rest on.

    [Fact]
    public void ShakingCountsOnlyRisesOfTheAcceleration()
    {
        ChickenStep4 s = Open<ChickenStep4>(3, c =>
        {
            Add<DynamicAsset>(c.eggInBowl);
            c.outEgg = Kids(c, "outEgg", 3, i => Vector2.zero, typeof(Image));
        });
        // Step 4's bar is jolts over 150, so one jolt reads 1/150.
        FrameDriver.Run(3.4f);
        // Held at (0, 0.5, 0) for a whole second, the reading counts once, not once a frame.
        FrameDriver.Acceleration = new Vector3(0f, 0.5f, 0f);
        FrameDriver.Run(1f);
        Assert.Equal(1 / 150f, s.fill.fillAmount, 5);
        // The drop to (-0.5, -0.5, 0) counts nothing, though it is a larger move.
        FrameDriver.Acceleration = new Vector3(-0.5f, -0.5f, 0f);
        FrameDriver.Run(1f);
        Assert.Equal(1 / 150f, s.fill.fillAmount, 5);
        // The step to (0, -0.4, 0) goes up again and counts within one frame: 2/150.
        FrameDriver.Acceleration = new Vector3(0f, -0.4f, 0f);
        FrameDriver.Step();
        Assert.Equal(2 / 150f, s.fill.fillAmount, 5);
    }

    [Fact]
    public void Step2EndsAtExactlyAHundredJoltsAlsoWhenTheyComeEveryFrame()
    {
        // The candidate: the coating's checks compare the count with ==. Each jolt starts a fog loop that checks the
        // count at once, and the hundredth stops the counting, so the count cannot pass 100.
        ChickenStep2 s = Open<ChickenStep2>(1, c =>
        {
            Add<DynamicAsset>(c.chicken);
            Add<DynamicAsset>(c.potFlour);
            Add<Image>(c.spoonFlour);
            Hide(c.btnNext, c.loading.transform);
        });
        // Same start as the main step 2 test: 6.6 s, then the spoon and 3.5 s.
        FrameDriver.Run(6.6f);
        s.BtnEvent_Spoon();
        FrameDriver.Run(3.5f);
        // x = 0.3 * i rises every frame, so every frame is a jolt; the loading bar is hidden
        // exactly from the hundredth and stays hidden through 120.
        for (int i = 1; i <= 120; i++)
        {
            FrameDriver.Acceleration = new Vector3(0.3f * i, 0f, 0f);
            FrameDriver.Step();
            Assert.Equal(i >= 100, !s.loading.activeSelf);
        }
        FrameDriver.Run(0.3f);
        // Past 100 the flour ends on the flour5 art, one past the flour4 seen after 99 jolts.
        Assert.Equal(Art + "Step2/flour5.png", Url(s.potFlour));
        Assert.Equal(Art + "Step2/chicken_chunk2.png", Url(s.chicken));
        Assert.True(s.btnNext.gameObject.activeSelf);
    }

    [Fact]
    public void Step3TheSpoonStirsOnlyWhileItMovesInThePlateAndSendsTheMixerAway()
    {
        ChickenStep3 s = OpenStep3(out Transform eggTarget, out Transform plate);
        // A single frame: the spoon is used without the 1.3 s wait the other tests take.
        FrameDriver.Step();
        // Dragging the spoon onto the plate disables the mixer's drag at once.
        Scene.Drag(s.dragSpoon.gameObject, plate.position);
        Assert.False(s.dragMix.enabled);
        // Within 1.1 s the bar gains 0.06 to 0.096 and the spoon shows spoon2; 3 s of standing
        // still add nothing.
        FrameDriver.Run(1.1f);
        Assert.Equal(0.096f, s.imgFill.fillAmount, 5);
        Assert.Equal(Art + "Step3/spoon2.png", Url(s.dragSpoon));
        FrameDriver.Run(3f);
        Assert.Equal(0.096f, s.imgFill.fillAmount, 5);
        // A 30-unit move inside the plate stirs once more: 0.096 + 0.06 = 0.156.
        Scene.Drag(s.dragSpoon.gameObject, plate.position + new Vector3(30, 0, 0));
        FrameDriver.Run(1f);
        Assert.Equal(0.156f, s.imgFill.fillAmount, 5);
        // Moving 300 units out of the plate shows spoon1 again, and the bar stays at 0.156.
        Scene.Drag(s.dragSpoon.gameObject, plate.position + new Vector3(300, 0, 0));
        Assert.Equal(Art + "Step3/spoon1.png", Url(s.dragSpoon));
        FrameDriver.Run(2f);
        Assert.Equal(0.156f, s.imgFill.fillAmount, 5);
    }

    [Fact]
    public void SprinkeItemShowsItsSprinkleAtItsSizeWithTheBoxMaterial()
    {
        Scene.Reset();
        // A 30 x 20 texture is registered at the sprinkles3 URL, the art SetItem(3) loads.
        Texture2D art = new Texture2D(30, 20);
        FrameDriver.SetResource("MLABS1081/MakeFoods/Chicken/Step8/Sprink/sprinkles3.png", art);
        SprinkeItem item = Obj("item", null, typeof(DynamicAsset)).AddComponent<SprinkeItem>();
        item.img = item.GetComponent<DynamicAsset>();
        item.SetItem(3);
        // After a frame the Image shows that texture, takes its 30 x 20 size and uses the
        // ChickenBox material.
        FrameDriver.Step();
        Image img = item.GetComponent<Image>();
        Assert.Same(art, img.sprite.texture);
        Assert.Equal(new Vector2(30, 20), ((RectTransform)item.transform).sizeDelta);
        Assert.Equal("LANVORO1081/Materials/ChickenBox", img.material.name);
    }
}
