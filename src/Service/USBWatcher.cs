/*
 * Exposes USB device details and a change event for callers that watch device arrival and removal.
 * Start takes the native handle of the owner window and passes it to RegisterForDeviceChange.
 */
using System.Windows;
using System.Windows.Interop;

namespace HostShare.Service;
public partial class USBWatcher
{
    #region Data

    public class USBDeviceInfo(string deviceID, string pnpDeviceID, string description)
    {
        #region Props
        public string DeviceID { get; private set; } = deviceID;

        public string PnpDeviceID { get; private set; } = pnpDeviceID;

        public string Description { get; private set; } = description;

        /// <summary>
        /// Recomputed from PnpDeviceID through GetComPort on every read.
        /// </summary>
        public string ComPort => GetComPort(PnpDeviceID);
        #endregion
    }

    public delegate void DevHandler(string devName, bool isRemove);

    public event DevHandler ChangedEvent;

    public void Start(Window owner)
    {
        // WindowInteropHelper gives a zero handle until the window's source exists, so call Start
        // after the owner window has been shown or initialised.
        RegisterForDeviceChange(true, new WindowInteropHelper(owner).Handle);
    }

    public bool RegisterForDeviceChange(bool register, IntPtr winHandle)
    {
        if (HwndSource.FromHwnd(winHandle) is not HwndSource source)
            return false;
        if (register)
            source.AddHook(WndProc);
        else
            source.RemoveHook(WndProc);
        return true;
    }
    #endregion
}
