// LpServer, stand-in for the partner's servers: the blank 1x1 PNG served for every image url.
using System.Buffers.Binary;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace LpServer
{
    public static class Png
    {
        public static readonly byte[] Blank = Make();

        private static byte[] Make()
        {
            MemoryStream png = new MemoryStream(), pixels = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            Chunk(png, "IHDR", new byte[] { 0, 0, 0, 1, 0, 0, 0, 1, 8, 0, 0, 0, 0 });
            using (ZLibStream z = new ZLibStream(pixels, CompressionLevel.Optimal, true))
                z.Write(new byte[] { 0, 255 });
            Chunk(png, "IDAT", pixels.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void Chunk(MemoryStream png, string type, byte[] data)
        {
            byte[] number = new byte[4];
            BinaryPrimitives.WriteInt32BigEndian(number, data.Length);
            png.Write(number);
            long start = png.Position;
            png.Write(Encoding.ASCII.GetBytes(type));
            png.Write(data);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in png.ToArray()[(int)start..])
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                    crc = (crc >> 1) ^ ((crc & 1) != 0 ? 0xEDB88320 : 0);
            }
            BinaryPrimitives.WriteUInt32BigEndian(number, ~crc);
            png.Write(number);
        }
    }
}
