/*
 * A WPF window that registers the user by email address or by unlock code, and records the result
 * in the registration manager. The constructor and Grid_Loaded fill in localized texts and stored
 * user data, then a thread-pool job checks whether the stored email is already known. The register
 * button runs a background chain: activation-flag download, registration check, then an
 * activation-email request; a pending request starts a 2-second polling timer that calls
 * CallCheckRegPhp until it succeeds or is cancelled. The flags cancel and textHasChanged let UI
 * events stop background work, and every control change from a worker goes through
 * Application.Current.Dispatcher. ShowRegisteredSuccessfully sets RegistrationValid and closes the
 * window 4 seconds later.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Documents;
using System.Threading;
using System.Windows.Threading;
using AbFlexTrans;
using AbSettingsKeeper;
using AbLiteRegistration;
using AlbeLix.Internet;

namespace AbWpfRegistration
{
	/// <summary>
	/// Interaction logic for MainWindow.xaml
	/// </summary>
	public partial class MainWindow : Window
	{
		/// <summary>
		/// Collaborators handed to the constructor and kept for the window's lifetime.
		/// </summary>
		LanguageInfo m_lang;
		SettingsKeeper m_settingsKeeper;
		LiteRegistrationManager m_lrm;
		public string	ApiUrl = "https://www.vendor.example//checkreg.php"; 
		string		m_appName;
		/// <summary>
		/// Created only after an activation email is requested; it fires CallCheckRegPhp(object) on
		/// a thread-pool thread and is stopped with Change(Infinite, Infinite), not disposed.
		/// </summary>
		Timer		pollingTimer;
		/// <summary>
		/// One-shot close delay; ShowRegisteredSuccessfully disposes any earlier instance before
		/// making a new one.
		/// </summary>
		Timer closeMeTimer;
		/// <summary>
		/// Read by the caller after the window closes; set to true only by
		/// ShowRegisteredSuccessfully and m_unlockButton_Click.
		/// </summary>
		public bool RegistrationValid { get; set; }

		AbUserInfo CurrentUser;					// This object is passed to the registration email url.
		private const string AbApiUrl = "https://www.vendor.example/" ;
		/// <summary>
		/// Static, so it is one flag for every MainWindow; it is set by DoCancel and Window_Closing
		/// and cleared by a register click or by CallCheckRegPhp after it stops polling.
		/// </summary>
		private static bool cancel; 						// Cancel thread.
		/// <summary>
		/// Set in m_email_LostFocus and never cleared afterwards.
		/// </summary>
		private bool m_emailTextLostFocusFirstTime;		// Avoid checking true oranger border around email text box every time typing.
		/// <summary>
		/// Set by typing in any of the three text boxes and reset only in Grid_Loaded; workers read
		/// it to drop results for text that has since changed.
		/// </summary>
		private bool textHasChanged = false;				// if text has changed inside thread then cancel the rest.
		
		public MainWindow(
			LiteRegistrationManager lrm, LanguageInfo lang, SettingsKeeper settingsKeeper, string appName, 
			string prefilledEmailAddress = null
    	)
		{
			m_appName 			= appName;
			RegistrationValid 	= false;
			m_lrm				= lrm;
			m_lang				= lang;
			m_settingsKeeper	= settingsKeeper;
			// Starts as the manager's stored user; m_registerButton_Click replaces it with a new
			// object built from the text boxes.
			CurrentUser			= m_lrm.UserInfo;

			// Named controls exist only after InitializeComponent, so InitLanguage and the
			// visibility settings below must follow it.
			this.InitializeComponent();
			// Wired here: a Closing attribute in the XAML makes the generated code name the class
			// AbWpfRegistration.MainWindow, which the class AbWpfRegistration hides.
			this.Closing += Window_Closing;
			InitLanguage();
			
			// Start with only the entry form visible; the progress, waiting, unlock and success
			// controls are shown by later steps.
			this.circularProgressBar.Visibility 		= Visibility.Collapsed;
			this.m_waitingUntilLinkClicked.Visibility 	= Visibility.Collapsed;
			this.gridUnlockCode.Visibility 				= Visibility.Collapsed;
			this.imageCheckIcon.Visibility 				= Visibility.Collapsed;
			this.buttonCancel.Visibility				= Visibility.Collapsed;
			this.textBlockCheckAGBWarning.Visibility	= Visibility.Collapsed;
				
			// Grid_Loaded runs later and overwrites this if the stored user already has an email.
			if (!String.IsNullOrEmpty(prefilledEmailAddress))
				m_email.Text = prefilledEmailAddress;
				

			m_unlockingText.FontSize 	= 14;
			m_unlockCodeText.FontSize 	= 14;
			
			// Clicking this heading calls m_headingRegister_MouseUp, which unregisters.
			if (IsRegistered())
			   m_headingRegister.Text = "Already Registered! Click on this to unregister!";
		}



		/// <summary>
		/// Reset textHasChanged after filling the boxes, so the lookup below is not discarded as
		/// stale. The lookup uses the stored email, not any prefilled text.
		/// </summary>
		private void Grid_Loaded(object sender, RoutedEventArgs e)
		{
			if (!String.IsNullOrEmpty(CurrentUser.email))
				m_email.Text = CurrentUser.email;
			
			this.m_firstName.Text = CurrentUser.firstName;
			this.m_lastName.Text = CurrentUser.lastName;
			textBlockFeedbackEmail.Text = String.Empty;
			circularProgressBar2.Visibility = Visibility.Collapsed;
			m_infoText.Text = m_lang.GetEntry("AbCore.AbLiteRegistrationGUI.Label.Intro");
			m_firstName.Focus();
			textHasChanged = false;

			// Look for previous registration
			LookForPreviousRegistration(CurrentUser.email);
		}

		/// <summary>
		/// Cheap checks come first: if the user has typed, or the email is blank, fails the regex
		/// or is flagged as spam, only the intro text is restored. The null check returns early
		/// when the controls do not exist yet.
		/// </summary>
		private void LookForPreviousRegistration(string email)
		{
			if (textHasChanged || String.IsNullOrWhiteSpace(email) || !InternetTools.IsEmailValidRegex(email) || InternetTools.IsEmailSpam(email))
			{
				if (m_infoText == null)
					return;
				m_infoText.Text = m_lang.GetEntry("AbCore.AbLiteRegistrationGUI.Label.Intro");
				circularProgressBar2.Visibility = Visibility.Collapsed;
				return;
			}
			

			// As this is time consuming, do this in a background thread.
			ThreadPool.QueueUserWorkItem(delegate(object state) {

				// Runs on a thread-pool thread. The newsletter check comes first; the product
				// registration check runs only if nothing was typed meanwhile. textHasChanged is
				// read again after each network call, because the user may type while it is
				// running.
				if (m_lrm.IsRegisteredInNewsletter(email))
				{
					if (textHasChanged)
						return;

					Application.Current.Dispatcher.BeginInvoke(
						new ThreadStart(delegate {
							if (m_infoText != null)
							{
								m_infoText.Visibility = Visibility.Visible;
								m_infoText.Text = m_lang.GetEntry("AbCore.AbLiteRegistrationGUI.Success.KnownCustomer");
							}
							// Records the registration in the settings keeper and schedules the
							// window to close.
							ShowRegisteredSuccessfully(true, false);
						})
					);
				}
				else if (!textHasChanged && CallCheckRegPhp(true))
				{
					if (textHasChanged)
						return;

					Application.Current.Dispatcher.BeginInvoke(
           				new ThreadStart(delegate {
							// When CallCheckRegPhp succeeds it has already queued
							// ShowRegisteredSuccessfully. The dispatcher runs that first, so this
							// text replaces its thank-you message.
							if (m_infoText == null || m_waitingUntilLinkClicked == null)
								return;
							m_infoText.Visibility = Visibility.Visible;
							m_infoText.Text = m_lang.GetEntry("AbCore.AbLiteRegistrationGUI.Success.AlreadyRegisteredForProduct");
							
							m_waitingUntilLinkClicked.Visibility = Visibility.Visible;
							m_waitingUntilLinkClicked.Text = m_lang.GetEntry("AbCore.AbLiteRegistrationGUI.Success.AlreadyRegisteredForProduct");
						})
					);
				}

			});
		}
		
		
		/// <summary>
		/// Each visible label comes from a language key. The intro text shown here is a placeholder
		/// until Grid_Loaded replaces it.
		/// </summary>
		private void InitLanguage()
		{
			this.Title 							= m_lang.GetEntry("AbCore.AbLiteRegistrationGUI.Window.Title");
			this.m_infoText.Text 				= m_lang.GetEntry("AbCore.AbLiteRegistrationGUI.Label.Intro.CheckingForAutomaticInternetActivation");
			this.m_headingRegister.Text 		= m_lang.GetEntry("AbCore.AbLiteRegistrationGUI.Label.Heading1");
			this.m_emailText.Text 				= m_lang.GetEntry("AbCore.AbNewsletterAbo.EmailText");
			this.m_firstNameText.Text 			= m_lang.GetEntry("AbCore.AbLiteRegistrationGUI.Label.FirstName");
			this.m_lastNameText.Text 			= m_lang.GetEntry("AbCore.AbLiteRegistrationGUI.Label.LastName");
			this.m_registerButtonNew.Content 	= m_lang.GetEntry("AbCore.AbLiteRegistrationGUI.Button.Register");
			this.buttonCode.Content 			= m_lang.GetEntry("AbCore.AbLiteRegistrationGUI.Button.RegisterUsingKey");
			this.m_waitingUntilLinkClicked.Text = m_lang.GetEntry("AbCore.AbLiteRegistrationGUI.Label.WaitingUntilOpenMailClick");
			this.m_unlockCodeText.Text 			= m_lang.GetEntry("AbCore.AbLiteRegistrationGUI.Label.Code");
			this.m_unlockingText.Text 			= m_lang.GetEntry("AbCore.AbLiteRegistrationGUI.Label.UnlockingTextRequestSupport");
			this.buttonCancel.Content 			= m_lang.GetEntry("AbCore.AbLiteRegistrationGUI.Button.Cancel");
			this.m_link.Text 					= m_lang.GetEntry("AbCore.AbLiteRegistrationGUI.Link.NoInternetConnection");
			this.AgbCheckBox.Content 			= m_lang.GetEntry("AbCore.AbLiteRegistrationGUI.Checkbox.Terms");
			this.textBlockCheckAGBWarning.Text 	= m_lang.GetEntry("AbCore.AbLiteRegistrationGUI.Label.TermsWarning");
			
			// Create these:
			var runAGB = new Run(m_lang.GetEntry("AbCore.AbLiteRegistrationGUI.Link.Terms"));
			// Clearing first makes the hyperlink show only the localized Run, not the XAML text
			// plus the Run.
			hyperlink_AGB.Inlines.Clear();
			hyperlink_AGB.Inlines.Add(runAGB);
			
			var runPrivacyPolicy = new Run(m_lang.GetEntry("AbCore.AbLiteRegistrationGUI.Link.PrivacyPolicy"));
			hyperlink_Privacy.Inlines.Clear();
			hyperlink_Privacy.Inlines.Add(runPrivacyPolicy);
		}



		public bool IsRegistered()
		{
			// Calls the manager with fixed arguments; the constructor uses the result to switch
			// the heading.
			return m_lrm.IsRegistered(false, null, false);
		}

		#region Methods 			--------------------------------------------------------------------------------

		#region Event handlers

		/// <summary>
		/// Has the TimerCallback signature so it can be passed to the polling Timer; each tick
		/// forwards with firstCall false.
		/// </summary>
		public void CallCheckRegPhp(object firstCall)
		{
			CallCheckRegPhp(false);
		}
		
		/// <summary>
		/// If a cancel is pending, the timer stop and the reset of cancel are posted to the UI
		/// thread and false is returned without a network call. Otherwise the manager checks
		/// CurrentUser's email for m_appName; on success the timer is stopped and success is shown.
		/// The result is returned so callers can branch on it; with a null CurrentUser it is false.
		/// </summary>
		public bool CallCheckRegPhp(bool firstCall)
		{
			if (cancel)
			{
				Application.Current.Dispatcher.BeginInvoke(
           			new ThreadStart(delegate {
						if (pollingTimer != null)
							pollingTimer.Change(Timeout.Infinite, Timeout.Infinite);
						cancel = false;
					})
				);
				return false;
			}
			
			bool b = false;
			if (CurrentUser != null)
				b = m_lrm.CallCheckRegPhp(CurrentUser.email, m_appName);
			
			if (b)
			{
				Application.Current.Dispatcher.BeginInvoke(
           			new ThreadStart(delegate {
						if (pollingTimer != null)
							pollingTimer.Change(Timeout.Infinite, Timeout.Infinite);
						ShowRegisteredSuccessfully(true, true);
					})
				);
			}
			return b;
		}
		
		/// <summary>
		/// Checks run in this order: email feedback, terms checkbox, then the button state. Only
		/// when all pass does the UI lock and a new CurrentUser get built, keeping the stored abid.
		/// </summary>
		private void m_registerButton_Click(System.Object sender, RoutedEventArgs e)
		{
			cancel = false;
			textBlockCheckAGBWarning.Visibility = Visibility.Collapsed;

			if (!CheckIsEmailOkayAndSetFeedback(true))
				return;
				
			if ( AgbCheckBox.IsChecked != true )
			{
				textBlockCheckAGBWarning.Visibility = Visibility.Visible;
				return;
			}
				
			if(m_registerButtonNew.IsEnabled)
			{
				CurrentUser = new AbUserInfo { abid = m_lrm.UserInfo.abid, email = m_email.Text, firstName = m_firstName.Text, lastName = m_lastName.Text };
				grid1.IsEnabled = false;
				buttonCancel.Visibility = Visibility.Visible;
				this.Cursor = Cursors.Wait;
				circularProgressBar.Visibility = Visibility.Visible;
				gridUnlockCode.Visibility = Visibility.Collapsed;
				m_unlockCode.Visibility = Visibility.Visible;
				m_infoText.Visibility = Visibility.Collapsed;				// Don't show this.
				
				// Look for newsletter activation flag 
				// If no flag then do the other stuff.
				string uri			= "https://vendor.example/k/api.do?action=isActive&email=" + Uri.EscapeDataString(CurrentUser.email ?? String.Empty);
				// Three network steps run in sequence, each preceded by a cancel check: activation
				// flag, existing registration, then a new activation email. DoCancel cannot
				// interrupt a call already running; it only stops the next step.
				ThreadPool.QueueUserWorkItem(delegate(object state) {
					
					if(cancel)
						return;
					// An empty response counts as failure and undoes the busy state through
					// DoCancel. A response like " TRUE\n" becomes "true" after Trim and ToLower,
					// so it counts as already active.
					string flag			= InternetTools.DownloadURL(uri);
					if(String.IsNullOrEmpty(flag))
					{
						Application.Current.Dispatcher.BeginInvoke(
							new ThreadStart(delegate {
								textBlockFeedbackEmail.Text = m_lang.GetEntry("AbCore.AbBugReporter.failure");
								DoCancel();
							})
						);
						return;
					}
					else if(flag.Trim().ToLower().Contains("true"))
					{
						Application.Current.Dispatcher.BeginInvoke(
							new ThreadStart(delegate {
								// Saved before showing success, so the file holds the names just
								// typed.
								SaveUpdatedUserInfoToFile();
								ShowRegisteredSuccessfully(true, false);
								m_infoText.Visibility = Visibility.Visible;
								m_infoText.Text = m_lang.GetEntry("AbCore.AbLiteRegistrationGUI.Success.KnownCustomer");
							})
						);
						return;
					}
					
					// Nothing found look for previous registration above.
					else if(cancel)
						return;
					else if (CallCheckRegPhp(true))
					{
						Application.Current.Dispatcher.BeginInvoke(
							new ThreadStart(delegate {
								m_infoText.Visibility = Visibility.Visible;
								m_infoText.Text = m_lang.GetEntry("AbCore.AbLiteRegistrationGUI.Success.AlreadyRegisteredForProduct");
								
								m_waitingUntilLinkClicked.Visibility = Visibility.Visible;
								m_waitingUntilLinkClicked.Text = m_lang.GetEntry("AbCore.AbLiteRegistrationGUI.Success.AlreadyRegisteredForProduct");
							})
						);
						return;
					}
					
					// No previous registration found. Do this finally.
					if(cancel)
						return;
					// Blocking call on the worker; its result picks the branch on the UI thread.
					RegistrationCodeQualifier regFlag = m_lrm.RequestRegistrationEmailWithActivationLink(CurrentUser);
					Application.Current.Dispatcher.BeginInvoke(
						new ThreadStart(delegate {
							this.Cursor = Cursors.Arrow;

							// Pending and Valid fall through to saving, the waiting text and
							// polling; Offline and any other result save and return without
							// polling.
							if (regFlag == RegistrationCodeQualifier.Pending)
							{
								ShowRegisteredSuccessfully(true, false);
							}
							else if (regFlag == RegistrationCodeQualifier.Valid)
							{
								System.Windows.MessageBox.Show(m_lang.GetEntry("AbCore.AbLiteRegistrationGUI.RequestValid.Notify"));
								m_infoText.Text = m_lang.GetEntry("AbCore.AbLiteRegistrationGUI.RequestValid.Notify");
							}
							else if(regFlag == RegistrationCodeQualifier.Offline)
							{
								textBlockFeedbackEmail.Text = m_lang.GetEntry("AbCore.AbNewsletterAbo.NeedInternetAccessToRegister");
								SaveUpdatedUserInfoToFile();
								return;
							}
							else
							{
								SaveUpdatedUserInfoToFile();
								System.Windows.MessageBox.Show(
									m_lang.GetEntry("AbCore.AbLiteRegistrationGUI.RequestInvalid") + "\n" +
									m_lang.GetEntry("AbCore.AbLiteRegistrationGUI.SupportEmail")
								);
								return;
							}
							SaveUpdatedUserInfoToFile();
							m_waitingUntilLinkClicked.Visibility = Visibility.Visible;
							
							// First tick after 2000 ms, then every 2000 ms, until CallCheckRegPhp
							// sees success or cancel.
							pollingTimer = new Timer(CallCheckRegPhp, null, 2000, 2000);
						})
					);
					
				});
			}
			else
			{
				// Reached when m_email_TextChanged disabled the button because the text failed the
				// regex.
				MessageBox.Show(m_lang.GetEntry("AbCore.AbNewsletterAbo.InvalidEmail"));
			}
		}

		/// <summary>
		/// With no argument, the text-box values are written into the manager's existing UserInfo
		/// object; with one, that object replaces it. Either way the result goes through
		/// UserInfoHelper.
		/// </summary>
		private void SaveUpdatedUserInfoToFile(AbUserInfo ui = null)
		{
			if (ui == null)
			{
				m_lrm.UserInfo.email 		= m_email.Text;
				m_lrm.UserInfo.firstName 	= m_firstName.Text;
				m_lrm.UserInfo.lastName 	= m_lastName.Text;
			}
			else
			{
				m_lrm.UserInfo = ui;
			}

			// Write new email address and names to userinfo file.
			UserInfoHelper.SetAndReturnUserInfoFromObrotiaFolderFile(m_lrm.UserInfo);
		}

		/// <summary>
		/// Each control is null-checked before use. RegistrationValid is set first, and the
		/// settings keeper is updated only when the first flag is true and a manager exists.
		/// </summary>
		private void ShowRegisteredSuccessfully(bool setRegisteredInSettingsKeeper, bool addToNewsletter)
		{
			this.RegistrationValid 						= true;
			if (buttonCancel != null)
				buttonCancel.Visibility					= Visibility.Collapsed;
			if (circularProgressBar != null)
				circularProgressBar.Visibility 			= Visibility.Collapsed;
			if (gridUnlockCode != null)
				gridUnlockCode.Visibility 				= Visibility.Collapsed;
			if (imageCheckIcon != null)
				imageCheckIcon.Visibility 				= Visibility.Visible;
			if (m_waitingUntilLinkClicked != null)
				m_waitingUntilLinkClicked.Text 			= m_lang.GetEntry("AbCore.AbLiteRegistrationGUI.Label.ThanksForActivating");
			if (m_unlockingText != null)
				m_unlockingText.Text					= m_lang.GetEntry("AbCore.AbLiteRegistrationGUI.Label.UnlockingText");
			if (setRegisteredInSettingsKeeper && m_lrm != null)
				m_lrm.DoRegisterInSettingsKeeper();
			if (gridUnlockCode != null)
				gridUnlockCode.Visibility 				= Visibility.Collapsed;
			
			// Now close this window; an earlier close timer is replaced.
			if (closeMeTimer != null)
				closeMeTimer.Dispose();
			// Due after 4000 ms with a 4000 ms period; the tick stops it before closing.
			closeMeTimer = new Timer(closeMeTimerTick, null, 4000, 4000);
		}
		
		/// <summary>
		/// Runs on a thread-pool thread, so the close is posted to the UI thread. The timer is
		/// stopped first so the period does not fire again.
		/// </summary>
		private void closeMeTimerTick(object state)
		{
			Application.Current.Dispatcher.BeginInvoke(
				new ThreadStart(delegate {
					closeMeTimer.Change(Timeout.Infinite, Timeout.Infinite);
					this.Close();
				})
			);
		}


		/// <summary>
		/// Validates the trimmed code synchronously. On success the window closes at once, without
		/// the 4-second delay.
		/// </summary>
		private void m_unlockButton_Click(System.Object sender, RoutedEventArgs e)
		{
			this.Cursor = Cursors.Wait;
			var result			= m_lrm.Register(m_unlockCode.Text.Trim());

			if (!result)
			{
				MessageBox.Show(m_lang.GetEntry("AbCore.AbLiteRegistrationGUI.Message.Code.Invalid"));
			}
			else
			{
				MessageBox.Show(m_lang.GetEntry("AbCore.AbLiteRegistrationGUI.Message.Code.Valid"));
				
				this.RegistrationValid = true;
				this.Close();
			}
			this.Cursor = Cursors.Arrow;
		}

		/// <summary>
		/// Live feedback starts only after the box has lost focus once. An empty box keeps the
		/// button enabled, so the click reaches the feedback check, which reports the problem.
		/// </summary>
		private void m_email_TextChanged(System.Object sender, System.Windows.Controls.TextChangedEventArgs e)
		{
			textHasChanged = true;
			
			if (m_emailTextLostFocusFirstTime)
				CheckIsEmailOkayAndSetFeedback(true);
			
			if (InternetTools.IsEmailValidRegex(m_email.Text) || String.IsNullOrEmpty(m_email.Text))
			{
				m_registerButtonNew.IsEnabled = true;
			}
			else
			{
				m_registerButtonNew.IsEnabled = false;
			}
		}
		
		/// <summary>
		/// The manager returns an error message; empty or whitespace means the email is acceptable.
		/// Only with whileButtonPressed does it show the message and move focus back to the box.
		/// </summary>
		private bool CheckIsEmailOkayAndSetFeedback(bool whileButtonPressed = false)
		{
			var feedback = m_lrm.EmailInvalidFeedback(m_email.Text);
			var isOkay = String.IsNullOrWhiteSpace(feedback);
			if (whileButtonPressed)
			{
				textBlockFeedbackEmail.Text = feedback;

				if (!isOkay)
					Keyboard.Focus(m_email);
			}
			return isOkay;
		}
		
		/// <summary>
		/// Hover effect for the no-internet link: larger font and hand cursor, undone on leave.
		/// </summary>
		private void m_text_MouseEnter(System.Object sender, MouseEventArgs e)
		{
			m_link.FontSize 	= 14;
			this.Cursor = Cursors.Hand;
		}
		
		private void m_text_MouseLeave(System.Object sender, MouseEventArgs e)
		{
			m_link.FontSize		= 12;
			this.Cursor = Cursors.Arrow;
		}
		
		/// <summary>
		/// Clicking the link swaps the spinner and link for the unlock-code entry.
		/// </summary>
		private void m_text_MouseUp(object sender, MouseButtonEventArgs e)
		{
			// Hide switch
			m_link.Visibility 					= Visibility.Collapsed;
			circularProgressBar.Visibility		= Visibility.Collapsed;
			// Show Code	
			gridUnlockCode.Visibility 			= Visibility.Visible;

		}
		

		/// <summary>
		/// Passes the code untrimmed; on success it goes through ShowRegisteredSuccessfully, so the
		/// window closes after the delay.
		/// </summary>
		private void buttonCode_Click(object sender, RoutedEventArgs e)
		{
			if (m_lrm.Register(m_unlockCode.Text))
			{
				m_waitingUntilLinkClicked.Text 		= m_lang.GetEntry("AbCore.AbLiteRegistrationGUI.Label.UnlockingText");
				// Wriet to settings keeper
				ShowRegisteredSuccessfully(true, false);
			
			}
		}

		/// <summary>
		/// Unregisters without any confirmation and leaves the window open.
		/// </summary>
		private void m_headingRegister_MouseUp(System.Object sender, MouseButtonEventArgs e)
		{
			// Unregister
			m_lrm.DoUnRegisterInSettingsKeeper();
		}

		private void buttonCancel_Click(System.Object sender, RoutedEventArgs e)
		{
			DoCancel();
		}

		/// <summary>
		/// Sets cancel so remaining worker steps and the next polling tick stop, halts the timer
		/// now, and restores the form.
		/// </summary>
		private void DoCancel()
		{
			cancel = true;
		 	if (pollingTimer != null)
				pollingTimer.Change(Timeout.Infinite, Timeout.Infinite);
			grid1.IsEnabled 						= true;
			buttonCancel.Visibility 				= Visibility.Collapsed;
			this.Cursor 							= Cursors.Arrow;
			circularProgressBar.Visibility 			= Visibility.Collapsed;
		}
		
		/// <summary>
		/// Switches m_email_TextChanged to live validation from now on.
		/// </summary>
		private void m_email_LostFocus(System.Object sender, RoutedEventArgs e)
		{
			m_emailTextLostFocusFirstTime = true;
		}
		
		private void m_unlockingText_MouseUp(System.Object sender, MouseButtonEventArgs e)
		{
			// A culture string starting with "de" selects the first contact page; any other
			// culture selects the second.
			InternetTools.OpenURL(m_lang.LanguageCultureString.StartsWith("de") ? "http://www.vendor.example/kontakt.php" : "http://www.vendor-global.example/kontakt.php");
		}

		private void m_firstName_TextChanged(System.Object sender, System.Windows.Controls.TextChangedEventArgs e)
		{
			textHasChanged = true;
		}

		private void m_lastName_TextChanged(System.Object sender, System.Windows.Controls.TextChangedEventArgs e)
		{
			textHasChanged = true;
		}

		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Stops pending background steps and makes the next polling tick stop its timer.
			cancel = true;
		}
		#endregion

		private void hyperlink_AGB_Click(object sender, RoutedEventArgs e)
		{
			// Same culture switch as the contact link, for the terms page.
			InternetTools.OpenURL(m_lang.LanguageCultureString.StartsWith("de") ? "http://www.vendor.example/agb" : "https://shop.vendor-global.example/agb");
		}

		private void hyperlink_Privacy_Click(object sender, RoutedEventArgs e)
		{
			InternetTools.OpenURL(m_lang.LanguageCultureString.StartsWith("de") ? "http://www.vendor.example/privacy" : "https://shop.vendor-global.example/privacy");
		}
	}

	#endregion
}
