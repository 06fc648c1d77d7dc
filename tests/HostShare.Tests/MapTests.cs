/*
 * Checks the map geometry helpers against a 0.01-degree square near 30.5N 114.3E and a few literal
 * points: UTM area and length, info text, edge crossings, the altitude rule for no-fly checks, and
 * point and polygon zone hits. Each test builds its own shapes and asserts on the results. The UTM
 * round trip goes through the shared MapBase.Instance.
 */
using Component.GIS;
using GMap.NET;
using GMap.NET.WPF;
using HostShare.Map;
using HostShare.Map.MapTools;
using HostShare.Models;

namespace HostShare.Tests;

/// <summary>Measures, edge crossings, safety altitude, no-fly zones and point conversions.</summary>
public class MapTests
{
    // A square of 0.01 degrees at 30.5N 114.3E (UTM zone 50, west of its central meridian).
    static readonly List<PointLatLng> Square = [new(30.50, 114.30), new(30.50, 114.31), new(30.51, 114.31), new(30.51, 114.30)];

    [Fact]
    public void AreaAndDistanceAreMeasuredInUtmMetres()
    {
        // North-south the square is about 1109 m and east-west about 960 m at this latitude, so
        // 960 × 1109 ≈ 1.065e6 square metres, inside the range.
        Assert.InRange(MapToolBase.Area(new GMapPolygon(Square)), 1.063e6, 1.067e6);
        // Three points make two edges: about 960 m east along 30.50N, then about 1109 m north. The
        // range brackets their sum. A single point has no edge, so its length is 0.
        Assert.InRange(MapToolBase.Distance(new GMapRoute(Square.Take(3))), 959 + 1108.5, 961 + 1110);
        Assert.Equal(0, MapToolBase.Distance(new GMapRoute(Square.Take(1))));
        // The corner goes to UTM zone 50 and back, and must match its own latitude and longitude
        // to 7 decimals.
        var utm = MapBase.Instance.FromLatLngToUTM(Square[2]);
        var back = MapRender.ToPointLatLng(utm);
        Assert.Equal((50, 30.51, 114.31), (utm.Zone, Math.Round(back.Lat, 7), Math.Round(back.Lng, 7)));
    }

    [Fact]
    public void InfoTextNamesAreaOrLengthAndTheHeights()
    {
        var poly = new GMapPolygon(Square) { Tag = "photo overlap 80%" };
        // The Poi values 20 and 31 appear as the route's altitudes. The polygon has no Poi and
        // lists four 0.0 altitudes, with its tag text after a line break.
        var route = new GMapRoute(Square.Take(2)) { Poi = [20, 31] };

        Assert.StartsWith("<Area=", MapToolBase.GetInfo(poly));
        Assert.EndsWith("square meter, Altitude=0.0,0.0,0.0,0.0\r\nphoto overlap 80%>", MapToolBase.GetInfo(poly));
        Assert.Matches(@"^<Length=9\d\d\.\d\dmeter, Altitude=20\.0,31\.0>$", MapToolBase.GetInfo(route));
        Assert.Equal(2, MapToolBase.GetHgtData(route).Length);
        // A two-point route gives two height values, but the polygon is sampled to between 100 and
        // 110 values.
        Assert.InRange(MapToolBase.GetHgtData(poly).Length, 100, 110);
    }

    [Fact]
    public void OnlyCrossingEdgesThatShareNoVertexCount()
    {
        Assert.False(MapToolBase.IsIntersected(new GMapPolygon(Square)));
        // The order 0, 2, 1, 3 turns the square into a bow tie whose two diagonals cross. In the
        // square itself, edges meet only at shared vertices.
        Assert.True(MapToolBase.IsIntersected([Square[0], Square[2], Square[1], Square[3]]));
        Assert.True(new MapToolBase().IsIntersected(new LineLatLng(Square[0], Square[2]), new LineLatLng(Square[1], Square[3]), out var pos));
        // The diagonals cross at the square's centre, 30.505N, checked to 4 decimals after
        // converting back.
        Assert.Equal(new PointLatLng(30.505, 114.305).Lat, MapRender.ToPointLatLng(pos).Lat, 4);
    }

    [Fact]
    public void AZoneCountsUnlessTheGroundIsAboveTheAltitudeInItsTag()
    {
        var tool = new MapToolBase();
        Assert.True(tool.IsInNoFlyZone(new GMapPolygon(Square)));
        Assert.True(tool.IsInNoFlyZone(new GMapRoute(Square)));
        // With no tag, or a tag of 100 m, polygons and routes count. A tag of -5 m lies below this
        // ground and does not count, nor does a text tag or a marker. An empty polygon throws.
        Assert.True(tool.IsInNoFlyZone(new GMapRoute(Square) { Tag = 100.0 }));
        Assert.False(tool.IsInNoFlyZone(new GMapPolygon(Square) { Tag = -5.0 }));
        Assert.False(tool.IsInNoFlyZone(new GMapPolygon(Square) { Tag = "photo overlap 80%" }));
        Assert.False(tool.IsInNoFlyZone(new GMapMarker(Square[0])));
        Assert.ThrowsAny<ArgumentException>(() => tool.IsInNoFlyZone(new GMapPolygon([])));
    }

    [Fact]
    public void NoFlyZonesHitPointsSegmentsAndPolygonsNearTheirCentre()
    {
        var zones = new NoFlyZoneAdmin([
            new ForbidZone { Name = "Airport", Lat = 30.78, Lng = 114.21 },
            new ForbidZone { Name = "Closed", Lat = 30.5, Lng = 114.3, Disable = true }]);

        // The point is 0.02 degrees north and 0.01 east of the airport, about 2.4 km away, and
        // hits. The disabled zone is not hit even at its exact centre.
        Assert.True(zones.IsHit(new PointLatLng(30.80, 114.22)));
        Assert.False(zones.IsHit(new AbsPos(30.5, 114.3)));
        // A segment along the airport's latitude hits even though both ends lie far from it. The
        // same segment 0.08 degrees (about 9 km) south misses.
        Assert.True(zones.IsHit(new PointLatLng(30.78, 114.0), new PointLatLng(30.78, 114.4)));
        Assert.False(zones.IsHit(new AbsPos(30.7, 114.0), new AbsPos(30.7, 114.4)));
        // The polygon contains the airport centre with no vertex near it, so it hits.
        Assert.True(zones.IsHit([new PointLatLng(30.6, 114.0), new(30.6, 114.5), new(31.0, 114.5), new(31.0, 114.0)]));
        Assert.False(zones.IsHit(MapRender.ToAbsPos(Square)));
    }

    [Fact]
    public void APolygonZoneIsHitInsideAndAcrossItsEdges()
    {
        var zone = new NoFlyZone { Vertex = MapRender.ToAbsPos(Square) };
        // The centre of the square is inside, and 30.52N lies north of it.
        Assert.True(zone.IsHit(new AbsPos(30.505, 114.305)));
        Assert.False(zone.IsHit(new AbsPos(30.52, 114.305)));
        // This north-south line crosses both of the square's horizontal edges and hits, though
        // both its ends are outside. A line at 30.49N runs south of the square and misses.
        Assert.True(zone.IsHit(new LineLatLng(new(30.49, 114.305), new(30.52, 114.305))));
        Assert.False(zone.IsHit(new LineLatLng(new(30.49, 114.29), new(30.49, 114.32))));
    }
}
