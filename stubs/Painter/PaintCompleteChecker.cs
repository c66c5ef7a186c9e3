// Stands in for the painting package's PaintCompleteChecker: a small working replacement that measures which part
// of a texture's opaque pixels the pen has covered, on a grid, over the checker's own RectTransform.
using UnityEngine;

public class PaintCompleteChecker : MonoBehaviour
{
    Texture2D _pen;
    float _scale = 1f;
    int _step = 10;
    int _w, _h, _total, _covered;
    // One cell per grid point: 0 outside the picture, 1 to paint, 2 painted.
    byte[] _cells = new byte[0];

    /// <summary>The painted fraction of the picture's opaque cells, 0 to 1.</summary>
    public float Progress { get { return _total == 0 ? 0f : (float)_covered / _total; } }

    /// <summary>Takes the picture to measure, the pen with its scale, and the grid step in pixels.</summary>
    public void SetDataByTexture(Texture2D source, Texture2D pen, float brushScale, int step)
    {
        _pen = pen;
        _scale = brushScale;
        _step = Mathf.Max(1, step);
        _w = source.width;
        _h = source.height;
        int cols = (_w + _step - 1) / _step, rows = (_h + _step - 1) / _step;
        _cells = new byte[cols * rows];
        _total = 0;
        for (int j = 0; j < rows; j++)
            for (int i = 0; i < cols; i++)
                if (source.GetPixel(i * _step, j * _step).a > 0f)
                {
                    _cells[j * cols + i] = 1;
                    _total++;
                }
        _covered = 0;
    }

    /// <summary>Marks the cells under the pen centred on the screen point.</summary>
    public void Drawing(Vector3 screenPos, Camera cam)
    {
        if (_pen == null || _total == 0)
            return;
        int cols = (_w + _step - 1) / _step;
        Vector2 c = PaintMath.ScreenToPixel((RectTransform)transform, screenPos, cam, _w, _h);
        PaintMath.ForPen(_pen, _scale, c, _w, _h, (x, y) =>
        {
            if (x % _step != 0 || y % _step != 0)
                return;
            int k = (y / _step) * cols + x / _step;
            if (_cells[k] == 1)
            {
                _cells[k] = 2;
                _covered++;
            }
        });
    }

    public void Reset()
    {
        for (int k = 0; k < _cells.Length; k++)
            if (_cells[k] == 2)
                _cells[k] = 1;
        _covered = 0;
    }
}
