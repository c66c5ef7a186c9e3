using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Drags a UI element with the pointer and tells the steps when a drag begins and ends. While disabled it gets no
/// pointer events.
/// </summary>
public class UGUIDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public event Action<UGUIDrag, PointerEventData> OnBeginDragAction;
    public event Action<UGUIDrag, PointerEventData> OnEndDragAction;

    public void OnBeginDrag(PointerEventData eventData)
    {
        SetDraggedPosition(eventData);
        if (OnBeginDragAction != null)
            OnBeginDragAction(this, eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        SetDraggedPosition(eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        SetDraggedPosition(eventData);
        if (OnEndDragAction != null)
            OnEndDragAction(this, eventData);
    }

    void SetDraggedPosition(PointerEventData eventData)
    {
        RectTransform rt = GetComponent<RectTransform>();
        Vector3 globalMousePos;
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(rt, eventData.position, eventData.pressEventCamera, out globalMousePos))
            rt.position = new Vector2(globalMousePos.x, globalMousePos.y);
    }
}
