/*
 * Exercises survey projects through SurveyAdmin, the browser view models and the SRTM import.
 * xUnit builds a new instance for each test, so each test sets the static CommUtils.PrjDir to a
 * fresh temporary folder and builds its own service provider. Projects saved by one test stay out
 * of the others, and AssemblyInfo keeps these tests from running in parallel. Gpx writes a
 * two-point track whose values later asserts check.
 */
using Component.GIS;
using Component.Stlite;
using Component.Survey;
using GMap.NET;
using HostShare.Survey;
using Stylet;

namespace HostShare.Tests;

/// <summary>Survey projects, the project browser and the SRTM import, in a project folder of their own.</summary>
public class SurveyTests
{
    /// <summary>
    /// The field initializer also assigns the static project folder that the admins and the import
    /// use.
    /// </summary>
    readonly string _dir = CommUtils.PrjDir = Directory.CreateTempSubdirectory().FullName;
    readonly IServiceProvider _services = AppHost.Build();

    /// <summary>
    /// Each call gets a new Guid as FileID, so two projects with the same name still differ in
    /// FileID.
    /// </summary>
    static PrjItem Project(string name) => new() { PrjName = name, FileID = Guid.NewGuid().ToString() };

    string Gpx(string name)
    {
        var fn = Path.Combine(_dir, name);
        // The first point's altitude of 21.5 and the second point's longitude of 114.4 are
        // asserted later.
        File.WriteAllText(fn, """
            <gpx xmlns="http://www.topografix.com/GPX/1/1"><trk><name>Dam</name><trkseg>
            <trkpt lat="30.5" lon="114.3"><ele>21.5</ele><time>2026-05-01T08:00:00Z</time></trkpt>
            <trkpt lat="30.6" lon="114.4"><ele>22</ele><time>2026-05-01T08:01:00Z</time></trkpt>
            </trkseg></trk></gpx>
            """);
        return fn;
    }

    [Fact]
    public void AdminFindsCopiesAndDeletesSavedProjects()
    {
        var admin = new SurveyAdmin();
        var site = Project("Site");
        admin.Add(site);
        // Only Site is saved. My_Project_2 stays in this admin's list, so a fresh SurveyAdmin
        // reading the folder does not see it.
        site.Save();
        admin.Add(Project("My_Project_2"));

        // Find ignores case and returns the same instance that was added.
        Assert.Same(site, admin.Find("SITE"));
        var copy = admin.Copy(site);
        // With My_Project_2 already present, the copy is named My_Project_3 and is saved, so a
        // fresh admin finds it.
        Assert.Equal("My_Project_3", copy.PrjName);
        Assert.NotNull(new SurveyAdmin().Find("My_Project_3"));
        Assert.NotNull(new SurveyAdmin().Find("Site"));
        admin.Delete(copy);
        Assert.Null(admin.Find("My_Project_3"));
        Assert.Equal("Site", Assert.Single(new SurveyAdmin().Items).PrjName);
        // After the copy is deleted, the list holds Site then My_Project_2, so index 1 selects
        // My_Project_2.
        admin.Select(1);
        Assert.Equal("My_Project_2", admin.SelectedItem.PrjName);
    }

    [Fact]
    public void AdminImportsGpxTracksAndProjectFiles()
    {
        var admin = new SurveyAdmin();
        var fromGpx = admin.Import(Gpx("dam.GPX"));
        // The file name without its ".GPX" extension becomes the project name. The test expects
        // SRID 4498, two track points and the first point's altitude in the Alt column.
        Assert.Equal(("dam", (short)4498, 2), (fromGpx.PrjName, fromGpx.SRID, fromGpx.Tracks[0].Points.Count));
        Assert.Equal(21.5, fromGpx.PrjData.Rows[0]["Alt"]);

        fromGpx.Save();
        // A saved project file is detected as XmlDB and imports again with its tracks.
        Assert.Equal(FileType.XmlDB, FileState.CheckFileType(fromGpx.FilePath));
        Assert.Equal(114.4, admin.Import(fromGpx.FilePath).Tracks[0].Points[1].Position.Lng);

        var text = Path.Combine(_dir, "notes.txt");
        File.WriteAllText(text, "<gpx/>");
        // Detection goes by content, not extension: "<gpx/>" in a .txt file is Gpx, yet Import
        // gives null. Text that is not XML is Unknown, and Import gives null even under a .gpx
        // name.
        Assert.Equal(FileType.Gpx, FileState.CheckFileType(text));
        Assert.Null(admin.Import(text));
        File.WriteAllText(text, "not xml");
        Assert.Equal(FileType.Unknown, FileState.CheckFileType(text));
        File.WriteAllText(Path.ChangeExtension(text, ".gpx"), "not xml");
        Assert.Null(admin.Import(Path.ChangeExtension(text, ".gpx")));
    }

