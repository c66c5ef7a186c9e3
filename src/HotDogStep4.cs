/*
 * Runs the sauce-painting step. Three sauce bottles slide in. Dragging one sets its paint texture
 * and, after a short wait, lets Update paint at the bottle's first child each frame. A completion
 * checker tracks coverage: at 0.5 progress the next and reset buttons appear, and the first time
 * the menu entry is also unlocked. The begin and end drag handlers share curDrag, _id and
 * _setPaint, so each end must follow its own begin. Switching bottles or pressing reset clears the
 * canvas and the checker.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

public class HotDogStep4 : MonoBehaviour {
    public RenderTexturePainter painter;
    public PaintCompleteChecker checker;
    public DynamicAsset[] stick;
    public DynamicAsset[] food;
    public MyDrag[] dragPainter;
    public Image sourceTexture;
    public Button btnReset;
    public Button btnNext;
    public GameObject boxUp;
    public Particle2DUGUI p;
    public Transform gan1;
    public Transform gan2;
    public Transform lockItem;

    /// <summary>
    /// curDrag and paintPos are set on drag begin; paintPos is the bottle child whose screen
    /// position gets painted.
    /// </summary>
    private MyDrag curDrag;
    private Transform paintPos;
    /// <summary>
    /// Id of the last used bottle, parsed from its object name; a change of id clears the painting.
    /// </summary>
    private int _id=0;
    private bool _canpaint = false;
    private bool _setMenu;
    /// <summary>
    /// _setMenu survives resets, so the menu unlock runs once; ResetPaint clears _complete so the
    /// next 0.5 progress completes again.
    /// </summary>
    private bool _complete;
    private float _fps;
    private Coroutine _setPaint;

    void Start()
    {
        AddEvent();
        boxUp.SetActive(true);
        HotDogMgr.mgr.SetStick(stick[0]);
        HotDogMgr.mgr.SetStick(stick[1]);
        painter.transform.localPosition = new Vector2(15, 35);
        if (HotDogMgr.mgr._stickID == 9)
        {
            stick[0].transform.localPosition = new Vector2(-119, 107);
            stick[1].transform.localPosition = new Vector2(-131, 67);

            food[0].transform.localPosition = new Vector2(-42, -152);
            food[1].transform.localPosition = new Vector2(-48, -141);

            painter.transform.localPosition = new Vector2(8, 25);
        }

        PainterEnter();
    }



    
    void Update()
    {
        if (_canpaint)
        {
            if (checker.Progress > 0 && !_complete)
            {
                _fps += Time.deltaTime;
                // The squeeze sound repeats every 0.548 s while paint has started and the step is
                // not yet complete.
                if(_fps > 0.548f)
                {
                    _fps = 0;
                    MusicMgr.PlayOnceM("Squeeze chocalate syrup");
                }


            }
            StartCoroutine(MusicMgr.PlayOnceMProtect("Pouring sauce", 1.071f));
            painter.Drawing(Camera.main.WorldToScreenPoint(paintPos.position), null, false);
            checker.Drawing(Camera.main.WorldToScreenPoint(paintPos.position),null);
            GameMgr.LogError("checker.Progress==" + checker.Progress);
            // _complete keeps this block from running again on later frames until a reset or a
            // bottle switch clears it.
            if(checker.Progress >= 0.5f && !_complete)
            {
                MusicMgr.StopOnceM("Squeeze chocalate syrup");
                _complete = true;
                // The first completion plays these below, with the menu unlock.
                if (_setMenu)
                {
                    p.Play();
                    MusicMgr.PlayOnceM("Oh yeah");
                }
                painter.ShowScribbleComplete();
                btnNext.gameObject.SetActive(true);
                btnReset.gameObject.SetActive(true);
                gan1.gameObject.SetActive(true);
                gan2.gameObject.SetActive(true);
                if (!_setMenu)
                {
                    p.Play();
                    MusicMgr.PlayOnceM("Oh yeah");
                    MenuListMgr.mgr.SetBoolList(MenuListMgr.mgr.list5, 4, true);
                    _setMenu = true;
                }
            }
           

        }

    }

    #region Events

    private void AddEvent()
    {
        // dragPainter needs at least three entries; all of them share the same two handlers.
        for (int i = 0; i < 3; i++)
        {
            dragPainter[i].OnBeginDragAction += OnPainterBeginDrag;
            dragPainter[i].OnEndDragAction += OnPainterEndDrag;
        }
      
    }

    #endregion
    void PainterEnter()
    {
        for (int i = 0; i < 3; i++)
        {
            // Bottles end at x -200, 0 and 200, starting 0, 0.25 and 0.5 s apart; lockItem follows
            // the middle one.
            dragPainter[i].transform.DOLocalMoveX(-200+(i* 200), 1.25f).SetDelay(0.25f* i);
            if (i == 1)
                lockItem.DOLocalMoveX(-200 + (i * 200), 1.25f).SetDelay(0.25f * i);

        }
        StartCoroutine(GameMgr.DelayAction(1.25f,()=> {
            MakeFoodsMgr.mgr.HandPromptMove(new Vector2(-272f, 427f), new Vector2(-28f, 40f));
        }));
    }

    void SetPaint()
    {
        curDrag.GetComponent<DynamicAsset>().url = "LANVORO1081/MakeFoods/HotDog/Step34/" + _id + "_1.png";
        sourceTexture.GetComponent<DynamicAsset>().url = "LANVORO1081/MakeFoods/HotDog/Step34/paint" + _id + ".png";
        // The texture is read 0.2s after the url change, so the new sprite must be in place by
        // then. A drag that ends sooner stops this wait, so painting does not start after it.
        _setPaint = StartCoroutine(GameMgr.DelayAction(0.2f,()=> {
            //画笔设置
            painter.sourceTexture = sourceTexture.sprite.texture;
            checker.SetDataByTexture((Texture2D)painter.sourceTexture, painter.penTex, painter.brushScale, 10);
            _canpaint = true;
        }));
    }

    void ResetPaint()
    {
        _complete = false;
        painter.ResetCanvas();
        checker.Reset();
    }


    #region BtnEvent
    public void BtnEvent_Reset()
    {
        btnReset.gameObject.SetActive(false);
        gan1.gameObject.SetActive(false);
        MusicMgr.PlayOnceM("Fall down");
        ResetPaint();
    }

    public void BtnEvent_Next()
    {
        MusicMgr.PlayOnceM("Click button");
        boxUp.SetActive(false);
        HotDogMgr.mgr.steps[4].SetActive(true);
        gameObject.SetActive(false);
    }
    #endregion

    #region
    private void OnPainterBeginDrag(MyDrag drag, PointerEventData eventData)
    {
        curDrag = drag;
        paintPos = drag.transform.GetChild(0);
        // The object name must parse as an int; picking a different bottle from last time clears
        // the canvas first.
        if(_id !=int.Parse(drag.transform.name))
        {
            ResetPaint();
        }
        _id = int.Parse(drag.transform.name);
        HotDogMgr.mgr._paintID = _id;
        SetPaint();
        // An override-sorting Canvas with order 2 draws the held bottle above the rest; the end
        // handler destroys it.
        Canvas canvasChocolata = curDrag.gameObject.GetComponent<Canvas>();
        if (canvasChocolata == null)
        {
            canvasChocolata = curDrag.gameObject.AddComponent<Canvas>();
        }
        canvasChocolata.overrideSorting = true;
        canvasChocolata.sortingOrder = 2;
        MakeFoodsMgr.mgr.handMove.gameObject.SetActive(false);
        drag.transform.DOLocalRotate(new Vector3(0,0,-130f), 0.25f);
    }

    private void OnPainterEndDrag(MyDrag drag, PointerEventData eventData)
    {
        // Killing tweens stops the tilt started on drag begin before the angle is set back to
        // zero.
        drag.transform.DOKill();
        drag.transform.localEulerAngles = Vector3.zero;
        Canvas canvasChocolata = curDrag.gameObject.GetComponent<Canvas>();
        if(canvasChocolata!=null)
        {
            Destroy(canvasChocolata);
        }
        curDrag.GetComponent<DynamicAsset>().url = "LANVORO1081/MakeFoods/HotDog/Step34/" + _id + ".png";
        MusicMgr.StopOnceM("Squeeze chocalate syrup");
        StopCoroutine(_setPaint);
        _canpaint = false;
    }

    
    #endregion

}
