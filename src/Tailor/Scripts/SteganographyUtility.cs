using System;
using UnityEngine;

namespace Steganography
{
    /// <summary>
    /// Hides data in the least significant bits of a texture's red, green and blue channels,
    /// its length (four bytes) first, so that it survives a PNG round trip.
    /// </summary>
    public static class SteganographyUtility
    {
        public static void EncodeSteganography(Texture2D texture, byte[] data)
        {
            byte[] message = new byte[4 + data.Length];
            BitConverter.GetBytes(data.Length).CopyTo(message, 0);
            data.CopyTo(message, 4);

            Color32[] pixels = texture.GetPixels32();
            for (int i = 0; i < message.Length * 8; i++)
            {
                byte bit = (byte)((message[i / 8] >> (i % 8)) & 1);
                ref Color32 pixel = ref pixels[i / 3];
                switch (i % 3)
                {
                    case 0: pixel.r = (byte)((pixel.r & ~1) | bit); break;
                    case 1: pixel.g = (byte)((pixel.g & ~1) | bit); break;
                    default: pixel.b = (byte)((pixel.b & ~1) | bit); break;
                }
            }
            texture.SetPixels32(pixels);
            texture.Apply();
        }

        /// <summary>The data hidden in the texture, or an empty array where it holds none.</summary>
        public static byte[] DecodeSteganography(Texture2D texture)
        {
            Color32[] pixels = texture.GetPixels32();
            int capacity = pixels.Length * 3 / 8 - 4;
            if (capacity <= 0)
            {
                return new byte[0];
            }

            int length = BitConverter.ToInt32(ReadBytes(pixels, 0, 4), 0);
            if (length <= 0 || length > capacity)
            {
                return new byte[0];
            }

            return ReadBytes(pixels, 4, length);
        }

        private static byte[] ReadBytes(Color32[] pixels, int offset, int count)
        {
            byte[] bytes = new byte[count];
            for (int i = 0; i < count * 8; i++)
            {
                int bitIndex = offset * 8 + i;
                Color32 pixel = pixels[bitIndex / 3];
                int channel = bitIndex % 3 == 0 ? pixel.r : bitIndex % 3 == 1 ? pixel.g : pixel.b;
                bytes[i / 8] |= (byte)((channel & 1) << (i % 8));
            }
            return bytes;
        }
    }
}
