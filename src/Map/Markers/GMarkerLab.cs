/*
 * A GMap.NET marker that implements IAppearance. It adds an Info string with its own FontSize and
 * FontBrush to the normal and hover brushes, the ContentText and the stroke settings shared by the
 * other markers.
 */
using GMap.NET.WPF;
using System.Windows.Media;

namespace HostShare.Map.Markers {
	public class GMarkerLab : GMapMarker, IAppearance {
		public string Info {
			get { return default; }
			set {
			}
		}
		public double FontSize {
			get { return default; }
			set {
			}
		}
		/// <summary>
		/// FontBrush is a separate property from Foreground and Stroke.
		/// </summary>
		public Brush FontBrush {
			get { return default; }
			set {
			}
		}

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
		public double StrokeThickness {
			get { return default; }
			set {
			}
		}
		public PenLineJoin StrokeLineJoin {
			get { return default; }
			set {
			}
		}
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
