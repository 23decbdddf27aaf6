namespace EvdaFen.Enums
{
    /// <summary>
    /// MasterKey is 0, so an unset key type reads as MasterKey, not as an empty value.
    /// </summary>
    public enum AppLockerKeyTypes
    {
        MasterKey = 0,
        EngineerKey = 1,
        CarrierFreeDoorKey = 2,
        FieldCompanyFreeDoorKey = 3,
        EngineerTemporaryAccessKey = 4
    }
}
