/*
 * Singleton holding the nachos step objects; Start activates only the first step.
 */
using UnityEngine;
using DG.Tweening;

public class NachosMgr : MonoBehaviour
{
    public static NachosMgr mgr;

    public GameObject[] steps = new GameObject[6];

    private void Awake()
    {
        mgr = this;
    }

    void Start() {
        steps[0].gameObject.SetActive(true);
    }
}
