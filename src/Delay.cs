/*
 * Hides the object and all its children, then shows them again after delayTime seconds through
 * Invoke. OnStart and PlayOnce do the same thing.
 */
using UnityEngine;

/// <summary>
/// 延迟显示
/// </summary>
public class Delay : MonoBehaviour
{
    public float delayTime = 1.0f;

    public void OnStart()
    {
        gameObject.SetActiveRecursively(false);
        // Invoke finds DelayFunc by its name, so renaming that method breaks the re-show.
        Invoke("DelayFunc", delayTime);
    }

    private void DelayFunc()
    {
        gameObject.SetActiveRecursively(true);
    }

    public void PlayOnce()
    {
        gameObject.SetActiveRecursively(false);
        Invoke("DelayFunc", delayTime);
    }
}
