using System.IO;
using System.IO.Compression;
using System.Linq;
using LuaFramework;
using UnityEngine;
using Xunit;

/// <summary>WeChat: WeiXinUtl builds the requests through QPWX; the phone side's replies reach Lua.</summary>
public class WeiXinTests
{
    /// <summary>The lobby with Lua started, Lua's receivers recording what they get, and the QPWX and WeiXinUtl objects.</summary>
    static GameObject Start()
    {
        Lobby.Start();
        Lobby.Lua.DoString(@"
            got = {}
            local function rec(name) return function(...)
                local t = { name } for i = 1, select('#', ...) do t[#t + 1] = tostring((select(i, ...))) end
                got[#got + 1] = table.concat(t, ' ') end end
            Game = { OnWeiXinResponse = rec('response'), OnWeiXinProcessErr = rec('err') }
            WeiXin = { OnShareCallBack = rec('share') }
            ViewManager = { ShowTip = rec('tip') }");
        GameObject qpwx = Scene.Build<QPWX>("QPWX").gameObject;
        Scene.Build<WeiXinUtl>("WeiXinUtl");
        FrameDriver.Step();
        return qpwx;
    }

    static string[] Got() => Lobby.Lua.DoString("return table.concat(got, '|')")[0].ToString().Split('|').Where(s => s != "").ToArray();

    static string LastRequest() => FrameDriver.Logs.Last(l => l.Contains("{\"Type\""));

    [Fact]
    public void LoginRequestRepliesReachLuaAndTheRefreshTokenIsKept()
    {
        GameObject phone = Start();
        WeiXinUtl.WeiXinLogin(1);
        Assert.EndsWith("{\"Type\":\"Login\",\"Way\":\"\",\"Url\":\"\",\"Title\":\"\",\"Text\":\"\",\"Path\":\"\",\"ReToken\":\"\"}", LastRequest());

        phone.SendMessage("unityToken", "{\"access_token\":\"AT1\",\"expires_in\":7200,\"refresh_token\":\"RT1\",\"openid\":\"O1\",\"scope\":\"snsapi_userinfo\"}");
        phone.SendMessage("unityInfo", "{\"openid\":\"O1\",\"nickname\":\"小明\",\"sex\":1,\"language\":\"zh_CN\",\"city\":\"\",\"province\":\"\"," +
            "\"country\":\"CN\",\"headimgurl\":\"http://127.0.0.1/h.png\",\"privilege\":[],\"unionid\":\"U1\"}");
        Assert.Equal(new[] { "response 1 AT1 RT1 O1 U1 小明 http://127.0.0.1/h.png false" }, Got());
        Assert.Equal("RT1", PlayerPrefs.GetString("Refresh_Token"));

        WeiXinUtl.WeiXinLogin(2, false, true);
        Assert.EndsWith("\"ReToken\":\"RT1\"}", LastRequest());
        phone.SendMessage("unityRefresh", "{\"access_token\":\"AT2\",\"expires_in\":7200,\"refresh_token\":\"RT2\",\"openid\":\"O1\",\"scope\":\"s\"}");
        phone.SendMessage("unityRefresh", "not json");
        phone.SendMessage("unityInfo", "{\"openid\":\"O1\",\"nickname\":\"n\",\"sex\":1,\"language\":\"\",\"city\":\"\",\"province\":\"\"," +
            "\"country\":\"\",\"headimgurl\":\"\",\"privilege\":[],\"unionid\":\"U1\"}");
        Assert.Equal("response 2 AT2 RT2 O1 U1 n  true", Got()[1]);
        WeiXinUtl.WeiXinLogin(2, true);
        Assert.EndsWith("\"ReToken\":\"\"}", LastRequest());
    }

    [Fact]
    public void LoginFailuresReachLuaAndASuccessfulLoginResultDoesNot()
    {
        GameObject phone = Start();
        phone.SendMessage("ResultAndType", "{\"ShareType\":\"Login\",\"errCode\":\"0\"}");
        phone.SendMessage("ResultAndType", "{\"ShareType\":\"Login\",\"errCode\":\"-4\"}");
        phone.SendMessage("ResultAndType", "{\"ShareType\":\"friend\",\"errCode\":\"-2\"}");
        Assert.Equal(new[] { "err -4" }, Got());
    }

    [Fact]
    public void OffIPhoneWeChatCountsAsUsableWithoutTheIPhoneImport()
    {
        Assert.True(Start().GetComponent<QPWX>().CheckWXUseable());
    }

    [Fact]
    public void SharesWriteTheirImageAndHandTheRequestOverAndTheResultReachesLua()
    {
        GameObject phone = Start();
        string icon = Util.dataPath + "AppIcon.jpg";
        using (ZipArchive zip = ZipFile.Open(Util.dataPath + "res_image.u3d", ZipArchiveMode.Create))
            zip.CreateEntry("WxShareIcon.png");
        WeiXinUtl.WeiXinShare(1, "T", "txt", "WxShareIcon", "http://127.0.0.1/s", 1);
        Assert.Equal("SIMG", File.ReadAllText(icon).Substring(0, 4));
        Assert.EndsWith("{\"Type\":\"friend\",\"Way\":\"Web\",\"Url\":\"http://127.0.0.1/s\",\"Title\":\"T\",\"Text\":\"txt\",\"Path\":\"" + icon + "\",\"ReToken\":\"\"}", LastRequest());

        File.Delete(icon);
        WeiXinUtl.WeiXinTextureShare(2, "T2", "t", new Texture2D(4, 4), "u", 1);
        Assert.Equal(4, File.ReadAllBytes(icon)[4]);
        Assert.Contains("{\"Type\":\"friends\",\"Way\":\"Web\",\"Url\":\"u\",\"Title\":\"T2\"", LastRequest());
        WeiXinUtl.WeiXinInvite("I", "join", "http://127.0.0.1/r");
        Assert.Contains("{\"Type\":\"friend\",\"Way\":\"Web\",\"Url\":\"http://127.0.0.1/r\",\"Title\":\"I\",\"Text\":\"join\",\"Path\":\"\"", LastRequest());

        WeiXinUtl.WeiXinShareGameResult(2, "result", 50, 1);
        Assert.False(File.Exists(Util.dataPath + "Screenshot.jpg"));
        FrameDriver.Step();
        Assert.True(File.Exists(Util.dataPath + "Screenshot.jpg"));
        Assert.Contains("{\"Type\":\"friends\",\"Way\":\"Picture\",\"Url\":\"\",\"Title\":\"result\"", LastRequest());

        phone.SendMessage("ResultAndType", "{\"ShareType\":\"friends\",\"errCode\":\"0\"}");
        phone.SendMessage("ResultAndType", "{\"ShareType\":\"friend\",\"errCode\":\"0\"}");
        Assert.Equal(new[] { "tip 请稍后... 2", "share Success 1", "share Success 2" }, Got());
    }
}
