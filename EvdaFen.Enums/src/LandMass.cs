namespace EvdaFen.Enums
{
    /// <summary>
    /// Used by the Customer Postcode to determine which region they live in.
    /// </summary>
    public enum LandMass 
    {
        /// <summary>
        /// The default value zero is EnglandScotlandWales, so an unset field reads as that region.
        /// </summary>
        EnglandScotlandWales = 0,
        IrelandNorthernIreland = 1,
        Eurasia = 2,
    } // Landmass
}
