// Replacement for the XXTEA encryption helper: the XXTEA block cipher (Wheeler & Needham), with the byte length appended as a last word.
using System;

public static class XXTEA
{
    private const uint Delta = 0x9E3779B9;

    public static byte[] Encrypt(byte[] data, byte[] key)
    {
        if (data == null || data.Length == 0)
        {
            return data;
        }
        uint[] v = ToWords(data, true);
        EncryptWords(v, ToWords(FixKey(key), false));
        return ToBytes(v, false);
    }

    /// <summary>Returns null when the data is not a whole ciphertext of this format.</summary>
    public static byte[] Decrypt(byte[] data, byte[] key)
    {
        if (data == null || data.Length == 0)
        {
            return data;
        }
        if (data.Length % 4 != 0 || data.Length < 8)
        {
            return null;
        }
        uint[] v = ToWords(data, false);
        DecryptWords(v, ToWords(FixKey(key), false));
        return ToBytes(v, true);
    }

    private static uint Mix(uint sum, uint y, uint z, int p, uint e, uint[] k)
    {
        return (((z >> 5) ^ (y << 2)) + ((y >> 3) ^ (z << 4))) ^ ((sum ^ y) + (k[(p & 3) ^ (int)e] ^ z));
    }

    private static void EncryptWords(uint[] v, uint[] k)
    {
        int n = v.Length;
        uint z = v[n - 1];
        uint y;
        uint sum = 0;
        int rounds = 6 + 52 / n;
        while (rounds-- > 0)
        {
            sum += Delta;
            uint e = (sum >> 2) & 3;
            int p;
            for (p = 0; p < n - 1; p++)
            {
                y = v[p + 1];
                z = v[p] += Mix(sum, y, z, p, e, k);
            }
            y = v[0];
            z = v[n - 1] += Mix(sum, y, z, p, e, k);
        }
    }

    private static void DecryptWords(uint[] v, uint[] k)
    {
        int n = v.Length;
        uint y = v[0];
        uint z;
        int rounds = 6 + 52 / n;
        uint sum = (uint)rounds * Delta;
        while (sum != 0)
        {
            uint e = (sum >> 2) & 3;
            int p;
            for (p = n - 1; p > 0; p--)
            {
                z = v[p - 1];
                y = v[p] -= Mix(sum, y, z, p, e, k);
            }
            z = v[n - 1];
            y = v[0] -= Mix(sum, y, z, p, e, k);
            sum -= Delta;
        }
    }

    private static byte[] FixKey(byte[] key)
    {
        byte[] fixedKey = new byte[16];
        if (key != null)
        {
            Array.Copy(key, fixedKey, Math.Min(16, key.Length));
        }
        return fixedKey;
    }

    private static uint[] ToWords(byte[] data, bool appendLength)
    {
        int count = (data.Length + 3) / 4;
        uint[] words = new uint[appendLength ? count + 1 : count];
        for (int i = 0; i < data.Length; i++)
        {
            words[i >> 2] |= (uint)data[i] << ((i & 3) << 3);
        }
        if (appendLength)
        {
            words[count] = (uint)data.Length;
        }
        return words;
    }

    private static byte[] ToBytes(uint[] words, bool lengthAppended)
    {
        long length = (long)words.Length * 4;
        if (lengthAppended)
        {
            long stored = words[words.Length - 1];
            length -= 4;
            if (stored < length - 3 || stored > length)
            {
                return null;
            }
            length = stored;
        }
        byte[] bytes = new byte[length];
        for (int i = 0; i < length; i++)
        {
            bytes[i] = (byte)(words[i >> 2] >> ((i & 3) << 3));
        }
        return bytes;
    }
}
