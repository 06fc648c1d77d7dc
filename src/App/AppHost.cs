/*
 * The application's service container: every service, admin and view model that the program
 * resolves or injects is registered here.
 */
using HostShare.Map;
using HostShare.Map.MapTools;
using HostShare.Service;
using HostShare.Survey;
using HostShare.UAV;
using HostShare.ViewModels;
using Stylet;

namespace HostShare;

public static class AppHost
{
    /// <summary>
    /// Build sets this to the provider it returns, so code that the container does not create can
    /// still resolve services. It stays null until Build runs, and a second Build replaces it.
    /// </summary>
    public static IServiceProvider Instance { get; set; }

    public static IServiceProvider Build()
    {
        var services = new ServiceCollection();
        // A singleton is created the first time it is resolved, and every later resolve returns
        // that same instance. This is why App.OnStartup resolves ServiceConfig, ServiceSpeech and
        // SurveyAdmin behind the splash without using the results.
        services.AddSingleton<IEventAggregator, EventAggregator>();
        services.AddSingleton<IWindowManager, WindowManager>();
        services.AddSingleton<ILogger, TraceLogger>();
        services.AddSingleton<StyletIoC.IContainer>(sp => new StyletIoC.Container(sp));
        services.AddSingleton<ServiceSecurity>();
        services.AddSingleton<ServiceConfig>();
        services.AddSingleton<ServiceSpeech>();
        services.AddSingleton<ServiceToastTip>();
        services.AddSingleton<ServiceInfoBox>();
        services.AddSingleton<USBWatcher>();
        services.AddSingleton<UAVAdmin>();
        services.AddSingleton<SurveyAdmin>();
        services.AddSingleton<BrowseBase>();
        // The factory calls the parameterless constructor, so the container injects nothing into
        // this admin.
        services.AddSingleton(sp => new NoFlyZoneAdmin());
        services.AddSingleton<MapRender>();
        services.AddSingleton<FlightMalManagementModel>();
        // Transients are created anew on every resolve, so no state carries from one project
        // window or map tool use to the next.
        services.AddTransient<PrjListViewModel>();
        services.AddTransient<PrjDetailViewModel>();
        services.AddTransient<PrjBrowseViewModel>();
        services.AddTransient<SRTMImportViewModel>();
        services.AddTransient<MapSettingViewModel>();
        services.AddTransient<MapToolSelect>();
        services.AddTransient<MapToolRuler>();
        return Instance = services.BuildServiceProvider();
    }
}
