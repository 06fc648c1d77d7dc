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
		public string[] MapProviders { get; }
		public string SelectedMapProvider {
			get { return default; }
			set {
			}
		}
		public string StrPosition {
			get { return default; }
			set {
			}
		}
		public double MapZoom {
			get { return default; }
			set {
			}
		}

		public string[] CustomMarkers {
			get { return default; }
			set {
			}
		}

		public string SelectedCustomMarker {
			get { return default; }
			set {
			}
		}

		protected override void OnClose() {
		}

		public void Attach(GMapControl ctrl) {
		}
	}
}
