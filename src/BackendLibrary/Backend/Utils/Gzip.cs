/*
 * Gzip helpers. IsGzipped checks the format's two leading magic bytes, 0x1F 0x8B, so an array
 * shorter than two bytes never counts as gzipped. Decompress inflates the whole array in memory.
 */
using System.IO;
using System.IO.Compression;

namespace BackendLibrary.Backend.Utils
{
    public static class Gzip
    {
        public static bool IsGzipped(byte[] data)
        {
            return data.Length > 1 && data[0] == 0x1F && data[1] == 0x8B;
        }

        public static byte[] Decompress(byte[] data)
        {
            MemoryStream output = new MemoryStream();
            using (GZipStream gzip = new GZipStream(new MemoryStream(data), CompressionMode.Decompress))
            {
                gzip.CopyTo(output);
            }
            return output.ToArray();
        }
    }
}
