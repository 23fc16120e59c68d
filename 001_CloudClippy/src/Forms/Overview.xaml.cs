/*
 * WPF user control that keeps the form switcher passed to its constructor, then builds its XAML
 * content; its search click handler writes a message to the console.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using CloudClippy.Controls;

namespace CloudClippy.Forms
{
    /// <summary>
    /// Interaction logic for Overview.xaml
    /// </summary>
    public partial class Overview : UserControl
    {
        private FormSwitcher m_formSwitcher;

        public Overview(FormSwitcher formSwitcher)
        {
            m_formSwitcher = formSwitcher;
            // InitializeComponent loads the XAML-defined elements, so any named controls can only
            // be used after this call.
            this.InitializeComponent();
        }

        private void search_click(object sender, RoutedEventArgs e)
        {
            Console.WriteLine("Clicked Search!");
        }
    }
}
