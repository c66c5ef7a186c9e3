/*
 * Dropdown subclass that adds sounds from "sound/": "dakai" plays after the base class handles a
 * click, and "shouqi" plays after the base class destroys the blocker when the list closes.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using LuaFramework;

public class DropdownPlaySound : Dropdown
{
    /// <summary>
    ///下拉列表点击事件
    /// </summary>
    /// <param name="eventData"></param>
    public override void OnPointerClick(PointerEventData eventData)
    {
        base.OnPointerClick(eventData);
        SoundManager.PlaySound("dakai", "sound/");
    }

    /// <summary>
    /// 收回下拉框
    /// </summary>
    /// <param name="blocker"></param>
    protected override void DestroyBlocker(GameObject blocker)
    {
        base.DestroyBlocker(blocker);
        SoundManager.PlaySound("shouqi", "sound/");
    }
}
