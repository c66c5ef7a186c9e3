/*
 * Turns a string into a QR code sprite. createQRCode makes a 256x256 texture, Encode has the ZXing
 * writer render the text as a pixel array of that size, and the pixels are copied into the
 * texture, which is then wrapped in a sprite pivoted at its centre.
 */
using UnityEngine;
using ZXing;
using ZXing.QrCode;

public class CreateQRCode
{
    /// <summary>
    /// 创建二维码
    /// </summary>
    /// <param name="qrCodeStr">文本</param>
    /// <returns></returns>
    public static Sprite createQRCode(string qrCodeStr)
    {
        Texture2D texture = new Texture2D(256, 256);
        string textForEncoding = qrCodeStr;
        // A null string skips encoding, so a sprite is still returned, built from the untouched
        // texture.
        if (textForEncoding != null)
        {
            Color32[] color32 = Encode(textForEncoding, texture.width, texture.height);
            texture.SetPixels32(color32);
            // Apply uploads the pixels set above to the GPU; without it the sprite would not show
            // the code.
            texture.Apply();
        }
        return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }

    /// <summary>
    /// 生成二维码
    /// </summary>
    /// <param name="textForEncoding">待生成的字符</param>
    /// <param name="width">宽</param>
    /// <param name="height">高</param>
    /// <returns>像素颜色数组</returns>
    private static Color32[] Encode(string textForEncoding, int width, int height)
    {
        var writer = new BarcodeWriter
        {
            Format = BarcodeFormat.QR_CODE,
            Options = new QrCodeEncodingOptions
            {
                Height = height,
                Width = width,
                Margin = 1
            }
        };
        // The returned array holds width*height colours, 65536 for the 256x256 call, so it matches
        // the texture's pixel count exactly; Margin 1 keeps only a narrow quiet border around the
        // code.
        return writer.Write(textForEncoding);
    }
}
