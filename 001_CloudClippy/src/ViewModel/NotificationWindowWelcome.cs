using System.ComponentModel;

namespace CloudClippy.ViewModel
{
    class NotificationWindowWelcome : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private void InvokePropertyChanged(string propertyName)
        {
            if (string.IsNullOrEmpty(propertyName))
            {
                return;
            }

            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Kept in the shared Commons welcome setting rather than a field; only this instance's
        /// listeners are told when it changes.
        /// </summary>
        public bool AutoHide { get { return Commons.NotificationWindowWelcomeAutoHide; } set { Commons.NotificationWindowWelcomeAutoHide = value; InvokePropertyChanged("AutoHide"); } }
    }
}
