using UnityEngine;

public class MenuListCell : MonoBehaviour
{
    DynamicAsset _icon;
    GameObject _OK;

    string _path = "LANVORO1081/MakeFoods/MenuList/";

    void Awake()
    {

    }

    void Start()
    {
        // Set in Start, so InitCell must not be called before this cell's Start runs.
        _icon = transform.GetComponent<DynamicAsset>();
        // The first child must be the tick mark object.
        _OK = transform.GetChild(0).gameObject;
    }

    /// <summary>
    /// 初始化Cell
    /// </summary>
    /// <param name="name">图片名字</param>
    /// <param name="show">对号的状态</param>
    public void InitCell(string name, bool show)
    {
        SetIcon(name);
        SetOKState(show);
    }

    /// <summary>
    /// 设置图片
    /// </summary>
    /// <param name="name"></param>
    public void SetIcon(string name)
    {
        // name is a file name without extension under the menu list folder.
        _icon.url = _path + name +".png";
    }

    /// <summary>
    /// 设置对号状态
    /// </summary>
    /// <param name="show"></param>
    public void SetOKState(bool show = false)
    {
        _OK.SetActive(show);
    }
}
