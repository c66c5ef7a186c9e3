/*
 * Keeps the fries step objects reachable through a static mgr and shows the first step at start.
 */
using UnityEngine;

public class FrenchFriesMgr : MonoBehaviour
{
    public static FrenchFriesMgr mgr;
    public GameObject[] steps = new GameObject[3];

    void Awake()
    {
        mgr = this;
    }
    void Start()
    {
        steps[0].gameObject.SetActive(true);
    }
}
