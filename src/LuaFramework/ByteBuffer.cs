/*
 * Collects values in an in-memory stream through one writer; ToBytes flushes that writer and
 * copies out everything written so far, and further writes can follow.
 */
using System.IO;

namespace LuaFramework
{
    /// <summary>
    /// Builds a message header in the byte order SocketClient's BinaryReader reads (little-endian).
    /// </summary>
    public class ByteBuffer
    {
        MemoryStream stream = new MemoryStream();
        BinaryWriter writer;

        public ByteBuffer()
        {
            writer = new BinaryWriter(stream);
        }

        public void WriteByte(byte v)
        {
            writer.Write(v);
        }

        public void WriteShort(ushort v)
        {
            // Two bytes, low byte first: 0x0102 is written as 02 01.
            writer.Write(v);
        }

        public void WriteInt(int v)
        {
            writer.Write(v);
        }

        public byte[] ToBytes()
        {
            writer.Flush();
            // ToArray copies the whole stream, whatever its position.
            return stream.ToArray();
        }
    }
}
