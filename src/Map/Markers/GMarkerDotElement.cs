/*
 * A WPF ContentControl whose read-only Owner property returns the GMapMarker it belongs to.
 */
using GMap.NET.WPF;
using System.Windows.Controls;

namespace HostShare.Map.Markers {
	public class GMarkerDotElement : ContentControl {
		public GMapMarker Owner {
			get { return default; }
		}
	}
}
