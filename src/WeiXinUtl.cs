/*
 * Static entry points that pass login and share requests to the QPWX component and relay results
 * to named methods through Util.CallMethod. Start must run first to find the QPWX object, since
 * every request goes through its Editor2Json. Login stores the callback type and reconnect flag,
 * and the static WeiXinInfoCallBack later returns them with the tokens and saves the refresh token
 * for the next login. Image shares write a JPG under Util.dataPath before passing on its path. A
 * game-result share sets a flag that Update turns into a screen-capture coroutine on a later
 * frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LuaInterface;
using LuaFramework;

/// <summary>
/// Fixed tip strings passed to ShowTip.
/// </summary>
class GameTip
{
    public static string WEIXIN_AUTH_BEGIN = "开始微信授权";
    public static string WEIXIN_AUTH_ALREADY = "已经获取微信授权";
    public static string WEIXIN_AUTH_SUCCESS = "微信授权成功";
    public static string WEIXIN_AUTH_FAIL = "微信授权失败";
    public static string WEIXIN_AUTH_INFO = "获取微信授权信息";
    public static string WEIXIN_USER_SUCCESS = "获取用户信息成功";
    public static string WEIXIN_USER_FAIL = "获取用户信息失败";
    public static string WEIXIN_USER_INFO = "获取用户信息中";
    public static string WEIXIN_PROCESS_END = "微信流程完毕";
    public static string WEIXIN_CLIENT_INVALID = "未安装微信";
    public static string WEIXIN_WAITING = "请稍后...";
}

public class WeiXinUtl : MonoBehaviour
{
    private static string _token = string.Empty;          //微信反回的token令牌
    private static string _refresh_token = string.Empty;          //微信反回的token令牌
    private static string _openid = string.Empty;         //微信反回的openid
    private static string _unionid = string.Empty;
    private static string _nickname = string.Empty;
    private static string _headimgurl = string.Empty;
    /// <summary>
    /// Set by WeiXinLogin; _cbType goes out in both WeiXinInfoCallBack overloads, _isReconn only in
    /// the static one.
    /// </summary>
    private static int _cbType = 0;
    private static bool _isReconn = false;

    private static QPWX wechatObj = null;
    private static Dictionary<int, int> _MapWeiXinShare = new Dictionary<int, int>();

    void Start()
    {
        // Throws if no object named QPWX exists or if it lacks the component; every static call
        // that uses wechatObj depends on this having run.
        wechatObj = GameObject.Find("QPWX").GetComponent<QPWX>();
    }

    public static void Test()
    {
        Debug.Log("WeiXinUtl Test !!!!!!!!!!!!!!!!!!!!");
    }

    public static bool CheckWXUseable()
    {
        // Only the iPhone player asks the component; every other platform reports true.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return wechatObj.CheckWXUseable();
        }
        else
        {
            return true;
        }
    }

    public static void ShowTip(string str, int ntick = 1)
    {
        Util.CallMethod("ViewManager", "ShowTip", new object[] { str, ntick });
    }

    public void WeiXinInfoCallBack()
    {        
        ShowTip(GameTip.WEIXIN_PROCESS_END, 1);
        Util.Log("WeiXinUtl WeiXinInfoCallBack");
        // Sends the stored static fields, without the reconnect flag that the static overload
        // adds.
        Util.CallMethod("Game", "OnWeiXinResponse", new object[] { _cbType, _token, _refresh_token, _openid, _unionid, _nickname, _headimgurl });
    }

    public static void WeiXinInfoCallBack(string token, string refresh_token, string openid, string unionid, string nickname, string headimgurl)
    {
        // Saved under the same key that WeiXinLogin reads, so the next login can pass it along.
        Util.SaveToPlayerPrefs("Refresh_Token", refresh_token);
        Util.Log("WeiXinUtl WeiXinInfoCallBack ");
        Util.CallMethod("Game", "OnWeiXinResponse", new object[] { _cbType, token, refresh_token, openid, unionid, nickname, headimgurl, _isReconn });
    }

    public static void WeiXinProcessErr(string str)
    {
        Util.CallMethod("Game", "OnWeiXinProcessErr", new object[] { str });
    }

    public static void WeiXinLogin(int type, bool isClearn=false, bool isReconn = false)
    {
        _cbType = type;
        _isReconn = isReconn;
        string refreshToken = Util.GetFromPlayerPrefs("Refresh_Token");
        if (isClearn)
        {
            // isClearn discards the saved refresh token, so an empty one is passed instead.
            refreshToken = string.Empty;
        }        
        wechatObj.Editor2Json("Login", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, refreshToken);
    }
    /// <summary>
    /// Settings for the pending screenshot share, written by WeiXinShareGameResult and read by
    /// GetCaptureScreen. picquality is also the JPG quality for the other image shares.
    /// </summary>
    private static string sType = "friend";
    private static int nDbtype = 1;
    private static int picquality = 32;
    private static string picfilepath = string.Empty;
    private static string title = string.Empty;

    public static void WeiXinShare(int nType, string title, string text, string imageName, string url, int nDbtype)
    {
        // nType 1 targets "friend"; any other value targets "friends".
        string sArea = nType == 1 ? "friend" : "friends";

        string filepath = Util.dataPath + "AppIcon.jpg";
        UnityEngine.Texture2D tmpTexture2D = LuaFramework.ResourceManager.LoadAsset<Texture2D>("image", imageName);
        byte[] tmpTexture2DArray = tmpTexture2D.EncodeToJPG(picquality);
        // The image always goes to the same AppIcon.jpg path, overwriting the previous one, and
        // only that path is passed on.
        Util.WriteBytes(filepath, tmpTexture2DArray);
        wechatObj.Editor2Json(sArea, "Web", url, title, text, filepath, string.Empty);
    }

    public static void WeiXinTextureShare(int nType, string title, string text, Texture2D img, string url, int nDbtype)
    {
        string sArea = nType == 1 ? "friend" : "friends";

        string filepath = Util.dataPath + "AppIcon.jpg";
        // A null texture falls back to the WxShareIcon asset.
        img = (img != null) ? img : LuaFramework.ResourceManager.LoadAsset<Texture2D>("image", "WxShareIcon");
        byte[] tmpTexture2DArray = img.EncodeToJPG(picquality);
        Util.WriteBytes(filepath, tmpTexture2DArray);
        wechatObj.Editor2Json(sArea, "Web", url, title, text, filepath, string.Empty);
    }

    public static void WeiXinInvite(string title, string text, string url)
    {
        wechatObj.Editor2Json("friend", "Web", url, title, text, string.Empty, string.Empty);
    }

    public static void WeiXinShareGameResult(int type_, string title_, int picquality_, int nDbtype_)
    {
        Util.Log("WeiXinShareGameResult");
        picfilepath = Util.dataPath + "Screenshot.jpg";
        title = title_;
        sType = type_ == 1 ? "friend" : "friends";
        nDbtype = nDbtype_;
        picquality = picquality_;
        // Only raises the flag; the capture runs later from Update, since starting the coroutine
        // needs the component instance.
        screenshot = true;
    }

    private static bool screenshot = false;
    void Update()
    {
        if (screenshot)
        {
            // Cleared before starting, so each request produces one capture.
            screenshot = false;
            StartCoroutine(GetCaptureScreen());
        }
    }

    public IEnumerator GetCaptureScreen()
    {
        Util.Log("GetCaptureScreen");
        // Waits until the frame has finished rendering so that ReadPixels reads the complete
        // screen.
        yield return new WaitForEndOfFrame();

        int width = Screen.width;
        int height = Screen.height;
        Texture2D texture = new Texture2D(width, height, TextureFormat.RGB24, false);
        texture.ReadPixels(new Rect(0, 0, width, height), 0, 0, true);
        texture.Apply();
        byte[] bytes = texture.EncodeToJPG(picquality);
        // Destroyed once encoded; only the file on disk is used after this.
        Destroy(texture);
        Util.WriteBytes(picfilepath, bytes);
        Util.Log("截屏完成：" + picfilepath);


        ShowTip(GameTip.WEIXIN_WAITING, 2);
        // Shares the saved screenshot as a picture, using the stored title and target.
        wechatObj.Editor2Json(sType, "Picture", string.Empty, title, string.Empty, picfilepath, string.Empty);
    }

}
