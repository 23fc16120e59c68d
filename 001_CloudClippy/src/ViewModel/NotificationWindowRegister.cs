using System.ComponentModel;

namespace CloudClippy.ViewModel
{
    class NotificationWindowRegister : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private void InvokePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// The value lives in the settings keeper through C, so it outlasts the run.
        /// PropertyChanged is raised on every set, even when the value is unchanged.
        /// </summary>
        public bool AutoHide { get { return C.NotificationWindowRegisterAutoHide; } set { C.NotificationWindowRegisterAutoHide = value; InvokePropertyChanged("AutoHide"); } }
    }
}
