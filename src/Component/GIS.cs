/*
 * Geometry of the map: positions, the UTM projection of the WGS84 ellipsoid, segments and their
 * crossings, elevation grids and the terrain heights read from them, and the marks shown on the
 * map.
 */
using System.Windows.Media.Imaging;
using GMap.NET;
using GMap.NET.WPF;
using Stylet;

namespace Component.GIS;

/// <summary>
/// A geographic position with altitude; == compares the three values.
/// </summary>
public record AbsPos(double Lat, double Lng, double Alt = 0);

public record UTMPos(double X, double Y, int Zone, bool IsNorth = true)
{
    public double Distance(UTMPos other) => Math.Sqrt((X - other.X) * (X - other.X) + (Y - other.Y) * (Y - other.Y));
}

public class Line(AbsPos point1, AbsPos point2)
{
    public AbsPos Point1 { get; } = point1;
    public AbsPos Point2 { get; } = point2;

    /// <summary>
    /// True when the two segments cross, each end of one lying strictly on opposite sides of the
    /// other; segments that only touch do not cross.
    /// </summary>
    public bool IsIntersectd(Line other)
    {
        static double Side(AbsPos a, AbsPos b, AbsPos p) => (b.Lng - a.Lng) * (p.Lat - a.Lat) - (b.Lat - a.Lat) * (p.Lng - a.Lng);
        return Side(Point1, Point2, other.Point1) * Side(Point1, Point2, other.Point2) < 0 &&
               Side(other.Point1, other.Point2, Point1) * Side(other.Point1, other.Point2, Point2) < 0;
    }
}

public class LineLatLng(PointLatLng start, PointLatLng stop)
{
    public PointLatLng Start { get; } = start;
    public PointLatLng Stop { get; } = stop;

    /// <summary>
    /// Crosses the two segments in the UTM zone of this segment's start; pos is the crossing, or
    /// null when the segments do not cross.
    /// </summary>
    public bool IsIntersected(LineLatLng other, out UTMPos pos)
    {
        var map = MapBase.Instance;
        var a = map.FromLatLngToUTM(Start);
        var b = map.FromLatLngToUTM(Stop, a.Zone);
        var c = map.FromLatLngToUTM(other.Start, a.Zone);
        var d = map.FromLatLngToUTM(other.Stop, a.Zone);
        pos = null;
        double den = (b.X - a.X) * (d.Y - c.Y) - (b.Y - a.Y) * (d.X - c.X);
        if (den == 0)
            return false;
        double t = ((c.X - a.X) * (d.Y - c.Y) - (c.Y - a.Y) * (d.X - c.X)) / den;
        double u = ((c.X - a.X) * (b.Y - a.Y) - (c.Y - a.Y) * (b.X - a.X)) / den;
        if (t < 0 || t > 1 || u < 0 || u > 1)
            return false;
        pos = a with { X = a.X + t * (b.X - a.X), Y = a.Y + t * (b.Y - a.Y) };
        return true;
    }
}

public static class MapMath
{
    /// <summary>
    /// The EPSG code of the CGCS2000 (EPSG:4490) 6-degree Gauss-Kruger zone holding the point:
    /// zone 13 is 4491, zone 23 is 4501.
    /// </summary>
    public static short Grid4490ToSrid(PointLatLng p) => (short)(4478 + (int)Math.Floor(p.Lng / 6) + 1);

    public static BitmapSource ToBitmapSource_GDI(System.Drawing.Image image)
    {
        var ms = new MemoryStream();
        image.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
        ms.Position = 0;
        var bi = new BitmapImage();
        bi.BeginInit();
        bi.CacheOption = BitmapCacheOption.OnLoad;
        bi.StreamSource = ms;
        bi.EndInit();
        bi.Freeze();
        return bi;
    }
}

/// <summary>
/// The map's projection and terrain: UTM on the WGS84 ellipsoid, and heights from the elevation
/// grids of its feature layers. It answers FEATCHANGE_EVENT with its feature.
/// </summary>
public class MapBase : IHandle<FEATCHANGE_EVENT>
{
    const double A = 6378137, F = 1 / 298.257223563, K0 = 0.9996;
    static readonly double E2 = F * (2 - F), EP2 = E2 / (1 - E2);

