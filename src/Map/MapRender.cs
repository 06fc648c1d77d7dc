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

		/// <summary>
		/// The overloads convert either one point or a whole list between the app's AbsPos and
		/// GMap.NET's PointLatLng.
		/// </summary>
		public static AbsPos ToAbsPos(PointLatLng p) {
			return default;
		}
		public static List<AbsPos> ToAbsPos(List<PointLatLng> pts) {
			return default;
		}
		public static PointLatLng ToPointLatLng(AbsPos p) {
			return default;
		}
		public static List<PointLatLng> ToPointLatLng(List<AbsPos> pts) {
			return default;
		}
		/// <summary>
		/// UTMPos converts only toward PointLatLng; no overload here goes the other way.
		/// </summary>
		public static PointLatLng ToPointLatLng(UTMPos p) {
			return default;
		}

		/// <summary>
		/// Maps a marker shown on the map back to the MarkItem it stands for.
		/// </summary>
		public MarkItem GetMarkItem(GMapMarker marker) {
			return default;
		}

		public void RenderAll(MarkAdmin admin) {
		}

		public void RenderAdd(MarkAdmin admin, MarkItem item) {
		}

		public void RenderDel(MarkAdmin admin, MarkItem item) {
		}

		public void RenderItem(MarkAdmin admin, MarkItem item) {
		}

		public void Remove(MarkAdmin admin) {
		}
	}
}
