/*
 * Switches the button's icon between two states by opacity. Setting Modus to Maximize shows the
 * two max elements and hides the four min elements, and Minimize does the reverse.
 */
using System.Windows;
using System.Windows.Controls;

namespace CloudClippy
{
    /// <summary>
    /// Interaction logic for MinMaxButton.xaml
    /// </summary>
    public partial class MinMaxButton : UserControl
    {
        public enum ModusTyps { Maximize, Minimize };

        /// <summary>
        /// Starts as Maximize, but until Modus is set the opacities come from the XAML.
        /// </summary>
        ModusTyps m_modus;
        public ModusTyps Modus
        {
            get { return m_modus; }
            set
            {
                m_modus = value;
                if (m_modus == ModusTyps.Maximize)
                    setOpacity(1, 0);
                else
                    setOpacity(0, 1);
            }
        }

        /// <summary>
        /// Transparent elements keep their layout space, so switching does not shift the layout.
        /// </summary>
        private void setOpacity(double maxOpacity, double minOpacity)
        {
            m_max1.Opacity = maxOpacity;
            m_max2.Opacity = maxOpacity;

            m_min1.Opacity =
            m_min2.Opacity =
            m_min3.Opacity =
            m_min4.Opacity = minOpacity;
        }

        public MinMaxButton()
        {
            InitializeComponent();
        }
    }
}
