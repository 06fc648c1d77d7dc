/*
 * Drawing of the wind indicator: a compass ring with an arrow pointing where the wind blows to
 * and the wind speed. The drawing goes into the control's image, redrawn when a property changes.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace HostShare.GUI {
    public partial class WindIndicator : UserControl {
        public WindIndicator() {
            InitializeComponent();
        }

        private static void Properties_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            ((WindIndicator)d).InvalidateVisual();
        }

        /// <summary>
        /// Draws on a 100 by 100 canvas with a 45-unit ring.
        /// </summary>
        private void Draw() {
            const double size = 100, r = 45;
            Point c = new Point(size / 2, size / 2);
            DrawingGroup group = new DrawingGroup();
            using (DrawingContext dc = group.Open()) {
                // The transparent square fixes the drawing's bounds to the full canvas, so the
                // image keeps its size and centre whatever the arrow's angle.
                dc.DrawRectangle(Brushes.Transparent, null, new Rect(0, 0, size, size));
                UIHelper.DrawArc(dc, new Pen(Brushes.Gray, 2), null, new Rect(c.X - r, c.Y - r, 2 * r, 2 * r), 0, 359.9);
                // The arrow is built pointing up and turned clockwise by WindDir degrees. WindDir
                // 90 points it right and 180 points it down.
                dc.PushTransform(new RotateTransform(WindDir, c.X, c.Y));
                Pen pen = new Pen(Brushes.DodgerBlue, 3);
                // The shaft runs between points 8 units inside the ring at both ends, and the two
                // head strokes meet at its upper end.
                dc.DrawLine(pen, new Point(c.X, c.Y + r - 8), new Point(c.X, c.Y - r + 8));
                dc.DrawLine(pen, new Point(c.X, c.Y - r + 8), new Point(c.X - 8, c.Y - r + 20));
                dc.DrawLine(pen, new Point(c.X, c.Y - r + 8), new Point(c.X + 8, c.Y - r + 20));
                dc.Pop();
                // The speed text is drawn after the Pop, so it stays upright below the centre
                // while the arrow turns.
                dc.DrawText(new FormattedText($"{WindSpd:F1} m/s", CultureInfo.InvariantCulture, FlowDirection.LeftToRight,
                    new Typeface("Segoe UI"), 11, Brushes.Black, VisualTreeHelper.GetDpi(this).PixelsPerDip), new Point(c.X - 22, c.Y + 8));
            }
            imgCanvas.Source = new DrawingImage(group);
        }
    }
}
