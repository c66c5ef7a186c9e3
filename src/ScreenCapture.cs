/*
 * Renders the main camera's view into a pooled RenderTexture and converts it to a Texture2D or a
 * Sprite. Capture sizes the texture from the reference canvas rect when one is set, otherwise from
 * the screen. It then renders either Camera.main itself or a temporary camera that copies some of
 * its settings. CaptureTexture2D reads the pixels back and returns the texture to the pool. A
 * RenderTexture taken from Capture directly stays with the caller to release.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenCapture : MonoBehaviour
{
	RenderTexture _rt;
	// 截图的目标材质
	public CanvasScaler referenceCanvas ;

	//参考Canvas用于确定截图大小
	// 截图的宽度

	int CapWidth;
	// 截图的高度
	int CapHeight;
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
	}

	public void Init ()
	{
	}

	public RenderTexture Capture (bool _haveUI)
	{
		// A canvas rect of 1080.6 by 1920 is truncated to 1080 by 1920. The 16 is the depth
		// buffer's bit count.
		if (referenceCanvas)
			_rt = RenderTexture.GetTemporary (
				(int)referenceCanvas.transform.GetComponent<RectTransform> ().rect.width, 
				(int)referenceCanvas.transform.GetComponent<RectTransform> ().rect.height, 
				16, RenderTextureFormat.ARGB32);
		else
			_rt = RenderTexture.GetTemporary (Screen.width, Screen.height, 16, RenderTextureFormat.ARGB32);

		_rt.autoGenerateMips = false;
		if (_haveUI) {
			// targetTexture is cleared right after rendering so the main camera draws to the
			// screen again.
			Camera.main.targetTexture = _rt;
			Camera.main.Render ();
			Camera.main.targetTexture = null;
		} else {
			// 创建一个和主Camrea一样的摄像机
			GameObject go = new GameObject ();
			Camera fakecCamera = go.AddComponent<Camera> ();
			fakecCamera.clearFlags = Camera.main.clearFlags;
			fakecCamera.backgroundColor = Camera.main.backgroundColor;
			fakecCamera.orthographic = Camera.main.orthographic;
			fakecCamera.orthographicSize = Camera.main.orthographicSize;
			fakecCamera.transform.position = Camera.main.transform.position;
			fakecCamera.targetTexture = _rt;
			fakecCamera.Render ();
			fakecCamera.targetTexture = null;
			Destroy (go);
		}
		GameMgr.Log ("材质大小是： x" + _rt.width + "  ,y " + _rt.height);
		if (referenceCanvas)
			GameMgr.Log ("屏幕大小是：宽：" + (int)referenceCanvas.transform.GetComponent<RectTransform> ().rect.width + "高"
			+ (int)referenceCanvas.transform.GetComponent<RectTransform> ().rect.height);

		return _rt;
	}

	public Texture2D CaptureTexture2D (bool haveUI)
	{
		// The temporary texture goes back to the pool once its pixels are read.
		RenderTexture rt = Capture (haveUI);
		Texture2D tex = getTexture2d (rt);
		// Cleared before the release so that no active target still points at the pooled texture.
		RenderTexture.active = null;
		RenderTexture.ReleaseTemporary (rt);
		return tex;
	}


	/// <summary>
	/// 将RenderTexture转为Texture2D
	/// </summary>
	/// <returns>Texture2D.</returns>
	/// <param name="renderT">RenderTexture.</param>
	public  Texture2D getTexture2d (RenderTexture renderT)
	{
		if (renderT == null)
			return null;
		int width = renderT.width;
		int height = renderT.height;
		Texture2D aTexture2D = new Texture2D (width, height, TextureFormat.ARGB32, false);

		// ReadPixels copies from the active RenderTexture, so that must be set first. Apply then
		// uploads the pixels to the texture.
		RenderTexture.active = renderT;
		aTexture2D.ReadPixels (new Rect (0, 0, width, height), 0, 0);
		aTexture2D.Apply ();
		GameMgr.Log ("renderT.width" + renderT.width + "renderT.height" + renderT.height);
		return aTexture2D;
	}

	/// <summary>
	/// 根据Camera抓取屏幕
	/// </summary>
	/// <returns>The sprite.</returns>
	public Sprite CaptureSprite (bool haveUI)
	{
		Texture2D texture2D = CaptureTexture2D (haveUI);

		// The sprite covers the whole texture, with its pivot at the center (0.5, 0.5).
		return Sprite.Create (texture2D, new Rect (0, 0, texture2D.width, texture2D.height), Vector2.one * 0.5f);
	}

	/// <summary>
	/// 将Texture2D转为Sprite
	/// </summary>
	/// <returns>The sprite.</returns>
	public Sprite CaptureSprite (Texture2D tex)
	{
		return Sprite.Create (tex, new Rect (0, 0, tex.width, tex.height), Vector2.one * 0.5f);
	}
}
