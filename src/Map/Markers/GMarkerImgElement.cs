/*
 * A WPF UserControl that returns its owning GMapMarker and accepts an ImageSource and an integer
 * spin value: it shows the image turned by the spin angle about its centre.
 */
using GMap.NET.WPF;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace HostShare.Map.Markers {
	public class GMarkerImgElement : UserControl {
		private readonly GMapMarker _owner;
		private readonly Image _image = new Image { Width = 24, Height = 24 };

		public GMarkerImgElement(GMapMarker owner) {
			_owner = owner;
			_image.RenderTransformOrigin = new Point(0.5, 0.5);
			Content = _image;
		}

		public GMapMarker Owner {
			get { return _owner; }
		}

		public void SetImage(ImageSource sr) {
			_image.Source = sr;
		}

		public void SetSpin(int angle) {
			_image.RenderTransform = new RotateTransform(angle);
		}
	}
}
