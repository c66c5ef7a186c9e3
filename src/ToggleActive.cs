/*
 * Waits one frame after Start, then disables the Toggle on this object for one frame and enables
 * it again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// 用于解决ToggleGroup一次做多个UI排列的问题
/// </summary>
[RequireComponent (typeof(Toggle))]
public class ToggleActive : MonoBehaviour
{
    Toggle toggle;

    void Awake()
    {
        // Awake caches the Toggle that RequireComponent keeps on this object, so the Start
        // coroutine can reuse it.
        toggle = this.transform.GetComponent<Toggle>();
    }

    IEnumerator Start()
    {
        yield return null;
        if (toggle != null)
        {
            toggle.enabled = false;
            yield return null;
            toggle.enabled = true;
        }
    }
}
