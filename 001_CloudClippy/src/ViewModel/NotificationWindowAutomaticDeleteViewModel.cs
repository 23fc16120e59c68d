using System.ComponentModel;

namespace CloudClippy.ViewModel
{
    class NotificationWindowAutomaticDeleteViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private void InvokePropertyChanged(string propertyName)
        {
            // Null or empty names are dropped, so no handler ever sees them.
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
        /// Stored in the shared C setting, so the choice outlives this view model; every set
        /// raises AutoHide, even when unchanged.
        /// </summary>
        public bool AutoHide { get { return C.NotificationWindowAutomaticDeleteAutoHide; } set { C.NotificationWindowAutomaticDeleteAutoHide = value; InvokePropertyChanged("AutoHide"); } }
        string reason;
        public string Reason { get { return reason; } set { reason = value; InvokePropertyChanged("Reason"); } }
    }
}
