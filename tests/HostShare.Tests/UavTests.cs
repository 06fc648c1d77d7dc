/*
 * Exercises UAVAdmin against a UavDevice that each test starts on a local port, with a fresh
 * temporary directory for the files a test writes. AddUav registers a network adapter before the
 * UAV that refers to it, and Connected adds that UAV and requires Connect to succeed before the
 * test goes on. The tests cover selection, loading settings from JSON, the connect handshake,
 * mission writing and compiling, the generators' shared break state, settings round trips, log
 * reading and authorization. Dispose disconnects the admin before stopping the device.
 */
using Component.Comm;
using Component.GIS;
using Component.Log;
using Component.Mission;
using Component.UAV;
using Component.UObject;
using HostShare.MisGen;
using HostShare.Stubs;
using HostShare.UAV;
using static HostShare.ViewModels.FlightMalManagementModel.PiecemealModel;

namespace HostShare.Tests;

/// <summary>The UAV jobs of UAVAdmin, each over a TPLink to the device stand-in on this machine.</summary>
public class UavTests : IDisposable
{
    readonly UavDevice _device = new UavDevice().Start();
    readonly UAVAdmin _admin = new();
    readonly string _dir = Directory.CreateTempSubdirectory().FullName;

    public void Dispose()
    {
        _admin.DisConnect();
        _device.Dispose();
    }

    /// <summary>
    /// Selecting index 0 makes the newly added UAV current. The adapter has to be added first
    /// because the UAV refers to it.
    /// </summary>
    UAVItem AddUav(int port)
    {
        var adapter = new CommAdapter { Name = "net", Port = port };
        _admin.Add(adapter);
        _admin.Add(new UAVItem("UAV1", 1, adapter));
        return _admin.Select(0);
    }

    async Task<UAVItem> Connected()
    {
        var uav = AddUav(_device.Port);
        Assert.True(await _admin.Connect());
        return uav;
    }

    [Fact]
    public void ListSelectsByIndexAndNameAndKeepsThePreviousOne()
    {
        // Port 1 is never connected to; this test only checks the list.
        var first = AddUav(1);
        _admin.Add(new UAVItem("UAV2", 2, _admin.CommAdapters[0]));

        Assert.Same(first, _admin.CurrUAV);
        // An index past the end and a name differing only in case both give null and leave CurrUAV
        // unchanged, so name matching is case-sensitive.
        Assert.Null(_admin.Select(5));
        Assert.Null(_admin.Select("uav2"));
        Assert.Same(first, _admin.CurrUAV);
        Assert.Equal(2, _admin.Select("UAV2").Id);
        // A successful Select moves the former current UAV into PrevUAV.
        Assert.Same(first, _admin.PrevUAV);
        Assert.Same(first, _admin.Find("UAV1"));
        _admin.Clear();
        Assert.Empty(_admin.Items);
    }

    [Fact]
    public void LoadSettingReadsAdaptersAndUavsOfTheSettingFile()
    {
        // SettingFile is static, so it has to point at this test's file before LoadSetting is
        // called.
        UAVAdmin.SettingFile = Path.Combine(_dir, "uav.json");
        File.WriteAllText(UAVAdmin.SettingFile, """
            { "Adapters": [ { "Name": "net", "Host": "localhost", "Port": 5761 } ],
              "UAVs": [ { "Name": "UAV7", "Id": 7, "Adapter": "net" } ] }
            """);
        _admin.LoadSetting();

        Assert.Equal(5761, _admin.Find("UAV7").Adapter.Port);
    }

    [Fact]
    public async Task ConnectQueriesObjectsAndPlacesTheHomeMarker()
    {
        var uav = await Connected();

        Assert.True(uav.IsReady);
        Assert.Equal(new AbsPos(30.5, 114.3, 20.0), uav.Model.SimpleStatus.HomeLoc);
        Assert.Equal("Home1", _admin.Markers.Overlay.Id);
        // AbsPos is given as latitude then longitude, so 114.3 is the marker's Lng.
        Assert.Equal(114.3, _admin.Markers.Overlay.Markers[0].Position.Lng);
        _admin.DeInit();
        Assert.False(uav.IsReady);
    }

