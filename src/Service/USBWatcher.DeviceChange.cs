/*
 * The window-message side of USBWatcher: the COM port in a device id, and WM_DEVICECHANGE
 * arrivals and removals raised as ChangedEvent.
 */
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows.Interop;

namespace HostShare.Service;
public partial class USBWatcher
{
    private const int WM_DEVICECHANGE = 0x0219, DBT_DEVICEARRIVAL = 0x8000, DBT_DEVICEREMOVECOMPLETE = 0x8004;

    /// <summary>
    /// The COM port named in the id, such as COM3; empty when it names none.
    /// </summary>
    public static string GetComPort(string pnpDeviceID)
        => Regex.Match(pnpDeviceID ?? string.Empty, @"COM\d+", RegexOptions.IgnoreCase).Value.ToUpperInvariant();

    private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
    {
        int evt = (int)wParam;
        if (msg == WM_DEVICECHANGE && (evt == DBT_DEVICEARRIVAL || evt == DBT_DEVICEREMOVECOMPLETE) && lParam != IntPtr.Zero)
        {
            // DEV_BROADCAST_HDR: size, device type, reserved; the name follows for ports and interfaces.
            string name = Marshal.ReadInt32(lParam) > 12 ? Marshal.PtrToStringAuto(lParam + 12) : string.Empty;
            ChangedEvent?.Invoke(name, evt == DBT_DEVICEREMOVECOMPLETE);
        }
        return IntPtr.Zero;
    }
}
