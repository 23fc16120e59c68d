/*
 * Code-behind for a welcome notification that closes on its button and can play a video in a modal
 * form.
 */
using System.Windows;
using System.Windows.Ink;

using CloudClippy.Model;
using CloudClippy.ViewModel;

using CloudClippy.Video;

namespace CloudClippy.Views
{
    public partial class NotificationWindowWelcome : Window
    {
        public NotificationWindowWelcome()
        {
            InitializeComponent();
            this.Activate();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnShowVideo_Click(object sender, RoutedEventArgs e)
        {
            VideoForm vf = new VideoForm();
            // ShowDialog blocks until the video form is closed.
            vf.ShowDialog();
        }
    }
}
