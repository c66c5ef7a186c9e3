using System.Linq;
using LuaInterface;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>A Lua chunk run in the test: its global rec(...) records each call's arguments.</summary>
static class LuaRec
{
    static LuaState state, own;

    /// <summary>Runs the chunk in the given state (the lobby's), or else in a new state of the test's own.</summary>
    public static LuaFunction Start(LuaState on = null)
    {
        // Only a state this class created is disposed; a passed-in lobby state is left alone.
        own?.Dispose();
        own = on == null ? new LuaState() : null;
        state = on ?? own;
        state.DoString("calls = {} function rec(...) calls[#calls + 1] = {...} end");
        return state.GetFunction("rec");
    }

    /// <summary>The recorded calls, each the array of its arguments.</summary>
    public static object[][] Calls
    {
        get
        {
            object r = state.DoString("return calls")[0];
            // Calls is never null: no calls give an empty array, and an entry that is not an array
            // becomes an empty argument list.
            return r is object[] a ? a.Select(c => c as object[] ?? new object[0]).ToArray() : new object[0][];
        }
    }
}

public class UIEventTests
{
    [Fact]
    public void ControlsCallLuaWithTheNewValueAndSettersSetThem()
    {
        Scene.Reset();
        LuaFunction rec = LuaRec.Start();
        Transform tf = new GameObject("controls").transform;
        Toggle toggle = tf.gameObject.AddComponent<Toggle>();
        Slider slider = tf.gameObject.AddComponent<Slider>();
        InputField input = tf.gameObject.AddComponent<InputField>();
        UIEvent.AddToggleValueChange(tf, rec);
        UIEvent.AddSliderOnValueChange(tf, rec);
        UIEvent.AddInputFieldOnValueChange(tf, rec);
        toggle.isOn = true;
        slider.value = 0.25f;
        input.text = "hi";
        // Lua numbers come back as doubles, so the slider's 0.25f arrives as 0.25.
        Assert.Equal(new object[] { true, 0.25, "hi" }, LuaRec.Calls.Select(c => c[0]));

        VerticalLayoutGroup group = tf.gameObject.AddComponent<VerticalLayoutGroup>();
        UIEvent.SetVerticalLayoutGroupSpacing(tf, 12f);
        Assert.Equal(12f, group.spacing);
        ScrollRect scroll = Scene.Build<ScrollRect>("scroll");
        scroll.content = (RectTransform)new GameObject("content").transform;
        scroll.content.SetParent(scroll.transform, false);
        // The content is 300 high so that the normalized position has room to move between 0 and
        // 1.
        scroll.content.sizeDelta = new Vector2(100f, 300f);
        UIEvent.SetScrollRectVerticalNormalizedPosition(scroll.transform, 1f);
        Assert.Equal(1f, scroll.verticalNormalizedPosition, 3);
        UIEvent.SetScrollRectVerticalNormalizedPosition(scroll.transform, 0f);
        Assert.Equal(0f, scroll.verticalNormalizedPosition, 3);
    }

    [Fact]
    public void ATransformWithoutTheControlLogsTheErrorAndDoesNotThrow()
    {
        Scene.Reset();
        Transform bare = new GameObject("bare").transform;
        UIEvent.SetHorizontalLayoutGroupSpacing(bare, 5f);
        UIEvent.SetScrollRectHorizontalNormalizedPosition(bare, 0.5f);
        UIEvent.AddSliderOnValueChange(null, LuaRec.Start());
        // Each of the three calls logs one NullReferenceException and returns instead of throwing.
        Assert.Equal(3, FrameDriver.Logs.Count(l => l.Contains("is error: System.NullReferenceException")));
    }

