using UnityEngine;
using Xunit;

/// <summary>The phone's own side: AndroidNative's battery and signal view, AndroidBehaviour, Client.</summary>
public class PhoneTests
{
    [Fact]
    public void AndroidNativeShowsBatteryAndWifiSignalAfterASecondAndEveryTenSeconds()
    {
        var n = Scene.New<AndroidNative>();
        n._slider.value = 0.5f;
        FrameDriver.Run(0.9f, 0.1f);
        Assert.Equal("", n._butterryLevel.text);
        FrameDriver.Run(0.2f, 0.1f);
        // The phone stand-in answers 0 for the level and the state; the desktop is on a local network.
        Assert.Equal("电量级别：0电量：0", n._butterryLevel.text);
        Assert.Equal(0f, n._slider.value);
        Assert.Equal("wifi：0格子数： 5", n._signalStrength.text);
        n._signalStrength.text = "";
        FrameDriver.Run(10f, 0.1f);
        Assert.Equal("wifi：0格子数： 5", n._signalStrength.text);
    }

    [Fact]
    public void ClientAndQPWXCallThePhoneSideWithoutFailingOffThePhone()
    {
        var wx = Scene.New<QPWX>();
        Client.Init();
        Assert.Equal("", Client.GetDeviceIEMI());
        Assert.Equal(0, Client.CheckHasInstallAPK("com.tencent.mm"));
        Client.PhoneCall("10086");
        Client.RequestWeixinPay("o1", "gold", 6f, "600", "", "", "b", "k");
        Client.PushSetAlias("p7");
        Client.GameVoiceInit();
        // The phone stand-in gives no config: the parse fails and the app key is empty.
        Assert.Equal("", Client.getGlobalConfig());
        Assert.Contains(FrameDriver.Logs, l => l.Contains("解析异常"));
        wx.Plugins();
        Assert.Contains("[Log] 插件开始调用", FrameDriver.Logs);
    }
}
