/*
 * Static helpers, called with a LuaFunction among their arguments, that act on the Dropdown
 * component of a given Transform. SetDropdown rebuilds the option list from parallel text and
 * image-name arrays and updates the caption. AddDropdownOnValueChange forwards each selection to a
 * Lua function. The public helpers catch exceptions and log them rather than throw, so a Transform
 * with no Dropdown only produces a log entry.
 */
using LuaFramework;
using LuaInterface;
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UI的Dropdown的控制类
/// </summary>
public class DropdownUI
{
    /// <summary>
    /// 禁用Dropdown
    /// </summary>
    /// <param name="tf"></param>
    public static void DropdownEnabled(Transform tf)
    {
        try
        {
            Dropdown dropdown = tf.GetComponent<Dropdown>();
            dropdown.enabled = false;
        }
        catch (Exception e)
        {
            Debug.LogError("SetDropdown Error" + e.ToString());
        }
    }

    /// <summary>
    /// 设置Dropdown
    /// </summary>
    /// <param name="tf"></param>
    public static void SetDropdown(Transform tf, int value, string[] textNames, string[] images)
    {
        try
        {
            Dropdown dropdown = tf.GetComponent<Dropdown>();
            //清空默认的下拉框
            dropdown.options.Clear();
            //如果显示的内容为空，则设置为空
            bool bHasText = false;
            bool bHasImage = false;
            int textCount = 0;
            int imageCount = 0;
            // A null array counts as zero entries. The options are already cleared, so when both
            // arrays are null the dropdown is left empty.
            if (textNames != null)
            {
                textCount = textNames.Length;
                bHasText = true;
            }

            if (images != null)
            {
                imageCount = images.Length;
                bHasImage = true;
            }

            if (bHasText || bHasImage)
            { 
                // Builds as many options as the longer array. For example, 3 texts and 1 image
                // give 3 options, and only the first has a sprite.
                for (int i = 0, j = Mathf.Max(textCount, imageCount); i < j; i++)
                {
                    Dropdown.OptionData data = new Dropdown.OptionData();

                    if (IsArray(textNames, i))
                    {
                        data.text = textNames[i];
                    }

                    if (IsArray(images, i))
                    { 
                        data.image = ResourceManager.LoadAssetSprite("image", images[i]);
                    }
                    dropdown.options.Add(data);
                }
                dropdown.value = value;//显示下拉框

                // The caption is updated only when the array has an entry at value, so a text-only
                // list leaves captionImage unchanged.
                if (dropdown.captionText != null && IsArray(textNames, value))
                {
                    dropdown.captionText.text = dropdown.options[dropdown.value].text;
                }

                if (dropdown.captionImage != null && IsArray(images, value))
                { 
                    dropdown.captionImage.sprite = dropdown.options[dropdown.value].image;
                }
            }
            else
            {
                Debug.Log("SetDropdown  null");
            }
        }
        catch (Exception e)
        {
            Debug.LogError("SetDropdown Error" + e.ToString());
        }
    }

    /// <summary>
    /// 指定的数组是否存在
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    static bool IsArray(string[] arr, int index)
    {
        // True only for a non-null array with index inside 0..Length−1.
        if (arr != null && index >= 0 && index < arr.Length)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 下拉框响应
    /// </summary>
    /// <param name="tf"></param>
    /// <param name="func"></param>
    public static void AddDropdownOnValueChange(Transform tf, LuaFunction func)
    {
        try
        {
            Dropdown dropdown = tf.GetComponent<Dropdown>();
            if (dropdown != null)
            {
                // Each call adds another listener, so calling twice makes func run twice per
                // change. The null check on func is made when the value changes, not when the
                // listener is added.
                dropdown.onValueChanged.AddListener((int v)=> 
                {
                    if (func != null)
                    {
                        func.Call(v);
                    }
                });
            }
        }
        catch (Exception e)
        {
            Debug.Log("function AddInputFieldOnValueChange is error: " + e.ToString());
        }
    }
}
