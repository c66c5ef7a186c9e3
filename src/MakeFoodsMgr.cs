/*
 * Scene-wide manager for the food-making screens, reached through the static mgr set in Awake, so
 * other scripts can use it only after this Awake has run. Start enters the module, picks
 * background music by food ID, and opens the food's lock item if it is unlocked. It also drives
 * the hint hands and the back-to-home confirmation.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class MakeFoodsMgr : MonoBehaviour
{
    public static MakeFoodsMgr mgr;

    public Transform Mask_Tips;
    public TipsManager tips;

    public Transform handClick;
    public Transform handMove;
    public Transform btnHome;

    public LockItem foodLock;

    public GameObject[] foods = new GameObject[5];

    private bool _firstEnter = true;

    private void Awake()
    {
        mgr = this;
    }

    private void Start()
    {
        ModuleManager.Instance.EnterModule(GameMgr.moudleName);
        PlayBGM();

        foodLock.id = GameMgr.foodID;
        if (_firstEnter && foodLock.CheckUnlockState())
        {
            _firstEnter = false;
            foodLock.OnClick();
        }
    }

    void Update()
    {
        
    }

    /// <summary>
    /// 播放BGM
    /// </summary>
    void PlayBGM()
    {
        // Food IDs 1 and 3 get the upbeat track, all others the jazz one.
        if (GameMgr.foodID == 1 || GameMgr.foodID == 3)
            MusicMgr.PlayBGM("Upbeat");
        else
            MusicMgr.PlayBGM("Jazz piano swing");
    }

    #region 提示手的操作
    //一个提示手
    public void HandPromptClick(Vector2 pos)
    {
        handClick.gameObject.SetActive(true);
        handClick.localPosition = pos;
    }

    //一个移动的提示手
    public void HandPromptMove(Vector2 start, Vector2 end)
    {
        // Kill any running tween first so repeated hints do not stack; the loop then restarts from
        // start every 1.5 seconds with no end.
        handMove.DOKill();
        handMove.gameObject.SetActive(true);
        handMove.localPosition = start;
        handMove.DOLocalMove(end, 1.5f).SetLoops(-1);
    }

    //隐藏点击手势
    public void HideHandClick()
    {
        handClick.gameObject.SetActive(false);
    }

    //隐藏移动手势
    public void HideHandMove()
    {
        handMove.DOKill();
        handMove.gameObject.SetActive(false);
    }
    #endregion

    /// <summary>
    /// 退出Tips
    /// </summary>
    /// <param name="s">文本信息</param>
    /// <param name="ok">回调事件</param>
    public void ShowTips(string s, UnityAction ok, UnityAction cancle)
    {
        Mask_Tips.gameObject.SetActive(true);
        tips.InitTips(s, null, null, ok, cancle);
        tips.ShowTips(true);
    }

    #region 按钮事件
    public void Btnevent_Home()
    {
        // Eating pauses while the dialog is open; cancel restores it, while confirm leaves it off
        // and changes scene. SetAsLastSibling puts the mask above its siblings.
        EatFoodMgr.mgr._canEat = false;
        Mask_Tips.SetAsLastSibling();
        ShowTips(TipsManager.backToSelectPage, () =>
        {
            Mask_Tips.gameObject.SetActive(false);
            GameMgr.ChangeScene("SelectPage");
        }, () => 
        {
            EatFoodMgr.mgr._canEat = true;
            Mask_Tips.gameObject.SetActive(false);
        });
    }
    #endregion
}
