using System.Windows;
using System.Windows.Controls;

namespace CloudClippy
{
    /// <summary>
    /// Interaction logic for MinimizeButton.xaml
    /// </summary>
    public partial class MinimizeButton : UserControl
    {
        public MinimizeButton()
        {
            // m_rect is transparent, not null-filled, so it sits above the bar and still receives
            // mouse hits.
            InitializeComponent();
        }
    }
}
