/*
 * A GMap.NET marker that implements IAppearance with the same properties as GMarkerDot: normal and
 * hover brushes, stroke brush, thickness, join and caps, and content text with its font size.
 */
using GMap.NET.WPF;
using System.Windows.Media;

namespace HostShare.Map.Markers {
	public class GMarkerDotLite : GMapMarker, IAppearance {
		public Brush Foreground {
			get { return field; }
			set {
				field = value;
				Refresh();
			}
		}
		public Brush Background {
			get { return field; }
			set {
				field = value;
				Refresh();
			}
		}
		public Brush HoverForeground {
			get { return field; }
			set {
				field = value;
				Refresh();
			}
		}
		public Brush HoverBackground {
			get { return field; }
			set {
				field = value;
				Refresh();
			}
		}

		public Brush Stroke {
			get { return field; }
			set {
				field = value;
				Refresh();
			}
		}
		public string ContentText {
			get { return field; }
			set {
				field = value;
				Refresh();
			}
		}
		public double TextFontSize {
			get { return field; }
			set {
				field = value;
				Refresh();
			}
		}
		public double StrokeThickness {
			get { return field; }
			set {
				field = value;
				Refresh();
			}
		}
		/// <summary>
		/// Follows WPF PenLineJoin, which sets how the corners where stroke segments meet are
		/// drawn.
		/// </summary>
		public PenLineJoin StrokeLineJoin {
			get { return field; }
			set {
				field = value;
				Refresh();
			}
		}
		/// <summary>
		/// The start cap and end cap are set independently, so each end of the stroke can have its
		/// own shape.
		/// </summary>
		public PenLineCap StrokeStartLineCap {
			get { return field; }
			set {
				field = value;
				Refresh();
			}
		}

		public PenLineCap StrokeEndLineCap {
			get { return field; }
			set {
				field = value;
				Refresh();
			}
		}

		public GMarkerDotLite(GMap.NET.PointLatLng pos) : base(pos) {
			Shape = new GMarkerDotElement(this) { Width = 8, Height = 8 };
		}

		private void Refresh() {
			(Shape as System.Windows.UIElement)?.InvalidateVisual();
		}
	}
}
