using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An image whose sprite is loaded from the resource path set in url.
/// </summary>
[RequireComponent(typeof(Image))]
public class DynamicAsset : MonoBehaviour
{
    string _url;

    public string url
    {
        get { return _url; }
        set
        {
            _url = value;
            GetComponent<Image>().sprite = Resources.Load<Sprite>(value);
        }
    }
}
