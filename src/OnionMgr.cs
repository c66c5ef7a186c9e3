/*
 * Publishes the instance as the static mgr in Awake and activates the first step object in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 洋葱圈
/// </summary>
public class OnionMgr : MonoBehaviour
{
    public static OnionMgr mgr;

    public GameObject[] steps = new GameObject[6];

    void Awake()
    {
        mgr = this;
    }

    void Start()
    {
        steps[0].gameObject.SetActive(true);
    }
}
