// Stand-in for the maker's GuiUtils library, which can't be had: the CommandLink control (a title over an
// explanation, clicked as one) and Helper.CreateProcess.
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GuiUtils
{
    public class CommandLink : UserControl
    {
        private readonly TextBlock title = new TextBlock { FontSize = 14, FontWeight = FontWeights.Bold, TextWrapping = TextWrapping.Wrap };
        private readonly TextBlock info = new TextBlock { TextWrapping = TextWrapping.Wrap };

        public CommandLink()
        {
            Cursor = Cursors.Hand;
            Content = new StackPanel { Children = { title, info } };
        }

        public string Title
        {
            get { return title.Text; }
            set { title.Text = value; }
        }

        public string Info
        {
            get { return info.Text; }
            set { info.Text = value; }
        }
    }

    public static class Helper
    {
        /// <summary>
        /// Opens a file, program or address with the program the system gives it.
        /// </summary>
        public static Process CreateProcess(string fileName)
        {
            return Process.Start(new ProcessStartInfo(fileName) { UseShellExecute = true });
        }
    }
}
