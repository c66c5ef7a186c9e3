/*
 * Displays one plate of fries with optional sauce and shows it being eaten. Init sets the potato
 * image, and when isSauce is true it also places and loads the sauce. SetMaskMat puts the shared
 * "OnionEat" material on both images or clears it. SetMaskPosY moves the eat mask and fires a
 * particle burst at three set heights.
 */
using UnityEngine;
using UnityEngine.UI;

public class FrenchFriesEat : MonoBehaviour
{
    public DynamicAsset potato;
    public DynamicAsset sauce;
    public Particle2DUGUI p1;
    public Particle2DUGUI p2;
    public Particle2DUGUI p3;
    public UIMask eatMask;

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    //初始化薯条资源路径
    public void Init(string url1, string url2, bool isSauce, Vector2 saucePos)
    {
        potato.url = url1;
        StartCoroutine(GameMgr.SetImgNativeSize(potato.transform, 0.2f));
        sauce.gameObject.SetActive(isSauce);
        if (isSauce)
        {
            sauce.transform.localPosition = saucePos;
            sauce.url = url2;
            StartCoroutine(GameMgr.SetImgNativeSize(sauce.transform, 0.2f));
        }
    }

    public void SetMaskMat(bool setNull = false)
    {
        if (setNull)
        {
            sauce.GetComponent<Image>().material = null;
            potato.GetComponent<Image>().material = null;
        }
        else
        {
            Material mat = GameMgr.LoadMaterial("OnionEat");
            sauce.GetComponent<Image>().material = mat;
            potato.GetComponent<Image>().material = mat;
        }
    }

    public void SetMaskPosY(float y =-402)
    {
        // Only the Y of the mask rect changes. The X offset and the 100 by 100 size stay fixed.
        eatMask.maskSize =new Rect(-45.6f, y, 100, 100);
        // Exact matches only. The default -402 and any other value move the mask without playing a
        // particle effect.
        if (y==-90)
        {
            p1.Play();
        }
        else if (y == -200)
        {
            p2.Play();
        }
        else if (y == -400)
        {
            p3.Play();
        }
    }
}
