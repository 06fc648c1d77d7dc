/*
 * A WPF UserControl that returns its owning GMapMarker and accepts an ImageSource and an integer
 * spin value.
 */
using GMap.NET.WPF;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace HostShare.Map.Markers {
	public class GMarkerImgElement : UserControl {
		public GMapMarker Owner {
			get { return default; }
		}

		public void SetImage(ImageSource sr) {
		}

		public void SetSpin(int angle) {
		}
	}
}
