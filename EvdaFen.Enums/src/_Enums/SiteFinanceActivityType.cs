/*
 * Kinds of change recorded against a site's finance history, from column additions to
 * decommissioning.
 */
namespace EvdaFen.Enums._Enums
{
    public enum SiteFinanceActivityType
    {
        ColumnAdded = 1,
        ColumnRemoved = 2,
        MovedToExistingLocation = 3,
        MovedToNewLocation = 4,
        Decommissioned = 5,
        FinancialInformationChanged = 6,
        InstallationInformationChanged = 7
    }
}
