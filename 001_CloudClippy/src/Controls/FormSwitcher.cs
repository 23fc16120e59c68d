using System.Windows.Controls;

namespace CloudClippy.Controls
{
    /// <summary>
    /// Shows one form at a time.
    /// </summary>
    public class FormSwitcher : ContentControl
    {
        public void ShowForm(UserControl form)
        {
            Content = form;
        }
    }
}
