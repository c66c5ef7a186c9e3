/*
 * Static helpers for Lua. The Add methods attach a listener that forwards a component's new value
 * to a Lua function, and the Set methods change layout spacing or scroll position. Each call
 * catches any exception and only logs it.
 */
using UnityEngine;
using UnityEngine.UI;
using LuaInterface;

public class UIEvent
{
    /// <summary>
    /// 添加事件：Toogle值变化
    /// </summary>
    /// <param name="tf"></param>
    /// <param name="func"></param>
    public static void AddToggleValueChange(Transform tf, LuaFunction func)
    {
        try
        {
            Toggle comp = tf.GetComponent<Toggle>();
            if (comp != null)
            {
                // Each call adds a new lambda that is not kept, so calling twice makes the
                // function fire twice, and these listeners cannot be removed one by one here; a
                // missing Toggle simply adds nothing.
                comp.onValueChanged.AddListener((v) =>
                {
                    // The null check runs at each change, so a null func leaves a listener that
                    // does nothing.
                    if (func != null) func.Call(v);
                });
            }
        }
        catch (System.Exception e)
        {
            UnityEngine.Debug.Log("function AddToggleValueChange is error: " + e.ToString());
        }
    }

    /// <summary>
    /// 添加事件：滑动条值变化
    /// </summary>
    /// <param name="tf"></param>
    /// <param name="func"></param>
    public static void AddSliderOnValueChange(Transform tf, LuaFunction func)
    {
        try
        {
            Slider comp = tf.GetComponent<Slider>();
            if (comp != null)
            {
                comp.onValueChanged.AddListener((v) =>
                {
                    // Sliders pass their float value, for example 0.25 when a 0-1 slider is a
                    // quarter of the way along.
                    if (func != null) func.Call(v);
                });
            }
        }
        catch (System.Exception e)
        {
            UnityEngine.Debug.Log("function AddSliderOnValueChange is error: " + e.ToString());
        }
    }

    /// <summary>
    /// 添加事件：输入框内容变化
    /// </summary>
    /// <param name="tf"></param>
    /// <param name="func"></param>
    public static void AddInputFieldOnValueChange(Transform tf, LuaFunction func)
    {
        try
        {
            InputField comp = tf.GetComponent<InputField>();
            if (comp != null)
            {
                comp.onValueChanged.AddListener((v) =>
                {
                    // Receives the field's full text after each edit, not just the character
                    // typed.
                    if (func != null) func.Call(v);
                });
            }
        }
        catch (System.Exception e)
        {
            UnityEngine.Debug.Log("function AddInputFieldOnValueChange is error: " + e.ToString());
        }
    }

    /// <summary>
    /// 设置垂直布局组行间距
    /// </summary>
    public static void SetVerticalLayoutGroupSpacing(Transform tf, float spacing)
    {
        try
        {
            VerticalLayoutGroup comp = tf.GetComponent<VerticalLayoutGroup>();
            // Unlike the Add helpers, there is no null check here; a missing layout group raises
            // NullReferenceException, which is caught and logged.
            comp.spacing = spacing;
        }
        catch (System.Exception e)
        {
            UnityEngine.Debug.Log("function AddSliderOnValueChange is error: " + e.ToString());
        }
    }

    /// <summary>
    /// 设置水平布局组列间距
    /// </summary>
    /// <param name="tf"></param>
    /// <param name="spacing"></param>
    public static void SetHorizontalLayoutGroupSpacing(Transform tf, float spacing)
    {
        try
        {
            HorizontalLayoutGroup comp = tf.GetComponent<HorizontalLayoutGroup>();
            comp.spacing = spacing;
        }
        catch (System.Exception e)
        {
            UnityEngine.Debug.Log("function AddSliderOnValueChange is error: " + e.ToString());
        }
    }

    /// <summary>
    /// 设置ScrollRect垂直滑轮位置(0是底部，1是顶部)
    /// </summary>
    /// <param name="tf"></param>
    /// <param name="position"></param>
    public static void SetScrollRectVerticalNormalizedPosition(Transform tf, float position)
    {
        try
        {
            ScrollRect comp = tf.GetComponent<ScrollRect>();
            // 0 shows the bottom and 1 the top, so 0.5 centres the view when the content is taller
            // than the viewport.
            comp.verticalNormalizedPosition = position;
        }
        catch (System.Exception e)
        {
            UnityEngine.Debug.Log("function SetScrollRectVerticalNormalizedPosition is error: " + e.ToString());
        }
    }

    /// <summary>
    /// 设置ScrollRect水平滑轮位置(0是左边，1是右边)
    /// </summary>
    /// <param name="tf"></param>
    /// <param name="position"></param>
    public static void SetScrollRectHorizontalNormalizedPosition(Transform tf, float position)
    {
        try
        {
            ScrollRect comp = tf.GetComponent<ScrollRect>();
            // Same as the vertical case on the x axis: 0 is the left edge and 1 the right.
            comp.horizontalNormalizedPosition = position;
        }
        catch (System.Exception e)
        {
            UnityEngine.Debug.Log("function SetScrollRectHhorizontalNormalizedPosition is error: " + e.ToString());
        }
    }
}
