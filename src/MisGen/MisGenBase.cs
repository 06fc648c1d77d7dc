/*
 * Mission generators derive from this base and override DoGen, which returns a list of strings.
 * The static Break properties hold one break position, type and line index that every generator
 * shares. Pos2Str gives subclasses one coordinate text format.
 */
using System.Collections.Generic;
using HostShare.ViewModels;
using System.Globalization;
using GMap.NET;
using static HostShare.ViewModels.FlightMalManagementModel.PiecemealModel;
using Component.GIS;

namespace HostShare.MisGen {
	public class MisGenBase {
		public delegate void ErrorMsgHandler(string msg);
		/// <summary>
		/// These are static, so a value set through one generator is seen by all the others,
		/// whatever their type.
		/// </summary>
		public static PointLatLng BreakPos { get; set; }
		public static BreakProcType BreakType { get; set; }
		public static int BreakLineIndex { get; set; }

		/// <summary>
		/// Longitude comes before latitude, each with eight decimals and the invariant culture, so
		/// the separator is always a dot; for example, (120.5, 30.25) becomes "120.50000000,
		/// 30.25000000".
		/// </summary>
		protected string Pos2Str(double lng, double lat) {
			return $"{lng.ToString("f8", CultureInfo.InvariantCulture)}, {lat.ToString("f8", CultureInfo.InvariantCulture)}";
		}

		/// <summary>
		/// The survey route; each point's Alt is its flight altitude above home.
		/// </summary>
		public List<AbsPos> WayPoints { get; set; } = new List<AbsPos>();

		public virtual List<string> DoGen() { return null; }

		protected string Line(string cmd, double lng, double lat, double alt) {
			return $"{cmd} {Pos2Str(lng, lat)}, {alt.ToString("f1", CultureInfo.InvariantCulture)}";
		}

		/// <summary>
		/// A WP line per waypoint. After a break with BreakType Resume, the route goes first to
		/// BreakPos and goes on from waypoint BreakLineIndex; with Restart it starts again from the
		/// first waypoint.
		/// </summary>
		protected List<string> GenRoute() {
			List<string> lines = new List<string>();
			int start = 0;
			if (BreakType == BreakProcType.Resume && BreakLineIndex > 0 && BreakLineIndex < WayPoints.Count) {
				start = BreakLineIndex;
				lines.Add(Line("WP", BreakPos.Lng, BreakPos.Lat, WayPoints[start].Alt));
			}
			for (int i = start; i < WayPoints.Count; i++) {
				lines.Add(Line("WP", WayPoints[i].Lng, WayPoints[i].Lat, WayPoints[i].Alt));
			}
			return lines;
		}
	}
}
