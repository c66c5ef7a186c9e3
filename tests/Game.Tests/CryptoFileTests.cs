/*
 * Tests for the file encryption helpers in Util and EncryptionFile, each starting with Scene.Reset
 * and writing under Application.persistentDataPath. They save known JSON, read the raw bytes back
 * to check what lands on disk, then check that the load calls return the original. The missing and
 * damaged cases expect an empty string or null, with a log line, instead of an exception.
 */
using System.IO;
using System.Linq;
using System.Text;
using LuaFramework;
using UnityEngine;
using Xunit;

/// <summary>Encrypted files: XXTeaFile through Util (and the account file), EncryptionFile's name header.</summary>
public class CryptoFileTests
{
    /// <summary>
    /// Holds a password so the on-disk check has a plain string to search for.
    /// </summary>
    const string Content = "{\"account\":\"玩家7\",\"pwd\":\"s3cret\"}";

    [Fact]
    public void XXTeaFileGivesTheContentBackAndKeepsItOffTheDisk()
    {
        Scene.Reset();
        string path = Path.Combine(Application.persistentDataPath, "UserData", "acc.dat");
        Util.SaveFileByXXTea(path, Content);
        byte[] disk = File.ReadAllBytes(path);
        // The first nine bytes are expected to spell the marker EncryptXX.
        Assert.Equal("EncryptXX", Encoding.UTF8.GetString(disk, 0, 9));
        Assert.DoesNotContain("s3cret", Encoding.UTF8.GetString(disk));
        Assert.Equal(Content, Util.LoadFileByXXTea(path));

        string account = Path.Combine(Application.persistentDataPath, "account.dat");
        Util.SaveAccount(account, Content, true);
        Assert.Equal(Content, Util.LoadAccount(account, true));
    }

    [Fact]
    public void XXTeaFileReadsEmptyForAMissingOrDamagedFile()
    {
        Scene.Reset();
        string path = Path.Combine(Application.persistentDataPath, "acc.dat");
        Assert.Equal("", Util.LoadFileByXXTea(path));
        Util.SaveFileByXXTea(path, Content);
        byte[] disk = File.ReadAllBytes(path);
        // Cutting the last three bytes damages the file. The load must then return empty and log
        // the read error with the path.
        File.WriteAllBytes(path, disk.Take(disk.Length - 3).ToArray());
        Assert.Equal("", Util.LoadFileByXXTea(path));
        Assert.Contains(FrameDriver.Logs, l => l.Contains("read " + path + " error"));
    }

    [Fact]
    public void EncryptionFileAddsItsNameHeaderOnceAndLoadStripsIt()
    {
        Scene.Reset();
        string path = Path.Combine(Application.persistentDataPath, "voice.bytes");
        byte[] plain = Encoding.UTF8.GetBytes(Content);
        File.WriteAllBytes(path, plain);
        EncryptionFile.SaveEncryption(path);
        byte[] once = File.ReadAllBytes(path);
        // The file grows by exactly the length of the file name, 11 bytes for voice.bytes, and its
        // leading bytes no longer match the plain text.
        Assert.Equal(plain.Length + "voice.bytes".Length, once.Length);
        Assert.False(once.Take(plain.Length).SequenceEqual(plain));
        // A second save must leave the bytes unchanged, so an already-encrypted file is not
        // encrypted twice.
        EncryptionFile.SaveEncryption(path);
        Assert.Equal(once, File.ReadAllBytes(path));
        Assert.Equal(plain, EncryptionFile.LoadEncryption(path));
        Assert.Null(EncryptionFile.LoadEncryption(path + ".missing"));
    }
}
