/*
 * A MisGenBase subclass that overrides DoGen and inherits the shared break state and the
 * coordinate formatting.
 */
using GMap.NET;
using System.Collections.Generic;
using HostShare.ViewModels;
using Component.GIS;

namespace HostShare.MisGen {
	public class MisGenPlane : MisGenBase {
		public MisGenPlane() : base() {
		}

		/// <summary>
		/// Climbs out towards the first waypoint, flies the route, and lands back at the first
		/// waypoint's position.
		/// </summary>
		public override List<string> DoGen() {
			if (WayPoints.Count == 0) {
				return new List<string>();
			}
			AbsPos first = WayPoints[0];
			List<string> lines = new List<string> { Line("TAKEOFF", first.Lng, first.Lat, first.Alt) };
			lines.AddRange(GenRoute());
			lines.Add(Line("LAND", first.Lng, first.Lat, 0));
			return lines;
		}
	}
}
