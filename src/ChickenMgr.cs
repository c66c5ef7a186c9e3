/*
 * Publishes itself in a static field on Awake, then activates the first step on Start.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ChickenMgr : MonoBehaviour
{
    public static ChickenMgr mgr;

    public GameObject[] steps = new GameObject[8];



    void Awake()
    {
        mgr = this;
    }
    void Start()
    {
        steps[0].gameObject.SetActive(true);
    }


}
