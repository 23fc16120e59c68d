/*
 * Base class for view models, letting subclasses report a changed property by name so data-bound
 * views refresh.
 */
using System.ComponentModel;

namespace CloudClippy.Utils {
    public class ViewModelBase : INotifyPropertyChanged {
        public event PropertyChangedEventHandler PropertyChanged;

        public void InvokePropertyChanged (string propertyName) {
            // With no subscribers the event is null, so raising it is skipped.
            if (this.PropertyChanged != null) {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
