/*
 * The main window's view model: it holds the map control and its map tools, opens the project
 * browser, the map settings and the SRTM import, and runs the UAV actions of UAVAdmin. On close
 * it announces AppCloseEvent, disconnects the UAV and saves the preferences.
 */
using Component;
using Component.GIS;
using GMap.NET;
using GMap.NET.WPF;
using HostShare.Map;
using HostShare.Map.MapTools;
using HostShare.Service;
using HostShare.Survey;
using HostShare.UAV;
using Microsoft.Win32;
using Stylet;

namespace HostShare.ViewModels;

/// <summary>
/// Views and tools are pulled from services only when a command or Attach needs them.
/// </summary>
public class FlightMalManagementModel(IServiceProvider services, IWindowManager winManager, IEventAggregator evtAgg,
    UAVAdmin uavAdmin, ServiceConfig config, ServiceToastTip tip, ServiceInfoBox infoBox, MapRender render,
    NoFlyZoneAdmin noFlyZones) : Screen, IHandle<IGXEvent>
{
    /// <summary>
    /// A survey mission flown in pieces: how the next piece resumes after a break.
    /// </summary>
    public class PiecemealModel
    {
        public enum BreakProcType
        {
            None,
            Resume,
            Restart,
        }
    }

    /// <summary>
    /// The active map tool. UseTool unapplies it before another one is applied.
    /// </summary>
    private MapToolBase _tool;
    private string _strStatus = "";

    public GMapControl MapCtrl { get; private set; }

    public string StrStatus
    {
        get => _strStatus;
        set => SetAndNotify(ref _strStatus, value);
    }

    /// <summary>
    /// Takes the view's map: the preferences' provider, position and zoom, the waypoint overlay,
    /// the UAV marks and the no-fly zones; from then on it takes the map and tip events.
    /// </summary>
    public void Attach(GMapControl ctrl)
    {
        MapCtrl = ctrl;
        // The settings view model gets the map before the overlays are added.
        services.GetRequiredService<MapSettingViewModel>().Attach(ctrl);
        ctrl.Overlays.Add(new GMapOverlay(Consts.OverlayWP));
        ctrl.Overlays.Add(uavAdmin.Markers.Overlay);
        render.RenderAll(uavAdmin.Markers);
        noFlyZones.Show(ctrl, true);
        // This must come after MapCtrl is set, because UseTool applies the tool to MapCtrl.
        DoCmdToolSelect();
        // Subscribing last means Handle never runs before MapCtrl is assigned.
        evtAgg.Subscribe(this);
    }

    public void Handle(IGXEvent message)
    {
        switch (message)
        {
            case MapCenterEvent ce:
                MapCtrl.CenterPosition = MapRender.ToPointLatLng(ce.Pos);
                break;
            case MapZoomAndCenterEvent ze:
                MapToolBase.ZoomAndCenter(MapCtrl, ze.Admin.Overlay);
                break;
            // This guarded case must stay above the plain TipNotifyEvent case, or blocking tips
            // would become toasts. Level 0 gives Info, 1 gives Warn, and any other value gives
            // Error.
            case TipNotifyEvent te when te.BlockMode:
                Action<string, string> box = te.Level switch { 0 => infoBox.Info, 1 => infoBox.Warn, _ => infoBox.Error };
                box(te.Msg, te.Caption);
                break;
            case TipNotifyEvent te:
                Action<string> toast = te.Level switch { 0 => tip.Info, 1 => tip.Warn, _ => tip.Error };
                toast(te.Msg);
                break;
        }
    }

    public void DoCmdBrowse() => winManager.ShowWindow(services.GetRequiredService<PrjBrowseViewModel>());

    public void DoCmdMapSetting()
    {
        var vm = services.GetRequiredService<MapSettingViewModel>();
        vm.Attach(MapCtrl);
        winManager.ShowDialog(vm);
    }

    public void DoCmdSRTM() => winManager.ShowDialog(services.GetRequiredService<SRTMImportViewModel>());

    public void DoCmdToolSelect() => UseTool(services.GetRequiredService<MapToolSelect>());

    public void DoCmdToolRuler() => UseTool(services.GetRequiredService<MapToolRuler>());

    /// <summary>
    /// On the first call _tool is null, so nothing is unapplied.
    /// </summary>
    private void UseTool(MapToolBase tool)
    {
        _tool?.UnApply();
        _tool = tool;
        _tool.Apply(MapCtrl);
    }

    public async void DoCmdConnect()
    {
        // Always selects the UAV at index 0 before connecting.
        uavAdmin.Select(0);
        // The overlay is kept so that, if Connect replaced it, the old one can be swapped out of
        // the map.
        var prev = uavAdmin.Markers.Overlay;
        Report(await uavAdmin.Connect(), "Connect");
        if (prev != uavAdmin.Markers.Overlay)
        {
            MapCtrl.Overlays.Remove(prev);
            MapCtrl.Overlays.Add(uavAdmin.Markers.Overlay);
            MapCtrl.CenterPosition = uavAdmin.Markers.Overlay.Markers[0].Position;
        }
        // Published whether Connect succeeded or not.
        evtAgg.Publish(new UAVSelectEvent { CurrUAV = uavAdmin.CurrUAV, PrevUAV = uavAdmin.PrevUAV });
    }

    public void DoCmdDisconnect() => uavAdmin.DisConnect();

    public async void DoCmdReadMission() => Report(await uavAdmin.ReadMission(), "ReadMission");

    public async void DoCmdWriteMission()
    {
        // save is false here, so PickFile shows an Open dialog.
        if (PickFile(false, "mission|*.txt") is string fn)
            Report(await uavAdmin.WriteMission(fn, 0), "WriteMission");
    }

    public async void DoCmdReadSetting()
    {
        // && runs ReadSetting only if ReadUObjMeta succeeded, and both are reported as one result.
        if (PickFile(true, "settings|*.json") is string fn)
            Report(await uavAdmin.ReadUObjMeta() && await uavAdmin.ReadSetting(fn), "ReadSetting");
    }

    public async void DoCmdWriteSetting()
    {
        if (PickFile(false, "settings|*.json") is string fn)
            Report(await uavAdmin.WriteSetting(fn), "WriteSetting");
    }

    public async void DoCmdReadLogs()
    {
        var route = new List<PointLatLng>();
        // The logs are read one after another, and their points are joined into a single route.
        foreach (var meta in await uavAdmin.ReadPosLogList())
            route.AddRange((await uavAdmin.ReadPosLogData(meta)).Select(p => new PointLatLng(p.Lat, p.Lng)));
        // The route is added only if it has points and the waypoint overlay is on the map.
        if (MapCtrl.Overlays.FirstOrDefault(o => o.Id == Consts.OverlayWP) is GMapOverlay wp && route.Count > 0)
            wp.Routes.Add(new GMapRoute(route));
        Report(route.Count > 0, "ReadLogs");
    }

    private void Report(bool ok, string action)
    {
        // The action name goes through es.GetString; a key with no string stays as it is, giving
        // for example "Connect failed".
        StrStatus = es.GetString(action) + (ok ? " ok" : " failed");
        tip.Info(StrStatus);
    }

    private static string PickFile(bool save, string filter)
    {
        FileDialog dlg = save ? new SaveFileDialog { Filter = filter } : new OpenFileDialog { Filter = filter };
        // ShowDialog returns a nullable bool, so a cancelled or closed dialog gives null, and the
        // callers' "is string fn" checks then skip the action.
        return dlg.ShowDialog() == true ? dlg.FileName : null;
    }

    protected override void OnClose()
    {
        // AppCloseEvent goes out before the UAV is de-initialised and the preferences are saved.
        evtAgg.Publish(new AppCloseEvent { Sender = this });
        uavAdmin.DeInit();
        config.Save();
    }
}
