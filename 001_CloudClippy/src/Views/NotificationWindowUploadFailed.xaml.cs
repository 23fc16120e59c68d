/*
 * Shows an upload-failure notice. The constructor puts the failure reason into the "modelObject"
 * view model resource and keeps the account info, so that the hyperlink can open a
 * UserLimitOverview for that same account.
 */
#region using

using System.Windows;
using CloudClippy.ViewModel;
using CloudClippy.Model;

#endregion

namespace CloudClippy.Views
{
  /// <summary>
  /// Interaction logic for NotificationWindowUploadFailed.xaml
  /// </summary>
  public partial class NotificationWindowUploadFailed
  {
    private AccountInfo accountInfo;
    /// <summary>
    /// Looked up again on each access with FindResource, which throws if the resource is missing.
    /// It is only usable after InitializeComponent has loaded the XAML resources.
    /// </summary>
    private NotificationWindowUploadFailedViewModel modelObject { get { return (NotificationWindowUploadFailedViewModel)FindResource("modelObject"); } }

    #region constructor
        
    public NotificationWindowUploadFailed(string reason, AccountInfo accountInfo)
    {
      InitializeComponent();

      Activate();
      Topmost = true;
      Topmost = false;

      modelObject.Reason = reason;
      this.accountInfo = accountInfo;
    }

    #endregion

    #region button events

    private void Button_Click(object sender, RoutedEventArgs e)
    {
      Close();
    }

    private void Hyperlink_Click(object sender, RoutedEventArgs e)
    {
      // Opens a new, non-modal window on every click, so repeated clicks stack several overviews.
      new UserLimitOverview(accountInfo).Show(); 
    }

    #endregion

  }
}
