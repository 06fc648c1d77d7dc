/*
 * A GMap.NET marker that implements IAppearance. It carries an image set through SetImage, a
 * Description, an integer Spin, normal and hover brushes, content text and stroke settings. Unlike
 * GMarkerDot, it has no TextFontSize.
 */
using GMap.NET.WPF;
using System.Windows.Media;

namespace HostShare.Map.Markers {
	public class GMarkerImg : GMapMarker, IAppearance {
		public string Description {
			get { return default; }
			set {
			}
		}

		/// <summary>
		/// Takes any WPF ImageSource, such as a bitmap or a drawing image.
		/// </summary>
		public void SetImage(ImageSource sr) {
		}

		/// <summary>
		/// An integer, the same type that GMarkerImgElement.SetSpin accepts.
		/// </summary>
		public int Spin {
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

		public string ContentText {
			get { return default; }
			set {
			}
		}

		public Brush Stroke {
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
