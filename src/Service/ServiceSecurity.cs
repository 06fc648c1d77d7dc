/*
 * Checks the application licence either from a licence file or from a licence string. A licence is
 * split into a body and a tail, and the tail must equal what the native check derives. For
 * strings, the body is also decoded with SerialKey into a record whose time stamp and day count
 * must cover the current date.
 */
using System.Runtime.InteropServices;

namespace HostShare.Service;
public partial class ServiceSecurity
{
    #region Files

    public string HardCode => _hardCode;
    public bool VerifyFile(string licFilename)
    {
        // Fails unless HardCode equals the fixed code and the file yields a string.
        if (HardCode != "001A-2B3C-4D5E-99E0" || ReadFile(licFilename) is not string lic)
            return false;

        return VerifyCode(lic);
    }


    #endregion


    #region GXKeyLib.lib

    public bool VerifyCode(string lic)
    {
        if (string.IsNullOrEmpty(lic))
            return false;

        ParseLic(lic, out var licHeap, out var licTail);
        // On this path the tail is checked against HardCode rather than against the licence body.
        return licTail == NativeValidLicTail(HardCode);
    }
    #endregion

    [DllImport("Authorize.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, SetLastError = true)]
    public static extern void TGX_Decrypt(ref byte cipherText);


    public bool Verify() => VerifyFile("GXCode.lic");

    public bool Verify(string strLic)
    {
        // An empty string falls back to the licence file GXCode.lic.
        if (string.IsNullOrEmpty(strLic))
            return Verify();

        ParseLic(strLic, out var licHeap, out var licTail);
        if (licTail != NativeValidLicTail(licHeap))
            return false;

        byte[] data = NativeLicData(licHeap, SerialKey);
        var licData = Lic.Parse(data);

        var diff = DateTime.Now - licData.TimeStamp;
        if (diff.TotalDays < 0)
            return false;   // patch system time
        // A licence stamped 10 days ago with Days set to 30 passes; at 30 days or more it fails.
        if (diff.TotalDays >= licData.Days)
            return false;   // lic expired
                            // Everything is ok
        return true;
    }
}
