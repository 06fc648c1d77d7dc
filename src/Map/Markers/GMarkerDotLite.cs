/*
 * A GMap.NET marker that implements IAppearance with the same properties as GMarkerDot: normal and
 * hover brushes, stroke brush, thickness, join and caps, and content text with its font size.
 */
using GMap.NET.WPF;
using System.Windows.Media;

namespace HostShare.Map.Markers {
	public class GMarkerDotLite : GMapMarker, IAppearance {
		public Brush Foreground {
			get { return default; }
			set {
			}
		}
		public Brush Background {
			get { return default; }
			set {
			}
		}
		public Brush HoverForeground {
			get { return default; }
			set {
			}
		}
		public Brush HoverBackground {
			get { return default; }
			set {
			}
		}

		public Brush Stroke {
			get { return default; }
			set {
			}
		}
		public string ContentText {
			get { return default; }
			set {
			}
		}
		public double TextFontSize {
			get { return default; }
			set {
			}
		}
		public double StrokeThickness {
			get { return default; }
			set {
			}
		}
		/// <summary>
		/// Follows WPF PenLineJoin, which sets how the corners where stroke segments meet are
		/// drawn.
		/// </summary>
		public PenLineJoin StrokeLineJoin {
			get { return default; }
			set {
			}
		}
		/// <summary>
		/// The start cap and end cap are set independently, so each end of the stroke can have its
		/// own shape.
		/// </summary>
		public PenLineCap StrokeStartLineCap {
			get { return default; }
			set {
			}
		}

		public PenLineCap StrokeEndLineCap {
			get { return default; }
			set {
			}
		}
	}
}
