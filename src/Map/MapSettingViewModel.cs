/*
 * A Stylet screen that backs the map settings window. It offers the map provider names and exposes
 * the chosen provider, the position as text, the zoom level and a custom marker choice. Attach
 * hands it the GMapControl, and OnClose runs when Stylet closes the screen.
 */
using GMap.NET.MapProviders;
using GMap.NET.WPF;
using HostShare.Config;
using Stylet;
using System.Windows;
using GMap.NET;
using MahApps.Metro.Controls;

namespace HostShare.Map {
	public class MapSettingViewModel : Screen {
		/// <summary>
		/// MapProviders is get-only, so the list can be assigned only while the view model is
		/// built.
		/// </summary>
		public string[] MapProviders { get; } = GMapProviders.List.Select(p => p.Name).ToArray();
		public string SelectedMapProvider {
			get { return _ctrl?.MapProvider.Name ?? _prefs.MapProvider; }
			set {
				_prefs.MapProvider = value;
				if (_ctrl != null && GMapProviders.TryGetProvider(value) is GMapProvider provider) {
					_ctrl.MapProvider = provider;
				}
				NotifyOfPropertyChange();
			}
		}
		/// <summary>
		/// "lat,lng" in the invariant culture; text that is not two numbers is ignored.
		/// </summary>
		public string StrPosition {
			get { return _ctrl == null ? _prefs.MapPos : FormattableString.Invariant($"{_ctrl.CenterPosition.Lat:F6},{_ctrl.CenterPosition.Lng:F6}"); }
			set {
				if (ParsePos(value) is PointLatLng pos) {
					_prefs.MapPos = value;
					if (_ctrl != null) {
						_ctrl.CenterPosition = pos;
					}
				}
				NotifyOfPropertyChange();
			}
		}
		public double MapZoom {
			get { return _ctrl?.Zoom ?? _prefs.MapZoom; }
			set {
				_prefs.MapZoom = value;
				if (_ctrl != null) {
					_ctrl.Zoom = value;
				}
				NotifyOfPropertyChange();
			}
		}

		/// <summary>
		/// The names of the stored map markers.
		/// </summary>
		public string[] CustomMarkers {
			get { return field ??= HostShare.Models.Database.Conn.Table<HostShare.Models.MarkerModel>().Select(m => m.Name).ToArray(); }
			set {
				SetAndNotify(ref field, value);
			}
		}

		/// <summary>
		/// Selecting a marker centres the map on it.
		/// </summary>
		public string SelectedCustomMarker {
			get { return field; }
			set {
				SetAndNotify(ref field, value);
				if (HostShare.Models.Database.Conn.Find<HostShare.Models.MarkerModel>(value) is HostShare.Models.MarkerModel marker) {
					StrPosition = FormattableString.Invariant($"{marker.Lat},{marker.Lng}");
				}
			}
		}

		private readonly HostShare.Service.ServiceConfig _config;
		private HostShare.Models.Preferences _prefs => _config.Data;
		private GMapControl _ctrl;

		public MapSettingViewModel(HostShare.Service.ServiceConfig config) {
			_config = config;
		}

		protected override void OnClose() {
			_config.Save();
		}

		/// <summary>
		/// Takes the control and applies the stored provider, position and zoom to it.
		/// </summary>
		public void Attach(GMapControl ctrl) {
			string provider = _prefs.MapProvider, pos = _prefs.MapPos;
			double zoom = _prefs.MapZoom;
			_ctrl = ctrl;
			if (provider != null) {
				SelectedMapProvider = provider;
			}
			if (pos != null) {
				StrPosition = pos;
			}
			if (zoom > 0) {
				MapZoom = zoom;
			}
		}

		private static PointLatLng? ParsePos(string text) {
			string[] parts = (text ?? "").Split(',');
			if (parts.Length == 2 && double.TryParse(parts[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double lat) &&
				double.TryParse(parts[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double lng)) {
				return new PointLatLng(lat, lng);
			}
			return null;
		}
	}
}
