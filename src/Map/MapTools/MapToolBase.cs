/*
 * Base for interactive map tools, plus static geometry helpers shared with other code. Subclasses
 * override Apply to take hold of a GMapControl and UnApply to release it. Exit raises ExitEvent so
 * the owner can react when a tool ends. The static helpers convert lat/lng points to AbsPos or UTM
 * and then do several jobs: they measure area and length in UTM metres, query terrain heights
 * through the GMapWrap or MapBase singletons, check a polygon for crossing edges, fit the map view
 * to points and format measurement text.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Linq;
using Stylet;
using StyletIoC;
using GMap.NET;
using Component;
using Component.GIS;
using HostShare.ViewModels;
using Component.Utils;
using GMap.NET.WPF;

namespace HostShare.Map.MapTools {
    public partial class MapToolBase {
        public delegate void MsgHandler();
        /// <summary>
        /// These are the control and overlay a tool works on. Subclasses assign them in Apply, and
        /// MapToolRuler tests them for null in UnApply.
        /// </summary>
        protected GMapControl MapCtrl;
        protected GMapOverlay Overlay;
        protected IContainer Container;
        protected IWindowManager WinManager;
        /// <summary>
        /// Raised by Exit; with no subscribers, Exit does nothing.
        /// </summary>
        public event MsgHandler ExitEvent;
        public object Tag { get; set; }

        /// <summary>
        /// These are empty hooks, so a tool overrides only the ones it needs.
        /// </summary>
        public virtual void Apply(GMapControl ctrl) {
        }

        public virtual void UnApply() {
        }

        public virtual void Complete() {
        }

        public void Exit() {
            ExitEvent?.Invoke();
        }

        public static double[] GetHgtData(GMapPolygon poly) {
            return GetPolyHgtData(LatLng2Abs(poly.Points));
        }

        /// <summary>
        /// The polygon query passes 30 as a second argument to GetAltitude, while GetRouteHgtData
        /// uses the single-argument call.
        /// </summary>
        public static double[] GetPolyHgtData(List<AbsPos> points) {
            return GMapWrap.Instance.AltProvider.GetAltitude(points, 30);
        }

        public static double[] GetHgtData(GMapRoute route) {
            return GetRouteHgtData(LatLng2Abs(route.Points));
        }

        public static double[] GetRouteHgtData(List<AbsPos> points) {
            return GMapWrap.Instance.AltProvider.GetAltitude(points);
        }

        /// <summary>
        /// Applies the shoelace formula to the vertices projected to UTM. For the unit square
        /// (0,0),(1,0),(1,1),(0,1) the terms are 0, 0, -2 and 0, which gives |-2/2| = 1.
        /// </summary>
        public static double Area(GMapPolygon poly) {
            double area = 0.0;
            List<UTMPos> points = poly.Points.Select(p => {
                return MapBase.Instance.FromLatLngToUTM(p);
            }).ToList();
            // Starting j at the last vertex pairs it with vertex 0, which closes the ring; after
            // each step j trails i by one.
            int j = points.Count - 1;  // The last vertex    
            for (int i = 0; i < points.Count; j = i, i++) {
                area += (points[j].X + points[i].X) * (points[j].Y - points[i].Y);
            }
            // The sign depends on vertex order, so Abs gives clockwise and counter-clockwise rings
            // the same area. An empty list gives 0.
            return Math.Abs(area / 2.0);
        }

        /// <summary>
        /// Sums the straight UTM distances between consecutive points without closing back to the
        /// start, so fewer than two points give 0.
        /// </summary>
        public static double Distance(GMapRoute route) {
            double distance = 0.0;
            List<UTMPos> points = route.Points.Select(p => {
                return MapBase.Instance.FromLatLngToUTM(p);
            }).ToList();
            for (int i = 1; i < points.Count; i++) {
                distance += points[i].Distance(points[i - 1]);
            }
            return distance;
        }

        /// <summary>
        /// Looks up the overlay by Id; an unknown Id leaves the view unchanged.
        /// </summary>
        public static void ZoomAndCenter(GMapControl ctrl, string overlayNm) {
            GMapOverlay target = ctrl.Overlays.FirstOrDefault(p => p.Id == overlayNm);
            if (target != null) {
                ctrl.ZoomAndCenter(target);
            }
        }

        public static void ZoomAndCenter(GMapControl ctrl, GMapOverlay ol) {
            ctrl.ZoomAndCenter(ol);
        }

        /// <summary>
        /// Only the first marker of each overlay counts, and overlays with no markers are skipped.
        /// </summary>
        public static void ZoomAndCenter(GMapControl ctrl, List<GMapOverlay> listOverlays) {
            List<PointLatLng> points = new List<PointLatLng>();
            foreach (GMapOverlay overlay in listOverlays) {
                if (overlay.Markers.Count == 0) {
                    continue;
                }

                points.Add(overlay.Markers[0].Position);
            }
            ZoomAndCenter(ctrl, points);
        }

        /// <summary>
        /// With no points the view is unchanged. With one point the map recentres without changing
        /// zoom. With more points it zooms to fit them all.
        /// </summary>
        public static void ZoomAndCenter(GMapControl ctrl, List<PointLatLng> points) {
            if (points.Count == 0) {
                return;
            }

            if (points.Count == 1) {
                ctrl.CenterPosition = points[0];
                return;
            }

            // The temporary overlay is never added to ctrl.Overlays; it only gives ZoomAndCenter a
            // route whose bounds cover every point.
            GMapOverlay tmpOverlay = new GMapOverlay("tmp");
            GMapRoute route = new GMapRoute(points);
            tmpOverlay.Routes.Add(route);
            ctrl.ZoomAndCenter(tmpOverlay);
        }

        public static bool IsIntersected(GMapPolygon poly) {
            return IsIntersected(poly.Points);
        }

        /// <summary>
        /// Tests every pair of edges of the closed ring, including the edge from the last point
        /// back to point 0 that the modulo produces, and skips pairs that share a vertex. For a
        /// square 0-1-2-3, edge 0-1 is tested only against 2-3, and edge 1-2 only against 3-0.
        /// Three points or fewer never report a crossing.
        /// </summary>
        public static bool IsIntersected(List<PointLatLng> points) {
            List<AbsPos> absPts = LatLng2Abs(points);
            for (int i = 0; i < absPts.Count - 1; i++) {
                for (int j = i + 1; j < absPts.Count; j++) {
                    Line l1 = new Line(absPts[i % absPts.Count], absPts[(i + 1) % absPts.Count]);
                    Line l2 = new Line(absPts[j % absPts.Count], absPts[(j + 1) % absPts.Count]);
                    // Adjacent segments share a point and are skipped
                    if (l1.Point1 == l2.Point1 || l1.Point1 == l2.Point2 || l1.Point2 == l2.Point1 ||
                        l1.Point2 == l2.Point2) {
                        continue;
                    }

                    if (l1.IsIntersectd(l2)) {
                        return true;
                    }
                }
            }
            return false;
        }

        public bool IsIntersected(LineLatLng l1, LineLatLng l2, out UTMPos pos) {
            return l1.IsIntersected(l2, out pos);
        }

        /// <summary>
        /// Builds "&lt;Area=…, altitudes&gt;" with labels from es.GetString and the area to two
        /// decimals. The text from GetAttachedInfo goes on its own line only when it is not empty.
        /// </summary>
        public static string GetInfo(GMapPolygon poly) {
            double fArea = Area(poly);
            List<AbsPos> pos = LatLng2Abs(poly.Points);
            string sAlt = MapHelper.BuildAltList(MapBase.Instance.GetHgtData(pos));
            string sDetailAlt = GetAttachedInfo(poly);
            if (!sDetailAlt.Equals("")) {
                sAlt += "\r\n" + sDetailAlt;
            }
            return "<" + es.GetString("Area") + "=" + fArea.ToString("F2") + es.GetString("square meter") +
                ", " + sAlt + ">";
        }

        public static string GetInfo(GMapRoute route) {
            double distance = Distance(route);
            string sAlt;
            List<AbsPos> pos = LatLng2Abs(route.Points);
            // Without Poi, the list holds terrain heights from MapBase. With Poi, each point's Alt
            // is added to the Poi entry at the same index, e.g. Alt 100 plus Poi 20 gives 120, so
            // Poi needs at least as many entries as there are points.
            if (route.Poi == null) {
                sAlt = MapHelper.BuildAltList(MapBase.Instance.GetHgtData(pos));
            } else {
                List<double> heights = new List<double>();
                for (int i = 0; i < pos.Count; i++) {
                    heights.Add(pos[i].Alt + route.Poi[i]);
                }
                sAlt = MapHelper.BuildAltList(heights.ToArray());
            }

            return "<" + es.GetString("Length") + "=" + distance.ToString("F2") + es.GetString("meter") + ", " +
                sAlt + ">";
        }
        // Restricted area, terrain following
        public bool IsInNoFlyZone(GMapPolygon poly) {
            // Only the first vertex is read, so an empty point list throws. With Tag null, the
            // zone reaches Config.Instance.SafeAlt above that vertex and always counts; an
            // altitude in Tag counts where the vertex is not above it; any other Tag gives false.
            AbsPos pos = LatLng2Abs(poly.Points)[0];
            if (poly.Tag == null || poly.Tag is double) {
                // Lowest safety altitude + extra altitude
                double alt = poly.Tag == null ? pos.Alt + HostShare.Config.Config.Instance.SafeAlt : (double)poly.Tag;
                return pos.Alt <= alt;
            }
            return false;
        }
        // Obstacle area, terrain following
        public bool IsInNoFlyZone(GMapRoute route) {
            // Follows the polygon overload, reading the first route point.
            AbsPos pos = LatLng2Abs(route.Points)[0];
            if (route.Tag == null || route.Tag is double) {
                // Lowest safety altitude + extra altitude
                double alt = route.Tag == null ? pos.Alt + HostShare.Config.Config.Instance.SafeAlt : (double)route.Tag;
                return pos.Alt <= alt;
            }
            return false;
        }

        /// <summary>
        /// A marker is never reported as inside a no-fly zone.
        /// </summary>
        public bool IsInNoFlyZone(GMapMarker marker) {
            return false;
        }

        /// <summary>
        /// Each read loads a new Cursor from cursor_cross.cur, and the relative path resolves
        /// against the process's current directory.
        /// </summary>
        public static Cursor CrossCursor {
            get {
                return new Cursor("cursor_cross.cur");
            }
        }
    }
}
