/*
 * Shows an onion ring and its sauce layer for eating. Init and InitEatAgain reset the onion's
 * visibility, hide the sauce and clear the materials. SetMaskMat puts both images on the shared
 * eat material or removes it, and SetMaskPosY moves the mask and plays an effect.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class OnionEat : MonoBehaviour
{
    public UIMask eatMask;
    public Image onion;
    public DynamicAsset eatSauce;
    public Particle2DUGUI p1, p2;

    void Start()
    {
        GameMgr.SetImageAlpha(onion.transform, 0);
    }

    /// <summary>
    /// 二次进入
    /// </summary>
    public void InitEatAgain()
    {
        GameMgr.SetImageAlpha(onion.transform, 0);
        ShowSauce(false);
        SetMaskMat(true);
    }

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="sauceID"></param>
    public void Init(int sauceID)
    {
        // sauceID picks the sauce image by number from the eat folder.
        GameMgr.SetImageAlpha(onion.transform, 1);
        eatSauce.url = "LANVORO1081/MakeFoods/Onion/Step6/eat/" + sauceID + ".png";
        ShowSauce(false);
        SetMaskMat(true);
    }

    public void ShowSauce(bool show = true)
    {
        eatSauce.gameObject.SetActive(show);
    }

    public void SetMaskMat(bool setNull = false)
    {
        if (setNull)
        {
            onion.material = null;
            eatSauce.GetComponent<Image>().material = null;
        }
        else
        {
            Material eatMat = GameMgr.LoadMaterial("OnionEat");
            onion.material = eatMat;
            eatSauce.GetComponent<Image>().material = eatMat;
        }
    }

    public void SetMaskPosY(float y)
    {
        // Only y varies: a y of 0 plays p1, and any other value plays p2.
        eatMask.maskSize = new Rect(-45.6f, y, 100, 100);

        if(y == 0)
        {
            p1.Play();
        }
        else
        {
            p2.Play();
        }
    }

}
