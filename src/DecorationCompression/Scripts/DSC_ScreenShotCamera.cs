/*
 * Captures what the attached camera sees into textures kept in a list used as a stack whose top is
 * index 0, and measures how many pixels differ between two captures. PushScreenImage renders the
 * camera into a temporary render texture and copies it into a new RGB24 texture, and
 * PopScreenImage takes the top one back off. A comparison first checks that both images are
 * non-null and the same size, then walks both pixel arrays in step, counting pixels whose RGB
 * values are not exactly equal. Context-menu entries let the stack be filled and compared from the
 * editor.
 */
using System;
using System.Collections.Generic;

namespace DecorationCompression
{
    using UnityEngine;

    public class DSC_ScreenShotCamera : MonoBehaviour
    {
        /// <summary>
        /// Index 0 is the most recent capture, so reading [0] and [1] compares the newest image
        /// with the one pushed before it.
        /// </summary>
        public List<Texture2D> capturedScreenImagesStack = new List<Texture2D>();

        private Camera screenShotCamera;

        /// <summary>
        /// Looks up the Camera on this object once and caches it.
        /// </summary>
        private Camera ScreenShotCamera
        {
            get
            {
                if (screenShotCamera == null)
                {
                    screenShotCamera = GetComponent<Camera>();
                }
                return screenShotCamera;
            }
        }

        public void ClearStack()
        {
            capturedScreenImagesStack.Clear();
        }

        public int GetDifferentPixelCount(Texture2D firstImage, Texture2D secondImage)
        {
            try
            {
                // Throws for a null image or a width or height mismatch, so no count is returned
                // for images of different size.
                Texture2DComparableCheck(firstImage, secondImage);
            }
            catch
            {
                throw;
            }

            // Adds 1 for each position whose RGB differs; e.g. two 2×2 images that differ only in
            // one pixel's red channel give 1. Alpha is not compared.
            return AggregateTwo(firstImage.GetPixels(), secondImage.GetPixels(),
                (acc, first, second) => acc += (AreColorsEqual(first, second) ? 0 : 1), 0);
        }

        public float GetDifferentPixelPercentage(Texture2D firstImage, Texture2D secondImage)
        {
            try
            {
                // Returns a fraction from 0 to 1, not a percentage: 500 differing pixels in a
                // 100×100 image give 0.05.
                return (float)GetDifferentPixelCount(firstImage, secondImage) / (firstImage.width * firstImage.height);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public Texture2D PopScreenImage()
        {
            if (capturedScreenImagesStack.Count == 0)
            {
                // An empty stack yields null, which the comparison methods reject with an
                // exception.
                return null;
            }

            var img = capturedScreenImagesStack[0];
            capturedScreenImagesStack.RemoveAt(0);
            return img;
        }

        [ContextMenu("Different Pixel Count")]
        public void PrintTopCapturedScreenImagesPixelDifferenceCount()
        {
            if (capturedScreenImagesStack.Count < 2)
            {
                Debug.LogError("You need 2 textures in stack to get pixel difference count");
            }

            // Pops the two newest captures, so both leave the stack once the count is computed.
            Debug.Log("Different Pixel Count: " + GetDifferentPixelCount(PopScreenImage(), PopScreenImage()));
        }

        [ContextMenu("Different Pixel Percentage")]
        public void PrintTopCapturedScreenImagesPixelPercentage()
        {
            if (capturedScreenImagesStack.Count < 2)
            {
                Debug.LogError("You need 2 textures in stack to get pixel difference percentage");
            }

            Debug.Log("Different Pixel Percentage: " +
                      GetDifferentPixelPercentage(PopScreenImage(), PopScreenImage()));
        }

        [ContextMenu("Push Screen Image")]
        public void PushScreenImage()
        {
            capturedScreenImagesStack.Insert(0, CaputeScreenAsTexture2D());
        }

        /// <summary>
        /// Method wraps the two collections up to the shorter and aggregates their
        /// items together using the delegate.
        /// </summary>
        private T1 AggregateTwo<T1, T2>(IEnumerable<T2> first, IEnumerable<T2> second, Func<T1, T2, T2, T1> aggregator,
            T1 initialAccumulator = default(T1))
        {
            using (var e1 = first.GetEnumerator())
            using (var e2 = second.GetEnumerator())
            {
                // Because && short-circuits, the second enumerator advances only when the first
                // had an item, and iteration stops at the shorter sequence.
                while (e1.MoveNext() && e2.MoveNext())
                {
                    initialAccumulator = aggregator(initialAccumulator, e1.Current, e2.Current);
                }
            }
            return initialAccumulator;
        }

        private bool AreColorsEqual(Color color1, Color color2)
        {
            // Exact float equality per channel, with no tolerance.
            return (color1.r == color2.r && color1.g == color2.g && color1.b == color2.b);
        }

        private Texture2D CaputeScreenAsTexture2D()
        {
            // The render texture has the screen's size and a 24-bit depth buffer; the copy target
            // is RGB24 without mipmaps.
            var rTex = new RenderTexture(Screen.width, Screen.height, 24);
            var texture2D = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);

            // The camera renders into the render texture once and is then set back to draw to the
            // screen; ReadPixels copies from RenderTexture.active, so that is set around the read
            // and cleared before the render texture is destroyed.
            ScreenShotCamera.targetTexture = rTex;
            ScreenShotCamera.Render();
            ScreenShotCamera.targetTexture = null;
            RenderTexture.active = rTex;
            texture2D.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            RenderTexture.active = null;
            Destroy(rTex);

            return texture2D;
        }

        private float EulerDistance(Color color1, Color color2)
        {
            // Straight-line distance between the two colours' RGB components taken as 3D points.
            return Vector3.Distance(new Vector3(color1.r, color1.g, color1.b), new Vector3(color2.r, color2.g, color2.b));
        }

        private float ManhattanDistance(Color color1, Color color2)
        {
            // Sum of absolute RGB differences, e.g. (1,0,0) against (0,0.5,0) gives 1.5.
            return Mathf.Abs(color1.r - color2.r) + Mathf.Abs(color1.g - color2.g) + Mathf.Abs(color1.b - color2.b);
        }

        [ContextMenu("Test")]
        private void Test()
        {
            // Logs the pixel at (150,150) from two captures, moves this object to local position
            // (0,2,0), then logs the same pixel from two more captures.
            Debug.Log(CaputeScreenAsTexture2D().GetPixel(150, 150).ToString());
            Debug.Log(CaputeScreenAsTexture2D().GetPixel(150, 150).ToString());

            transform.localPosition = Vector3.up * 2;

            Debug.Log(CaputeScreenAsTexture2D().GetPixel(150, 150).ToString());
            Debug.Log(CaputeScreenAsTexture2D().GetPixel(150, 150).ToString());
        }

        private void Texture2DComparableCheck(Texture2D firstImage, Texture2D secondImage)
        {
            if (firstImage == null || secondImage == null)
            {
                throw new Exception("One of the image is null");
            }

            if (firstImage.width != secondImage.width)
            {
                throw new Exception("Widths doesn't match");
            }

            if (firstImage.height != secondImage.height)
            {
                throw new Exception("Heights doesn't match");
            }
        }
    }
}
