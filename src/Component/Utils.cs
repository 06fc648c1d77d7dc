/*
 * Shared helpers of the components: string resources, overlay names, the project folder, SRTM
 * .hgt import and the data grid binding lookup.
 */
using System.Windows.Controls;
using System.Windows.Data;
using Component.GIS;

namespace Component
{
    /// <summary>
    /// The application's string resources; a key with no string is given back as it is.
    /// </summary>
    public static class es
    {
        /// <summary>Set by the start to the application's resource lookup.</summary>
        public static Func<string, string> Lookup { get; set; }

        public static string GetString(string key) => Lookup?.Invoke(key) ?? key;
    }

    public static class Consts
    {
        public const string OverlayWP = "WP";
    }
}

namespace Component.Utils
{
    public static class DataGridHelper
    {
        public static Binding GetBinding(DataGridColumn column) => (column as DataGridBoundColumn)?.Binding as Binding;
    }
}

namespace Component.IGIS
{
    public static class IO
    {
        public static bool Valid(string path) => Directory.Exists(path) || File.Exists(path);
    }
}

namespace Component.Stlite
{
    public static class CommUtils
    {
        public static string PrjDir { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "HostShare");

        public static string GetPrjDir() => Directory.CreateDirectory(PrjDir).FullName;

        /// <summary>
        /// Reads an SRTM tile named like N30E120.hgt (big-endian 16-bit heights, a square grid
        /// from the north-west corner) into the grid. A name without a folder is looked up in the
        /// SRTM folder of the project directory. False for a missing or malformed file.
        /// </summary>
        public static bool ImportHGT(string file, ElevGrid grid)
        {
            if (!File.Exists(file))
                file = Path.Combine(GetPrjDir(), "SRTM", file);
            var name = Path.GetFileNameWithoutExtension(file).ToUpperInvariant();
            if (!File.Exists(file) || name.Length != 7 || !int.TryParse(name[1..3], out int lat) || !int.TryParse(name[4..], out int lng))
                return false;
            var bytes = File.ReadAllBytes(file);
            int size = (int)Math.Sqrt(bytes.Length / 2);
            if (size < 2 || size * size * 2 != bytes.Length)
                return false;
            grid.Lat0 = name[0] == 'S' ? -lat : lat;
            grid.Lng0 = name[3] == 'W' ? -lng : lng;
            grid.Size = size;
            grid.Data = new short[size * size];
            for (int i = 0; i < grid.Data.Length; i++)
                grid.Data[i] = (short)(bytes[2 * i] << 8 | bytes[2 * i + 1]);
            return true;
        }
    }
}
