/*
 * Point conversion and the attached text of the measure tools.
 */
using System.Collections.Generic;
using System.Linq;
using Component.GIS;
using GMap.NET;
using GMap.NET.WPF;

namespace HostShare.Map.MapTools {
    public partial class MapToolBase {
        /// <summary>
        /// Each point with the terrain height under it as its altitude.
        /// </summary>
        public static List<AbsPos> LatLng2Abs(List<PointLatLng> points) {
            return points.Select(p => new AbsPos(p.Lat, p.Lng, MapBase.Instance.Height(p.Lat, p.Lng))).ToList();
        }

        /// <summary>
        /// The text attached to the polygon through its Tag; empty when none is.
        /// </summary>
        public static string GetAttachedInfo(GMapPolygon poly) {
            return poly.Tag as string ?? "";
        }
    }
}
