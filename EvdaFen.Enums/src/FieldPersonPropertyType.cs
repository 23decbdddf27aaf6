namespace EvdaFen.Enums
{
    public enum FieldPersonPropertyType
    {
        // 1 and 2 are used for rep requirements on login.
        // 5 to 11 have been deprecated in all infrastructure.
        // 16 to 18 have been deprecated in all infrastructure.

        OrderLimit = 3,
        OrderLimitPeriod = 4,

        DateScheduledForDeactivation = 12,


        CorporateLoansLsmEmployeeIdentifier = 13,
        LsmEmployeeAccessRights = 14,

        ProvisioningSiteDoorCsv = 15,
    }
}
