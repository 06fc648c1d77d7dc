/*
 * A MisGenBase subclass that overrides DoGen and inherits the shared break state and the
 * coordinate formatting.
 */
using System.Collections.Generic;
using HostShare.ViewModels;
using GMap.NET;
using Component.GIS;

namespace HostShare.MisGen {
	public class MisGenVTOL : MisGenBase {
		public MisGenVTOL() {
		}

		/// <summary>
		/// Takes off vertically, changes to forward flight for the route, changes back and returns
		/// home.
		/// </summary>
		public override List<string> DoGen() {
			if (WayPoints.Count == 0) {
				return new List<string>();
			}
			List<string> lines = new List<string> { Line("TAKEOFF", WayPoints[0].Lng, WayPoints[0].Lat, WayPoints[0].Alt), "TRANSITION" };
			lines.AddRange(GenRoute());
			lines.Add("TRANSITION");
			lines.Add("RTL");
			return lines;
		}
	}
}
