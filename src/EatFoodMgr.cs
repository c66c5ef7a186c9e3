using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Eating the finished food: the food is captured as a picture that the player erases by dragging over it.
/// </summary>
public class EatFoodMgr : MonoBehaviour, IBeginDragHandler, IDragHandler
{
    public static EatFoodMgr mgr;

    public ScreenCapture capture;
    public RenderTexturePainter paint;
    public PaintCompleteChecker checkEatOver;

    /// <summary>Set once the picture is in place; erasing only counts while it is set.</summary>
    [System.NonSerialized]
    public bool _canEat;
    /// <summary>The eaten share at which the food counts as eaten; the steps set it to the value they compare Progress with.</summary>
    [System.NonSerialized]
    public float eatOverValue;

    Vector2 _boxCenter;
    Vector2 _boxSize = new Vector2(float.MaxValue, float.MaxValue);

    void Awake()
    {
        mgr = this;
    }

    /// <summary>The part of the world (centre and size) where the food can be bitten.</summary>
    public void SetBoxInfo(Vector2 center, Vector2 size)
    {
        _boxCenter = center;
        _boxSize = size;
    }

    /// <summary>
    /// Captures the screen at once (the caller hides its buttons around this call), shows it as the layer to eat,
    /// then lets the player eat.
    /// </summary>
    public IEnumerator ScreenshotToEat()
    {
        Texture2D shot = capture.CaptureTexture2D(true);
        paint.sourceTexture = shot;
        paint.ShowScribbleComplete();
        paint.gameObject.SetActive(true);
        checkEatOver.SetDataByTexture(shot, paint.penTex, paint.brushScale, 10);
        yield return null;
        _canEat = true;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        Eat(eventData.position);
    }

    public void OnDrag(PointerEventData eventData)
    {
        Eat(eventData.position);
    }

    void Eat(Vector2 screenPos)
    {
        if (!_canEat)
            return;
        Vector2 p = Camera.main.ScreenToWorldPoint(screenPos);
        if (Mathf.Abs(p.x - _boxCenter.x) > _boxSize.x / 2 || Mathf.Abs(p.y - _boxCenter.y) > _boxSize.y / 2)
            return;
        paint.Drawing(screenPos, Camera.main, true);
        checkEatOver.Drawing(screenPos, Camera.main);
    }
}
