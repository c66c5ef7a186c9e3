/*
 * Bridges the game to a native layer for login and sharing. Editor2Json packs seven strings into a
 * JSON dictionary, and SendAndroidMesssage passes it to the current Android activity or the iOS
 * native function; other platforms only log it. Results come back as JSON strings to the private
 * handlers: unityToken and unityRefresh store tokens and ids in the private fields, unityInfo adds
 * the profile and passes all six values to WeiXinUtl, and ResultAndType turns share and login
 * results into Lua calls or error handling. If unityInfo arrives before any token callback, the
 * token values it passes on are still null.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using LuaFramework;

/// <summary>
///  仅用于调用微信接口
/// </summary>

public class QPWX : AndroidBehaviour<QPWX> {
    /// <summary>
    /// Json 转化字符串 use Dictionary
    /// </summary>
    private string QPJson;
    /// <summary>
    /// Native entry points linked into the iOS build; each is called only when running on iPhone.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("__Internal", EntryPoint = "Unity2OC")]
    private static extern void Unity2OC(string QPJson);
    [System.Runtime.InteropServices.DllImport("__Internal", EntryPoint = "CheckWeChatUseable")]
    private static extern bool CheckWeChatUseable();
    [System.Runtime.InteropServices.DllImport("__Internal", EntryPoint = "WebCallBackTest")]
    private static extern bool WebCallBackTest();
    /// <summary>
    /// Default values only; Editor2Json's parameters have the same names and shadow them, so it
    /// reads only its arguments.
    /// </summary>
    public string Type = "friend";
    public string Way = "Picture";
    public string Url = "Url";
    public string Title = "Title";
    public string Text = "Text";        //分享小程序图片地址
    public string Path = "Path";        //分享小程序路径
    public string ReToken = "ReToken";
    
    /// <summary>
    /// Login state filled in by the callbacks below; each stays null until a token or profile
    /// callback sets it.
    /// </summary>
    private String _token = null;
    private String _refresh_token = null;
    private String _openid = null;
    private String _unionid = null;
    private String _nickname = null;
    private String _headimgurl = null;

    void Start() {

    }

    /// <summary>
    ///  分享图片或小程序，参数转为Json后发给原生层
    /// </summary>
    /// <param name="Type"> 分享朋友圈  "friends"; 分享朋友 "friend"</param>
    /// <param name="Way"> 分享方式</param>
    /// <param name="Url">  图片地址</param>
    /// <param name="Title"> 标题</param>
    /// <param name="Text"> 描述</param>
    /// <param name="Path"> 小程序调用地址</param>
    /// <param name="ReToken"> 刷新令牌</param>
    public void Editor2Json(string Type, string Way, string Url , string Title, string Text , string Path, string ReToken) {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("Type", Type);
        dic.Add("Way", Way);
        dic.Add("Url", Url);
        dic.Add("Title", Title);
        dic.Add("Text", Text);
        dic.Add("Path", Path);
        dic.Add("ReToken", ReToken);
        // The JSON is kept in QPJson, which SendAndroidMesssage reads, so these two steps must
        // stay in this order.
        QPJson = MiniJSON.Json.Serialize(dic);
        SendAndroidMesssage();
    }


    
    public void SendAndroidMesssage()
    {
        Util.Log(QPJson);
        Util.Log("微信开始");
           if (Application.platform == RuntimePlatform.Android)
        {
            using AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"); //获取jar的类
            using AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");  //获取java类中的当前activity对象
            // Calls the activity's WeiXin method with the JSON; the using declarations release
            // both Java references when the block exits.
            jo.Call("WeiXin",QPJson);
        }
           else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Unity2OC(QPJson);
        }
      

    }

   private void unityToken(string unityToken) {
       Util.Log("-----打印unityToken");
       Dictionary<string, object> dic = MiniJSON.Json.Deserialize(unityToken) as Dictionary<string, object>;
       // Each of these five keys must be present, since the dictionary indexer throws
       // KeyNotFoundException on a missing one; only unionid is optional here.
       string access_token = dic["access_token"].ToString();
       string expires_in = dic["expires_in"].ToString();
       string refresh_token = dic["refresh_token"].ToString();
       string openid = dic["openid"].ToString();
       string scope = dic["scope"].ToString();
       Util.Log("refresh_token~~~~~~~~~~~~~~已获取");
       _token = access_token;
       _refresh_token = refresh_token;
       _openid = openid;
       if (dic.ContainsKey("unionid")) {
           string unionid = dic["unionid"].ToString();
           _unionid = unionid;
           Util.Log("------unityToken~~~~~~~~unionid~~~~~~" + unionid);
       } else {
           Util.Log("------unityToken~~~~~~~~unionid~~~~~~不存在");
       }
       Util.Log("--------unityToken~~~~~~~~~~~~~~xxxxxxxxxxxxx");
   }

   private void unityInfo(string unityInfo) {
       Util.Log("-------打印unityInfo  " + unityInfo);
       Dictionary<string, object> dic = MiniJSON.Json.Deserialize(unityInfo) as Dictionary<string, object>;
       // Unlike unityToken, unionid is required here and overwrites any value stored earlier.
       string openid = dic["openid"].ToString();
       string nickname = dic["nickname"].ToString();
       string sex = dic["sex"].ToString();
       string language = dic["language"].ToString();
       string city = dic["city"].ToString();
       string province = dic["province"].ToString();
       string country = dic["country"].ToString();
       string headimgurl = dic["headimgurl"].ToString();
       string privilege = dic["privilege"].ToString();
       string unionid = dic["unionid"].ToString();
       Util.Log("nickname" + nickname);
       print(dic);
       _unionid = unionid;
       _openid = openid;
       _nickname = nickname;
       _headimgurl = headimgurl;
       // Sends the token pair from the last unityToken or unityRefresh together with the profile
       // just read.
       WeiXinUtl.WeiXinInfoCallBack(_token, _refresh_token, _openid, _unionid, _nickname, _headimgurl);
   }


   private void unityRefresh(string unityRefresh) {
       Util.Log("打印unityRefresh");
       // Fields are assigned only after every key has been read, so malformed JSON or a missing
       // key leaves the stored tokens unchanged and is silently ignored.
       try {
           Dictionary<string, object> dic = MiniJSON.Json.Deserialize(unityRefresh) as Dictionary<string, object>;
           string access_token = dic["access_token"].ToString();
           string expires_in = dic["expires_in"].ToString();
           string refresh_token = dic["refresh_token"].ToString();
           string openid = dic["openid"].ToString();
           string scope = dic["scope"].ToString();
           Util.Log("access_token已获取");
           print(dic);
           _token = access_token;
           _refresh_token = refresh_token;
           _openid = openid;
       } catch (Exception) {
       }
   }

   private void ResultAndType(string unityResultType) {
       Util.Log("打印resultType  " + unityResultType);
       Dictionary<string, object> dic = MiniJSON.Json.Deserialize(unityResultType) as Dictionary<string, object>;
       string ShareType = dic["ShareType"].ToString();
       string errCode = dic["errCode"].ToString();


       // errCode is compared as a string, with "0" meaning success. A failed login goes to the
       // error handler, successful shares reach Lua's OnShareCallBack with "1" for friends and "2"
       // for friend, and any other pair is only logged.
       if (ShareType == "Login" && errCode != "0" ) {
           WeiXinUtl.WeiXinProcessErr(errCode);
       } else if (ShareType == "friends" && errCode == "0") { 
           Util.Log("打印resultType friends ");
           Util.CallMethod("WeiXin", "OnShareCallBack", "Success", "1");
       } else if (ShareType == "friend" && errCode == "0") {
           Util.Log("打印resultType friend ");
           Util.CallMethod("WeiXin", "OnShareCallBack", "Success", "2");
       }
       Util.Log("errCode" + errCode);
       print(dic);
   }

    /// <summary>
    /// Java class name supplied to the AndroidBehaviour base.
    /// </summary>
    protected override string javaClassName {
    get {
        return "com.moon.galmelin.task.QP2UNITY";
    }
}

    public static void Unity2Java(string method, string message, bool isLong) {
        instance.CallStatic(method, message, isLong);
    }

    ///---- 设置 QP 微信接口--


    public void Plugins() {
        print("插件开始调用");
        // Asks the Java side's static WXCALL method to start login, with false as the isLong flag.
        Unity2Java("WXCALL","Login",false);
    }

    //  检测微信是否安装
    public bool CheckWXUseable()
    {
        bool wxUseable = false;
        // The native import is only on iPhone; every other platform reports true, as WeiXinUtl does.
        wxUseable = Application.platform != RuntimePlatform.IPhonePlayer || CheckWeChatUseable();
        return wxUseable;
    }

    public void WebCallBack()
    {
        // Only iPhone has the native hook; its returned bool is dropped and other platforms do
        // nothing.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            WebCallBackTest();
        }
    }
}
