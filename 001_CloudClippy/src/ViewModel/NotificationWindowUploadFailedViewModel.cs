/*
 * Exposes two bindable values: Reason, kept in a field of this instance, and AutoHide, read from
 * and written straight to C.NotificationWindowUploadFailedAutoHide. Each setter stores its value
 * and then raises PropertyChanged with that property's name, so bound views refresh.
 */
using System;
using System.ComponentModel;

namespace CloudClippy.ViewModel
{
	class NotificationWindowUploadFailedViewModel : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;
		void InvokePropertyChanged(string propertyName)
		{
			// A null or empty name is dropped, because listeners would take it to mean every
			// property changed.
			if (String.IsNullOrEmpty(propertyName))
				return;
			if (this.PropertyChanged != null)
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// The value is stored in a static C setting, so it survives this instance.
		/// </summary>
		public bool AutoHide
		{
			get { return C.NotificationWindowUploadFailedAutoHide; }
			set
			{
				C.NotificationWindowUploadFailedAutoHide = value;
				InvokePropertyChanged("AutoHide");
			}
		}

		private string reason;
		public string Reason
		{
			get { return reason; }
			set
			{
				this.reason = value;
				InvokePropertyChanged("Reason");
			}
		}
	}
}
