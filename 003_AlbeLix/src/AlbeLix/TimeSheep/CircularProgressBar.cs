using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace TimeSheep {
    /// <summary>
    /// A spinning progress circle: three quarters of a ring that turns once a second.
    /// </summary>
    public class CircularProgressBar : UserControl {
        public CircularProgressBar() {
            var rotation = new RotateTransform();
            var ring = new Ellipse {
                Stroke = Brushes.SteelBlue,
                StrokeThickness = 4,
                StrokeDashArray = new DoubleCollection { 15, 5 },
                RenderTransformOrigin = new Point(0.5, 0.5),
                RenderTransform = rotation
            };
            // The Viewbox scales the 32 by 32 grid, stroke included, to whatever size the control
            // is given.
            Content = new Viewbox { Child = new Grid { Width = 32, Height = 32, Children = { ring } } };
            rotation.BeginAnimation(RotateTransform.AngleProperty,
                new DoubleAnimation(0, 360, TimeSpan.FromSeconds(1)) { RepeatBehavior = RepeatBehavior.Forever });
        }
    }
}
