/*
 * Selects FTP or SFTP transfer through the values 1 and 2.
 */
namespace EvdaFen.Enums
{
  public enum FieldCompanyFtpType
  {
    FTP = 1,
    SFTP = 2
  }
}
