/*
 * Writes a string to disk encrypted with XXTEA behind a 16-byte header, and reads such files back.
 * The header is the UTF-8 marker text, then three flag bytes, then the payload length as four
 * bytes. LoadFileByXXTea skips the header without checking it and decrypts the rest with the same
 * key SaveFileByXXTea uses.
 */
using System;
using System.Text;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// 自主加密方式
/// </summary>
public class XXTeaFile
{
    /// <summary>
    /// Matches the header built in SaveFileByXXTea: 9 marker bytes, 3 flag bytes and 4 length
    /// bytes.
    /// </summary>
    static int s_nFileHeadLen = 16; 
    static string s_strKey = "PLACEHOLDER_XXTEA_KEY";
    static string s_strFileType = "EncryptXX";
    /// <summary>
    /// Copy errors are logged and swallowed, so the caller continues with whatever the target array
    /// held.
    /// </summary>
    public static void ByteCopy(byte[] Sdata, int Sindex, ref byte[] Tdata, int Tindex, int length)
    {
        try
        {
            System.Buffer.BlockCopy(Sdata, Sindex, Tdata, Tindex, length);
        }
        catch(Exception e)
        {
            LuaFramework.Util.LogError("ByteCopy:" + e.ToString());
        }      
    }

    public static string LoadFileByXXTea(string strName)
    {
        // A missing file yields an empty string, the same as a failed read or decrypt, so callers
        // cannot tell the cases apart.
        if (!File.Exists(strName)) return string.Empty;
        FileStream file = new FileStream(strName, FileMode.OpenOrCreate);
        byte[] bt = new byte[file.Length];
        int iSize = (int)file.Length - s_nFileHeadLen;
        byte[] bt2 = new byte[iSize];
        try
        {
            file.Read(bt, 0, bt.Length);
            file.Seek(0, SeekOrigin.Begin);

            ByteCopy(bt, s_nFileHeadLen, ref bt2, 0, iSize);
            byte[] byKey = Encoding.UTF8.GetBytes(s_strKey);
            // Everything after the header is decrypted as one block and read as UTF-8, matching
            // the encoding used when saving.
            string strDel = Encoding.UTF8.GetString(XXTEA.Decrypt(bt2, byKey));
            return strDel;
        }
        catch (Exception error)
        {
            LuaFramework.Util.LogError("read " + strName + " error:" + error.Message);
        }
        finally
        {
            if (file != null)
                file.Close();
        }

        return string.Empty;
    }

    public static void SaveFileByXXTea(string strName, string pData)
    {
        //判断目录是否存在
        string path = Path.GetDirectoryName(strName);
        if (Directory.Exists(path) == false)
            Directory.CreateDirectory(path);

        FileStream file = new FileStream(strName, FileMode.Create);
       
        byte[] encryptData = Encoding.UTF8.GetBytes(pData);
        byte[] encryptKey = Encoding.UTF8.GetBytes(s_strKey);
        byte[] finalStrm = XXTEA.Encrypt(encryptData, encryptKey);

        byte[] strArr = new byte[s_strFileType.Length];
        strArr = System.Text.Encoding.UTF8.GetBytes(s_strFileType);
        byte[] flag = new byte[3] { 0x00, 0xcc, 0xcc };
        byte[] leng = new byte[4];
        // BitConverter uses the machine's byte order, little-endian on common platforms, so a
        // 100-byte payload is recorded as 64 00 00 00.
        leng = BitConverter.GetBytes(finalStrm.Length);
        byte[] head = strArr.Concat(flag.Concat(leng)).ToArray();

        string jj = string.Empty;
        for (int i = 0; i < s_nFileHeadLen; ++i)
        {
            jj += head[i];
            jj += " ";
        }

        // The file is the header followed directly by the encrypted bytes; FileMode.Create above
        // replaces any existing file.
        byte[] result = head.Concat(finalStrm).ToArray();

        try
        {
            file.Write(result, 0, result.Length);
            file.Flush();
            file.Dispose();
            file.Close();
        }
        catch (Exception error)
        {
            LuaFramework.Util.LogError("read " + strName + " error:" + error.Message);
        }
        finally
        {
            if (file != null)
                file.Close();
        }
    }
}
