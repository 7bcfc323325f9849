/*
 * Samples the old pixels into an array of the new size, then resizes the texture and writes the
 * array back, so the pixels are read before Resize.
 */
using UnityEngine;

/// <summary>
/// Resizes a texture in place (it must be readable): Bilinear blends the four nearest source pixels of each new pixel.
/// </summary>
public static class TextureScale
{
    public static void Bilinear(Texture2D texture, int newWidth, int newHeight)
    {
        Color[] source = texture.GetPixels();
        int width = texture.width;
        int height = texture.height;
        Color[] scaled = new Color[newWidth * newHeight];
        // Lines up the edge columns of both sizes: width 4 to 7 gives 3/6 = 0.5, so x = 3 samples
        // columns 1 and 2 at fraction 0.5, and a single new column samples column 0 only.
        float ratioX = newWidth > 1 ? (float)(width - 1) / (newWidth - 1) : 0f;
        float ratioY = newHeight > 1 ? (float)(height - 1) / (newHeight - 1) : 0f;
        for (int y = 0; y < newHeight; y++)
        {
            float sourceY = y * ratioY;
            int y0 = Mathf.Min((int)sourceY, height - 1);
            // On the last row or column the neighbour is clamped to the same pixel, so the indexes
            // stay in range.
            int y1 = Mathf.Min(y0 + 1, height - 1);
            float fractionY = sourceY - y0;
            for (int x = 0; x < newWidth; x++)
            {
                float sourceX = x * ratioX;
                int x0 = Mathf.Min((int)sourceX, width - 1);
                int x1 = Mathf.Min(x0 + 1, width - 1);
                float fractionX = sourceX - x0;
                Color bottom = Color.LerpUnclamped(source[y0 * width + x0], source[y0 * width + x1], fractionX);
                Color top = Color.LerpUnclamped(source[y1 * width + x0], source[y1 * width + x1], fractionX);
                scaled[y * newWidth + x] = Color.LerpUnclamped(bottom, top, fractionY);
            }
        }
        texture.Resize(newWidth, newHeight);
        texture.SetPixels(scaled);
        texture.Apply();
    }
}
