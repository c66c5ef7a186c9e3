/*
 * Scans QR codes from the first camera. Start asks for camera permission and starts capture, and
 * OnGUI draws the feed centred on screen and starts a decode attempt whenever more than 0.01 s has
 * built up. The first successful decode stops scanning and the camera and hands the decoded text
 * to the Lua function set through SetLuaCallback.
 */
using ZXing;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LuaInterface;

/// <summary>
/// 扫描二维码
/// </summary>
public class ScannerQRCode : MonoBehaviour
{
    /// <summary>
    /// Static, so one callback is shared by every instance, and it must be set before a code is
    /// found because DecodeQR calls it directly.
    /// </summary>
    private static LuaFunction luaCallback = null;
    /// <summary>
    /// 存储每一个帧的解码数据
    /// </summary>
    private Color32[] data;
    /// <summary>
    /// 开关
    /// </summary>
    private bool isScan;
    /// <summary>
    /// 摄像机
    /// </summary>
    WebCamTexture webCameraTexture;
    /// <summary>
    /// 解码对象
    /// </summary>
    BarcodeReader barcodeReader;
    float timer;
    int camW = 640;
    int camH = 640;
    /// <summary>
    /// 设置回调处理
    /// </summary>
    public static void SetLuaCallback(LuaFunction callback) {
        luaCallback = callback;
    }
    IEnumerator Start()
    {
        barcodeReader = new BarcodeReader();
        yield return Application.RequestUserAuthorization(UserAuthorization.WebCam);
        if (Application.HasUserAuthorization(UserAuthorization.WebCam))
        {
            WebCamDevice[] devices = WebCamTexture.devices;
            string devicename = devices[0].name;
            // Requests a 640x640 feed at 30 fps; the actual size may differ, so decoding reads the
            // texture's own width and height.
            webCameraTexture = new WebCamTexture(devicename, camH, camW, 30);
            webCameraTexture.Play();
            isScan = true;
        }
    }
    void OnGUI()
    {
        if (isScan)
        {
            timer += Time.deltaTime;
            //每隔0.01秒去解码一次
            if (timer > 0.01f)
            {
                StartCoroutine(ScanQRcode());
                timer = 0;
            }
            // Integer division centres the 640 box; on a 1080-wide screen, x is 540 - 320 = 220.
            GUI.DrawTexture(new Rect(Screen.width / 2 - camW / 2, Screen.height / 2 - camH / 2, camW, camH), webCameraTexture, ScaleMode.ScaleToFit);
        }
    }
    /// <summary>
    /// 对象销毁是 关闭摄像机
    /// </summary>
    void OnDestroy()
    {
        if (webCameraTexture != null)
        {
            webCameraTexture.Stop();
        }
    }
    /// <summary>
    /// unity解二维码
    /// </summary>
    private IEnumerator ScanQRcode()
    {
        //获取帧图像
        data = webCameraTexture.GetPixels32();
        //解码该帧图像
        DecodeQR(webCameraTexture.width, webCameraTexture.height);
        // Decoding already ran synchronously above; this only ends the coroutine after the frame.
        yield return new WaitForEndOfFrame();
    }
    /// <summary>
    /// 解码
    /// </summary>
    /// <param name="width"></param>
    /// <param name="height"></param>
    private void DecodeQR(int width, int height)
    {
        var result = barcodeReader.Decode(data, width, height);
        if (result != null)
        {
            // Clearing isScan stops OnGUI from drawing and decoding again.
            isScan = false;
            webCameraTexture.Stop();
            luaCallback.Call(result.Text);
        }
    }
}
