/*
 * Adds a header to a file and strips it again. The header is the file name XORed, character by
 * character, with Key repeating, then encoded as UTF-8. SaveEncryption puts the header in front of
 * the file unless the file already starts with it. LoadEncryption drops as many leading bytes as
 * the header for the current name has, without checking them. Because the header comes from the
 * name, files must keep the name they had when saved.
 */
using LuaFramework;
using System.IO;
using System.Text;
using System.Linq;

public class EncryptionFile {

    static string Key = "YOUR_FILE_KEY";
    
    /// <summary>
    /// 在文件开头加上由文件名生成的加密头
    /// </summary>
    /// <param name="filepath">文件路径</param>
    public static void SaveEncryption(string filepath)
    {
        if (!File.Exists(filepath))
        {
            Util.Log("(EncryptionFile)文件不存在：" + filepath); 
            return;
        }
        FileInfo info = new FileInfo(filepath);
        byte[] content = Encoding.UTF8.GetBytes(TextEncrypt(info.Name, Key));
        byte[] file = File.ReadAllBytes(filepath);

        int contentLength = content.Length;
        int fileLength = file.Length;

        //防止二次加密
        if(contentLength < fileLength)
        {
            // The check runs only when the file is longer than the header; a file exactly as long
            // as its header gets the header added again.
            byte[] temp = new byte[contentLength];
            System.Array.Copy(file, 0, temp, 0, contentLength);
            if (temp.SequenceEqual(content))
            {
                Util.Log("已经加过密：" + filepath);
                return;
            }
        }
        
        byte[] newFile = content.Concat(file).ToArray();

        File.WriteAllBytes(filepath, newFile);
    }

    public static byte[] LoadEncryption(string filepath)
    {
        if (!File.Exists(filepath))
        {
            Util.Log("(EncryptionFile)文件不存在：" + filepath);
            return null;
        }
        FileInfo info = new FileInfo(filepath);
        byte[] content = Encoding.UTF8.GetBytes(TextEncrypt(info.Name, Key));

        byte[] file = File.ReadAllBytes(filepath);
        // Assumes the header is present. A file shorter than the header gives a negative length,
        // and the array allocation throws.
        int length = file.Length - content.Length;

        byte[] newFile = new byte[length];
        System.Buffer.BlockCopy(file, content.Length, newFile, 0, length); 
        return newFile;
    }

    /// <summary>
    /// 文本加密
    /// </summary>
    /// <param name="content"></param>
    /// <returns></returns>
    private static string TextEncrypt(string content,string secretKey)
    {
        char[] words = content.ToCharArray();
        char[] keys = secretKey.ToCharArray();

        for (int i = 0; i < words.Length; i++)
        {
            // A 5-character name gives 5 XORed characters, whose UTF-8 form can be longer than 5
            // bytes if a result is above 0x7F. XOR with the same key undoes itself, so TextDecrypt
            // reverses this.
            words[i] = (char)(words[i] ^ keys[i % keys.Length]);
        }
        return new string(words);
    }

    /// <summary>
    /// 文本解密
    /// </summary>
    /// <param name="content"></param>
    /// <returns></returns>
    private static string TextDecrypt(string content,string secretKey)
    {
        char[] words = content.ToCharArray();
        char[] keys = secretKey.ToCharArray();

        for (int i = 0; i < words.Length; i++)
        {
            words[i] = (char)(words[i] ^ keys[i % keys.Length]);
        }
        return new string(words);
    }
}
