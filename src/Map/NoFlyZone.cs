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

		public bool IsHit(AbsPos pos) {
			return default;
		}
		public bool IsHit(LineLatLng l) {
			return default;
		}
	}
}
