/*
 * Stand-in for the native licence component Authorize.dll, which is not here. As a licence check
 * it always refuses: it reads no hard code, derives no licence tail and decodes no licence data,
 * so ServiceSecurity.Verify gives false.
 */
namespace HostShare.Service;
internal static class AuthorizeNative
{
    public static string HardCode() => string.Empty;

    public static string? ValidLicTail(string heap) => null;

    public static byte[] LicData(string heap, string key) => [];
}
