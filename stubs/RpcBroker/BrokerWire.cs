// Stand-in for the RPC broker client library: the wire format it shares with the server
// stand-in (stubs/RpcBrokerServer). Written by this project from its callers; it is not the
// real broker's protocol. A message is a 4-byte big-endian length and that many UTF-8 bytes;
// its fields are separated by FS (0x1C).
using System;
using System.IO;
using System.Text;

namespace Evtedor.RemoteProcedureCall
{
    public static class BrokerWire
    {
        public const char FieldSeparator = '\u001C';

        public static void Write(Stream stream, params string[] fields)
        {
            byte[] body = Encoding.UTF8.GetBytes(string.Join(FieldSeparator.ToString(), fields));
            byte[] length = BitConverter.GetBytes(body.Length);
            if (BitConverter.IsLittleEndian) Array.Reverse(length);
            stream.Write(length, 0, 4);
            stream.Write(body, 0, body.Length);
            stream.Flush();
        }

        /// <summary>Reads one message; null when the other side has closed.</summary>
        public static string[] Read(Stream stream)
        {
            byte[] length = ReadExactly(stream, 4);
            if (length == null) return null;
            if (BitConverter.IsLittleEndian) Array.Reverse(length);
            byte[] body = ReadExactly(stream, BitConverter.ToInt32(length, 0));
            if (body == null) return null;
            return Encoding.UTF8.GetString(body).Split(FieldSeparator);
        }

        private static byte[] ReadExactly(Stream stream, int count)
        {
            byte[] buffer = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(buffer, read, count - read);
                if (n == 0) return null;
                read += n;
            }
            return buffer;
        }
    }
}
