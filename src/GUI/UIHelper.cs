/*
 * Static WPF helpers that walk the visual tree, convert colours to and from #AARRGGBB text, draw
 * an elliptical arc, detect design mode and render a brush into a bitmap. The tree searches use
 * VisualTreeHelper, so they see only elements in the visual tree.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace HostShare.GUI {
    public static class UIHelper {
        /// <summary>
        /// Lazy depth-first pre-order walk: each match is yielded before its descendants, and the
        /// search continues below a match. A null root yields nothing.
        /// </summary>
        public static IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj) where T : DependencyObject {
            if (depObj != null) {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++) {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                    if (child is T match) {
                        yield return match;
                    }
                    foreach (T childOfChild in FindVisualChildren<T>(child)) {
                        yield return childOfChild;
                    }
                }
            }
        }

        /// <summary>
        /// Starts at the parent of obj, so obj itself never matches. A null or empty name accepts
        /// the nearest ancestor of type T, and null is returned once the root is passed.
        /// </summary>
        public static T GetParentObject<T>(DependencyObject obj, string name)
                                    where T : FrameworkElement {
            DependencyObject parent = VisualTreeHelper.GetParent(obj);

            while (parent != null) {
                if (parent is T match && (match.Name == name || string.IsNullOrEmpty(name))) {
                    return match;
                }

                parent = VisualTreeHelper.GetParent(parent);
            }

            return null;
        }

        /// <summary>
        /// Unlike GetParentObject, this tests obj itself first, then searches the children
        /// depth-first; the first match in that order wins.
        /// </summary>
        public static T GetChildObject<T>(DependencyObject obj, string name) where T : FrameworkElement {
            if (obj is T match && (match.Name == name || string.IsNullOrEmpty(name))) {
                return match;
            }

            for (int i = 0, count = VisualTreeHelper.GetChildrenCount(obj); i < count; i++) {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                if (child == null) {
                    continue;
                }

                T childItem = GetChildObject<T>(child, name);

                if (childItem != null) {
                    return childItem;
                }
            }

            return null;
        }

        public static string Color2Str(Color cl) {
            // Writes each channel as two upper-case hex digits with alpha first, so opaque red
            // gives #FFFF0000.
            return "#" + cl.A.ToString("X2") + cl.R.ToString("X2") + cl.G.ToString("X2") + cl.B.ToString("X2");
        }

        /// <summary>
        /// Alpha is read only when more than six digits remain: "#80FF0000" gives A=0x80, and
        /// "FF0000" gives opaque red. Fewer than six digits make Substring throw, and non-hex
        /// characters make Convert.ToByte throw.
        /// </summary>
        public static Color Str2Color(string str) {
            if (str.StartsWith("#")) {
                str = str.Substring(1);
            }

            int pos = 0;
            byte a = 255, r = 255, g = 255, b = 255;  // White
            if (str.Length > 6) {
                a = Convert.ToByte(str.Substring(pos, 2), 16);
                pos += 2;
            }

            r = Convert.ToByte(str.Substring(pos, 2), 16);
            pos += 2;
            g = Convert.ToByte(str.Substring(pos, 2), 16);
            pos += 2;
            b = Convert.ToByte(str.Substring(pos, 2), 16);
            return new Color { A = a, R = r, G = g, B = b };
        }

        // Whether is designing by Blend or Vs
        public static bool InDesignMode(DependencyObject obj) {
            return DesignerProperties.GetIsInDesignMode(obj);
        }

        public static void DrawArc(DrawingContext dc, Pen pen, Brush brush, Rect rect, double startDegrees,
            double sweepDegrees) {
            double radiusX = rect.Width / 2;
            double radiusY = rect.Height / 2;
            Point center = new Point(rect.X + radiusX, rect.Y + radiusY);
            // Angles are in degrees from the positive x axis. Because y grows downward, a positive
            // sweep turns clockwise on screen: rect (0,0,100,100) with start 0 and sweep 90 runs
            // from (100,50) to (50,100).
            double startRad = startDegrees * Math.PI / 180.0;
            double endRad = (startDegrees + sweepDegrees) * Math.PI / 180.0;
            Point start = new Point(center.X + radiusX * Math.Cos(startRad), center.Y + radiusY * Math.Sin(startRad));
            Point end = new Point(center.X + radiusX * Math.Cos(endRad), center.Y + radiusY * Math.Sin(endRad));

            StreamGeometry geometry = new StreamGeometry();
            using (StreamGeometryContext ctx = geometry.Open()) {
                ctx.BeginFigure(start, brush != null, false);
                // isLargeArc is set for sweeps over 180 degrees, which picks the longer of the two
                // arcs between start and end. The figure is filled only when a brush is given, and
                // it is left open.
                ctx.ArcTo(end, new Size(radiusX, radiusY), 0, Math.Abs(sweepDegrees) > 180,
                    sweepDegrees > 0 ? SweepDirection.Clockwise : SweepDirection.Counterclockwise, true, false);
            }
            // Freezing makes the geometry read-only before it is drawn.
            geometry.Freeze();
            dc.DrawGeometry(brush, pen, geometry);
        }

        /// <summary>
        /// Draws the brush over a size×size square and renders it into a Pbgra32 bitmap. At 96 dpi
        /// one pixel equals one device-independent unit, so the defaults give 32×32 pixels.
        /// </summary>
        public static BitmapSource BitmapSourceFromBrush(Brush drawingBrush, int size = 32, int dpi = 96) {
            DrawingVisual drawingVisual = new DrawingVisual();
            DrawingContext drawingContext = drawingVisual.RenderOpen();
            drawingContext.DrawRectangle(drawingBrush, null, new System.Windows.Rect(0, 0, size, size));
            drawingContext.Close();

            RenderTargetBitmap bmp = new RenderTargetBitmap(size, size, dpi, dpi, PixelFormats.Pbgra32);
            bmp.Render(drawingVisual);
            return bmp;
        }
    }
}