    [Fact]
    public async Task ConnectTriesTheHandshakeThreeTimes()
    {
        // Two failed handshakes still connect and three do not, which shows Connect makes up to
        // three attempts.
        _device.HandshakeFailures = 2;
        await Connected();

        _admin.DisConnect();
        _device.HandshakeFailures = 3;
        Assert.False(await _admin.Connect());
    }

    [Fact]
    public async Task ConnectFailsWithoutAUavOrALink()
    {
        Assert.False(await _admin.Connect());
        var port = _device.Port;
        // After the device is disposed its port refuses connections, so Connect fails even though
        // a UAV is registered.
        _device.Dispose();
        AddUav(port);
        Assert.False(await _admin.Connect());
    }

    [Fact]
    public async Task ActivitiesWithoutAUavGiveFalseOrNothing()
    {
        Assert.False(await _admin.ReadMission());
        Assert.False(await _admin.WriteMission("m.txt", 0));
        Assert.False(await _admin.ReadUObjMeta());
        Assert.False(await _admin.ReadSetting("s.json"));
        Assert.False(await _admin.WriteSetting("s.json"));
        Assert.Empty(await _admin.ReadPosLogList());
        Assert.Empty(await _admin.ReadPosLogData(new LogMeta { GId = 1, Count = 1 }));
        Assert.False(await _admin.Authorize("00"));
    }

    [Fact]
    public async Task WriteMissionCompilesAGeneratedMissionAndActivatesItsSlot()
    {
        await Connected();
        _device.Missions[2].Add(new FlyCmdItem(FlyCmd.RTL, 0, 0, 0));
        var gen = new MisGenCopter { WayPoints = { new AbsPos(30.5, 114.3, 50), new AbsPos(30.6, 114.4, 60) } };
        var fn = Path.Combine(_dir, "mission.txt");
        // The mission file starts with a '#' line, and the write still succeeds.
        File.WriteAllLines(fn, ["# survey", .. gen.DoGen()]);

        Assert.True(await _admin.WriteMission(fn, 2));
        Assert.True(await _admin.ReadMission());
        Assert.Equal(2, _device.ActiveMission);
        Assert.Equal([FlyCmd.TAKEOFF, FlyCmd.WP, FlyCmd.WP, FlyCmd.RTL], _device.Missions[2].Select(i => i.Cmd));
        // After WriteMission, the slot must be activated, and ReadMission must read back the same
        // items into the UAV's Missions[2].
        Assert.Equal(_device.Missions[2], _admin.CurrUAV.Missions[2].ItemList);
        // Compiled items hold longitude before latitude: the second waypoint (30.6, 114.4, 60)
        // becomes WP 114.4, 30.6, 60 at index 2, after TAKEOFF and the first WP.
        Assert.Equal(new FlyCmdItem(FlyCmd.WP, 114.4, 30.6, 60), _device.Missions[2][2]);
    }

    [Fact]
    public async Task WriteMissionOfABadFileLeavesTheSlotInactive()
    {
        await Connected();
        var fn = Path.Combine(_dir, "bad.txt");
        // This WP line has only two numbers, so compiling the file fails.
        File.WriteAllText(fn, "WP 114.3, 30.5\n");

        Assert.False(await _admin.WriteMission(fn, 1));
        Assert.False(await _admin.WriteMission(Path.Combine(_dir, "none.txt"), 1));
        Assert.True(await _admin.ReadMission());
        // A failed write leaves the device with no active mission (-1).
        Assert.Equal(-1, _device.ActiveMission);
    }

    [Fact]
    public void CompilerReadsEveryCommandForm()
    {
        Assert.Equal(new FlyCmdItem(FlyCmd.LAND, 114.25, 30.5, 0), FlyCompiler.CompileLine("LAND 114.25, 30.5, 0"));
        Assert.Equal(FlyCmd.TRANSITION, FlyCompiler.CompileLine("TRANSITION").Cmd);
        // RTL takes no arguments, a non-numeric field is rejected, and an unknown command word is
        // rejected.
        Assert.Null(FlyCompiler.CompileLine("RTL 1, 2, 3"));
        Assert.Null(FlyCompiler.CompileLine("WP a, 2, 3"));
        Assert.Null(FlyCompiler.CompileLine("JUMP 1, 2, 3"));
    }

