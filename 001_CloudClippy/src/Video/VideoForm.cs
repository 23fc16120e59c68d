using System.Windows;
using System.Windows.Media;

namespace CloudClippy.Video
{
    /// <summary>
    /// The window of the welcome video. The video itself is missing: the window stays blank.
    /// </summary>
    public class VideoForm : Window
    {
        public VideoForm()
        {
            Title = C.L.ShowVideo;
            Width = 640;
            Height = 480;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Background = Brushes.Black;
        }
    }
}
