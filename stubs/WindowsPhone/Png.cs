// Small working replacement of the outside PNG encoder the app used (Telerik.Windows.Controls.PngEncoder):
// PNGWriter.WritePNG writes a valid PNG (RGBA, 8 bits) of a WriteableBitmap's pixels.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Windows.Media.Imaging;

namespace Telerik.Windows.Controls.PngEncoder
{
    public static class PNGWriter
    {
        private static readonly uint[] CrcTable = MakeCrcTable();

        public static void WritePNG(WriteableBitmap bitmap, Stream stream)
        {
            stream.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var header = new MemoryStream();
            WriteInt(header, (uint)bitmap.PixelWidth);
            WriteInt(header, (uint)bitmap.PixelHeight);
            header.Write(new byte[] { 8, 6, 0, 0, 0 }, 0, 5);
            WriteChunk(stream, "IHDR", header.ToArray());
            var pixels = new MemoryStream();
            using (var zlib = new ZLibStream(pixels, CompressionLevel.Fastest, true))
            {
                for (var y = 0; y < bitmap.PixelHeight; y++)
                {
                    zlib.WriteByte(0);
                    for (var x = 0; x < bitmap.PixelWidth; x++)
                    {
                        var argb = bitmap.Pixels[y * bitmap.PixelWidth + x];
                        zlib.Write(new[] { (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb, (byte)(argb >> 24) }, 0, 4);
                    }
                }
            }
            WriteChunk(stream, "IDAT", pixels.ToArray());
            WriteChunk(stream, "IEND", new byte[0]);
        }

        private static void WriteChunk(Stream stream, string type, byte[] data)
        {
            var typed = new byte[4 + data.Length];
            Encoding.ASCII.GetBytes(type).CopyTo(typed, 0);
            data.CopyTo(typed, 4);
            WriteInt(stream, (uint)data.Length);
            stream.Write(typed, 0, typed.Length);
            var crc = 0xFFFFFFFFu;
            foreach (var b in typed) crc = CrcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            WriteInt(stream, crc ^ 0xFFFFFFFFu);
        }

        private static void WriteInt(Stream stream, uint value)
        {
            stream.Write(new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value }, 0, 4);
        }

        private static uint[] MakeCrcTable()
        {
            var table = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                var c = n;
                for (var k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                table[n] = c;
            }
            return table;
        }
    }
}
