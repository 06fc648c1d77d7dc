/*
 * The licence parts of ServiceSecurity that rest on the native licence component (see
 * stubs/Authorize.cs): the machine's hard code, the licence file, and the split of a licence into
 * its body and tail. A licence is "body.tail", the tail after the last dot.
 */
namespace HostShare.Service;
public partial class ServiceSecurity
{
    private readonly string _hardCode = AuthorizeNative.HardCode();

    private string SerialKey => _hardCode;

    private static string? ReadFile(string licFilename)
        => File.Exists(licFilename) ? File.ReadAllText(licFilename).Trim() : null;

    private static void ParseLic(string lic, out string heap, out string tail)
    {
        int dot = lic.LastIndexOf('.');
        heap = dot < 0 ? lic : lic[..dot];
        tail = dot < 0 ? string.Empty : lic[(dot + 1)..];
    }

    private static string NativeValidLicTail(string heap) => AuthorizeNative.ValidLicTail(heap);

    private static byte[] NativeLicData(string heap, string key) => AuthorizeNative.LicData(heap, key);

    /// <summary>
    /// The licence record: a time stamp (ticks, 8 bytes) and a day count (4 bytes).
    /// </summary>
    private record Lic(DateTime TimeStamp, int Days)
    {
        public static Lic Parse(byte[] data)
            => data.Length < 12 ? new Lic(DateTime.MaxValue, 0) : new Lic(new DateTime(BitConverter.ToInt64(data, 0)), BitConverter.ToInt32(data, 8));
    }
}
