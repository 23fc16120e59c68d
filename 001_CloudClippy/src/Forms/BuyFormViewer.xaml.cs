/*
 * A purchase prompt window with two clickable tiles whose captions come from the current language:
 * the yes tile opens the buy link from application settings and closes the window, and the no tile
 * only closes it.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using CloudClippy.Utils;

namespace CloudClippy.Forms {
    public partial class BuyFormViewer : ShadowedWindow {
        public BuyFormViewer() {
            InitializeComponent();

            m_yes.Title = App.CurrentLanguage.Buy_YesTitle;
            m_yes.Info = App.CurrentLanguage.Buy_YesText;

            m_no.Title = App.CurrentLanguage.Buy_NoTitle;

            // Hands this window to the header control so the header can act on it.
            m_header.MainWindow = this;
        }

        private void m_yes_MouseDown(object sender, MouseButtonEventArgs e) {
            GuiUtils.Helper.CreateProcess(Properties.Settings.Default.BuyLink_de);
            Close();
        }

        private void m_no_MouseDown(object sender, MouseButtonEventArgs e) {
            Close();
        }
    }
}
