/*
 * Sets up the application's main window and records the most recent instance in the static Handle.
 * It then attaches the custom title bar to itself. Once loaded, it shows the Overview form through
 * its FormSwitcher, and the settings link opens a modal SettingsView.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using CloudClippy.Controls;
using CloudClippy.Forms;

namespace CloudClippy {
  /// <summary>
  /// Interaction logic for MainWindow.xaml
  /// </summary>
  public partial class MainWindow {

    public static MainWindow Handle {get;set;}

    public FormSwitcher FormSwitcher {
      get {
        return m_formSwitcher;
      }
    }

    public MainWindow() {
      // Set before the components are built, and replaced by each new instance.
      Handle = this;
      InitializeComponent();
      // This must come after InitializeComponent, because customWindowStyle1 exists only from then
      // on.
      customWindowStyle1.MainWindow = this;
    }

    private void m_window_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
    }


    protected override void OnActivated(EventArgs e) {     
    }

    public static void ShowMessage(string msg, TimeSpan time) {
    }

    private void m_window_Loaded(object sender, RoutedEventArgs e) {
      AppReady();
    }

    private void AppReady() {
      // The first form is shown on Loaded, after the window and m_formSwitcher are fully built.
      m_formSwitcher.ShowForm(new Overview(m_formSwitcher));
    }

    private void m_settingsLink_MouseDown(object sender, MouseButtonEventArgs e) {
      SettingsView w = new SettingsView();
      // ShowDialog blocks this handler until the settings window closes.
      w.ShowDialog();
    }

    private void m_manual_Click(object sender, EventArgs e) {
      C.log("Manual not implemented!!!!");
    }
  }
}
