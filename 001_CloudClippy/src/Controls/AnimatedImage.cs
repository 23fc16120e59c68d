using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Bitmap = System.Drawing.Bitmap;

namespace CloudClippy.Controls
{
    /// <summary>
    /// An image that plays the frames of a GIF.
    /// </summary>
    public class AnimatedImage : Image
    {
        /// <summary>
        /// Every frame is shown for a fixed 100 ms, whatever delays the GIF itself holds.
        /// </summary>
        private readonly DispatcherTimer timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(100) };
        private readonly List<BitmapSource> frames = new List<BitmapSource>();
        private int frameIndex;

        public AnimatedImage()
        {
            timer.Tick += delegate
            {
                // Wraps around: with 3 frames the index runs 0, 1, 2, 0.
                frameIndex = (frameIndex + 1) % frames.Count;
                Source = frames[frameIndex];
            };
        }

        public bool IsAnimating
        {
            get { return timer.IsEnabled; }
        }

        public void LoadSmile(Bitmap bitmap)
        {
            frames.Clear();
            // Only the first frame dimension is used to count and select frames.
            var dimension = new FrameDimension(bitmap.FrameDimensionsList[0]);
            for (int i = 0; i < bitmap.GetFrameCount(dimension); i++)
            {
                bitmap.SelectActiveFrame(dimension, i);
                var stream = new MemoryStream();
                // Each frame is saved as PNG so that WPF can decode it. OnLoad reads the pixels at
                // creation, before the next frame is selected.
                bitmap.Save(stream, ImageFormat.Png);
                stream.Position = 0;
                frames.Add(BitmapFrame.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad));
            }
            frameIndex = 0;
            Source = frames[0];
        }

        public void StartAnimate()
        {
            // Without frames a tick would divide by zero, so the timer is not started.
            if (frames.Count > 0)
                timer.Start();
        }

        public void StopAnimate()
        {
            timer.Stop();
        }
    }
}
