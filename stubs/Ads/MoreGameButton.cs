// Stand-in for the publisher's ad SDK (MoreGameButton): on Awake it makes its icon, child 0 "icon" with an Image.
using UnityEngine;
using UnityEngine.UI;

public class MoreGameButton : MonoBehaviour
{
    void Awake()
    {
        if (transform.childCount > 0 && transform.GetChild(0).name == "icon")
        {
            return;
        }
        GameObject icon = new GameObject("icon");
        icon.AddComponent<Image>();
        icon.transform.SetParent(transform, false);
        icon.transform.SetAsFirstSibling();
    }
}
