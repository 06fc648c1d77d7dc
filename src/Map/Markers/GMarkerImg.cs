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
			get { return field; }
			set {
				field = value;
				Refresh();
			}
		}

		/// <summary>
		/// Takes any WPF ImageSource, such as a bitmap or a drawing image.
		/// </summary>
		public void SetImage(ImageSource sr) {
			((GMarkerImgElement)Shape).SetImage(sr);
		}

		/// <summary>
		/// An integer, the same type that GMarkerImgElement.SetSpin accepts.
		/// </summary>
		public int Spin {
			get { return field; }
			set {
				field = value;
				Refresh();
			}
		}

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

		public string ContentText {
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
		public double StrokeThickness {
			get { return field; }
			set {
				field = value;
				Refresh();
			}
		}
		public PenLineJoin StrokeLineJoin {
			get { return field; }
			set {
				field = value;
				Refresh();
			}
		}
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

		public GMarkerImg(GMap.NET.PointLatLng pos) : base(pos) {
			Shape = new GMarkerImgElement(this);
		}

		private void Refresh() {
			if (Shape is GMarkerImgElement element) {
				element.SetSpin(Spin);
				element.ToolTip = Description;
				element.InvalidateVisual();
			}
		}
	}
}
