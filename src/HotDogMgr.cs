/*
 * Scene-wide singleton set in Awake that shows the first step and holds the chosen stick id,
 * default 9, which SetStick turns into a 1-based sprite path.
 */
using UnityEngine;

public class HotDogMgr : MonoBehaviour
{

    public static HotDogMgr mgr;

    public GameObject[] steps = new GameObject[8];

    [System.NonSerialized]
    public int _stickID = 9;

    [System.NonSerialized]
    public int _paintID = 2;


    void Awake()
    {
        mgr = this;
    }

    void Start()
    {
        steps[0].gameObject.SetActive(true);
    }

    public void SetStick(DynamicAsset s)
    {
        s.url = "LANVORO1081/MakeFoods/HotDog/Step1/Stick/stick"+(_stickID+1)+".png";
        StartCoroutine(GameMgr.SetImgNativeSize(s.transform,0.2f));
    }
}
