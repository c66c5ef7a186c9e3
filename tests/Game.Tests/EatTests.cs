/*
 * Tests for EatFoodMgr. A screenshot becomes a paint layer, and drags over the food box erase its
 * pixels and raise the checkEatOver progress. NewEat builds the layer and sets the box before each
 * test. ScreenshotToEat must run and one frame must pass before eating is allowed. The second test
 * covers the two cases where nothing is erased: a drag outside the box, and a drag while _canEat
 * is false.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EatTests
{
    /// <summary>The eating layer over the whole screen, the player's drags starting at (300, 300).</summary>
    static EatFoodMgr NewEat()
    {
        Scene.Reset();
        EatFoodMgr eat = Scene.Build<EatFoodMgr>("Eat");
        eat.transform.position = new Vector3(300, 300, 0);
        // The paint layer and the progress checker both cover a 1136 by 640 screen centred at
        // (568, 320), so the layer is expected to be 1136 by 640 pixels.
        foreach (Component c in new Component[] { eat.paint, eat.checkEatOver })
        {
            RectTransform rt = (RectTransform)c.transform;
            rt.position = new Vector3(568, 320, 0);
            rt.sizeDelta = new Vector2(1136, 640);
        }
        // Drags must fall in this box to erase. The first test strokes through (400, 300), while
        // the second starts its drag at (100, 500).
        eat.SetBoxInfo(new Vector2(400, 300), new Vector2(400, 200));
        eat.eatOverValue = 0.01f;
        eat.paint.brushScale = 0.75f;
        return eat;
    }

    [Fact]
    public void DraggingOverTheCapturedFoodErasesItAndRaisesProgress()
    {
        EatFoodMgr eat = NewEat();
        // Puts one temporary texture in the pool. Getting that same object back after
        // ScreenshotToEat shows the coroutine returned any temporary texture it borrowed.
        RenderTexture pooled = RenderTexture.GetTemporary(Screen.width, Screen.height, 16, RenderTextureFormat.ARGB32);
        RenderTexture.ReleaseTemporary(pooled);
        eat.StartCoroutine(eat.ScreenshotToEat());
        Assert.Same(pooled, RenderTexture.GetTemporary(Screen.width, Screen.height, 16, RenderTextureFormat.ARGB32));
        Texture2D layer = eat.paint.canvas;
        Assert.Same(layer, eat.paint.GetComponent<RawImage>().texture);
        Assert.Equal((1136, 640), (layer.width, layer.height));
        Assert.Equal(1f, layer.GetPixel(400, 300).a);
        // _canEat stays false until the next frame has run.
        Assert.False(eat._canEat);
        FrameDriver.Step();
        Assert.True(eat._canEat);
        Assert.Equal(0f, eat.checkEatOver.Progress);

        Scene.Drag(eat.gameObject, new Vector3(500, 300, 0));
        float p = eat.checkEatOver.Progress;
        // One stroke from (300, 300) to (500, 300) clears a band: pixel (400, 300) on the stroke
        // turns transparent, while (400, 360), 60 above it, stays opaque. Progress lands between
        // 0.01 and 0.05, and a second stroke raises it further.
        Assert.InRange(p, 0.01f, 0.05f);
        Assert.Equal(0f, layer.GetPixel(400, 300).a);
        Assert.Equal(1f, layer.GetPixel(400, 360).a);

        Scene.Drag(eat.gameObject, new Vector3(500, 250, 0));
        Assert.True(eat.checkEatOver.Progress > p);
    }

    [Fact]
    public void NothingIsEatenOutsideTheBoxOrWhileEatingIsPaused()
    {
        EatFoodMgr eat = NewEat();
        eat.StartCoroutine(eat.ScreenshotToEat());
        FrameDriver.Step();
        eat.transform.position = new Vector3(100, 500, 0);
        Scene.Drag(eat.gameObject, new Vector3(150, 550, 0));
        Assert.Equal(0f, eat.checkEatOver.Progress);
        Assert.Equal(1f, eat.paint.canvas.GetPixel(400, 300).a);

        // Back inside the box but with eating paused, the drag must still leave progress at zero.
        eat._canEat = false;
        eat.transform.position = new Vector3(300, 300, 0);
        Scene.Drag(eat.gameObject, new Vector3(400, 300, 0));
        Assert.Equal(0f, eat.checkEatOver.Progress);
    }
}
