/*
 * Wraps a native speex library. SpeexInit sets up the encoder and then the decoder, SpeexEncode
 * turns float samples into compressed bytes, SpeexDecode turns bytes back into floats, and
 * SpeexDispose frees both in reverse order. Init must come before any encode or decode, and
 * exceptions in init and dispose are swallowed.
 */
using System.Linq;
using System.Runtime.InteropServices;

public class SpeexInterface
{
    /// <summary>
    /// Samples per second, used only to size the decode buffer.
    /// </summary>
    private const int SAMPLE = 8000;
    /// <summary>
    /// 声音质量
    /// </summary>
    private const int quality = 6;

    [DllImport("speex")]
    internal static extern void encoder_init_v(int quality,int code);
  
    [DllImport("speex")]
    internal static extern void encoder_dispose();

    [DllImport("speex")]
    internal static extern int encoder_encode(short[] inData, int inCount, byte[] output,int outCount);

    [DllImport("speex")]
    internal static extern void decoder_init();

    [DllImport("speex")]
    internal static extern void decoder_dispose();

    [DllImport("speex")]
    internal static extern int decoder_decode(byte[] inData, int inCount, short[] outData, int outCount);

    /// <summary>
    /// 语音库初始化
    /// </summary>
    public static void SpeexInit(int code)
    {

        try
        {
            // This overload always uses the fixed quality of 6.
            encoder_init_v(quality, code);
            decoder_init();
        }
        catch
        {

        }
    }

    public static void SpeexInit(int quality,int code)
    {


        try
        {
            encoder_init_v(quality, code);
            decoder_init();
        }
        catch
        {

        }
    }

    /// <summary>
    /// 语音库释放
    /// </summary>
    public static void SpeexDispose()
    {
        try
        {
            decoder_dispose();
            encoder_dispose();
        }
        catch
        {

        }
    }

    /// <summary>
    /// 语音库编码
    /// </summary>
    public static byte[] SpeexEncode(float[] sourceData)
    {

        short[] pcmShort = new short[sourceData.Length];
        for (int i = 0; i < sourceData.Length; i++)
        {
            // Floats in the range -1..1 become 16-bit samples; 0.5 gives 16383 after truncation.
            pcmShort[i] = (short)(sourceData[i] * 32767);
        }
        byte[] speexByte = new byte[32767];
        int retInt = encoder_encode(pcmShort, sourceData.Length, speexByte, 32767);
        // Keeps only the retInt bytes the encoder wrote into the 32767-byte buffer.
        speexByte = speexByte.Skip(0).Take(retInt).ToArray();
        return speexByte;



    }

    /// <summary>
    /// 语音库解码
    /// </summary>
    public static float[] SpeexDecode(byte[] sourceData, int voiceTime)
    {
        //采样 * 时间 一秒*采样率 决定解压缩内存大小
        short[] bufferShort = new short[SAMPLE * voiceTime];
        // The buffer holds SAMPLE*voiceTime samples, so 3 s gives 24000; only the retInt samples
        // actually decoded are converted back, by dividing by 32767.
        int retInt = decoder_decode(sourceData, sourceData.Length, bufferShort, bufferShort.Length);
        float[] bufferFloat = new float[retInt];
        for (int i = 0; i < retInt; i++)
        {
            bufferFloat[i] = ((float)(bufferShort[i])) / 32767;
        }
        return bufferFloat;
    }

}
