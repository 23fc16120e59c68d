/*
 * Turns one AccountInfo into display strings for a limits overview. SetData copies each account
 * figure into a string property: sizes are formatted by GeneralHelper.GetSizeAsString and counts
 * by ToString. Each setter raises PropertyChanged, and the IsPremium setter also announces
 * CurrentAccountType, which is computed from IsPremium. In a XAML designer the getters return
 * fixed sample values, so the layout can be previewed without data.
 */
using System;
using System.ComponentModel;

using CloudClippy.Model;
using System.Windows;
using CloudClippy.Utils;

namespace CloudClippy.ViewModel
{
	class UserLimitOverviewViewModel : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;
		void InvokePropertyChanged(string propertyName)
		{
			if (String.IsNullOrEmpty(propertyName))
				return;
			// With no subscribers the event field is null, so nothing is raised.
			if (this.PropertyChanged != null)
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

		public UserLimitOverviewViewModel() { }

		/// <summary>
		/// Assigns through the setters rather than the fields, so one SetData call sends twelve
		/// notifications: one for each of the eleven properties, plus CurrentAccountType. AutoHide
		/// is left untouched.
		/// </summary>
		public void SetData(AccountInfo accountInfo)
		{
			// Byte sizes are formatted by GeneralHelper.GetSizeAsString. The element and download
			// counts below use plain ToString and carry no unit.
			this.TotalSpaceCurrently = GeneralHelper.GetSizeAsString(accountInfo.UsedSpace);
			this.TotalSpaceLimit = GeneralHelper.GetSizeAsString(accountInfo.SpaceLimit);
			this.TotalSpacePremium = GeneralHelper.GetSizeAsString(accountInfo.SpaceLimitPremium);

			this.SavedElementsCurrently = accountInfo.SavedElements.ToString();
			this.SavedElementsLimit = accountInfo.ElementCountLimit.ToString();
			this.SavedElementsPremium = accountInfo.ElementCountLimitPremium.ToString();

			this.FilesizeLimitCurrent = GeneralHelper.GetSizeAsString(accountInfo.FilesizeLimit);
			this.FilesizeLimitPremium = GeneralHelper.GetSizeAsString(accountInfo.FilesizeLimitPremium);
			this.DownloadFileLimitCurrent = accountInfo.DownloadLimit.ToString();
			this.DownloadFileLimitPremium = accountInfo.DownloadLimitPremium.ToString();

			// Its setter also raises CurrentAccountType, so the account-type text updates together
			// with the flag.
			this.IsPremium = accountInfo.IsPremium;
		}

		/// <summary>
		/// The value lives in the static C setting shared with
		/// NotificationWindowUploadFailedViewModel.AutoHide. A change made there is not announced
		/// here.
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

		#region Model values

		/// <summary>
		/// Each backing field in this region stays null, or false for isPremium, until SetData or
		/// its setter assigns it. Until then a bound view shows nothing at run time.
		/// </summary>
		private string totalSpaceCurrently;
		public string TotalSpaceCurrently
		{
			get
			{
				// The metadata default of IsInDesignModeProperty is true inside a XAML designer
				// and false at run time. So the designer shows this sample text instead of the
				// unset field. Every getter in this region repeats the check.
				if ((bool)DesignerProperties.IsInDesignModeProperty.GetMetadata(typeof(DependencyObject)).DefaultValue)
					return "5 Mb";
				else
					return this.totalSpaceCurrently;
			}
			set
			{
				this.totalSpaceCurrently = value;
				InvokePropertyChanged("TotalSpaceCurrently");
			}
		}
		private string totalSpaceLimit;
		public string TotalSpaceLimit
		{
			get
			{
				if ((bool)DesignerProperties.IsInDesignModeProperty.GetMetadata(typeof(DependencyObject)).DefaultValue)
					return "50 Mb";
				else
					return this.totalSpaceLimit;
			}
			set
			{
				this.totalSpaceLimit = value;
				InvokePropertyChanged("TotalSpaceLimit");
			}
		}
		private string totalSpacePremium;
		public string TotalSpacePremium
		{
			get
			{
				if ((bool)DesignerProperties.IsInDesignModeProperty.GetMetadata(typeof(DependencyObject)).DefaultValue)
					return "500 Mb";
				else
					return this.totalSpacePremium;
			}
			set
			{
				this.totalSpacePremium = value;
				InvokePropertyChanged("TotalSpacePremium");
			}
		}

		private string savedElementsCurrently;
		public string SavedElementsCurrently
		{
			get
			{
				if ((bool)DesignerProperties.IsInDesignModeProperty.GetMetadata(typeof(DependencyObject)).DefaultValue)
					return "3";
				else
					return savedElementsCurrently;
			}
			set
			{
				savedElementsCurrently = value;
				InvokePropertyChanged("SavedElementsCurrently");
			}
		}
		private string savedElementsLimit;
		public string SavedElementsLimit
		{
			get
			{
				if ((bool)DesignerProperties.IsInDesignModeProperty.GetMetadata(typeof(DependencyObject)).DefaultValue)
					return "5";
				else
					return savedElementsLimit;
			}
			set
			{
				savedElementsLimit = value;
				InvokePropertyChanged("SavedElementsLimit");
			}
		}
		private string savedElementsPremium;
		public string SavedElementsPremium
		{
			get
			{
				if ((bool)DesignerProperties.IsInDesignModeProperty.GetMetadata(typeof(DependencyObject)).DefaultValue)
					return "20";
				else
					return savedElementsPremium;
			}
			set
			{
				savedElementsPremium = value;
				InvokePropertyChanged("SavedElementsPremium");
			}
		}

		private string filesizeLimitCurrent;
		public string FilesizeLimitCurrent
		{
			get
			{
				if ((bool)DesignerProperties.IsInDesignModeProperty.GetMetadata(typeof(DependencyObject)).DefaultValue)
					return "15 Mb";
				else
					return filesizeLimitCurrent;
			}
			set
			{
				filesizeLimitCurrent = value;
				InvokePropertyChanged("FilesizeLimitCurrent");
			}
		}
		private string filesizeLimitPremium;
		public string FilesizeLimitPremium
		{
			get
			{
				if ((bool)DesignerProperties.IsInDesignModeProperty.GetMetadata(typeof(DependencyObject)).DefaultValue)
					return "150 Mb";
				else
					return filesizeLimitPremium;
			}
			set
			{
				filesizeLimitPremium = value;
				InvokePropertyChanged("FilesizeLimitPremium");
			}
		}

		private string downloadFileLimitCurrent;
		public string DownloadFileLimitCurrent
		{
			get
			{
				if ((bool)DesignerProperties.IsInDesignModeProperty.GetMetadata(typeof(DependencyObject)).DefaultValue)
					return "10 x";
				else
					return downloadFileLimitCurrent;
			}
			set
			{
				downloadFileLimitCurrent = value;
				InvokePropertyChanged("DownloadFileLimitCurrent");
			}
		}
		private string downloadFileLimitPremium;
		public string DownloadFileLimitPremium
		{
			get
			{
				if ((bool)DesignerProperties.IsInDesignModeProperty.GetMetadata(typeof(DependencyObject)).DefaultValue)
					return "500 x";
				else
					return downloadFileLimitPremium;
			}
			set
			{
				downloadFileLimitPremium = value;
				InvokePropertyChanged("DownloadFileLimitPremium");
			}
		}

		private bool isPremium;
		public bool IsPremium
		{
			get
			{
				// In the designer this reports false, so the preview shows the free account layout
				// and the free account-type text.
				if ((bool)DesignerProperties.IsInDesignModeProperty.GetMetadata(typeof(DependencyObject)).DefaultValue)
					return false;
				else
					return isPremium;
			}
			set
			{
				isPremium = value;
				InvokePropertyChanged("IsPremium");
				// CurrentAccountType has no field or setter of its own, so this is the only place
				// its change is announced.
				InvokePropertyChanged("CurrentAccountType");
			}
		}
		#endregion

		/// <summary>
		/// Reads IsPremium through its getter, so in the designer it also yields
		/// C.L.UserLimitOverview_CurrentAccountTypeFree. Otherwise it yields C.L.Premium only when
		/// IsPremium is true.
		/// </summary>
		public string CurrentAccountType
		{
			get
			{
				// The text comes from the localized strings in C.L.
				if(IsPremium)
					return C.L.Premium;
				else
					return C.L.UserLimitOverview_CurrentAccountTypeFree;
			}
		}
	}
}
