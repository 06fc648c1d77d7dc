/*
 * The lists and selection of UAVAdmin, and the settings file that LoadSetting reads: the
 * adapters (name, host, port) and the UAVs (name, id, adapter name).
 */
using Component.Comm;
using Component.UAV;
using Newtonsoft.Json;

namespace HostShare.UAV;
public partial class UAVAdmin
{
    private readonly List<CommAdapter> _adapters = new();
    private readonly List<UAVItem> _items = new();
    private UAVItem? _currUAV;
    private UAVItem? _prevUAV;

    public static string SettingFile { get; set; } = Path.Combine(AppContext.BaseDirectory, "uav.json");

    private class UAVSettingFile
    {
        public List<CommAdapter> Adapters { get; set; } = new();
        public List<UAVEntry> UAVs { get; set; } = new();
    }

    private record UAVEntry(string Name, int Id, string Adapter);
}
