/*
 * Checks the services against a database in a new temporary folder, chosen once for the whole
 * class, so all these tests share one database file. They cover licence refusal, the saving and
 * reloading of preferences, the model name and camera lookups, zones read from the database, COM
 * port parsing and the speech switch.
 */
using GMap.NET;
using HostShare.Map;
using HostShare.Models;
using HostShare.Service;

namespace HostShare.Tests;

/// <summary>The licence check, the database behind preferences, models and zones, and the USB port names.</summary>
public class ServiceTests
{
    /// <summary>
    /// The static constructor runs before any test of the class, so Database.FilePath is set before
    /// any test touches Database.
    /// </summary>
    static ServiceTests() => Database.FilePath = Path.Combine(Directory.CreateTempSubdirectory().FullName, "HostShare.db");

    [Fact]
    public void TheStartsLicenceCheckRefusesThisMachine()
    {
        var security = AppHost.Build().GetRequiredService<ServiceSecurity>();
        var lic = Path.GetTempFileName();
        File.WriteAllText(lic, "body.tail");

        // Every form of the check must refuse: no argument, a licence file holding "body.tail",
        // the same text as a code or as a licence string, and an empty string.
        Assert.False(security.Verify());
        Assert.False(security.VerifyFile(lic));
        Assert.False(security.VerifyCode("body.tail"));
        Assert.False(security.Verify("body.tail"));
        Assert.False(security.Verify(""));
    }

    [Fact]
    public void PreferencesAreSavedAndLoadedThroughTheConfigService()
    {
        var config = new ServiceConfig();
        config.Data.MapProvider = "BingMap";
        config.Data.MapZoom = 14;
        config.Save();

        // A second ServiceConfig must read back what the first one saved, under the record ID
        // "Default".
        var loaded = new ServiceConfig().Data;
        Assert.Equal(("Default", "BingMap", 14.0), (loaded.ID, loaded.MapProvider, loaded.MapZoom));
    }

    [Fact]
    public void ModelLookupsGiveNamesNonameAndMatchingCameras()
    {
        // InsertOrReplace and DeleteAll let the test run again on the same database. This leaves
        // exactly one match: camera 12 with UAV 3.
        Database.Conn.InsertOrReplace(new CamModel { DevID = 11, Name = "A7R" });
        Database.Conn.InsertOrReplace(new CamModel { DevID = 12, Name = "QX1" });
        Database.Conn.InsertOrReplace(new UAVModel { DevID = 3, Name = "Hexa" });
        Database.Conn.DeleteAll<MatchModel>();
        Database.Conn.Insert(new MatchModel { CAMID = 12, UAVID = 3 });

        // An unknown id (99) gives "NONAME". A UAV with no match (4) gives an empty camera list.
        Assert.Equal(("A7R", "NONAME"), (CamModelHelper.GetName(11), CamModelHelper.GetName(99)));
        Assert.Equal(("Hexa", "NONAME"), (UAVModelHelper.GetName(3), UAVModelHelper.GetName(99)));
        Assert.Equal("QX1", UAVModelHelper.GetMatchCamModels(new UAVModel { DevID = 3 }).Single().Name);
        Assert.Empty(UAVModelHelper.GetMatchCamModels(new UAVModel { DevID = 4 }));
    }

    [Fact]
    public void NoFlyZonesAreReadFromTheDatabase()
    {
        Database.Conn.InsertOrReplace(new ForbidZone { Name = "Airport", Lat = 30.78, Lng = 114.21 });

        // The parameterless admin reads the zone written just above. The point 0.01 degrees north,
        // about 1.1 km away, hits it.
        Assert.True(new NoFlyZoneAdmin().IsHit(new PointLatLng(30.79, 114.21)));
    }

    [Fact]
    public void ComPortIsTakenFromTheDeviceId()
    {
        // The port comes from the "(com12)" suffix and is upper-cased. With no suffix, or with
        // null, the result is an empty string.
        Assert.Equal("COM12", USBWatcher.GetComPort(@"FTDIBUS\VID_0403+PID_6001+A10KJ\0000 (com12)"));
        Assert.Equal("", USBWatcher.GetComPort(@"USB\VID_046D&PID_C52B\5&2A"));
        Assert.Equal("", USBWatcher.GetComPort(null));
    }

    [Fact]
    public void SpeechReachesTheSynthesizerOnlyWhenEnabled()
    {
        var speech = new ServiceSpeech();
        // With IsEnabled at its default, Out and Cancel must not reach the synthesizer, so they
        // pass on any OS.
        speech.Out("Take off");
        speech.Cancel();
        if (!OperatingSystem.IsWindows())
        {
            // Off Windows the synthesizer cannot run, so reaching it throws.
            speech.IsEnabled = true;
            Assert.Throws<PlatformNotSupportedException>(() => speech.Out("Take off"));
        }
    }
}
