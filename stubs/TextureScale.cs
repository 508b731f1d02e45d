// Working replacement for the community TextureScale script: nearest-neighbour resize of a texture
// in place.
using UnityEngine;

public class TextureScale
{
    public static void Point(Texture2D tex, int newWidth, int newHeight)
    {
        Color[] source = tex.GetPixels();
        int w = tex.width;
        int h = tex.height;
        Color[] result = new Color[newWidth * newHeight];
        for (int y = 0; y < newHeight; y++)
        {
            int sy = y * h / newHeight;
            for (int x = 0; x < newWidth; x++)
                result[y * newWidth + x] = source[sy * w + x * w / newWidth];
        }
        tex.Resize(newWidth, newHeight);
        tex.SetPixels(result);
        tex.Apply();
    }
}
