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
        /// Kept in the shared C welcome setting rather than a field; only this instance's
        /// listeners are told when it changes.
        /// </summary>
        public bool AutoHide { get { return C.NotificationWindowWelcomeAutoHide; } set { C.NotificationWindowWelcomeAutoHide = value; InvokePropertyChanged("AutoHide"); } }
    }
}
