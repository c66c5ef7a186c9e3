// Stand-in for the Unity engine (host): UnityEngine.UI graphics and layout components (values only, no drawing).
using DG.Tweening;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        Color m_Color = Color.white;
        readonly object m_CrossFadeKey = new object();

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public Material material { get; set; }

        public bool raycastTarget { get; set; } = true;

        // The canvas renderer's alpha that CrossFadeAlpha tweens (it multiplies the color's alpha when drawn).
        internal float crossFadeAlpha = 1f;

        public CanvasRenderer canvasRenderer { get { return new CanvasRenderer(this); } }

        // Fades the renderer alpha linearly to alpha over duration seconds; a new fade replaces a running one.
        // The engine takes the fade's first step (the last frame's time) at once, so a fade shorter than a frame ends at once.
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            TweenRunner.Kill(m_CrossFadeKey, false);
            if (duration <= Time.unscaledDeltaTime)
            {
                crossFadeAlpha = alpha;
                return;
            }
            float from = 0f;
            Tweener t = TweenRunner.Create(m_CrossFadeKey, this, duration,
                () => from = crossFadeAlpha,
                f => crossFadeAlpha = from + (alpha - from) * f);
            t.ease = Ease.Linear;
        }

        public virtual void SetNativeSize()
        {
        }
    }

    // The renderer of a UI element: here only the alpha that Graphic.CrossFadeAlpha fades.
    public sealed class CanvasRenderer
    {
        readonly Graphic graphic;

        internal CanvasRenderer(Graphic graphic)
        {
            this.graphic = graphic;
        }

        public float GetAlpha()
        {
            return graphic.crossFadeAlpha;
        }
    }

    public class Image : Graphic
    {
        float m_FillAmount = 1f;

        public Sprite sprite { get; set; }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = System.Math.Clamp(value, 0f, 1f); }
        }

        // Sizes the RectTransform to the sprite's pixel size.
        public override void SetNativeSize()
        {
            if (sprite != null)
            {
                var rt = (RectTransform)transform;
                rt.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
            }
        }
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    public class Text : Graphic
    {
        string m_Text = "";

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
    }

    public class Shadow : BaseMeshEffect
    {
    }

    public class CanvasScaler : UIBehaviour
    {
    }

    public abstract class HorizontalOrVerticalLayoutGroup : UIBehaviour
    {
        public float spacing { get; set; }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }
}
