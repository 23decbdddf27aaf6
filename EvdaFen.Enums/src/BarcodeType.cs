namespace EvdaFen.Enums
{
    /// <summary>
    /// The numbers count up one at a time and do not follow the digits in the names. EvdaFen026
    /// appears twice and so does 036 and 046, each pair told apart by suffix. The stored integers
    /// are what matter, so existing values must not be renumbered.
    /// </summary>
    public enum BarcodeType
    {
        Unknown = 0,
        EvdaFen020Delivery = 1,
        EvdaFen021Return = 2,
        EvdaFen022TrackedReturn = 3,
        EvdaFen023 = 4,
        EvdaFen024UnallocatedJobDelivery = 5,
        EvdaFen025TeamDelivery = 6,
        EvdaFen026DeliveryToStrategicEngineer = 7,
        EvdaFen026TimedDelivery = 8,
        EvdaFen05EngineerSingleSided = 9,
        EvdaFen030Delivery = 10,
        EvdaFen031Return = 11,
        EvdaFen032TrackedReturn = 12,
        EvdaFen033 = 13,
        EvdaFen034UnallocatedJobDelivery = 14,
        EvdaFen035TeamDelivery = 15,
        EvdaFen036DeliveryToStrategicEngineer = 16,
        EvdaFen036TimedDelivery = 17,
        EvdaFen040Delivery = 18,
        EvdaFen041Return = 19,
        EvdaFen042TrackedReturn = 20,
        EvdaFen043 = 21,
        EvdaFen044UnallocatedJobDelivery = 22,
        EvdaFen045TeamDelivery = 23,
        EvdaFen046DeliveryToStrategicEngineer = 24,
        EvdaFen046TimedDelivery = 25
    }
}
