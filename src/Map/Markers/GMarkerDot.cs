/*
 * A GMap.NET marker that implements IAppearance. Foreground and Background set its normal look,
 * and separate hover brushes set its look under the pointer. It also has a stroke brush with
 * thickness, line join and separate start and end caps, plus content text with its font size.
 */
using GMap.NET.WPF;
using System.Windows;
using System.Windows.Media;

namespace HostShare.Map.Markers {
	public class GMarkerDot : GMapMarker, IAppearance {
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
		/// The start cap and end cap are separate properties, so the two ends of a stroke can
		/// differ.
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

		public GMarkerDot(GMap.NET.PointLatLng pos) : base(pos) {
			Shape = new GMarkerDotElement(this);
		}

		private void Refresh() {
			(Shape as UIElement)?.InvalidateVisual();
		}
	}
}
