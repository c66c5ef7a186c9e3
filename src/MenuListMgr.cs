/*
 * Shows the ingredient checklist for the current food. Start gathers the MenuListCell children of
 * list in order, and OpenMenu refills them from the name and tick arrays chosen by GameMgr.foodID
 * before scaling the panel in. Other steps tick entries through SetBoolList, which also plays a
 * particle burst and a sound.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuListMgr : MonoBehaviour
{
    public static MenuListMgr mgr;
    public Button btnMenu;

    public Transform root;
    public Transform list;

    public Particle2DUGUI particle;

    List<MenuListCell> cellList = new List<MenuListCell>();

    string[] menuList1 = { "onionx1", "egg_wash_300ml", "flour100g", "chili_pepper20g", "salt10g", "black_pepper_10g", "oil500ml", "sauce50ml" };
    /// <summary>
    /// NonSerialized keeps the tick arrays out of Unity serialization, so they start all false on
    /// each load and change only through SetBoolList.
    /// </summary>
    [System.NonSerialized]
    public bool[] list1 = new bool[8];

    string[] menuList2 = { "nachos", "blackbeans", "tomatoes", "onion_100g", "green_pepper100g", "cheese_100g", "meyo_200ml", "ketchup_200ml" };
    [System.NonSerialized]
    public bool[] list2 = new bool[8];

    string[] menuList3 = { "potatoesx3", "salt5g", "oil500ml", "suace30ml" };
    [System.NonSerialized]
    public bool[] list3 = new bool[4];

    string[] menuList4 = { "chicken_breast", "flour500g", "egg_3", "corn_flakes", "chips", "oil500ml" };
    [System.NonSerialized]
    public bool[] list4 = new bool[6];

    string[] menuList5 = { "hot_dog1", "stickx1", "corn_syrup", "oil500ml", "sauce50ml", "sprinkles100g", "candies100g" };
    [System.NonSerialized]
    public bool[] list5 = new bool[7];

    void Awake()
    {
        mgr = this;
    }

    void Start()
    {
        for (int i = 0; i < list.childCount; i++)
        {
            cellList.Add(list.GetChild(i).GetComponent<MenuListCell>());
        }

    }
    

    public void OpenMenu()
    {
        MusicMgr.PlayOnceM("Click button");
        SetCellList();
        root.DOScale(Vector2.one, 0.35f).SetEase(Ease.OutBack);
    }

    public void HideMenu()
    {
        MusicMgr.PlayOnceM("Click button");
        root.DOScale(Vector2.zero, 0.35f);
    }

    /// <summary>
    /// 设置食物名字
    /// </summary>
    void SetCellList()
    {
        string[] arrList = new string[0];
        bool[] boolList = new bool[0];
        // Food IDs 0 to 4 map to menu lists 1 to 5; any other ID leaves both arrays empty.
        switch (GameMgr.foodID)
        {
            case 0:
                arrList = menuList1;
                boolList = list1;
                break;
            case 1:
                arrList = menuList2;
                boolList = list2;
                break;
            case 2:
                arrList = menuList3;
                boolList = list3;
                break;
            case 3:
                arrList = menuList4;
                boolList = list4;
                break;
            case 4:
                arrList = menuList5;
                boolList = list5;
                break;
        }

        for (int i = 0; i < cellList.Count; i++)
        {
            // Only the first IngredientsCount cells are shown, so the count must not exceed the
            // chosen array's length. E.g. food ID 2 has four names, so IngredientsCount 4 shows
            // cells 0 to 3 and hides the rest.
            cellList[i].gameObject.SetActive(i < GameMgr.IngredientsCount);
            if (i < GameMgr.IngredientsCount)
                cellList[i].InitCell(arrList[i], boolList[i]);
        }
    }

    /// <summary>
    /// 设置布尔列表
    /// </summary>
    /// <param name="list"></param>
    /// <param name="index"></param>
    public void SetBoolList(bool[] list,int index, bool value = true)
    {
        particle.Play();
        MusicMgr.PlayOnceM("bling");
        // The effect plays on every call, even if the entry was already set.
        list[index] = value;
    }


}
