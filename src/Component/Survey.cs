/*
 * Survey projects: a project holds GPS tracks; it is stored as one XML file per FileID in the
 * project folder, and tracks are read from GPX files.
 */
using System.Data;
using System.Windows;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using Component.Stlite;
using GMap.NET;

namespace Component.Survey;

public class TrackPoint
{
    public PointLatLng Position { get; set; }
    public double Alt { get; set; }
    public DateTime Time { get; set; }
}

public class TrackItem
{
    public string Name { get; set; }
    public List<TrackPoint> Points { get; set; } = new();
    [XmlIgnore]
    public TrackPoint StartPt => Points[0];
}

public record PrjItem
{
    public string PrjName { get; set; }
    public string FileID { get; set; }
    public string Description { get; set; }
    public short SRID { get; set; }
    public int ImportCount { get; set; }
    public DateTime TimeCreated { get; set; } = DateTime.Now;
    public string ImageFile { get; set; }
    public List<TrackItem> Tracks { get; set; } = new();

    /// <summary>Sort order of PrjData.</summary>
    [XmlIgnore]
    public string Sort => "Track, Point";

    public void Add(TrackItem tk) => Tracks.Add(tk);

    /// <summary>Orders the tracks by the time of their first point.</summary>
    public void Arrange() => Tracks.Sort((a, b) => (a.Points.FirstOrDefault()?.Time ?? default).CompareTo(b.Points.FirstOrDefault()?.Time ?? default));

    /// <summary>One row per track point.</summary>
    [XmlIgnore]
    public DataTable PrjData
    {
        get
        {
            var table = new DataTable(PrjName);
            table.Columns.Add("Track", typeof(int));
            table.Columns.Add("Point", typeof(int));
            table.Columns.Add("Lat", typeof(double));
            table.Columns.Add("Lng", typeof(double));
            table.Columns.Add("Alt", typeof(double));
            table.Columns.Add("Time", typeof(DateTime));
            for (int t = 0; t < Tracks.Count; t++)
                for (int p = 0; p < Tracks[t].Points.Count; p++)
                {
                    var pt = Tracks[t].Points[p];
                    table.Rows.Add(t, p, pt.Position.Lat, pt.Position.Lng, pt.Alt, pt.Time);
                }
            table.AcceptChanges();
            return table;
        }
    }

    [XmlIgnore]
    public string FilePath => Path.Combine(CommUtils.GetPrjDir(), FileID + ".xml");

    public void Save() => ImportExport.ExportPrj(this);

    public void Delete() => File.Delete(FilePath);
}

public static class ImportExport
{
    static readonly XmlSerializer Serializer = new(typeof(PrjItem));

    /// <summary>The project stored in the XML file, or null when it holds none.</summary>
    public static PrjItem ImportPrj(string fileNm)
    {
        try
        {
            using var stream = File.OpenRead(fileNm);
            return Serializer.Deserialize(stream) as PrjItem;
        }
        catch (InvalidOperationException)
        {
            return null;
        }
    }

    /// <summary>The points of all track segments of the GPX file as one track; null without points.</summary>
    public static TrackItem ImportTk(string fileNm)
    {
        try
        {
            var doc = XDocument.Load(fileNm);
            var tk = new TrackItem { Name = doc.Descendants().FirstOrDefault(e => e.Name.LocalName == "name")?.Value ?? Path.GetFileNameWithoutExtension(fileNm) };
            foreach (var pt in doc.Descendants().Where(e => e.Name.LocalName == "trkpt"))
            {
                tk.Points.Add(new TrackPoint
                {
                    Position = new PointLatLng((double)pt.Attribute("lat"), (double)pt.Attribute("lon")),
                    Alt = (double?)pt.Elements().FirstOrDefault(e => e.Name.LocalName == "ele") ?? 0,
                    Time = (DateTime?)pt.Elements().FirstOrDefault(e => e.Name.LocalName == "time") ?? default,
                });
            }
            return tk.Points.Count > 0 ? tk : null;
        }
        catch (XmlException)
        {
            return null;
        }
    }

    /// <summary>Writes the project to its XML file in the project folder.</summary>
    public static void ExportPrj(PrjItem prj)
    {
        using var stream = File.Create(prj.FilePath);
        Serializer.Serialize(stream, prj);
    }
}

public enum FileType
{
    Unknown,
    XmlDB,
    Gpx,
}

public static class FileState
{
    /// <summary>The kind of file from the name of its XML root element.</summary>
    public static FileType CheckFileType(string fileNm)
    {
        try
        {
            using var reader = XmlReader.Create(fileNm);
            reader.MoveToContent();
            return reader.LocalName switch
            {
                nameof(PrjItem) => FileType.XmlDB,
                "gpx" => FileType.Gpx,
                _ => FileType.Unknown,
            };
        }
        catch (Exception e) when (e is XmlException or IOException)
        {
            return FileType.Unknown;
        }
    }
}

public static class Language
{
    public static string Str(string key) => es.GetString(key);
}

public static class Tips
{
    /// <summary>Set by the start to the tip service.</summary>
    public static Action<string> WarnHandler { get; set; }

    public static void Warn(string msg) => WarnHandler?.Invoke(msg);
}

/// <summary>The compass window of a survey, when one is open.</summary>
public static class Compass
{
    public static Window Window { get; set; }

    public static void Close()
    {
        Window?.Close();
        Window = null;
    }
}

public enum GpsDataState
{
    Invalid,
    Single,
    Float,
    Fixed,
}

public class GpsLayer
{
    public GpsDataState State { get; set; }
    public double Accuracy { get; set; }
}
