/*
 * Runs the intro screen that shows the chosen food and its ingredients before cooking starts.
 * Start picks an ingredient name list and a roll transform from GameMgr.foodID, loads the food and
 * ingredient images, then starts a coroutine that slides each ingredient right and re-parents it
 * onto the matching slot of that roll. Update spins the roll and the light while ingredients are
 * still being added and keeps each ingredient upright. After the last ingredient the start button
 * pops in and bobs, and pressing it hides this screen and enables the food object that
 * MakeFoodsMgr.mgr.foods holds for GameMgr.foodID.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;
public class EnterMenu : MonoBehaviour
{
    public DynamicAsset food;
    public Transform roll8;
    public Transform roll7;
    public Transform roll6;
    public Transform roll4;
    public Transform Ingredients;
    public Transform light0;
    public Button btnStart;
    public Particle2DUGUI p;

    private Transform _curRoll;
    /// <summary>
    /// Holds at most eight slots, so the Ingredients container must not have more children than
    /// that.
    /// </summary>
    private DynamicAsset[] _Ingredients=new DynamicAsset[8];
    /// <summary>
    /// Degrees per frame that the current roll turns. SetFood overwrites it per food.
    /// </summary>
    private float _roate=0.85f;
    /// <summary>
    /// Count of ingredients already placed on the roll. It drives both the entry coroutine and the
    /// rotation check in Update.
    /// </summary>
    private int _index;
    private bool _play;
    private string _path = "LANVORO1081/MakeFoods/EnterMenu/";
    private string[] menuList1 = new string[] { "onion", "egg_wash", "flour", "chili_pepper", "salt", "black_pepper", "oil", "suace" };
    private string[] menuList2 = new string[] { "nachos", "black_beans", "tomatoes", "onion", "green_pepper", "cheese", "meyo", "ketchup" };
    private string[] menuList3 = new string[] { "potatoes", "salt", "oil", "suace" };
    private string[] menuList4 = new string[] { "chicken_breast", "flour", "eggs", "corn_flakes", "chips", "oil" };
    private string[] menuList5 = new string[] { "hot_dog", "stick", "corn_syrup", "oil", "suace", "sprinkles", "candies" };

    void Start()
    {
        InitIngredients();
        PlayEnter();
    }

    // Update is called once per frame
    void Update()
    {
        if (_play)
        {
            for (int i = 0; i < _Ingredients.Length; i++)
            {
                // Resetting world rotation every frame keeps the icons upright after they become
                // children of the spinning roll.
                _Ingredients[i].transform.eulerAngles = Vector3.zero;
            }
            // The roll turns only after the first ingredient is placed and stops once _index
            // reaches IngredientsCount at the end of the entry coroutine.
            if (_index > 0 && _index < GameMgr.IngredientsCount)
            {
                _curRoll.Rotate(new Vector3(0, 0, _roate));
                light0.Rotate(new Vector3(0, 0, 1));
            }
        }
    }

    void InitIngredients()
    {
        string[] list=new string[0];
        // Each food ID picks a name list and a roll whose slot count fits it. For example, ID 2
        // uses the four-item potato list with roll4. Any other ID leaves the list empty and
        // _curRoll unset.
        switch (GameMgr.foodID)
        {
            case 0:
                list = menuList1;
                _curRoll = roll8;
                break;
            case 1:
                list = menuList2;
                _curRoll = roll8;
                break;
            case 2:
                list = menuList3;
                _curRoll = roll4;
                break;
            case 3:
                list = menuList4;
                _curRoll = roll6;
                break;
            case 4:
                list = menuList5;
                _curRoll = roll7;
                break;
            default:
                break;
        }
        SetFood(GameMgr.foodID, list);
        _play = true;
    }
    void SetFood(int id,string[]list)
    {
        // For example, ID 2 turns at 1.5 per frame, ID 3 at 1, and every other ID at 0.85.
        if (id == 2)
        {
            _roate = 1.5f;
        }
        else if (id == 3)
        {
            _roate = 1f;
        }
        else
        {
            _roate = 0.85f;
        }
        // The image name is the numeric food ID. For example, ID 3 loads EnterMenu/3.png under
        // _path.
        food.url = _path + id + ".png";
        StartCoroutine(GameMgr.SetImgNativeSize(food.transform,0.15f));
        for (int i = 0; i < Ingredients.childCount; i++)
        {
            _Ingredients[i]=Ingredients.GetChild(i).GetComponent<DynamicAsset>();
            // Children past IngredientsCount are hidden and get no image. The chosen list must
            // hold at least IngredientsCount names, or list[i] goes out of range.
            _Ingredients[i].gameObject.SetActive(i < GameMgr.IngredientsCount);
            if (i < GameMgr.IngredientsCount)
            {
                _Ingredients[i].url = _path + list[i] + ".png";
            }
        }
    }

    void PlayEnter()
    {
        StartCoroutine(EnterAnimi());
    }

    IEnumerator EnterAnimi()
    {
       // Even food IDs play one voice line. Odd IDs play two, and the second call passes 2.6.
       if ((GameMgr.foodID %2)  == 0)
        {
            MusicMgr.PlayOnceM("Before we get started, please check all the food ingredients");
        }
        else
        {
            MusicMgr.PlayOnceM("These are all the ingredients we need");
            MusicMgr.PlayOnceM("Dont leave out any of them", 2.6f);
        }
        while (_index < GameMgr.IngredientsCount)
        {
            // Copies the counter so the OnComplete closure re-parents the ingredient it started
            // with, not a later value of _index.
            int index = _index;
            _Ingredients[index].transform.DOLocalMoveX(200, 0.85f).OnComplete(() =>
            {
                _Ingredients[index].transform.parent = _curRoll;
                _Ingredients[index].transform.localPosition = _curRoll.GetChild(index).localPosition;
            });
            // The wait equals the tween length, so each ingredient lands on the roll before the
            // next one starts moving.
            yield return new WaitForSeconds(0.85f);
            _index++;
            if (_index>=GameMgr.IngredientsCount)
            {
                GameMgr.Log("OK");
                // The button grows to full scale with an overshoot, then loops up and down
                // endlessly in a yoyo.
                Tweener btn = btnStart.transform.DOScale(Vector2.one, 0.85f).SetEase(Ease.OutBack);
                btn.OnComplete(() =>
                {
                    btnStart.transform.DOLocalMoveY(-270, 1.25f).SetLoops(-1, LoopType.Yoyo);
                });
                break;
            }
        }
    }

    public void BtnEvent_Start()
    {
        // Disabled at once so that repeated taps cannot queue more delayed switches during the
        // 1.25 s wait.
        btnStart.interactable = false;
        MusicMgr.PlayOnceM("Click button");
        p.Play();
        MusicMgr.PlayOnceM("Bling");
        StartCoroutine(GameMgr.DelayAction(1.25f, delegate
        {
            this.gameObject.SetActive(false);
            MakeFoodsMgr.mgr.foods[GameMgr.foodID].SetActive(true);
        }));
    }
}