    public static MapBase Instance { get; } = new();
    public FeatItem Feature { get; } = new();

    public void Handle(FEATCHANGE_EVENT message) => message.Item ??= Feature;

    public UTMPos FromLatLngToUTM(PointLatLng p) => FromLatLngToUTM(p, (int)Math.Floor((p.Lng + 180) / 6) + 1);

    public UTMPos FromLatLngToUTM(PointLatLng p, int zone)
    {
        double phi = p.Lat * Math.PI / 180, lam0 = ((zone - 1) * 6 - 180 + 3) * Math.PI / 180;
        double sin = Math.Sin(phi), cos = Math.Cos(phi), tan = Math.Tan(phi);
        double n = A / Math.Sqrt(1 - E2 * sin * sin), t = tan * tan, c = EP2 * cos * cos;
        double a = cos * (p.Lng * Math.PI / 180 - lam0), e4 = E2 * E2, e6 = e4 * E2;
        double m = A * ((1 - E2 / 4 - 3 * e4 / 64 - 5 * e6 / 256) * phi - (3 * E2 / 8 + 3 * e4 / 32 + 45 * e6 / 1024) * Math.Sin(2 * phi)
            + (15 * e4 / 256 + 45 * e6 / 1024) * Math.Sin(4 * phi) - 35 * e6 / 3072 * Math.Sin(6 * phi));
        double x = K0 * n * (a + (1 - t + c) * Math.Pow(a, 3) / 6 + (5 - 18 * t + t * t + 72 * c - 58 * EP2) * Math.Pow(a, 5) / 120) + 500000;
        double y = K0 * (m + n * tan * (a * a / 2 + (5 - t + 9 * c + 4 * c * c) * Math.Pow(a, 4) / 24
            + (61 - 58 * t + t * t + 600 * c - 330 * EP2) * Math.Pow(a, 6) / 720));
        return new UTMPos(x, p.Lat < 0 ? y + 10000000 : y, zone, p.Lat >= 0);
    }

    public PointLatLng FromUTMToLatLng(UTMPos p)
    {
        double e4 = E2 * E2, e6 = e4 * E2, e1 = (1 - Math.Sqrt(1 - E2)) / (1 + Math.Sqrt(1 - E2));
        double mu = (p.IsNorth ? p.Y : p.Y - 10000000) / K0 / (A * (1 - E2 / 4 - 3 * e4 / 64 - 5 * e6 / 256));
        double phi = mu + (3 * e1 / 2 - 27 * Math.Pow(e1, 3) / 32) * Math.Sin(2 * mu) + (21 * e1 * e1 / 16 - 55 * Math.Pow(e1, 4) / 32) * Math.Sin(4 * mu)
            + 151 * Math.Pow(e1, 3) / 96 * Math.Sin(6 * mu) + 1097 * Math.Pow(e1, 4) / 512 * Math.Sin(8 * mu);
        double sin = Math.Sin(phi), cos = Math.Cos(phi), tan = Math.Tan(phi);
        double n = A / Math.Sqrt(1 - E2 * sin * sin), t = tan * tan, c = EP2 * cos * cos;
        double r = A * (1 - E2) / Math.Pow(1 - E2 * sin * sin, 1.5), d = (p.X - 500000) / (n * K0);
        double lat = phi - n * tan / r * (d * d / 2 - (5 + 3 * t + 10 * c - 4 * c * c - 9 * EP2) * Math.Pow(d, 4) / 24
            + (61 + 90 * t + 298 * c + 45 * t * t - 252 * EP2 - 3 * c * c) * Math.Pow(d, 6) / 720);
        double lng = (d - (1 + 2 * t + c) * Math.Pow(d, 3) / 6 + (5 - 2 * c + 28 * t - 3 * c * c + 8 * EP2 + 24 * t * t) * Math.Pow(d, 5) / 120) / cos;
        return new PointLatLng(lat * 180 / Math.PI, (p.Zone - 1) * 6 - 180 + 3 + lng * 180 / Math.PI);
    }