    [Fact]
    public void GeneratorsShareTheBreakStateAndWriteCompilableLines()
    {
        List<AbsPos> route = [new(30.5, 114.3, 50), new(30.6, 114.4, 60), new(30.7, 114.5, 70)];
        try
        {
            // The break settings are static on MisGenBase, so every generator reads them; the
            // finally block resets BreakType so other tests are not affected.
            MisGenBase.BreakType = BreakProcType.Resume;
            MisGenBase.BreakLineIndex = 2;
            MisGenBase.BreakPos = new GMap.NET.PointLatLng(30.65, 114.45);
            var plane = new MisGenPlane { WayPoints = route }.DoGen();
            var vtol = new MisGenVTOL { WayPoints = route }.DoGen();

            // With Resume the plane flies from TAKEOFF at the first point to BreakPos at 70, then
            // to the last point, and lands back at the first point. Coordinates are written with 8
            // decimals and altitude with 1.
            Assert.Equal(["TAKEOFF 114.30000000, 30.50000000, 50.0", "WP 114.45000000, 30.65000000, 70.0", "WP 114.50000000, 30.70000000, 70.0", "LAND 114.30000000, 30.50000000, 0.0"], plane);
            Assert.Contains("TRANSITION", vtol);
            Assert.All(vtol, line => Assert.NotNull(FlyCompiler.CompileLine(line)));
            // A copter generator with no waypoints produces no lines.
            Assert.Empty(new MisGenCopter().DoGen());
        }
        finally
        {
            MisGenBase.BreakType = BreakProcType.None;
        }
    }

    [Fact]
    public async Task SettingsAreSavedToJsonAndWrittenBack()
    {
        await Connected();
        var fn = Path.Combine(_dir, "settings.json");
        // The object metadata is read before ReadSetting, which saves the device objects to the
        // JSON file.
        Assert.True(await _admin.ReadUObjMeta());
        Assert.True(await _admin.ReadSetting(fn));
        var home = _device.Objects[UObjType.Home];
        // The Home object is overwritten on the device so that WriteSetting visibly restores the
        // saved bytes.
        _device.Objects[UObjType.Home] = new byte[24];

        Assert.True(await _admin.WriteSetting(fn));
        Assert.Equal(home, _device.Objects[UObjType.Home]);
        Assert.False(await _admin.WriteSetting(Path.Combine(_dir, "none.json")));
        // A file holding JSON null is rejected, just like a missing file.
        File.WriteAllText(fn, "null");
        Assert.False(await _admin.WriteSetting(fn));
    }

    [Fact]
    public async Task LogsAreListedAndReadUpToTheirEnd()
    {
        await Connected();
        _device.Logs[4] = [new LogEntryPos(1, 30.5, 114.3, 50, 90), new LogEntryPos(2, 30.6, 114.4, 55, 91)];
        _device.Logs[5] = [new LogEntryReduced(3, 30.7, 114.5)];

        var list = await _admin.ReadPosLogList();
        // Only log 4 is listed, with its two entries; the reduced log under GId 5 is not.
        Assert.Equal((4u, 2u), (list.Single().GId, list.Single().Count));
        Assert.Equal(new LogEntryPos(2, 30.6, 114.4, 55, 91), (await _admin.ReadPosLogData(list[0]))[1]);
        Assert.Equal(new LogEntryReduced(3, 30.7, 114.5), (await _admin.ReadReducedLogData(new LogMeta { GId = 5, Count = 1 })).Single());
        // A GId with no log on the device gives an empty result even though Count asks for two
        // entries.
        Assert.Empty(await _admin.ReadPosLogData(new LogMeta { GId = 0, Count = 2 }));
    }

    [Fact]
    public async Task AuthorizeIsAcceptedOnlyForTheDevicesCode()
    {
        await Connected();
        Assert.False(await _admin.Authorize("0A0B"));
        // The hex string's byte pairs must equal the device's code bytes: 0A0B matches [0x0A,
        // 0x0B] and 0A0C does not.
        _device.AuthorizeCode = [0x0A, 0x0B];
        Assert.True(await _admin.Authorize("0A0B"));
        Assert.False(await _admin.Authorize("0A0C"));
    }
}
