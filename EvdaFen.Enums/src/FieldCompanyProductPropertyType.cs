namespace EvdaFen.Enums
{
  /// <summary>
  /// An enumeration for the possible property names. Used in FieldCompanyProductProperties.
  /// </summary>
  public enum FieldCompanyProductPropertyType
  {
    /// <summary>
    /// Determines whether a product can be ordered from a fieldperson or warehouse
    /// </summary>
    OrderLimit = 3,
    /// <summary>
    /// Determined over what period of time the order limit is applied
    /// </summary>
    OrderLimitPeriod = 4,

    /// <summary>
    /// Comma separated Height (cm), Width (cm), Depth (cm), Weight (kg). Example '35, 25, 5, 0.5'
    /// </summary>
    Dimensions =5,

    /// <summary>
    /// Delivery Lead Time in working days
    /// </summary>
    LeadTime = 6,

    /// <summary>
    /// A regex pattern for invalid serial number characters, e.g. we know that the suite of PFU products cannnot have an '@' in the serial number.
    /// </summary>
    InvalidSerialNumberCharactersRegex = 7,

    /// <summary>
    /// A flag to indicate whether the warehouse user must do a warranty check when receiving a return for this product. When this property doesn't exist then assume the default is to do the check.
    /// </summary>
    CheckWarrantyInReturnsRerouting = 8
  }
}
