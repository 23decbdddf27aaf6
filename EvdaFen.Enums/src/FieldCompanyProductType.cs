namespace EvdaFen.Enums
{
  /// <summary>
  /// An enumeration for the possible product types. Used in FieldCompanyProductType.
  /// </summary>
  public enum FieldCompanyProductType
  {
    /// <summary>
    /// Default Type
    /// </summary>
    Default = 1,

    /// <summary>
    /// Return Label
    /// </summary>
    ReturnLabel = 2,

    /// <summary>
    /// Delivery Label
    /// </summary>
    DeliveryLabel = 3,

    /// <summary>
    /// Black Strip Label
    /// </summary>
    BlackStripeLabel = 4,

    /// <summary>
    /// Tote
    /// </summary>
    Tote = 5,

    /// <summary>
    /// Unknown Return Product
    /// </summary>
    UnknownReturnProduct = 6,
    /// <summary>
    /// Generic Product
    /// </summary>
    GenericProduct = 7,
    /// <summary>
    /// Generic Unused Product
    /// </summary>
    UnusedProduct = 8,
    /// <summary>
    /// Seldavan (goldfish) Items
    /// </summary>
    SeldavanGoldfishItem = 9,
    /// <summary>
    /// A pallet product type which identifies a stock item as a Pallet
    /// </summary>
    Pallet = 10
  }
}
