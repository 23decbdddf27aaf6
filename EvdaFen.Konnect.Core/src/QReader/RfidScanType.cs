/*
 * Kind of RFID scan: Diff or Full, with Unknown as 0.
 */
namespace EvdaFen.Konnect.Core.QReader
{
    public enum RfidScanType 
    {
        Unknown = 0,
        Diff = 1,
        Full = 2
    }
}
