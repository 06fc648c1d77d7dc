/*
 * A restricted zone with a name, a district, a center, an integer radius, a vertex list and an
 * Ignore flag. IsHit tests either a single AbsPos or a LineLatLng against the zone.
 */
using Component.GIS;
using GMap.NET;
using System.Collections.Generic;


namespace HostShare.Map {
	public class NoFlyZone {
		public string Name { get; set; }
		public string District { get; set; }
		public AbsPos Center { get; set; }
		public int Radius { get; set; }
		public List<AbsPos> Vertex { get; set; }
		public bool Ignore { get; set; }

		/// <summary>
		/// Inside the Vertex polygon where it has three vertices or more, else within Radius metres
		/// of Center.
		/// </summary>
		public bool IsHit(AbsPos pos) {
			if (Vertex != null && Vertex.Count >= 3) {
				bool inside = false;
				for (int i = 0, j = Vertex.Count - 1; i < Vertex.Count; j = i++) {
					if ((Vertex[i].Lat > pos.Lat) != (Vertex[j].Lat > pos.Lat) &&
						pos.Lng < (Vertex[j].Lng - Vertex[i].Lng) * (pos.Lat - Vertex[i].Lat) / (Vertex[j].Lat - Vertex[i].Lat) + Vertex[i].Lng) {
						inside = !inside;
					}
				}
				return inside;
			}
			UTMPos c = MapBase.Instance.FromLatLngToUTM(new PointLatLng(Center.Lat, Center.Lng));
			return c.Distance(MapBase.Instance.FromLatLngToUTM(new PointLatLng(pos.Lat, pos.Lng), c.Zone)) <= Radius;
		}

		/// <summary>
		/// An end inside the zone, a crossing of the polygon's edges, or a pass within Radius of
		/// Center.
		/// </summary>
		public bool IsHit(LineLatLng l) {
			if (IsHit(new AbsPos(l.Start.Lat, l.Start.Lng)) || IsHit(new AbsPos(l.Stop.Lat, l.Stop.Lng))) {
				return true;
			}
			if (Vertex != null && Vertex.Count >= 3) {
				for (int i = 0, j = Vertex.Count - 1; i < Vertex.Count; j = i++) {
					LineLatLng edge = new LineLatLng(new PointLatLng(Vertex[j].Lat, Vertex[j].Lng), new PointLatLng(Vertex[i].Lat, Vertex[i].Lng));
					if (l.IsIntersected(edge, out _)) {
						return true;
					}
				}
				return false;
			}
			UTMPos c = MapBase.Instance.FromLatLngToUTM(new PointLatLng(Center.Lat, Center.Lng));
			UTMPos a = MapBase.Instance.FromLatLngToUTM(l.Start, c.Zone), b = MapBase.Instance.FromLatLngToUTM(l.Stop, c.Zone);
			double len2 = (b.X - a.X) * (b.X - a.X) + (b.Y - a.Y) * (b.Y - a.Y);
			double t = len2 == 0 ? 0 : Math.Clamp(((c.X - a.X) * (b.X - a.X) + (c.Y - a.Y) * (b.Y - a.Y)) / len2, 0, 1);
			return c.Distance(a with { X = a.X + t * (b.X - a.X), Y = a.Y + t * (b.Y - a.Y) }) <= Radius;
		}
	}
}