    /// <summary>
    /// The terrain height at the point from the first elevation grid that covers it; 0 where no
    /// grid does.
    /// </summary>
    public double Height(double lat, double lng)
        => Feature.Layers.ElevGrids.FirstOrDefault(g => g.Contains(lat, lng))?.Height(lat, lng) ?? 0;

    public double[] GetHgtData(List<AbsPos> points) => points.Select(p => Height(p.Lat, p.Lng)).ToArray();
}

public class GMapWrap
{
    public static GMapWrap Instance { get; } = new();
    public AltProvider AltProvider { get; } = new();
}

public class AltProvider
{
    /// <summary>
    /// Terrain heights of the points; with a step, heights along the path every step metres,
    /// each vertex included.
    /// </summary>
    public double[] GetAltitude(List<AbsPos> points, double step = 0)
    {
        var map = MapBase.Instance;
        if (step <= 0 || points.Count < 2)
            return map.GetHgtData(points);
        var heights = new List<double>();
        for (int i = 1; i < points.Count; i++)
        {
            var a = map.FromLatLngToUTM(new PointLatLng(points[i - 1].Lat, points[i - 1].Lng));
            var b = map.FromLatLngToUTM(new PointLatLng(points[i].Lat, points[i].Lng), a.Zone);
            for (double s = 0; s < a.Distance(b); s += step)
            {
                var p = map.FromUTMToLatLng(a with { X = a.X + (b.X - a.X) * s / a.Distance(b), Y = a.Y + (b.Y - a.Y) * s / a.Distance(b) });
                heights.Add(map.Height(p.Lat, p.Lng));
            }
        }
        heights.Add(map.Height(points[^1].Lat, points[^1].Lng));
        return heights.ToArray();
    }
}

public static class MapHelper
{
    public static string BuildAltList(double[] alts) => es.GetString("Altitude") + "=" + string.Join(",", alts.Select(a => a.ToString("F1")));
}

/// <summary>
/// A square grid of heights covering one degree from (Lat0, Lng0) north and east, as in an SRTM
/// .hgt tile, row 0 being the northern edge; CellSize is its nominal resolution in metres.
/// </summary>
public class ElevGrid(int cellSize)
{
    public int CellSize { get; } = cellSize;
    public double Lat0 { get; set; }
    public double Lng0 { get; set; }
    public int Size { get; set; }
    public short[] Data { get; set; } = [];

    public bool Contains(double lat, double lng) => Size > 1 && lat >= Lat0 && lat <= Lat0 + 1 && lng >= Lng0 && lng <= Lng0 + 1;

    public double Height(double lat, double lng)
    {
        int row = (int)Math.Round((Lat0 + 1 - lat) * (Size - 1)), col = (int)Math.Round((lng - Lng0) * (Size - 1));
        return Data[row * Size + col];
    }
}

public class ElevGridList : List<ElevGrid>
{
    public new ElevGrid Add(ElevGrid grid)
    {
        base.Add(grid);
        return grid;
    }
}

public class FeatLayers
{
    public ElevGridList ElevGrids { get; } = new();
}

public class FeatItem
{
    public FeatLayers Layers { get; } = new();
}

/// <summary>
/// Asks for the feature whose layers change; a subscriber sets Item while the event is published.
/// </summary>
public class FEATCHANGE_EVENT
{
    public FeatItem Item { get; set; }
}

public class MarkItem
{
    public string Name { get; set; }
    public string Desc { get; set; }
    public AbsPos Pos { get; set; }
    public int Icon { get; set; }
}

public class MarkAdmin
{
    public List<MarkItem> Items { get; } = new();
    public GMapOverlay Overlay { get; set; } = new("Marks");
}

public static class HomeMarker
{
    /// <summary>An overlay "Home{id}" holding one marker at the home location, tagged with the id.</summary>
    public static GMapOverlay Create(AbsPos homeLoc, int id)
    {
        var overlay = new GMapOverlay($"Home{id}");
        overlay.Markers.Add(new GMapMarker(new PointLatLng(homeLoc.Lat, homeLoc.Lng)) { Tag = id });
        return overlay;
    }
}
