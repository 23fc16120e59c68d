/*
 * Code-behind for a notification window whose constructor only builds the XAML and brings it
 * forward.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;




using CloudClippy.ViewModel;
using CloudClippy.Model;

using System.Net.NetworkInformation;

using System.Windows.Interop;

namespace CloudClippy.Views
{
    public partial class NotificationWindowProtect : Window
    {
        public NotificationWindowProtect()
        {
            InitializeComponent();

            this.Activate();
            // Switching Topmost on then off raises the window above others once without keeping it
            // on top.
            this.Topmost = true;
            this.Topmost = false;
        }
    }
}
