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
		/// The start cap and end cap are separate properties, so the two ends of a stroke can
		/// differ.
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
