/*
 * A WPF UserControl whose Owner returns its owning GMapMarker and whose Text is a settable string.
 */
using GMap.NET.WPF;
using System.Windows;
using System.Windows.Controls;

namespace HostShare.Map.Markers {
	public class GMarkerLabElement : UserControl {
		public GMapMarker Owner {
			get { return default; }
		}

		public string Text {
			get { return default; }
			set {
			}
		}
	}
}
