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
			get { return field; }
			set {
				field = value;
				Refresh();
			}
		}
		public double FontSize {
			get { return field; }
			set {
				field = value;
				Refresh();
			}
		}
		/// <summary>
		/// FontBrush is a separate property from Foreground and Stroke.
		/// </summary>
		public Brush FontBrush {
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

		public GMarkerLab(GMap.NET.PointLatLng pos) : base(pos) {
			Shape = new GMarkerLabElement(this);
		}

		private void Refresh() {
			if (Shape is GMarkerLabElement element) {
				element.Text = Info;
				element.InvalidateVisual();
			}
		}
	}
}
