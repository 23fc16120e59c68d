/*
 * TrayMenu is a window tied to a tray icon. It takes events from modelObject, moves them onto the
 * UI thread and turns them into balloon tips, message boxes, popup windows and animations, and it
 * passes button and menu clicks back to modelObject. The constructor builds the tray icon,
 * subscribes to the model and places the window at the bottom right of its screen. Window_Loaded
 * then adds the window to the clipboard viewer chain. From then on, each WM_DRAWCLIPBOARD that
 * WndProc receives raises clipboardChangedEvent, which refreshes the clipboard box.
 */
namespace CloudClippy.Views
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;
	using System.Windows.Media.Animation;
	using System.Windows.Interop;
	using System.Runtime.InteropServices;
	using System.Windows.Documents;
	using CloudClippy.Forms;
	using CloudClippy.Model;
	using CloudClippy.Utils;
	using CloudClippy.ViewModel;
	using AlbeLix.Internet;
	using System.Windows.Forms;
	using AlbeLix;
	using AlbeLix.Enums;
	using AbUpdater.Utils;
	using MenuItem = System.Windows.Controls.MenuItem;
	using MessageBox = System.Windows.MessageBox;
	using MouseEventHandler = System.Windows.Forms.MouseEventHandler;
	using Size = System.Windows.Size;
	
	public partial class TrayMenu
	{
		/// <summary>
		/// Win32 message and hit-test codes used by WndProc. The four button-down codes are
		/// compared with the high word of WM_SETCURSOR's lParam.
		/// </summary>
		private const int WM_NCHITTEST = 0x0084;
		private const int WM_SETCURSOR = 0x0020;
		private const int WM_LBUTTONDOWN = 0x0201;
		private const int WM_RBUTTONDOWN = 0x0204;
		private const int WM_MBUTTONDOWN = 0x0207;
		private const int WM_XBUTTONDOWN = 0x020B;
		private const int WM_DRAWCLIPBOARD = 0x0308;
		private const int WM_CHANGECBCHAIN = 0x030D;
		private const int HTCLIENT = 0x0001;
		/// <summary>
		/// Next window in the clipboard viewer chain. It is set when this window joins in
		/// Window_Loaded, replaced when that window leaves, and receives every forwarded clipboard
		/// message.
		/// </summary>
		private IntPtr _ClipboardViewerNext;

		private delegate void ClipboardChangedDelegate();

		/// <summary>
		/// Raised by WndProc on WM_DRAWCLIPBOARD. Window_Loaded attaches its only handler, so
		/// before loading the null check skips it.
		/// </summary>
		private event ClipboardChangedDelegate clipboardChangedEvent;
		private NotifyIcon notifyIcon = new NotifyIcon();

		/// <summary>
		/// The hook needs the HwndSource, which exists only after the native window has been
		/// created, so it is added here and not in the constructor.
		/// </summary>
		protected override void OnSourceInitialized(EventArgs e)
		{
			base.OnSourceInitialized(e);

			HwndSource source = PresentationSource.FromVisual(this) as HwndSource;
			// Adding a message hook to the source in order to receive the WndProc callback
			source.AddHook(this.WndProc);
		}

		/// <summary>
		/// Returning zero with handled set stops WPF from processing the message. Messages left
		/// unhandled go on to WPF as usual.
		/// </summary>
		private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
		{
			switch (msg)
			{
				// For any hit other than the client area, such as the border or caption, the
				// message is marked handled and zero (HTNOWHERE) is returned, so those parts react
				// as if nothing were there.
				case TrayMenu.WM_NCHITTEST:
					if (!IsOverClientArea(hwnd, wParam, lParam))
						handled = true;
					break;
				case TrayMenu.WM_SETCURSOR:                    
					// The low word of lParam holds the hit-test code.
					if ((lParam.ToInt32() & 0xFFFF) != TrayMenu.HTCLIENT)
					{
						// The high word names the mouse message behind the cursor request. For
						// example, a left click on a non-client part gives a hit code other than
						// HTCLIENT and a high word of 0x0201, so the click is swallowed and the
						// window takes focus.
						int mouseMsg = lParam.ToInt32() >> 16;
						switch (mouseMsg)
						{
							case WM_LBUTTONDOWN:
							case WM_RBUTTONDOWN:
							case WM_MBUTTONDOWN:
							case WM_XBUTTONDOWN:
								handled = true;
								this.Focus();
								break;
						}
					}
					break;
				// Local handlers run first, then the message is forwarded so the rest of the chain
				// also sees the change.
				case TrayMenu.WM_DRAWCLIPBOARD:
					if (clipboardChangedEvent != null)
					{
						clipboardChangedEvent();
					}
					// Passed on, so the viewers after this one in the chain see the change too.
					User32.SendMessage(_ClipboardViewerNext, msg, wParam, lParam);
					break;
				// wParam is the window leaving the chain and lParam is its successor. If the
				// leaving window is the next one, this window links to the successor; otherwise
				// the message is passed along.
				case TrayMenu.WM_CHANGECBCHAIN:
					if (wParam == _ClipboardViewerNext)
					{
						_ClipboardViewerNext = lParam;
					}
					else
					{
						User32.SendMessage(_ClipboardViewerNext, msg, wParam, lParam);
					}
					break;
			}
			return IntPtr.Zero;
		}

		/// <summary>
		/// Asks the default window procedure for the standard hit-test code at the same point. Only
		/// HTCLIENT counts as the client area.
		/// </summary>
		private bool IsOverClientArea(IntPtr hwnd, IntPtr wParam, IntPtr lParam) {
			IntPtr result = DefWindowProc(hwnd, TrayMenu.WM_NCHITTEST, wParam, lParam);
			if (result.ToInt32() == TrayMenu.HTCLIENT)
				return true;
			return false;
		}

		[DllImport("user32.dll")]
		private static extern IntPtr DefWindowProc(IntPtr hWnd, int uMsg, IntPtr wParam, IntPtr lParam);

		// Setting up storyboards used for animating the UI
		private Storyboard stbMakeWindowBig;
		private Storyboard storyboardShowProgressBar;
		private Storyboard storyboardHideProgressBar;
		/// <summary>
		/// Set at the end of Window_Loaded. Until then, IsWorking changes still start and stop the
		/// upload animation but skip the progress bar storyboards.
		/// </summary>
		private bool applicationStarted;

		/// <summary>
		/// InitializeComponent must run before FindResource and modelObject are used. All model
		/// handlers are attached before modelObject.Initialize, so events it raises reach this
		/// window.
		/// </summary>
		public TrayMenu()
		{
			InitializeComponent();

			stbMakeWindowBig = (Storyboard)FindResource("MakeWindowBig");
			storyboardShowProgressBar = (Storyboard)FindResource("ShowProgressBar");
			storyboardHideProgressBar = (Storyboard)FindResource("HideProgressBar");
			// The window starts hidden. A tray icon click, formPopup or formConnectionErrorPopup
			// shows it.
			Hide();
			this.modelObject.PropertyChanged += modelObject_PropertyChanged;
			System.IO.Stream iconStream = System.Windows.Application.GetResourceStream(new Uri("pack://application:,,,/CloudClippy;component/cloud.ico")).Stream;
			notifyIcon.Icon = new Icon(iconStream);
			notifyIcon.Text = "CloudClippy";
			notifyIcon.Visible = true;
			notifyIcon.MouseClick += new MouseEventHandler(notifyIcon_MouseClick);
			modelObject.trayMessageCollectionChanged += modelObject_externalSynchronisation;
			modelObject.errorMessage += modelObject_errorMessage;
			modelObject.formPopup += modelObject_formPopup;
			modelObject.formConnectionErrorPopup += modelObject_formConnectionErrorPopup;
			modelObject.notificationPopup += modelObject_notificationPopup;
			modelObject.infoMessage += modelObject_infoMessage;
			modelObject.infoTrayMessage += modelObject_infoTrayMessage;
			modelObject.closeApp += modelObject_closeApp;

			// The first placement uses the XAML Width and Height. After that, Window_SizeChanged
			// places the window using its real size.
			BottomRightPosition(new Size(this.Width, this.Height));
			modelObject.UpdateClipboardBox();
			modelObject.Initialize();
			if (!C.NotificationWindowWelcomeAutoHide)
			{
				NotificationWindowWelcome nww = new NotificationWindowWelcome();
				nww.Show();
			}
		}

		/// <summary>
		/// Uses the same path as the exit link: Close, which hides the tray icon through
		/// Window_Closing, then Shutdown.
		/// </summary>
		void modelObject_closeApp()
		{
			this.Hyperlink_Click(this, new RoutedEventArgs());
		}

		void modelObject_infoTrayMessage(string message)
		{
			// Model events may come from other threads. Each handler with this check calls itself
			// again through a synchronous Dispatcher.Invoke and returns, so its body runs only on
			// the UI thread. Balloon tips are shown for 1000 ms.
			if (!Dispatcher.CheckAccess()) { Dispatcher.Invoke(new Action<string>(modelObject_infoTrayMessage), message); return; }
			notifyIcon.ShowBalloonTip(1000, "CloudClippy", message, ToolTipIcon.Info);
		}

		void modelObject_infoMessage(string message)
		{
			if (!Dispatcher.CheckAccess()) { Dispatcher.Invoke(new Action<string>(modelObject_infoMessage), message); return; }
			MessageBox.Show(message, "CloudClippy", MessageBoxButton.OK, MessageBoxImage.Information);
		}

		/// <summary>
		/// Only these three types open a window, and the other types are ignored. The register
		/// window is modal, and because Invoke is synchronous, the thread that raised the event
		/// also waits until it closes.
		/// </summary>
		void modelObject_notificationPopup(NotificationFormType notificationType, string reason)
		{
			if (!Dispatcher.CheckAccess()) { Dispatcher.Invoke(new Action<NotificationFormType, string>(modelObject_notificationPopup), notificationType, reason); return; }
			if (notificationType == NotificationFormType.AutomaticDelete && !C.NotificationWindowAutomaticDeleteAutoHide)
			{
				(new NotificationWindowAutomaticDelete(reason, modelObject.GetAccountInfo())).Show();
			}
			else if (notificationType == NotificationFormType.UploadFailed)
			{
				(new NotificationWindowUploadFailed(reason, modelObject.GetAccountInfo())).Show();
			}
			else if (notificationType == NotificationFormType.IsFullPleaseRegisterForUnlock && !C.NotificationWindowRegisterAutoHide)
			{
				(new NotificationWindowRegister()).ShowDialog();
			}
		}

		void modelObject_errorMessage(object sender, ErrorMessageEventArgs e)
		{
			if (!Dispatcher.CheckAccess()) { Dispatcher.Invoke(new EventHandler<ErrorMessageEventArgs>(modelObject_errorMessage), sender, e); return; }
			MessageBox.Show(e.Message, "CloudClippy", MessageBoxButton.OK, e.Type);
		}

		void modelObject_formPopup(object sender, EventArgs e)
		{
			if (!Dispatcher.CheckAccess()) { Dispatcher.Invoke(new EventHandler(modelObject_formPopup), sender, e); return; }
			Show();
		}

		/// <summary>
		/// Set only when the connection-error popup shows the window. It lets
		/// modelObject_PropertyChanged hide the window once the connection recovers, without hiding
		/// windows opened by the user or by formPopup.
		/// </summary>
		private bool readyForAutoHide;
		void modelObject_formConnectionErrorPopup(object sender, EventArgs e)
		{
			if (!Dispatcher.CheckAccess()) { Dispatcher.Invoke(new EventHandler(modelObject_formConnectionErrorPopup), sender, e); return; }
			readyForAutoHide = true;
			Show();
		}

		void modelObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (!Dispatcher.CheckAccess()) { Dispatcher.Invoke(new PropertyChangedEventHandler(modelObject_PropertyChanged), sender, e); return; }
			// The password box is cleared only when the model password becomes null or empty.
			if (e.PropertyName == "Password" && String.IsNullOrEmpty(modelObject.Password))
			{
				passwordBox.Password = "";
			}
			if (e.PropertyName == "IsWorking")
			{
				if (modelObject.IsWorking)
				{
					imgUploadAnimationFile.LoadSmile(Properties.Resources.loadgraphic2);
					imgUploadAnimationFile.StartAnimate();
					if (applicationStarted)
						storyboardShowProgressBar.Begin(this);
				}
				else
				{
					if (applicationStarted)
						storyboardHideProgressBar.Begin(this);
					imgUploadAnimationFile.StopAnimate();
				}
			} else if(e.PropertyName == "IsConnecting")
			{
				if (modelObject.IsConnecting)
				{
					if(!loginImage.IsAnimating) {
						loginImage.LoadSmile(Properties.Resources.loadgraphic);
						loginImage.StartAnimate();
					}
				}
				else
				{
					loginImage.StopAnimate();
				}
			}
			// Hides the window only once the connection has recovered: not connecting, logged in,
			// no error, window visible and opened by the connection-error popup. The flag is reset
			// first, so this happens once per popup.
			if (e.PropertyName == "ConnectionError" && !modelObject.IsConnecting && modelObject.IsLoggedIn && !modelObject.ConnectionError && Visibility == System.Windows.Visibility.Visible && readyForAutoHide)
			{
				readyForAutoHide = false;
				Hide();
			}
		}

		/// <summary>
		/// Shows the title and description from the collection change as a 1000 ms balloon tip.
		/// </summary>
		void modelObject_externalSynchronisation(object sender, CollectionChangedEventArgs e)
		{
			notifyIcon.ShowBalloonTip(1000, e.Title, e.Description, ToolTipIcon.Info);
		}

		private void btnClipboardBoxAction_Click(object sender, RoutedEventArgs e)
		{
			// For Free licenses the check runs before the increment, so clicks at counts 0, 3, 6
			// and so on offer the buy form, while counts 1 and 2 do not. The same button aborts
			// the current upload if one is running and starts a new upload otherwise.
			if (C.LicenseType == LicenseTypeEnum.Free && C.CountUploads%3==0)
			{
				BuyNowForm.ShowIfNecessary(modelObject.GetAccountInfo());
			}
			C.CountUploads++;
			if (modelObject.IsWorking)
			{
				modelObject.IsAborting = true;
			}
			else
			{
				modelObject.Upload();
			}
		}

		/// <summary>
		/// Runs on every clipboard change. The first-time balloon appears once, because its flag is
		/// cleared before the tip is shown.
		/// </summary>
		private void TrayMenu_clipboardChangedEvent()
		{
			modelObject.UpdateClipboardBox();
			if (C.IsFirstTimeClipboardContentChanged)
			{
				C.IsFirstTimeClipboardContentChanged = false;
				notifyIcon.ShowBalloonTip(1000, "CloudClippy", C.L.FirstTimeClipboardContent, ToolTipIcon.Info);
			}
		}

		/// <summary>
		/// Uses the screen's full bounds. For example, bounds of 1920x1080 and a 300x400 window
		/// give Left 1620 and Top 640, which is 40 px above the bottom edge.
		/// </summary>
		private void BottomRightPosition(Size size)
		{
			IntPtr myHwnd = new WindowInteropHelper(this).Handle;
			Screen currentScreen = Screen.FromHandle(myHwnd);
			Rectangle resolution = currentScreen.Bounds;
			this.Left = resolution.Right - size.Width;
			this.Top = resolution.Bottom - size.Height - 40;
		}

		/// <summary>
		/// Only Hidden counts as hidden, so any other visibility state leads to Hide.
		/// </summary>
		private void notifyIcon_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (Visibility == System.Windows.Visibility.Hidden)
				Show();
			else
				Hide();
		}

		private void Hyperlink_Click(object sender, RoutedEventArgs e)
		{
			Close();
			System.Windows.Application.Current.Shutdown();
		}

		private void Window_Deactivated(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// The clipboard viewer is registered here, where the window handle exists.
		/// applicationStarted is set last, which enables the progress bar storyboards.
		/// </summary>
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			clipboardChangedEvent += TrayMenu_clipboardChangedEvent;
			_ClipboardViewerNext = User32.SetClipboardViewer(new WindowInteropHelper(this).Handle);
			Activate();
			applicationStarted = true;
		}

		/// <summary>
		/// Removing MakeWindowBig drops its animated values, so each time the window is shown it
		/// returns to the size it had before More_Click enlarged it.
		/// </summary>
		private void Window_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if (Visibility == System.Windows.Visibility.Visible)
			{
				Activate();
				stbMakeWindowBig.Remove(this);
			}
		}

		private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			BottomRightPosition(e.NewSize);
		}

		private void More_Click(object sender, RoutedEventArgs e)
		{
			// isControllable is true, which is what lets Window_IsVisibleChanged remove this
			// storyboard later.
			stbMakeWindowBig.Begin(this, true);
		}

		private void BuyLink_Click(object sender, RoutedEventArgs e)
		{
			BuyNowForm.ShowIfNecessary(modelObject.GetAccountInfo());
		}

		private void HistoryItem_Click(object sender, RoutedEventArgs e)
		{
			// Tag holds the history element id as text. int.Parse throws if the Tag is not an
			// integer.
			var id = int.Parse(((Hyperlink)sender).Tag.ToString());
			modelObject.OpenHistoryElementInBrowser(id);
		}

		private void Window_Activated(object sender, EventArgs e)
		{
			modelObject.UpdateClipboardBox();
		}

		private void Connect_Click(object sender, RoutedEventArgs e)
		{
			// Logs in with the typed password. CreateNewAccount_Click instead clears the email and
			// password and calls Connect(true).
			modelObject.Password = passwordBox.Password;
			modelObject.Connect(false);
		}

		private void CreateNewAccount_Click(object sender, RoutedEventArgs e)
		{
			modelObject.Email = null;
			modelObject.Password = null;
			C.LongIdGenerated = false;
			modelObject.Connect(true);
		}

		private void TryConnectAgain_Click(object sender, RoutedEventArgs e)
		{
			modelObject.AbortRetryTimer();
		}

		private void ConnectionErrorBack_Click(object sender, RoutedEventArgs e)
		{
			modelObject.IsConnecting = false;
		}

		private void AbortConnectingProcess_Click(object sender, RoutedEventArgs e)
		{
			modelObject.AbortConnection();
		}

		private void Window_Closing(object sender, CancelEventArgs e)
		{
			notifyIcon.Visible = false;
		}

		private void m_makeFullAccount_Click(object sender, RoutedEventArgs e)
		{
			modelObject.ActivateAccount();
		}

		private void MinimizeButton_Click(object sender, RoutedEventArgs e)
		{
			Hide();
		}

		// Gets signal regarding context menus in the listbox and coordinates action, such as download element
		private void itemLinkDownloadToClipboard_MouseDown(object sender, RoutedEventArgs e)
		{
			// Each context menu item carries the element id in its Tag, parsed in the same way as
			// in HistoryItem_Click.
			int id = int.Parse(((MenuItem)sender).Tag.ToString());
			modelObject.DownloadElement(id);
		}

		private void itemLinkOpenInBrowser_MouseDown(object sender, RoutedEventArgs e)
		{
			int id = int.Parse(((MenuItem)sender).Tag.ToString());
			modelObject.OpenHistoryElementInBrowser(id);
		}

		private void itemLinkDownloadToDesktop_MouseDown(object sender, RoutedEventArgs e)
		{
			int id = int.Parse(((MenuItem)sender).Tag.ToString());
			// Same as the download above, but calls DownloadElement with a second argument of
			// false.
			modelObject.DownloadElement(id, false);
		}

		private void itemLinkCopyLinkToClipboard_MouseDown(object sender, RoutedEventArgs e)
		{
			int id = int.Parse(((MenuItem)sender).Tag.ToString());
			modelObject.CopyLinkToClipboard(id);
		}

		private void itemLinkDelete_MouseDown(object sender, RoutedEventArgs e)
		{
			int id = int.Parse(((MenuItem)sender).Tag.ToString());
			modelObject.DeleteElement(id);
		}
		
		private void menuItemMitWindowsStarten_Checked(object sender, RoutedEventArgs e)
		{
			MenuItem mi = sender as MenuItem;
			// The model value follows whatever IsChecked is when this handler runs.
			modelObject.StartWithWindows = mi.IsChecked;
		}

		private void menuItemLogOut_Clicked(object sender, RoutedEventArgs e)
		{
			// Confirmation is asked only when no Email is set. Otherwise Logout runs at once.
			if(modelObject.Email == null) {
				if(MessageBoxResult.No == MessageBox.Show(C.L.ReallyLogoutQuestion, "CloudClippy", MessageBoxButton.YesNo)) {
					return;
				}
			}
			modelObject.Logout();
		}

		private void menuItemProtectAccount_Clicked(object sender, RoutedEventArgs e)
		{
			modelObject.ActivateAccount();
		}

		private void menuItemCurrentUserLimits(object sender, RoutedEventArgs e)
		{
			new UserLimitOverview(modelObject.GetAccountInfo()).Show();
		}

		private void passwordBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			// Return is marked handled and treated as a click on Connect.
			if(e.Key == Key.Return) {
				e.Handled = true;
				Connect_Click(this, new RoutedEventArgs());
			}
		}

		private void menuItemGoToWebsite_Clicked(object sender, RoutedEventArgs e)
		{
			InternetTools.OpenURL(ServerConnection.Instance.ServerUrl);
		}


	}
}
