using System.Windows;
using System.Windows.Controls;
using CloudClippy.Utils;

namespace CloudClippy
{
    /// <summary>
    /// Interaction logic for MsgBox.xaml
    /// </summary>
    public partial class MsgBox
    : ShadowedWindow
    {
        public MsgBox(string title)
        {
            InitializeComponent();
            Title = title;
            // Topmost keeps the box above other windows, since no Owner is set.
            Topmost = true;
            customWindowStyle1.MainWindow = this;
        }

        /// <summary>
        /// shows a messagebox
        /// </summary>
        /// <param name="text">text for the messagebox</param>
        /// <returns>true or false if the user has pressed ok or cancel</returns>
        public static bool? Show(string text)
        {
            return Show(text, "Information");
        }

        /// <summary>
        /// shows a messagebox
        /// </summary>
        /// <param name="text">text for the messagebox</param>
        /// <param name="caption">caption for the messagebox</param>
        /// <returns>true or false if the user has pressed ok or cancel</returns>
        public static bool? Show(string text, string caption)
        {
            return Show(text, caption, Buttons.Ok);
        }

        /// <summary>
        /// shows a messagebox
        /// </summary>
        /// <param name="text">text for the messagebox</param>
        /// <param name="caption">caption for the messagebox</param>
        /// <param name="buttons">buttonstyle of the messagebox</param>
        /// <returns>true or false if the user has pressed ok or cancel</returns>
        public static bool? Show(string text, string caption, Buttons buttons)
        {
            MsgBox msg = new MsgBox(caption);

            msg.m_text.Text = text;

            // Any Buttons value other than Ok and OkCancel shows Yes and No.
            if (buttons == Buttons.Ok) { msg.m_ok.Visibility = Visibility.Visible; }
            else if (buttons == Buttons.OkCancel)
            {
                msg.m_ok.Visibility =
                msg.m_cancel.Visibility = Visibility.Visible;
            }
            else
            {
                msg.m_yes.Visibility =
                msg.m_no.Visibility = Visibility.Visible;
            }

            // Yes and OK return true, No and Cancel false; closing the window any other way also
            // returns false, since DialogResult stays unset.
            return msg.ShowDialog();
        }

        /// <summary>
        /// shows a messagebox
        /// </summary>
        /// <param name="text">text for the messagebox</param>
        /// <param name="caption">caption for the messagebox</param>
        /// <param name="buttons">a parameter list of custom buttons</param>
        /// <returns>true or false if the user has pressed ok or cancel</returns>
        public static bool? Show(string text, string caption, params CustomButton[] buttons)
        {
            MsgBox msg = new MsgBox(caption);
            msg.m_text.Text = text;

            // Custom buttons are appended after the four built-in ones, which stay collapsed. With
            // an empty list the box has no buttons, and only closing it returns false.
            foreach (CustomButton item in buttons)
            {
                Button btn = new Button
                {
                    Height = 33,
                    MinWidth = 75,
                    Content = item.Text,
                    Margin = new Thickness(3),
                };
                // Every custom button returns true. This handler is added first, so it runs before
                // item.Click, when closing has already been requested.
                btn.Click += delegate { msg.DialogResult = true; };
                if (item.Click != null)
                    btn.Click += item.Click;

                msg.m_stackPanel.Children.Add(btn);
            }

            return msg.ShowDialog();
        }

        void m_ok_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        void m_yes_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        void m_no_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        void m_cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        /// <summary>
        /// Click is a public field; null leaves a button that only closes the box with true.
        /// </summary>
        public class CustomButton
        {
            public string Text { get; set; }
            public RoutedEventHandler Click;
        }

        public enum Buttons
        {
            // Zusammenfassung:
            //     Die Meldung zeigt die Schaltfläche “OK” an.
            Ok,
            //
            // Zusammenfassung:
            //     Die Meldung zeigt die Schaltflächen “OK” und “Abbrechen” an.
            OkCancel,
            //
            // Zusammenfassung:
            //     Die Meldung zeigt die Schaltflächen “Ja” und “Nein” an.
            YesNo,
        }
    }
}
