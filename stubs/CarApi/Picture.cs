// Stand-in for the image hosts: a small PNG whose colour is computed from the address asked for.
using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;

namespace CarApi
{
    public static class Picture
    {
        public static byte[] Png(string address, int width = 16, int height = 12)
        {
            byte[] colour = MD5.HashData(Encoding.UTF8.GetBytes(address));
            var rows = new byte[height * (width * 3 + 1)];
            for (int i = 0; i < rows.Length; i++)
            {
                int x = i % (width * 3 + 1);
                rows[i] = x == 0 ? (byte)0 : colour[(x - 1) % 3];
            }
            var pixels = new MemoryStream();
            using (var z = new ZLibStream(pixels, CompressionLevel.Optimal, true))
            {
                z.Write(rows, 0, rows.Length);
            }
            var header = new byte[13];
            WriteInt(header, 0, width);
            WriteInt(header, 4, height);
            header[8] = 8;
            header[9] = 2;
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", pixels.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void Chunk(Stream png, string type, byte[] data)
        {
            var body = new byte[4 + data.Length];
            Encoding.ASCII.GetBytes(type).CopyTo(body, 0);
            data.CopyTo(body, 4);
            var number = new byte[4];
            WriteInt(number, 0, data.Length);
            png.Write(number);
            png.Write(body);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc >> 1) ^ (0xEDB88320 & (0u - (crc & 1)));
                }
            }
            WriteInt(number, 0, (int)~crc);
            png.Write(number);
        }

        private static void WriteInt(byte[] buffer, int offset, int value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }
    }
}
