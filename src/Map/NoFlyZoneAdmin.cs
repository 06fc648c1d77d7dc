/*
 * Tests restricted zones against a point, a line segment given by its two end points, or a polygon
 * given as its vertex list. Each test accepts either AbsPos or PointLatLng coordinates, and Show
 * toggles the zones on a GMapControl.
 */
using Component.GIS;
using GMap.NET;
using GMap.NET.WPF;
using HostShare.Map.Markers;
using System.Collections.Generic;

namespace HostShare.Map {
	public class NoFlyZoneAdmin {
		public bool IsHit(AbsPos pos) {
			return default;
		}

		public bool IsHit(PointLatLng hitPoint) {
			return default;
		}

		public bool IsHit(AbsPos lineStart, AbsPos lineStop) {
			return default;
		}

		public bool IsHit(PointLatLng lineStart, PointLatLng lineStop) {
			return default;
		}

		public bool IsHit(List<PointLatLng> poly) {
			return default;
		}

		public bool IsHit(List<AbsPos> poly) {
			return default;
		}

		public void Show(GMapControl mapCtrl, bool show) {
		}
	}
}
