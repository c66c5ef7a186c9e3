/*
 * Tests for the drag components: UGUIDrag together with CheckTrigger, and MyDrag on its own.
 * Scene.Drag takes a built object through begin, drag and end, and FrameDriver frames let 2D
 * physics report contacts between the colliders added here. Counters and the dropped position
 * record what the events raised, so each check covers both where the object ended and how often
 * each event fired.
 */
using UnityEngine;
using Xunit;

public class DragTests
{
    [Fact]
    public void UGUIDragFollowsThePointerAndCheckTriggerRaisesEnterOncePerContact()
    {
        Scene.Reset();
        UGUIDrag spoon = Scene.Build<UGUIDrag>("spoon");
        spoon.gameObject.AddComponent<BoxCollider2D>();
        CheckTrigger bowl = Scene.Build<CheckTrigger>("bowl");
        bowl.gameObject.AddComponent<CircleCollider2D>();
        // The bowl at (500, 300) is placed so that drops at (480, 300) and (520, 300) are expected
        // to touch it, and a drop at (100, 100) is not.
        bowl.transform.position = new Vector3(500, 300, 0);
        int begins = 0, ends = 0, enters = 0, exits = 0;
        spoon.OnBeginDragAction += (d, e) => begins++;
        spoon.OnEndDragAction += (d, e) => ends++;
        bowl.OnTriggerEnterAction += c => enters++;
        bowl.OnTriggerExitAction += c => exits++;

        Scene.Drag(spoon.gameObject, new Vector3(480, 300, 0));
        Assert.Equal(new Vector3(480, 300, 0), spoon.transform.position);
        Assert.Equal((1, 1), (begins, ends));
        // Five frames give physics time to report the contact. Only one enter is expected for the
        // whole contact, and IsOnTriggerEnter reads false after them.
        FrameDriver.RunFrames(5);
        Assert.Equal(1, enters);
        Assert.False(bowl.IsOnTriggerEnter);
        Scene.Drag(spoon.gameObject, new Vector3(100, 100, 0));
        Scene.Drag(spoon.gameObject, new Vector3(520, 300, 0));
        // Leaving the bowl and coming back gives a second enter and one exit.
        Assert.Equal((2, 1), (enters, exits));

        // With the component disabled the drop is ignored and the spoon stays at (520, 300).
        // begins stays at 3 from the three earlier drags, so no begin fires while disabled.
        spoon.enabled = false;
        Scene.Drag(spoon.gameObject, new Vector3(900, 600, 0));
        Assert.Equal(new Vector3(520, 300, 0), spoon.transform.position);
        Assert.Equal(3, begins);
    }

    [Fact]
    public void MyDragStaysInItsZoneAndGoesBackOnReleaseWithItsRotation()
    {
        Scene.Reset();
        MyDrag bottle = Scene.Build<MyDrag>("bottle");
        bottle.transform.position = new Vector3(100, 100, 0);
        bottle.checkZone = true;
        // A zone from x 0 to 300 and y 50 to 400. A drop at (500, 20) is expected to be clamped to
        // (300, 50).
        bottle.left = 0; bottle.right = 300; bottle.top = 400; bottle.bottom = 50;
        bottle.autoBack = true;
        Vector3 dropped = Vector3.zero;
        // The begin handler tilts the bottle -130 degrees, so the test can see that autoBack also
        // resets the rotation to 0.
        bottle.OnBeginDragAction += (d, e) => d.transform.localEulerAngles = new Vector3(0, 0, -130);
        bottle.OnEndDragAction += (d, e) => dropped = d.transform.position;

        Scene.Drag(bottle.gameObject, new Vector3(500, 20, 0));
        Assert.Equal(new Vector3(300, 50, 0), dropped);
        // The end event saw the clamped spot. autoBack then puts the bottle back at its start,
        // (100, 100).
        Assert.Equal(new Vector3(100, 100, 0), bottle.transform.position);
        Assert.Equal(0f, bottle.transform.localEulerAngles.z);

        bottle.autoBack = false;
        bottle.checkZone = false;
        Scene.Drag(bottle.gameObject, new Vector3(500, 20, 0));
        Assert.Equal(new Vector3(500, 20, 0), bottle.transform.position);
    }
}
