// Stands in for the painting package's RenderTexturePainter: a small working replacement that paints (or erases)
// the pen texture into a canvas texture at a screen position, over the painter's own RectTransform.
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RawImage))]
public class RenderTexturePainter : MonoBehaviour
{
    /// <summary>The picture that painting reveals on the canvas.</summary>
    public Texture sourceTexture;
    /// <summary>The brush shape: pixels with alpha above zero are painted.</summary>
    public Texture2D penTex;
    public float brushScale = 1f;

    Texture2D _canvas;

    /// <summary>What has been painted so far (shown in the RawImage of this object).</summary>
    public Texture2D canvas { get { return _canvas; } }

    void Awake()
    {
        if (penTex == null)
            penTex = PaintMath.RoundPen(64);
    }

    /// <summary>Paints the pen (or erases with it) centred on the screen point.</summary>
    public void Drawing(Vector3 screenPos, Camera cam, bool erase)
    {
        Texture2D src = sourceTexture as Texture2D;
        if (src == null)
            return;
        Fit(src);
        Vector2 c = PaintMath.ScreenToPixel((RectTransform)transform, screenPos, cam, _canvas.width, _canvas.height);
        PaintMath.ForPen(penTex, brushScale, c, _canvas.width, _canvas.height, (x, y) =>
        {
            Color32 p = src.GetPixel(x, y);
            if (erase)
                p.a = 0;
            _canvas.SetPixel(x, y, p);
        });
        _canvas.Apply();
    }

    /// <summary>Clears the canvas: nothing painted.</summary>
    public void ResetCanvas()
    {
        if (_canvas != null)
            _canvas.SetPixels32(new Color32[_canvas.width * _canvas.height]);
    }

    /// <summary>Shows the whole source picture, as if everything were painted.</summary>
    public void ShowScribbleComplete()
    {
        Texture2D src = sourceTexture as Texture2D;
        if (src == null)
            return;
        Fit(src);
        _canvas.SetPixels32(src.GetPixels32());
    }

    // A blank canvas of the source's size, made anew when the source's size changes.
    void Fit(Texture2D src)
    {
        if (_canvas == null || _canvas.width != src.width || _canvas.height != src.height)
        {
            _canvas = new Texture2D(src.width, src.height, TextureFormat.ARGB32, false);
            ResetCanvas();
        }
        GetComponent<RawImage>().texture = _canvas;
    }
}
