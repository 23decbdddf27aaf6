/*
 * Holds the three inputs that OneTimeAccessEncryption validates and hashes, stored as given with
 * no checks and read-only after construction.
 */
namespace EvdaFen.AppLockSDK.SeldavanUtils
{
    public class OneTimeAccessHashParams
    {
        public string Prefix { get; }
        public string JobCode { get; }
        public int LockId { get; }
        public OneTimeAccessHashParams(string prefix, string jobCode, int lockId)
        {
            Prefix = prefix;
            JobCode = jobCode;
            LockId = lockId;
        }
    }
}
