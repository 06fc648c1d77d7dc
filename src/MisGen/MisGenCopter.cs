/*
 * A MisGenBase subclass that overrides DoGen and inherits the shared break state and the
 * coordinate formatting.
 */
using System.Collections.Generic;
using HostShare.ViewModels;
using GMap.NET;
using Component.GIS;

namespace HostShare.MisGen {
	public class MisGenCopter : MisGenBase {
		public MisGenCopter() {
		}

		/// <summary>
		/// Takes off vertically to the first waypoint's altitude, flies the route and returns home.
		/// </summary>
		public override List<string> DoGen() {
			if (WayPoints.Count == 0) {
				return new List<string>();
			}
			List<string> lines = new List<string> { Line("TAKEOFF", WayPoints[0].Lng, WayPoints[0].Lat, WayPoints[0].Alt) };
			lines.AddRange(GenRoute());
			lines.Add("RTL");
			return lines;
		}
	}
}
