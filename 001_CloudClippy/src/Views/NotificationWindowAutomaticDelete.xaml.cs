/*
 * Code-behind for a notification window that shows the reason passed in through its view model. It
 * lets the user close it or open the user limit overview for the given account.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

using CloudClippy.ViewModel;
using CloudClippy.Model;


namespace CloudClippy.Views
{
    public partial class NotificationWindowAutomaticDelete : Window
    {
        AccountInfo accountInfo;
        /// <summary>
        /// The view model is the XAML resource keyed modelObject, so it can only be reached after
        /// InitializeComponent has loaded the resources.
        /// </summary>
        private NotificationWindowAutomaticDeleteViewModel modelObject { get { return (NotificationWindowAutomaticDeleteViewModel)FindResource("modelObject"); } }

        public NotificationWindowAutomaticDelete(String reason, AccountInfo accountInfo)
        {
            InitializeComponent();

            this.Activate();
            this.Topmost = true;
            this.Topmost = false;

            this.accountInfo = accountInfo;
            this.modelObject.Reason = reason;

        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();            
        }

        /// <summary>
        /// Opened non-modally, so this notification stays open alongside the overview.
        /// </summary>
        private void UserLimits_Click(object sender, RoutedEventArgs e)
        {
            //open user limit settings
            new UserLimitOverview(this.accountInfo).Show();
        }
    }
}
