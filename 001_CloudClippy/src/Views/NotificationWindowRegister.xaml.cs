/*
 * Code-behind for a notification window that comes to the front when created and closes when its
 * button is clicked.
 */
#region using

using System.Windows;
using System.Windows.Media.Animation;
using CloudClippy.Properties;

#endregion

namespace CloudClippy.Views
{
  /// <summary>
  /// Interaction logic for NotificationWindowRegister.xaml
  /// </summary>
  public partial class NotificationWindowRegister
  {
    public NotificationWindowRegister()
    {
      InitializeComponent();

      Activate();
      // Switching Topmost on and then off raises the window above others without keeping it pinned
      // there.
      Topmost = true;
      Topmost = false;
    }

    private void Button_Click(object sender, RoutedEventArgs e)
    {
      Close();
    }
  }
}
