/*
 * Hash provider choices counting up from None at 1, then BCrypt 2 and AESWithBCrypt 3.
 */
namespace EvdaFen.Enums
{
    public enum HashProvider
    {
        None = 1,
        BCrypt,
        AESWithBCrypt
    }
}
