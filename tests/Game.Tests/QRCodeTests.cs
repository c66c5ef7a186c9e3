/*
 * Tests that createQRCode draws text as a 256 by 256 sprite that ZXing decodes back to the same
 * text. Also tests that ScannerQRCode, reading FrameDriver's camera pixels, calls the Lua function
 * set with SetLuaCallback with the decoded text.
 */
using LuaInterface;
using UnityEngine;
using Xunit;
using ZXing;

/// <summary>QR codes: CreateQRCode draws one, ScannerQRCode reads one from the camera and calls Lua.</summary>
public class QRCodeTests
{
    const string Text = "https://127.0.0.1/room?id=4711";

    [Fact]
    public void CreateQRCodeGivesA256SpriteWhosePixelsDecodeBackToTheText()
    {
        Scene.Reset();
        Sprite s = CreateQRCode.createQRCode(Text);
        Texture2D t = s.texture;
        Assert.Equal(256, t.width);
        Assert.Equal(256, t.height);
        Result r = new BarcodeReader().Decode(t.GetPixels32(), 256, 256);
        Assert.Equal(Text, r.Text);
    }

    [Fact]
    public void ScannerCallsItsLuaCallbackOnceWithTheCodeInTheCameraFrame()
    {
        Scene.Reset();
        using (var lua = new LuaState())
        {
            lua.DoString("got = {} function OnScan(t) got[#got + 1] = t end");
            ScannerQRCode.SetLuaCallback(lua.GetFunction("OnScan"));
            var scanner = Scene.Build<ScannerQRCode>("Scanner");
            // With no camera pixels, three frames bring no call. After the QR image is fed in,
            // five frames leave exactly one entry in got, so a code that stays in view is reported
            // once.
            FrameDriver.RunFrames(3);
            Assert.Equal("0", lua.DoString("return tostring(#got)")[0]);
            FrameDriver.WebCamWidth = FrameDriver.WebCamHeight = 256;
            FrameDriver.WebCamPixels = CreateQRCode.createQRCode(Text).texture.GetPixels32();
            FrameDriver.RunFrames(5);
            Assert.Equal(new object[] { "1", Text }, lua.DoString("return tostring(#got), got[1]"));
        }
    }
}
