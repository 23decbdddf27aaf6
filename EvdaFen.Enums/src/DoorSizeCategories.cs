namespace EvdaFen.Enums
{
    /// <summary>
    /// Door size categories from smallest to largest.
    /// </summary>
    public enum DoorSizeCategories
    {
        Small = 1,
        Medium = 2,
        Large = 3,
        XLarge = 4
    }
}
