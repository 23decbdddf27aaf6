/*
 * Kinds of attribute a web service user can carry: field company, carrier or host.
 */
namespace EvdaFen.Enums
{
    public enum WebServiceUserAttributeType
    {
        FieldCompany = 1,

        Carrier = 2,

        Host = 3
    }
}
