/*
 * Byte-sized enum with two port kinds, PP and CC.
 */
namespace SiteLicenseServer
{
    public enum ScannerPortType : byte
    {
        PP,
        CC,
    }
}
