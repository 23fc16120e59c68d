using System.Windows;
using System.Windows.Input;

namespace CloudClippy.Utils
{
    /// <summary>
    /// A borderless window, moved by dragging its WindowMoveElement.
    /// </summary>
    public class ShadowedWindow : Window
    {
        private UIElement windowMoveElement;

        public ShadowedWindow()
        {
            WindowStyle = WindowStyle.None;
        }

        /// <summary>
        /// A resizable window gets a resize grip, since it has no border to drag.
        /// </summary>
        public void InitResizer()
        {
            if (ResizeMode == ResizeMode.CanResize)
                ResizeMode = ResizeMode.CanResizeWithGrip;
        }

        public UIElement WindowMoveElement
        {
            get { return windowMoveElement; }
            set
            {
                if (windowMoveElement != null)
                    windowMoveElement.MouseLeftButtonDown -= WindowMoveElement_MouseLeftButtonDown;
                windowMoveElement = value;
                if (windowMoveElement != null)
                    windowMoveElement.MouseLeftButtonDown += WindowMoveElement_MouseLeftButtonDown;
            }
        }

        private void WindowMoveElement_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
