/*
 * Code-behind for a window showing an account's limits. It passes the account to its view model
 * resource, labels the purchase button and starts the purchase flow when that button is clicked.
 */
using System.Windows;
using CloudClippy.Forms;
using CloudClippy.Model;

namespace CloudClippy.Views
{
  /// <summary>
  /// Interaction logic for UserLimitOverview.xaml
  /// </summary>
  public partial class UserLimitOverview
  {
    private ViewModel.UserLimitOverviewViewModel modelObject { get { return (ViewModel.UserLimitOverviewViewModel)FindResource("modelObject"); } }

    #region constructor

    public UserLimitOverview(AccountInfo accountInfo)
    {
      InitializeComponent();

      Activate();
      Topmost = true;
      Topmost = false;
      
      // Must follow InitializeComponent, since the view model comes from the XAML resources.
      modelObject.SetData(accountInfo);     
      // The price is fixed text inserted into the localized label format, not a value computed
      // here.
      btnBuyPremium.Content = string.Format(C.L.UserLimits_BuyPremiumBtn, "19,90 €");
    }

    #endregion

    #region button events

    private void Button_Click(object sender, RoutedEventArgs e)
    {
      Close();
    }

    private void BuyClick(object sender, RoutedEventArgs e)
    {
      BuyNowForm.BuyNow();
    }

    #endregion
  }
}
