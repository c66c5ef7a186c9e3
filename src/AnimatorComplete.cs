using System;
using UnityEngine;

/// <summary>
/// Animator完成回调接口
/// </summary>
public class AnimatorComplete : MonoBehaviour
{
    /// <summary>
    /// 完成回调
    /// </summary>
    public Action onComplete;

    /// <summary>
    /// 激活
    /// </summary>
    void OnEnable()
    {
        // Added once per object; the group is made not to block raycasts so the animation does not
        // swallow touches.
        if (GetComponent<CanvasGroup>() == null)
        {
            CanvasGroup group = gameObject.AddComponent<CanvasGroup>();
            group.blocksRaycasts = false;
        }
    }

    /// <summary>
    /// 完成
    /// </summary>
    void OnComplete()
    {
        if (onComplete != null)
        {
            onComplete();
        }
    }
}
