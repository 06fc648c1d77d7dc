/*
 * A WPF ContentControl whose read-only Owner property returns the GMapMarker it belongs to. It
 * draws its owner's look: a filled, stroked dot with the content text, in the hover brushes
 * under the pointer.
 */
using GMap.NET.WPF;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace HostShare.Map.Markers {
	public class GMarkerDotElement : ContentControl {
		private readonly GMapMarker _owner;

		public GMarkerDotElement(GMapMarker owner) {
			_owner = owner;
			Width = Height = 16;
		}

		public GMapMarker Owner {
			get { return _owner; }
		}

		protected override void OnRender(DrawingContext dc) {
			if (_owner is not IAppearance look) {
				return;
			}
			Pen pen = look.Stroke == null ? null : new Pen(look.Stroke, look.StrokeThickness) {
				LineJoin = look.StrokeLineJoin, StartLineCap = look.StrokeStartLineCap, EndLineCap = look.StrokeEndLineCap
			};
			dc.DrawEllipse(IsMouseOver ? look.HoverBackground ?? look.Background : look.Background, pen,
				new Point(ActualWidth / 2, ActualHeight / 2), ActualWidth / 2, ActualHeight / 2);
			if (!string.IsNullOrEmpty(look.ContentText)) {
				double fontSize = (_owner as GMarkerDot)?.TextFontSize ?? (_owner as GMarkerDotLite)?.TextFontSize ?? 0;
				FormattedText text = new FormattedText(look.ContentText, CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
					new Typeface("Segoe UI"), fontSize > 0 ? fontSize : 10, (IsMouseOver ? look.HoverForeground : null) ?? look.Foreground ?? Brushes.Black,
					VisualTreeHelper.GetDpi(this).PixelsPerDip);
				dc.DrawText(text, new Point((ActualWidth - text.Width) / 2, (ActualHeight - text.Height) / 2));
			}
		}
	}
}
