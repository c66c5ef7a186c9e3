/*
 * Sets draw order once at Start. As UI, it forces an override-sorting Canvas, adding one if
 * absent; otherwise it sets order on every Renderer in itself and its children.
 */
using UnityEngine;

/// <summary>
/// UI 图层深度
/// </summary>
public class UIDepth : MonoBehaviour {
	public int order = 0;
	public bool isUI = true;

	void Start () {
		if (isUI)
		{
			var canvas = GetComponent<Canvas>();
			if (canvas == null)
			{
				canvas = gameObject.AddComponent<Canvas>();
			}
			canvas.overrideSorting = true;
			canvas.sortingOrder = order;
		}
		else
		{
			var renderer = GetComponentsInChildren<Renderer>();
			foreach (var item in renderer)
			{
				item.sortingOrder = order;
			}
		}
	}
}
