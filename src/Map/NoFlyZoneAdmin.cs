/*
 * Tests restricted zones against a point, a line segment given by its two end points, or a polygon
 * given as its vertex list. Each test accepts either AbsPos or PointLatLng coordinates, and Show
 * toggles the zones on a GMapControl.
 */
using Component.GIS;
using GMap.NET;
using GMap.NET.WPF;
using HostShare.Map.Markers;
using HostShare.Models;
using System.Collections.Generic;
using System.Linq;

namespace HostShare.Map {
	public class NoFlyZoneAdmin {
		/// <summary>
		/// Radius in metres of a zone stored as a ForbidZone row, which holds only its centre.
		/// </summary>
		public const int ZoneRadius = 5000;
		public const string OverlayId = "NoFlyZone";

		public List<NoFlyZone> Zones { get; } = new List<NoFlyZone>();

		public NoFlyZoneAdmin() : this(Database.Conn.Table<ForbidZone>()) {
		}

		/// <summary>
		/// One zone per row; a disabled row gives an ignored zone.
		/// </summary>
		public NoFlyZoneAdmin(IEnumerable<ForbidZone> rows) {
			foreach (ForbidZone row in rows) {
				Zones.Add(new NoFlyZone {
					Name = row.Name, District = row.District, Center = new AbsPos(row.Lat, row.Lng), Radius = ZoneRadius,
					Vertex = new List<AbsPos>(), Ignore = row.Disable
				});
			}
		}

		private IEnumerable<NoFlyZone> Active {
			get { return Zones.Where(z => !z.Ignore); }
		}

		public bool IsHit(AbsPos pos) {
			return Active.Any(z => z.IsHit(pos));
		}

		public bool IsHit(PointLatLng hitPoint) {
			return IsHit(MapRender.ToAbsPos(hitPoint));
		}

		public bool IsHit(AbsPos lineStart, AbsPos lineStop) {
			return IsHit(MapRender.ToPointLatLng(lineStart), MapRender.ToPointLatLng(lineStop));
		}

		public bool IsHit(PointLatLng lineStart, PointLatLng lineStop) {
			LineLatLng line = new LineLatLng(lineStart, lineStop);
			return Active.Any(z => z.IsHit(line));
		}

		/// <summary>
		/// A hit on an edge of the closed polygon, or a zone centre inside it.
		/// </summary>
		public bool IsHit(List<PointLatLng> poly) {
			for (int i = 0; i < poly.Count; i++) {
				if (IsHit(poly[i], poly[(i + 1) % poly.Count])) {
					return true;
				}
			}
			NoFlyZone area = new NoFlyZone { Vertex = MapRender.ToAbsPos(poly) };
			return poly.Count >= 3 && Active.Any(z => area.IsHit(z.Center));
		}

		public bool IsHit(List<AbsPos> poly) {
			return IsHit(MapRender.ToPointLatLng(poly));
		}

		/// <summary>
		/// Adds an overlay with one outline per zone to the map, or takes it away.
		/// </summary>
		public void Show(GMapControl mapCtrl, bool show) {
			GMapOverlay old = mapCtrl.Overlays.FirstOrDefault(o => o.Id == OverlayId);
			if (old != null) {
				mapCtrl.Overlays.Remove(old);
			}
			if (!show) {
				return;
			}
			GMapOverlay overlay = new GMapOverlay(OverlayId);
			foreach (NoFlyZone zone in Active) {
				List<PointLatLng> outline = zone.Vertex.Count >= 3 ? MapRender.ToPointLatLng(zone.Vertex) : Circle(zone);
				overlay.Polygons.Add(new GMapPolygon(outline) { Tag = zone.Name, Fill = MapRender.PolyLockedBrush, Stroke = MapRender.PolyStroke });
			}
			mapCtrl.Overlays.Add(overlay);
		}

		private static List<PointLatLng> Circle(NoFlyZone zone) {
			UTMPos c = MapBase.Instance.FromLatLngToUTM(MapRender.ToPointLatLng(zone.Center));
			return Enumerable.Range(0, 36).Select(i => MapBase.Instance.FromUTMToLatLng(c with {
				X = c.X + zone.Radius * Math.Cos(i * Math.PI / 18), Y = c.Y + zone.Radius * Math.Sin(i * Math.PI / 18)
			})).ToList();
		}
	}
}
