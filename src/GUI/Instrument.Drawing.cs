/*
 * Drawing of the flight instrument: the artificial horizon turned by roll and moved by pitch,
 * the roll scale arc, heading, speed and altitude with their Nav values, and the EKF and
 * vibration flags. The drawing goes into the control's image, redrawn when a property changes.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace HostShare.GUI {
    public partial class Instrument : UserControl {
        private static readonly Brush[] SkyBrushes = { Brushes.SkyBlue, Brushes.SteelBlue, Brushes.LightSteelBlue };
        private static readonly Brush[] GroundBrushes = { Brushes.Peru, Brushes.SaddleBrown, Brushes.DarkKhaki };

        public Instrument() {
            InitializeComponent();
        }

        private static void Properties_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            ((Instrument)d).InvalidateVisual();
        }

        /// <summary>
        /// Redraws the whole dial on a fixed 200 by 200 canvas with a 90-unit radius, so the Pitch
        /// offsets and text positions below are in these units, not in the control's actual size.
        /// </summary>
        private void Draw() {
            const double size = 200, r = 90;
            Point c = new Point(size / 2, size / 2);
            DrawingGroup group = new DrawingGroup();
            using (DrawingContext dc = group.Open()) {
                dc.DrawRectangle(Brushes.Black, null, new Rect(0, 0, size, size));
                // The clip is pushed before the roll rotation and popped after it, so sky, ground
                // and both pitch lines are cut to the dial circle.
                dc.PushClip(new EllipseGeometry(c, r, r));
                dc.PushTransform(new RotateTransform(-Roll, c.X, c.Y));
                // The horizon moves 2 units per pitch degree: Pitch 10 puts it at y 120, 20 units
                // below the centre.
                double horizon = c.Y + Pitch * 2;
                // Both rectangles run from x -200 to 400 and are 400 high, so at any roll the
                // rotated fill still covers the whole 90-radius circle; (int)Theme picks matching
                // sky and ground entries.
                dc.DrawRectangle(SkyBrushes[(int)Theme], null, new Rect(-size, horizon - 2 * size, 3 * size, 2 * size));
                dc.DrawRectangle(GroundBrushes[(int)Theme], null, new Rect(-size, horizon, 3 * size, 2 * size));
                dc.DrawLine(new Pen(Brushes.White, 2), new Point(-size, horizon), new Point(2 * size, horizon));
                // The NavPitch bar is drawn inside the roll rotation, so it tilts with the horizon
                // and uses the same 2-units-per-degree scale.
                dc.DrawLine(new Pen(Brushes.Magenta, 2), new Point(c.X - 30, c.Y + NavPitch * 2), new Point(c.X + 30, c.Y + NavPitch * 2));
                // Pops the rotation first, then the clip, so everything after this is drawn level
                // and unclipped.
                dc.Pop();
                dc.Pop();
                UIHelper.DrawArc(dc, new Pen(Brushes.White, 2), null, new Rect(c.X - r, c.Y - r, 2 * r, 2 * r), 210, 120);
                dc.PushTransform(new RotateTransform(-Roll, c.X, c.Y));
                // The Roll pointer is 12 long and the NavRoll pointer is 8, so the magenta mark
                // stays visible inside the yellow one when both rolls are equal.
                dc.DrawLine(new Pen(Brushes.Yellow, 3), new Point(c.X, c.Y - r), new Point(c.X, c.Y - r + 12));
                dc.Pop();
                dc.PushTransform(new RotateTransform(-NavRoll, c.X, c.Y));
                dc.DrawLine(new Pen(Brushes.Magenta, 3), new Point(c.X, c.Y - r), new Point(c.X, c.Y - r + 8));
                dc.Pop();
                // The aircraft bar is drawn outside any transform, so it stays fixed while the
                // horizon turns behind it.
                dc.DrawLine(new Pen(Brushes.Yellow, 3), new Point(c.X - 40, c.Y), new Point(c.X + 40, c.Y));
                DrawText(dc, $"HDG {Yaw:F0} ({NavYaw:F0})", new Point(c.X - 40, 2));
                DrawText(dc, $"SPD {Speed:F1}\n({NavSpd:F1})\nGPS {GPSSpd:F1}", new Point(2, c.Y - 20));
                DrawText(dc, $"ALT {Alt:F1}\n({NavAlt:F1})\nFIN {FinalNavAlt:F1}", new Point(size - 62, c.Y - 20));
                DrawText(dc, "EKF", new Point(4, size - 16), HasEKF ? Brushes.Red : Brushes.Gray);
                DrawText(dc, "VIBE", new Point(size - 34, size - 16), HasVibe ? Brushes.Red : Brushes.Gray);
            }
            // Each call builds a new DrawingImage and replaces the previous source.
            imgCanvas.Source = new DrawingImage(group);
        }

        /// <summary>
        /// Text defaults to white. PixelsPerDip comes from the control's current DPI so the 11-unit
        /// text stays sharp on scaled displays.
        /// </summary>
        private void DrawText(DrawingContext dc, string text, Point at, Brush brush = null) {
            dc.DrawText(new FormattedText(text, CultureInfo.InvariantCulture, FlowDirection.LeftToRight, new Typeface("Segoe UI"), 11,
                brush ?? Brushes.White, VisualTreeHelper.GetDpi(this).PixelsPerDip), at);
        }
    }
}
