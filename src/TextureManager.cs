using UnityEngine;
using System;
using System.IO;

/// <summary>
/// Operations that prepare a custom picture. Each returns a new texture and leaves the given one
/// as it was.
/// </summary>
public static class TextureManager
{
    /// <summary>
    /// Resamples the texture bilinearly to exactly width x height.
    /// </summary>
    public static Texture2D ScaleTexture(Texture2D source, int width, int height)
    {
        Texture2D result = new Texture2D(width, height, TextureFormat.ARGB32, false);

        for (int y = 0; y < height; y++)
        {
            // Pixel centres are mapped onto the source, held inside its edge pixels.
            float sourceY = Math.Clamp((y + 0.5f) * source.height / height - 0.5f, 0, source.height - 1);
            int y0 = (int)sourceY;
            int y1 = Math.Min(y0 + 1, source.height - 1);

            for (int x = 0; x < width; x++)
            {
                float sourceX = Math.Clamp((x + 0.5f) * source.width / width - 0.5f, 0, source.width - 1);
                int x0 = (int)sourceX;
                int x1 = Math.Min(x0 + 1, source.width - 1);

                Color bottom = Color.Lerp(source.GetPixel(x0, y0), source.GetPixel(x1, y0), sourceX - x0);
                Color top = Color.Lerp(source.GetPixel(x0, y1), source.GetPixel(x1, y1), sourceX - x0);
                result.SetPixel(x, y, Color.Lerp(bottom, top, sourceY - y0));
            }
        }

        result.Apply();
        return result;
    }

    /// <summary>
    /// Cuts width x height from the centre of the texture.
    /// </summary>
    public static Texture2D CropTexture(Texture2D source, int width, int height)
    {
        int left = (source.width - width) / 2;
        int bottom = (source.height - height) / 2;
        Texture2D result = new Texture2D(width, height, TextureFormat.ARGB32, false);

        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                result.SetPixel(x, y, source.GetPixel(left + x, bottom + y));
            }
        }

        result.Apply();
        return result;
    }

    /// <summary>
    /// Turns the texture by angle degrees about its centre, keeping its size. Corners turned out
    /// of the picture are left transparent.
    /// </summary>
    public static Texture2D RotateTexture(Texture2D source, float angle)
    {
        double radians = angle * Math.PI / 180;
        double cos = Math.Cos(radians);
        double sin = Math.Sin(radians);
        double centreX = (source.width - 1) / 2.0;
        double centreY = (source.height - 1) / 2.0;
        Texture2D result = new Texture2D(source.width, source.height, TextureFormat.ARGB32, false);

        for (int y = 0; y < source.height; y++)
        {
            for (int x = 0; x < source.width; x++)
            {
                // Each pixel takes the source pixel that the rotation brings to it.
                double dx = x - centreX;
                double dy = y - centreY;
                int sourceX = (int)Math.Round(centreX + dx * cos + dy * sin);
                int sourceY = (int)Math.Round(centreY - dx * sin + dy * cos);
                bool inside = sourceX >= 0 && sourceX < source.width && sourceY >= 0 && sourceY < source.height;
                result.SetPixel(x, y, inside ? source.GetPixel(sourceX, sourceY) : new Color(0, 0, 0, 0));
            }
        }

        result.Apply();
        return result;
    }

    /// <summary>
    /// Writes the texture as a JPEG to persistentDataPath/fileName.
    /// </summary>
    public static void SaveToFile(Texture2D texture, string fileName)
    {
        File.WriteAllBytes(string.Format("{0}/{1}", Application.persistentDataPath, fileName), texture.EncodeToJPG());
    }
}
