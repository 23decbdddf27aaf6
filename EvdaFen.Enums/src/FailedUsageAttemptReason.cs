/*
 * Two failure reasons, numbered 1 and 2: an unacceptable email address or IP address.
 */
namespace EvdaFen.Enums
{
  public enum FailedUsageAttemptReason
  {
    EmailAddressUnacceptable = 1,

    IpAddressUnacceptable = 2
  }
}
