/*
 * Lets a decoration item be dragged inside a fixed world-space area and, for some ids, flipped or
 * rotated by a click. All three drag callbacks go through SetDraggedPosition. It turns the
 * pointer's screen position into a world point on the item's RectTransform plane and clamps it
 * with CheckPos before moving the item. SetItem sets the type and id that OnClick tests and picks
 * the sprite from them. OnClick returns early while _isDrag is set.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CreatItem : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
{
    public DynamicAsset img;
    private bool _isDrag = false;

    /// <summary>
    /// Toggle flags used by OnClick: _90 picks the sign of the next rotation for id 3, and _1 the
    /// sign of the next horizontal scale for id 6. Each flips after use, so clicks alternate.
    /// </summary>
    private bool _90 = false;
    private bool _1 = false;

    private int _type;
    private int _id;


    void Start()
    {

    }
    void Update()
    {
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        SetDraggedPosition(eventData);
        _isDrag = true;
    }

    public void OnDrag(PointerEventData eventData)
    {
        SetDraggedPosition(eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        SetDraggedPosition(eventData);
        _isDrag = false;
    }

    void SetDraggedPosition(PointerEventData eventData)
    {

        RectTransform rt = gameObject.GetComponent<RectTransform>();
        Vector3 worldPoint;

        // The conversion fails when the pointer ray misses the rectangle's plane; the item then
        // stays where it is.
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(
            rt, eventData.position, eventData.pressEventCamera, out worldPoint))
        {
            float x = worldPoint.x;
            float y = worldPoint.y;

            GameMgr.LogError("X: " + x + "Y: " + y);

            rt.position = CheckPos(x, y);
        }

    }

    /// 检查 坐标
    Vector2 CheckPos(float x, float y)
    {
        // Clamps x to [-0.85, 0.85] and y to [-0.06, 3.77]. For example (1.2, 4.0) becomes (0.85,
        // 3.77).
        if (x <= -0.85f)
        {
            x = -0.85f;
        }
        else if (x >= 0.85f)
        {
            x = 0.85f;
        }

        if (y >= 3.77f)
        {
            y = 3.77f;
        }
        else if (y <= -0.06f)
        {
            y = -0.06f;
        }

        return new Vector2(x, y);
    }

    public void OnClick()
    {
        if (_isDrag)
        {
            return;
        }

        if (_type == 0)
        {
            if (_id == 3)
            {
                // The flag starts false, so the first click sets -90 degrees, the next +90, and so
                // on.
                float r = _90 ? 90 : -90;
                transform.localEulerAngles = new Vector3(0, 0, r);

                _90 = !_90;
            }
            else if (_id == 6)
            {
                float s = _1 ? 1 : -1;
                // The x scale alternates -1, then 1, mirroring the sprite horizontally while y
                // stays 1.
                transform.localScale = new Vector2(s, 1);

                _1 = !_1;
            }
        }
    }

    public void SetItem(int type, int id)
    {
        _type = type;
        _id = id;

        string s = string.Empty;

        if (type == 0)
        {
            // Sprite files are numbered from 1, so id 0 loads candies1.png. Any nonzero type uses
            // the sprinkles folder instead.
            s = "LANVORO1081/MakeFoods/HotDog/Step5/candies/candies" + (id + 1) + ".png";
        }
        else
        {
            s = "LANVORO1081/MakeFoods/HotDog/Step5/sprinkles/sprinkle" + (id + 1) + ".png";
        }

        img.url = s;
        StartCoroutine(GameMgr.SetImgNativeSize(transform, 0.15f));
    }
}
