// Stand-in for Unity's Texture2D and Sprite: pixels held in memory, with PNG and JPEG decoding by
// StbImageSharp and JPEG encoding by StbImageWriteSharp. Row 0 is the bottom row, as in Unity.
using System;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public class Texture2D : Object
    {
        private Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            this.pixels = new Color[width * height];
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height)
        {
        }

        public int width { get; private set; }

        public int height { get; private set; }

        public Color GetPixel(int x, int y)
        {
            return this.pixels[y * this.width + x];
        }

        public void SetPixel(int x, int y, Color color)
        {
            this.pixels[y * this.width + x] = color;
        }

        /// <summary>
        /// There is no graphics card to upload the pixels to.
        /// </summary>
        public void Apply()
        {
        }

        /// <summary>
        /// Takes the size and pixels of a PNG or JPEG picture; false, with the texture left as it
        /// was, when the data is no picture.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            ImageResult image;
            try
            {
                image = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            }
            catch (Exception)
            {
                return false;
            }
            this.width = image.Width;
            this.height = image.Height;
            this.pixels = new Color[this.width * this.height];
            for (int i = 0; i < this.pixels.Length; i++)
            {
                int at = (this.ByteRow(i) + i % this.width) * 4;
                this.pixels[i] = new Color(image.Data[at] / 255f, image.Data[at + 1] / 255f, image.Data[at + 2] / 255f, image.Data[at + 3] / 255f);
            }
            return true;
        }

        public byte[] EncodeToJPG()
        {
            byte[] data = new byte[this.pixels.Length * 4];
            for (int i = 0; i < this.pixels.Length; i++)
            {
                Color color = this.pixels[i];
                int at = (this.ByteRow(i) + i % this.width) * 4;
                data[at] = ToByte(color.r);
                data[at + 1] = ToByte(color.g);
                data[at + 2] = ToByte(color.b);
                data[at + 3] = ToByte(color.a);
            }
            using (MemoryStream stream = new MemoryStream())
            {
                new ImageWriter().WriteJpg(data, this.width, this.height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream, 75);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Files keep the top row first: the offset, in pixels, of the file row of pixel i.
        /// </summary>
        private int ByteRow(int i)
        {
            return (this.height - 1 - i / this.width) * this.width;
        }

        private static byte ToByte(float value)
        {
            return (byte)Math.Round(Math.Clamp(value, 0f, 1f) * 255);
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect };
        }
    }
}
