/*
 * Keys that identify one locker configuration setting each, numbered 1 to 14 with no gaps. The
 * default value zero matches no key, so an unset option can be told apart from a real one.
 */
namespace EvdaFen.Enums
{
    public enum LockerConfigurationOption
    {
        CommsService = 1,
        CommsServiceProvider = 2,
        CommsDataNumber = 3,
        SimCode = 4,
        RouterAddress = 5,
        L100SoftwareVersion = 6,
        LightfootSoftwareVersion = 7,
        Printer = 8,
        SiteNotificationDate = 9,
        SiteInstallationDate = 10,
        SiteInstalledBy = 11,
        PxIpAddress = 12,
        PxExchangeId = 13,
        PxIpAddressSecondary = 14,
    }
}
