using UnityEngine;

/// <summary>
/// A rectangular mask: maskSize is the part of its children that shows.
/// </summary>
public class UIMask : MonoBehaviour
{
    public Rect maskSize
    {
        get
        {
            RectTransform rt = GetComponent<RectTransform>();
            return new Rect(rt.anchoredPosition.x, rt.anchoredPosition.y, rt.sizeDelta.x, rt.sizeDelta.y);
        }
        set
        {
            RectTransform rt = GetComponent<RectTransform>();
            rt.anchoredPosition = new Vector2(value.x, value.y);
            rt.sizeDelta = new Vector2(value.width, value.height);
        }
    }
}
