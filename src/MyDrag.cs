/*
 * Lets a UI element follow the pointer through Unity's drag interfaces, optionally clamped to a
 * rectangle and optionally snapped back on release. OnBeginDrag asks DragValidCheckEvent once and
 * stores the answer in _canDrag, which then gates the drag and end callbacks of the same gesture.
 * Each allowed phase moves the element through SetDraggedPosition and then raises its matching
 * event.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;

public class MyDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	/// <summary>
	/// Local position saved when the drag starts, for BackPostion to restore.
	/// </summary>
	Vector2 _oldPos;
	/// <summary>
	/// What DragValidCheckEvent answered when this drag began; a forbidden drag ignores its drag
	/// and end events too.
	/// </summary>
	bool _canDrag;

	/// <summary>
	/// 旧时点的局部旋转角度(欧拉角)
	/// </summary>
	Vector3 _oldRotation;
	/// <summary>
	/// /是否检查拖拽的区域
	/// </summary>
	public bool checkZone;
	/// <summary>
	/// 要检查区域的边界值
	/// </summary>
	public float left;
	/// <summary>
	/// Like left, these are world-space values compared against the pointer's world position in
	/// CheckPos.
	/// </summary>
	public float right;
	public float top;
	public float bottom;

	/// <summary>
	/// 是否是拉动后自动返回
	/// </summary>
	public bool autoBack;


	public event Action<MyDrag, PointerEventData> OnPrevBeginDragAction;   
	public event Action<MyDrag, PointerEventData> OnBeginDragAction;   
	public event Action<MyDrag, PointerEventData> OnDragAction;   
	public event Action<MyDrag> OnDragTargetMoveAction;   
	public event Action<MyDrag, PointerEventData> OnEndDragAction;   
	public event Action<MyDrag, PointerEventData> OnPrevEndDragAction;   
	public event Action<MyDrag> OnTweenStartAction;   
	public event Action<MyDrag> OnTweenOverAction;   

	#region EventHandler

	/// <summary>
	/// With several subscribers, only the last subscriber's return value decides the result.
	/// </summary>
	public delegate bool DragValidCheck (PointerEventData eventData);
	/// <summary>
	/// 是否可以拖动的事件处理，返回true，表示可以拖动。如果设置了，并且资源有多个拖拽区域的话，那么本事件中就必须用eventData.pointerPressRaycast.gameObject去判断
	/// </summary>
	public event DragValidCheck DragValidCheckEvent;
	#endregion

	void Start ()
	{
	}

	void Update ()
	{
	}

	public void OnBeginDrag (PointerEventData eventData)
	{
		// With no subscriber, every drag is allowed.
		_canDrag = DragValidCheckEvent == null || DragValidCheckEvent (eventData);
		if (!_canDrag)
			return;
		// Saved before the first move so that BackPostion can restore the pose the element had
		// before the drag.
		_oldPos = transform.localPosition;
		_oldRotation = transform.localEulerAngles;
		SetDraggedPosition (eventData);

		if (OnBeginDragAction != null)
			OnBeginDragAction (this, eventData);
	}

	public void OnDrag (PointerEventData eventData)
	{
		if (!_canDrag)
			return;
		SetDraggedPosition (eventData);
		if (OnDragAction != null)
			OnDragAction (this, eventData);
	}

	public void OnEndDrag (PointerEventData eventData)
	{
		if (!_canDrag)
			return;
		SetDraggedPosition (eventData);
		if (OnEndDragAction != null)
			OnEndDragAction (this, eventData);
		if (autoBack)
			BackPostion ();
	}

	void SetDraggedPosition (PointerEventData eventData)
	{
		// Requires a RectTransform on this object.
		var rt = gameObject.GetComponent<RectTransform> ();
		Vector3 globalMousePos;
		// Projects the screen point onto the element's plane. If the projection fails, the element
		// stays where it is.
		if (RectTransformUtility.ScreenPointToWorldPointInRectangle (
			    rt, eventData.position, eventData.pressEventCamera, out globalMousePos
		    )) {
			var x = globalMousePos.x;
			var y = globalMousePos.y;
			// Assigning a Vector2 to position sets z to 0.
			rt.position = checkZone ? CheckPos (x, y) : new Vector2 (x, y);
		}
	}

	Vector2 CheckPos (float x, float y)
	{
		// Each axis is clamped on its own. For example, with left 0, right 10 and x of -3, x
		// becomes 0; y is capped by top and floored by bottom.
		if (x < left)
			x = left;
		else if (x > right)
			x = right;
		if (y > top)
			y = top;
		else if (y < bottom)
			y = bottom;
		return new Vector2 (x, y);
	}

	void BackPostion ()
	{
		// _oldPos is a Vector2, so the restored local z is 0.
		transform.localPosition = _oldPos;
		transform.localEulerAngles = _oldRotation;
	}

}
