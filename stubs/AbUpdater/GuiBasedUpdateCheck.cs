// Stand-in for the maker's AbUpdater library, which can't be had: the update dialog. It checks for an update
// when it opens, says what it found and offers the download.
using System;
using System.Diagnostics;
using System.Windows.Forms;
using AbFlexTrans;

namespace AbUpdater.GUI
{
    /// <summary>
    /// Download stays disabled unless Check gives UpdateAvailable and DownloadUrl is non-empty, and
    /// a click opens that address through the shell. The language argument goes unused, and all
    /// texts are fixed English.
    /// </summary>
    public class GuiBasedUpdateCheck : Form
    {
        private readonly ManualUpdateCheck updateCheck;
        private readonly Label message = new Label { Dock = DockStyle.Fill, Padding = new Padding(10) };
        private readonly Button download = new Button { Text = "Download", Dock = DockStyle.Right, Enabled = false };

        public GuiBasedUpdateCheck(ManualUpdateCheck updateCheck, LanguageInfo language, string title)
        {
            this.updateCheck = updateCheck;
            Text = title;
            Width = 400;
            Height = 160;
            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 30 };
            var close = new Button { Text = "Close", Dock = DockStyle.Right, DialogResult = DialogResult.Cancel };
            buttons.Controls.Add(download);
            buttons.Controls.Add(close);
            Controls.Add(message);
            Controls.Add(buttons);
            CancelButton = close;
            download.Click += delegate { Process.Start(new ProcessStartInfo(updateCheck.DownloadUrl) { UseShellExecute = true }); };
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            switch (updateCheck.Check())
            {
                case UpdateCheckResult.UpdateAvailable:
                    message.Text = "Version " + updateCheck.NewVersion + " is available.";
                    download.Enabled = !string.IsNullOrEmpty(updateCheck.DownloadUrl);
                    break;
                case UpdateCheckResult.NoUpdate:
                    message.Text = "This is the newest version.";
                    break;
                default:
                    message.Text = "The update address " + updateCheck.UpdateUrl + " is not reachable.";
                    break;
            }
        }
    }
}
