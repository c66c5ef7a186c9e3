/*
 * Sprinkle piece that loads its numbered sprite, sizes itself to it, applies the ChickenBox
 * material, and destroys itself once no camera renders it.
 */
using UnityEngine;
using UnityEngine.UI;

public class SprinkeItem : MonoBehaviour
{
    public DynamicAsset img;

    void Start ()
    {

    }

    /// <summary>
    /// Unity calls this when the object's renderer is no longer seen by any camera, for example
    /// after a sprinkle leaves the view.
    /// </summary>
    private void OnBecameInvisible ()
    {
        GameMgr.LogError("OutKill");
        Destroy(transform.gameObject);   
    }

    public void SetItem (int id)
    {
        img.url = "MLABS1081/MakeFoods/Chicken/Step8/Sprink/sprinkles" + id + ".png";
        StartCoroutine(GameMgr.SetImgNativeSize(transform));
        img.GetComponent<Image>().material = GameMgr.LoadMaterial("ChickenBox");
    }
}
