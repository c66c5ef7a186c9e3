using UnityEngine;

/// <summary>
/// A rectangular mask: maskSize is the part of its children that shows. Moving the mask leaves the children where
/// they are.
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
            Vector3[] stay = new Vector3[rt.childCount];
            for (int i = 0; i < stay.Length; i++)
                stay[i] = rt.GetChild(i).position;
            rt.anchoredPosition = new Vector2(value.x, value.y);
            rt.sizeDelta = new Vector2(value.width, value.height);
            for (int i = 0; i < stay.Length; i++)
                rt.GetChild(i).position = stay[i];
        }
    }
}
