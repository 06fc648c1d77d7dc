/*
 * A WPF UserControl whose Owner returns its owning GMapMarker and whose Text is a settable string,
 * shown in the owner's font size and font brush on its background.
 */
using GMap.NET.WPF;
using System.Windows;
using System.Windows.Controls;

namespace HostShare.Map.Markers {
	public class GMarkerLabElement : UserControl {
		private readonly GMapMarker _owner;
		private readonly TextBlock _text = new TextBlock { Padding = new Thickness(2) };

		public GMarkerLabElement(GMapMarker owner) {
			_owner = owner;
			Content = _text;
		}

		public GMapMarker Owner {
			get { return _owner; }
		}

		public string Text {
			get { return _text.Text; }
			set {
				_text.Text = value;
				if (_owner is GMarkerLab lab) {
					_text.FontSize = lab.FontSize > 0 ? lab.FontSize : 12;
					_text.Foreground = lab.FontBrush ?? lab.Foreground;
					_text.Background = lab.Background;
				}
			}
		}
	}
}
