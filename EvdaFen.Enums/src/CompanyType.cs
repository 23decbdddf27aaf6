/*
 * Tells whether a company is a carrier or a field company; 0 means unknown.
 */
namespace EvdaFen.Enums
{
    public enum CompanyType
    {
        Unknown = 0,
        Carrier = 1,
        FieldCompany = 2
    }
}
