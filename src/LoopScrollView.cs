using UnityEngine;

/// <summary>
/// A scroll view whose cells loop; content is the moving list.
/// </summary>
public class LoopScrollView : MonoBehaviour
{
    public RectTransform content;
}
