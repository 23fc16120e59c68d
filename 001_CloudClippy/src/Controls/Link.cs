using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace CloudClippy.Controls
{
    /// <summary>
    /// A text link: underlined text that raises Click when it is clicked.
    /// </summary>
    public class Link : TextBlock
    {
        public event EventHandler Click;

        public Link()
        {
            TextDecorations = System.Windows.TextDecorations.Underline;
            Foreground = Brushes.Blue;
            Cursor = Cursors.Hand;
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (Click != null)
                Click(this, EventArgs.Empty);
        }
    }
}