    /// <summary>The browser's handlers and copy and delete commands show message boxes, so they run only on Windows.</summary>
    [Fact]
    public void BrowserFiltersListsAndExportsTheCurrentProject()
    {
        var admin = _services.GetRequiredService<SurveyAdmin>();
        var dam = admin.Import(Gpx("dam.gpx"));
        admin.Add(dam);
        admin.Add(Project("O'Neil"));
        var browser = _services.GetRequiredService<PrjBrowseViewModel>();

        browser.FilterText = "o'n";
        // "o'n" must list O'Neil, so the apostrophe and the case do not stop the match. "d*m"
        // lists nothing, so it does not match dam.
        browser.DoCmdFilter();
        Assert.Equal("1 total", browser.StrStatus);
        browser.FilterText = "d*m";
        browser.DoCmdFilter();
        Assert.Equal("0 total", browser.StrStatus);

        var events = new EventAggregator();
        // This list view model gets a separate aggregator of its own, and a no-op CloseView so no
        // window is needed.
        var list = new PrjListViewModel(new BrowseBase(admin, null, events));
        var closed = false;
        list.CloseView = _ => closed = true;
        // Setting the list's selection also selects the project in the admin.
        list.SelectedItem = dam;
        Assert.Same(dam, admin.SelectedItem);
        // Publishing a selection of a new project adds it, taking the list from 2 to 3. Deleting
        // dam takes it back to 2, and the view is not closed.
        events.Publish(new PrjSelectEvent { Item = Project("My_Project_3") });
        Assert.Equal(3, list.Items.Count);
        events.Publish(new PrjDeleteEvent { Item = dam });
        Assert.Equal(2, list.Items.Count);
        Assert.False(closed);

        browser.PrjDetailVM.DetailView = new System.Data.DataView();
        browser.PrjDetailVM.SetDetailView(dam);
        // DetailView is first set to an empty view. The two rows match dam's two track points.
        Assert.Equal(2, browser.PrjDetailVM.DetailView.Count);
        dam.ImageFile = "snap.png";
        browser.DoCmdExport();
        // The export writes the project file, and ImageFile survives a re-import.
        Assert.Equal("snap.png", ImportExport.ImportPrj(dam.FilePath).ImageFile);
    }

    [Fact]
    public void SrtmImportFillsANewElevationGridOfTheMapFeature()
    {
        // Subscribes the shared map instance to the container's aggregator before importing; the
        // grid asserts below read that instance's layers.
        _services.GetRequiredService<IEventAggregator>().Subscribe(MapBase.Instance);
        Directory.CreateDirectory(Path.Combine(_dir, "SRTM"));
        // A 3x3 tile; heights rise by 100 m a row towards the south, by 10 m a column to the east.
        byte[] tile = [.. Enumerable.Range(0, 9).SelectMany(i => new byte[] { 0, (byte)(i / 3 * 100 + i % 3 * 10) })];
        File.WriteAllBytes(Path.Combine(_dir, "SRTM", "S11W012.hgt"), tile);
        var import = new SRTMImportViewModel(_services.GetRequiredService<BrowseBase>()) { FileName = "S11W012.hgt" };
        var grids = MapBase.Instance.Feature.Layers.ElevGrids;
        int count = grids.Count;

        import.DoCmdImport();
        // The name S11W012 gives Lat0 -11 and Lng0 -12, and the 9 samples make a 3 × 3 grid.
        Assert.Equal((-11.0, -12.0, 3), (grids[count].Lat0, grids[count].Lng0, grids[count].Size));
        // The tile's centre, (-10.5, -11.5), gives the middle sample, 110. The north-east corner,
        // (-10, -11), gives row 0, column 2, which is 20, so row 0 is the northern edge.
        Assert.Equal(110, MapBase.Instance.Height(-10.5, -11.5));
        Assert.Equal(20, MapBase.Instance.Height(-10, -11));

        import.FileName = "N11E012.hgt";
        import.DoCmdImport();
        // N11E012.hgt was never written, yet an empty grid (Size 0) is still appended. ImportHGT
        // on a missing file returns false.
        Assert.Equal(0, grids[^1].Size);
        Assert.False(CommUtils.ImportHGT(Path.Combine(_dir, "SRTM", "bad.hgt"), new ElevGrid(25)));
    }
}
