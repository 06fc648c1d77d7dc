/*
 * The start: builds the container, checks the licence (a refused licence shows the error and
 * shuts down), then loads the services behind the splash and opens the main window.
 */
using System.Windows;
using Component;
using Component.GIS;
using Component.Survey;
using HostShare.GUI;
using HostShare.Service;
using HostShare.UAV;
using HostShare.ViewModels;
using HostShare.Views;
using Stylet;

namespace HostShare;

public partial class App : Application
{
    protected override void OnStartup(StartupEventArgs e)
    {
        base.OnStartup(e);
        var services = AppHost.Build();
        if (!services.GetRequiredService<ServiceSecurity>().Verify())
        {
            services.GetRequiredService<ServiceInfoBox>().Error("The licence of this computer is missing or not valid.", "HostShare");
            Shutdown();
            return;
        }

        SplashForm.ShowForm();
        SplashForm.ShowMsg("Loading settings...");
        es.Lookup = key => TryFindResource(key) as string;
        Tips.WarnHandler = services.GetRequiredService<ServiceToastTip>().Warn;
        services.GetRequiredService<IEventAggregator>().Subscribe(MapBase.Instance);
        services.GetRequiredService<ServiceConfig>();
        services.GetRequiredService<ServiceSpeech>();
        SplashForm.ShowMsg("Loading UAVs...");
        var uavAdmin = services.GetRequiredService<UAVAdmin>();
        uavAdmin.LoadSetting();
        // The UAV device stand-in (stubs/UavDevice.cs) answers on the port of each adapter.
        foreach (var adapter in uavAdmin.CommAdapters)
            new Stubs.UavDevice(adapter.Port).Start();
        SplashForm.ShowMsg("Loading projects...");
        services.GetRequiredService<Survey.SurveyAdmin>();

        var vm = services.GetRequiredService<FlightMalManagementModel>();
        var main = new MainWindow { DataContext = vm };
        vm.AttachView(main);
        MainWindow = main;
        main.Closed += (s, a) => vm.Close();
        main.Show();
        services.GetRequiredService<USBWatcher>().Start(main);
        SplashForm.CloseForm();
    }
}
