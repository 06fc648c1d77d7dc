/*
 * Map drawing support built on GMap.NET. Static brushes style task labels, polygons, locked
 * polygons and tips. Static converters map AbsPos and UTMPos values to and from PointLatLng.
 * Instance methods draw all of a MarkAdmin's items, add, delete or redraw one item, remove the
 * admin's drawing, and resolve a GMapMarker back to its MarkItem.
 */
using Component.GIS;
using GMap.NET;
using GMap.NET.WPF;
using HostShare.Map.Markers;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using static HostShare.ViewModels.FlightMalManagementModel;

namespace HostShare.Map {
	public class MapRender {
		enum RenderAction {
			Modify,
			Add,
			Delete,
		}
		/// <summary>
		/// These brushes are static, so every MapRender instance shares one set.
		/// </summary>
		public static Brush TaskLabBrush1;
		public static Brush TaskLabBrush2;
		public static Brush TaskLabBrush3;
		public static Brush PolyBrush;
		public static Brush PolyLockedBrush;
		public static Brush PolyStroke;
		public static Brush TipBrush;

		public MapRender() {
			TaskLabBrush1 = Brushes.LightYellow;
			TaskLabBrush2 = Brushes.LightGreen;
			TaskLabBrush3 = Brushes.LightPink;
			PolyBrush = new SolidColorBrush(Color.FromArgb(0x40, 0x1E, 0x90, 0xFF));
			PolyLockedBrush = new SolidColorBrush(Color.FromArgb(0x40, 0x80, 0x80, 0x80));
			PolyStroke = Brushes.DodgerBlue;
			TipBrush = Brushes.Black;
		}

		/// <summary>
		/// The overloads convert either one point or a whole list between the app's AbsPos and
		/// GMap.NET's PointLatLng.
		/// </summary>
		public static AbsPos ToAbsPos(PointLatLng p) {
			return new AbsPos(p.Lat, p.Lng);
		}
		public static List<AbsPos> ToAbsPos(List<PointLatLng> pts) {
			return pts.ConvertAll(ToAbsPos);
		}
		public static PointLatLng ToPointLatLng(AbsPos p) {
			return new PointLatLng(p.Lat, p.Lng);
		}
		public static List<PointLatLng> ToPointLatLng(List<AbsPos> pts) {
			return pts.ConvertAll(ToPointLatLng);
		}
		/// <summary>
		/// UTMPos converts only toward PointLatLng; no overload here goes the other way.
		/// </summary>
		public static PointLatLng ToPointLatLng(UTMPos p) {
			return MapBase.Instance.FromUTMToLatLng(p);
		}

		/// <summary>
		/// Maps a marker shown on the map back to the MarkItem it stands for.
		/// </summary>
		public MarkItem GetMarkItem(GMapMarker marker) {
			return marker.Tag as MarkItem;
		}

		public void RenderAll(MarkAdmin admin) {
			Remove(admin);
			foreach (MarkItem item in admin.Items) {
				Render(admin, item, RenderAction.Add);
			}
		}

		public void RenderAdd(MarkAdmin admin, MarkItem item) {
			Render(admin, item, RenderAction.Add);
		}

		public void RenderDel(MarkAdmin admin, MarkItem item) {
			Render(admin, item, RenderAction.Delete);
		}

		public void RenderItem(MarkAdmin admin, MarkItem item) {
			Render(admin, item, RenderAction.Modify);
		}

		/// <summary>
		/// Takes every marker of the admin's items off its overlay.
		/// </summary>
		public void Remove(MarkAdmin admin) {
			foreach (GMapMarker marker in admin.Overlay.Markers.Where(m => m.Tag is MarkItem).ToList()) {
				admin.Overlay.Markers.Remove(marker);
			}
		}

		private void Render(MarkAdmin admin, MarkItem item, RenderAction action) {
			GMapMarker old = admin.Overlay.Markers.FirstOrDefault(m => m.Tag == item);
			if (old != null) {
				admin.Overlay.Markers.Remove(old);
			}
			if (action == RenderAction.Delete || (action == RenderAction.Modify && old == null)) {
				return;
			}
			GMarkerLab marker = new GMarkerLab(ToPointLatLng(item.Pos)) {
				Tag = item, Background = TaskLabBrush1, FontBrush = TipBrush, Stroke = PolyStroke, StrokeThickness = 1
			};
			marker.Info = item.Name;
			admin.Overlay.Markers.Add(marker);
		}
	}
}