    [Fact]
    public void PointerEventsReachLuaWithTheTransformAndTheEventData()
    {
        Scene.Reset();
        LuaFunction rec = LuaRec.Start();
        PointerEventListener listener = Scene.Build<PointerEventListener>("item");
        listener.onClick = rec;
        listener.onDown = rec;
        listener.onUp = rec;
        listener.onBeginDrag = rec;
        listener.onEndDrag = rec;
        listener.onDrag = rec;
        GameObject go = listener.gameObject;
        var e = new PointerEventData(null) { position = new Vector2(5f, 5f) };
        ExecuteEvents.Execute(go, e, ExecuteEvents.pointerDownHandler);
        ExecuteEvents.Execute(go, e, ExecuteEvents.pointerUpHandler);
        ExecuteEvents.Execute(go, e, ExecuteEvents.pointerClickHandler);
        // Down, up and click each call Lua once. The click passes the transform and the same event
        // data object.
        Assert.Equal(3, LuaRec.Calls.Length);
        Assert.Same(go.transform, LuaRec.Calls[2][0]);
        Assert.Same(e, LuaRec.Calls[2][1]);
        Scene.Drag(go, new Vector3(50f, 0f, 0f), 2);
        // A drag in 2 steps adds 4 calls: begin, two drags, end.
        Assert.Equal(3 + 4, LuaRec.Calls.Length);

        // A click that ends a drag, or on a button that is not interactable, does not reach Lua.
        ExecuteEvents.Execute(go, new PointerEventData(null) { dragging = true }, ExecuteEvents.pointerClickHandler);
        PointerEventListener onButton = Scene.Build<PointerEventListener>("button");
        onButton.gameObject.AddComponent<Button>().interactable = false;
        onButton.onClick = rec;
        ExecuteEvents.Execute(onButton.gameObject, e, ExecuteEvents.pointerClickHandler);
        // Neither click reached Lua, so the count is still 7.
        Assert.Equal(7, LuaRec.Calls.Length);
    }

    [Fact]
    public void OnMoveMovesTheObjectWithTheDrag()
    {
        Scene.Reset();
        LuaFunction rec = LuaRec.Start();
        PointerEventListener listener = Scene.Build<PointerEventListener>("piece");
        listener.onMove = rec;
        Scene.Drag(listener.gameObject, new Vector3(30f, 40f, 0f), 3);
        // After 3 drag steps, onMove has run 3 times and the object ends at the total drag offset.
        Assert.Equal(new Vector3(30f, 40f, 0f), listener.transform.position);
        Assert.Equal(3, LuaRec.Calls.Length);
        // On an overlay canvas the press camera is null: the screen movement moves it.
        var e = new PointerEventData(null) { position = new Vector2(40f, 35f), delta = new Vector2(10f, -5f) };
        ExecuteEvents.Execute(listener.gameObject, e, ExecuteEvents.dragHandler);
        // The object takes the pointer position itself, 40,35, not its old position plus the
        // delta.
        Assert.Equal(new Vector3(40f, 35f, 0f), listener.transform.position);
    }

    [Fact]
    public void ToggleListenerLuaCallbackAndEmojiFilter()
    {
        Scene.Reset();
        LuaFunction rec = LuaRec.Start();
        ToggleEventListener listener = Scene.Build<ToggleEventListener>("toggle");
        listener.OnValueChange = rec;
        Toggle toggle = listener.GetComponent<Toggle>();
        toggle.isOn = true;
        // A disabled listener does not call Lua, so only the first change is recorded.
        listener.enabled = false;
        toggle.isOn = false;
        Assert.Single(LuaRec.Calls);
        // The callback gets the toggle's game object and the new value.
        Assert.Equal(new object[] { listener.gameObject, true }, LuaRec.Calls[0]);

        EmojiFilter filter = Scene.Build<EmojiFilter>("filter");
        Text shown = Scene.Build<Text>("Text", filter.input.transform);
        filter.input.onValueChanged.AddListener(v => filter.OnInputChange());
        filter.input.text = "hello";
        // Plain text with no emoji passes through unchanged to the Text child.
        Assert.Equal("hello", shown.text);

        LuaCallback callback = Scene.Build<LuaCallback>("callback");
        // Call does nothing while func is unset, so "done" is the second recorded call.
        callback.Call("ignored");
        callback.func = rec;
        callback.Call("done");
        Assert.Equal(new object[] { callback.transform, "done" }, LuaRec.Calls[1]);
    }
}
