/*
 * Draws a custom title bar for a ShadowedWindow and hosts the caller's content in its inner grid.
 * Assigning MainWindow links the two: it sets up resizing and the move area, turns off the system
 * window style, copies the title, and hooks activation events. Those events dim or brighten the
 * title and keep the maximize/restore button in step with the window state. The button, the move
 * area and the close and minimize buttons then act directly on that window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CloudClippy.Utils;

namespace CloudClippy {
  [Localizability(LocalizationCategory.Ignore)]
  [System.Windows.Markup.ContentProperty("Children")]
  public partial class CustomWindowStyle : UserControl {
    /// <summary>
    /// Assigned once, through the MainWindow setter; every handler below assumes it is set.
    /// </summary>
    private CloudClippy.Utils.ShadowedWindow m_mainWindow;

    /// <summary>
    /// Together with the ContentProperty attribute, this lets XAML children written inside the
    /// control land in m_grid rather than replacing the control's own layout.
    /// </summary>
    [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
    public UIElementCollection Children {
      get {
        return m_grid.Children;
      }
    }

    public CloudClippy.Utils.ShadowedWindow MainWindow {
      get { return m_mainWindow; }
      set {
        // A second assignment throws before any change is made, so the first window keeps its
        // handlers and is never wired up twice.
        if (m_mainWindow != null)
          throw new Exception();
        m_mainWindow = value;
        m_mainWindow.InitResizer();    
        m_mainWindow.WindowMoveElement = m_move;
        // With the system chrome gone, this control's buttons and m_move are the only title bar
        // left.
        m_mainWindow.WindowStyle = System.Windows.WindowStyle.None;
        m_mainWindow.Deactivated += delegate(Object d, EventArgs e) {
          // The title is drawn at 0.8 opacity while the window is inactive and at 1 while it is
          // active.
          m_titleColor.Opacity = 0.8;
        };
        m_mainWindow.Activated += delegate(Object d, EventArgs e) {
          m_titleColor.Opacity = 1;
        };
        // Copied once, so later changes to the window's Title do not show here.
        m_title.Text = m_mainWindow.Title;
        // The window state can change while this control is not involved, so the button mode is
        // checked again on each activation.
        m_mainWindow.Activated += delegate(Object d, EventArgs e) {
          checkWindowState();
        };
        checkWindowState();
      }
    }

    public CustomWindowStyle() {
      InitializeComponent();
    }

    /// <summary>
    /// Maximized shows the Minimize mode, which restores the window. Any other state, Minimized
    /// included, shows Maximize.
    /// </summary>
    private void checkWindowState() {
      if (m_mainWindow.WindowState == System.Windows.WindowState.Maximized)
        m_minMaxBox.Modus = MinMaxButton.ModusTyps.Minimize;
      else
        m_minMaxBox.Modus = MinMaxButton.ModusTyps.Maximize;
    }

    private void MinimizeButton_MouseDown(object sender, MouseButtonEventArgs e) {
      m_mainWindow.WindowState = System.Windows.WindowState.Minimized;
    }


    private void CloseButton_MouseDown(object sender, MouseButtonEventArgs e) {
      m_mainWindow.Close();
    }

    /// <summary>
    /// Only Collapsed counts as absent, so a Hidden close box still reads as true.
    /// </summary>
    public bool HasCloseBox {
      get {
        return m_closeBox.Visibility != System.Windows.Visibility.Collapsed;
      }
      set {
        if (value)
          this.m_closeBox.Visibility = System.Windows.Visibility.Visible;
        else
          this.m_closeBox.Visibility = System.Windows.Visibility.Collapsed;
      }
    }

    public bool HasMinimizeBox {
      get {
        return m_minBox.Visibility != System.Windows.Visibility.Collapsed;
      }
      set {
        if (value)
          this.m_minBox.Visibility = System.Windows.Visibility.Visible;
        else
          this.m_minBox.Visibility = System.Windows.Visibility.Collapsed;
      }
    }


    public bool HasMinimizeMaximizeBox {
      get {
        return m_minMaxBox.Visibility != System.Windows.Visibility.Collapsed;
      }
      set {
        if (value)
          this.m_minMaxBox.Visibility = System.Windows.Visibility.Visible;
        else
          this.m_minMaxBox.Visibility = System.Windows.Visibility.Collapsed;
      }
    }

    private void m_minMaxBox_MouseDown(object sender, MouseButtonEventArgs e) {
      // Decides by the button's mode, not the window state, so checkWindowState() must keep the two in step.
      if (m_minMaxBox.Modus == MinMaxButton.ModusTyps.Maximize) {
        m_mainWindow.WindowState = System.Windows.WindowState.Maximized;
        m_minMaxBox.Modus = MinMaxButton.ModusTyps.Minimize;
      } else {
        m_mainWindow.WindowState = System.Windows.WindowState.Normal;
        m_minMaxBox.Modus = MinMaxButton.ModusTyps.Maximize;
      }
    }



    /// <summary>
    /// Re-checks the button mode while m_move is dragged with the left button, so the button
    /// follows any state change made by dragging.
    /// </summary>
    private void m_move_MouseMove(object sender, MouseEventArgs e) {
      if (e.LeftButton == MouseButtonState.Pressed)
        checkWindowState();
    }


  }
}
