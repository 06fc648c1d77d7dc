/*
 * Stand-in for GMap.NET (GMap.NET.Core and GMap.NET.WindowsPresentation), which the package
 * registry does not serve. Only the members the program calls are here. It keeps overlays,
 * markers, routes and polygons and computes the view's centre and zoom; it fetches and draws no
 * map tiles (the renderer is not rebuilt). Points, overlays and routes hold no WPF types, so the
 * map logic runs in tests on Linux.
 */
using System.Collections.ObjectModel;

namespace GMap.NET
{
    public struct PointLatLng
    {
        public PointLatLng(double lat, double lng) { Lat = lat; Lng = lng; }
        public double Lat { get; set; }
        public double Lng { get; set; }
        public override string ToString() => $"{{Lat={Lat}, Lng={Lng}}}";
    }
}

namespace GMap.NET.MapProviders
{
    public class GMapProvider
    {
        public GMapProvider(string name) { Name = name; }
        public string Name { get; }
        public override string ToString() => Name;
    }

    public static class GMapProviders
    {
        public static GMapProvider EmptyProvider { get; } = new("None");
        public static GMapProvider OpenStreetMap { get; } = new("OpenStreetMap");
        public static GMapProvider BingMap { get; } = new("BingMap");
        public static GMapProvider GoogleMap { get; } = new("GoogleMap");
        public static List<GMapProvider> List { get; } = [EmptyProvider, OpenStreetMap, BingMap, GoogleMap];

        public static GMapProvider TryGetProvider(string name) => List.FirstOrDefault(p => p.Name == name);
    }
}

namespace GMap.NET.WPF
{
    using GMap.NET;
    using GMap.NET.MapProviders;

    public class GMapMarker
    {
        public GMapMarker() { }
        public GMapMarker(PointLatLng pos) { Position = pos; }
        public PointLatLng Position { get; set; }
        /// <summary>The element that shows the marker (a UIElement in the real library).</summary>
        public object Shape { get; set; }
        public object Tag { get; set; }
    }

    public class GMapRoute
    {
        public GMapRoute(IEnumerable<PointLatLng> points) { Points = new List<PointLatLng>(points); }
        public List<PointLatLng> Points { get; }
        public List<double> Poi { get; set; }
        public object Tag { get; set; }
        public System.Windows.Media.Brush Stroke { get; set; }
    }

    public class GMapPolygon
    {
        public GMapPolygon(IEnumerable<PointLatLng> points) { Points = new List<PointLatLng>(points); }
        public List<PointLatLng> Points { get; }
        public object Tag { get; set; }
        public System.Windows.Media.Brush Fill { get; set; }
        public System.Windows.Media.Brush Stroke { get; set; }
    }

    public class GMapOverlay
    {
        public GMapOverlay(string id) { Id = id; }
        public string Id { get; }
        public bool IsVisibile { get; set; } = true;
        public ObservableCollection<GMapMarker> Markers { get; } = new();
        public ObservableCollection<GMapRoute> Routes { get; } = new();
        public ObservableCollection<GMapPolygon> Polygons { get; } = new();

        public IEnumerable<PointLatLng> AllPoints() =>
            Markers.Select(m => m.Position).Concat(Routes.SelectMany(r => r.Points)).Concat(Polygons.SelectMany(p => p.Points));
    }

    /// <summary>
    /// The map control: holds its overlays, provider, centre and zoom. It draws no tiles.
    /// </summary>
    public class GMapControl : System.Windows.Controls.Canvas
    {
        public ObservableCollection<GMapOverlay> Overlays { get; } = new();
        public GMapProvider MapProvider { get; set; } = GMapProviders.EmptyProvider;
        public PointLatLng CenterPosition { get; set; }
        public PointLatLng Position { get => CenterPosition; set => CenterPosition = value; }
        public double Zoom { get; set; } = 10;
        public int MinZoom { get; set; } = 1;
        public int MaxZoom { get; set; } = 20;

        /// <summary>
        /// Centres on the bounds of the overlay and picks the largest zoom whose 256-pixel tiles
        /// fit the bounds into the control; false when the overlay holds no points.
        /// </summary>
        public bool ZoomAndCenter(GMapOverlay overlay)
        {
            var pts = overlay.AllPoints().ToList();
            if (pts.Count == 0)
                return false;
            double n = pts.Max(p => p.Lat), s = pts.Min(p => p.Lat), e = pts.Max(p => p.Lng), w = pts.Min(p => p.Lng);
            CenterPosition = new PointLatLng((n + s) / 2, (e + w) / 2);
            double width = ActualWidth > 0 ? ActualWidth : 800, span = Math.Max(e - w, n - s);
            int zoom = MaxZoom;
            while (zoom > MinZoom && span > 0 && 256 * Math.Pow(2, zoom) * span / 360 > width)
                zoom--;
            Zoom = zoom;
            return true;
        }
    }
}
