/*
 * Forwards Unity pointer events from a game object to Lua functions. PointerEventListener's
 * write-only properties attach, or reuse, one listener component per event type and store the
 * function on it. Each listener calls the function with its own transform and the event data.
 * Setting a property again replaces the previous function on that component instead of adding
 * another.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using LuaInterface;

public class BaseEventListener : MonoBehaviour
{
   
    public LuaFunction func;

    /// <summary>
    /// A null func makes the event a no-op, so assigning null to a property silences that event
    /// without removing the component.
    /// </summary>
    public void OnFunc(PointerEventData eventData)
    {
        if (func != null)
        {
            func.Call(transform,eventData);
        }
    }

}
public class OnClickFunc : BaseEventListener, IPointerClickHandler
{
    
    private Selectable selectable;

    // Use this for initialization
    void Awake()
    {
        selectable = GetComponent<Selectable>();
    }
    public void OnPointerClick(PointerEventData eventData)
    {
        // A click that ends a drag is ignored, and so is a click while an attached Selectable is
        // disabled or not interactable; objects without a Selectable always pass.
        if (!eventData.dragging)
        {
            if (selectable == null || (selectable.enabled && selectable.interactable))
            {
                OnFunc(eventData);
            }
        }
    }
}


public class OnDownFunc : BaseEventListener, IPointerDownHandler
{
    public void OnPointerDown(PointerEventData eventData)
    {
        OnFunc(eventData);
    }
}


public class OnUpFunc : BaseEventListener, IPointerUpHandler
{
    public void OnPointerUp(PointerEventData eventData)
    {
        OnFunc(eventData);
    }
}

public class OnDragFunc : BaseEventListener, IDragHandler
{
    public void OnDrag(PointerEventData eventData)
    {
        OnFunc(eventData);
    }
}
/// <summary>
/// Also implements IDragHandler with an empty body, because Unity's event system sends begin-drag
/// only to objects that handle drag.
/// </summary>
public class OnBeginDragFunc : BaseEventListener, IBeginDragHandler, IDragHandler
{
    public void OnBeginDrag(PointerEventData eventData)
    {
        OnFunc(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {

    }
}
public class OnEndDragFunc : BaseEventListener, IEndDragHandler
{
    public void OnEndDrag(PointerEventData eventData)
    {
        OnFunc(eventData);
    }
}

/// <summary>
/// Moves the object with the pointer before notifying Lua, so the callback sees the updated
/// position.
/// </summary>
public class OnMoveFunc : BaseEventListener, IDragHandler
{
    public void OnDrag(PointerEventData eventData)
    {
        // Converts the last frame's screen movement into world space through the press camera and
        // moves the object by it; on an overlay canvas there is no press camera and screen space is
        // world space.
        Camera cam = eventData.pressEventCamera;
        Vector3 beginPosition = cam != null ? cam.ScreenToWorldPoint(eventData.position - eventData.delta) : (Vector3)(eventData.position - eventData.delta);
        Vector3 endPosition = cam != null ? cam.ScreenToWorldPoint(eventData.position) : (Vector3)eventData.position;
        transform.position += (endPosition - beginPosition);
        OnFunc(eventData);
    }
}

public class PointerEventListener : MonoBehaviour
{
    void SetEventListener<T> (LuaFunction func) where T : BaseEventListener
    {
        T listener = gameObject.GetComponent<T>();
        if (listener == null)
        {
            listener = gameObject.AddComponent<T>();
        }
        listener.func = func;
    }

    [NoToLua]
    public LuaFunction onClick { 
        set { SetEventListener<OnClickFunc>(value); }
    }
    [NoToLua]
    public LuaFunction onDown { 
        set { SetEventListener<OnDownFunc>(value); }
    }
    [NoToLua]
    public LuaFunction onUp { 
        set { SetEventListener<OnUpFunc>(value); }
    }
    [NoToLua]
    public LuaFunction onDrag { 
        set { SetEventListener<OnDragFunc>(value); }
    }
    [NoToLua]
    public LuaFunction onBeginDrag { 
        set { SetEventListener<OnBeginDragFunc>(value); }
    }
    [NoToLua]
    public LuaFunction onEndDrag {  
        set { SetEventListener<OnEndDragFunc>(value); }
    }
    [NoToLua]
    public LuaFunction onMove {  
        set { SetEventListener<OnMoveFunc>(value); }
    }
}
