namespace EvdaFen.Enums
{
  /// <summary>
  /// UnknownEvent is 0, so an unset value reads as unknown rather than as a real event.
  /// </summary>
  public enum EventNotificationEventType : int
  {
    /// <summary>
    /// Unknown event.
    /// </summary>
    UnknownEvent = 0,
    /// <summary>
    /// The field person delivery event.
    /// </summary>
    FieldPersonDeliveryEvent = 1,
    /// <summary>
    /// The retrieval delivery event.
    /// </summary>
    RetrievalDeliveryEvent = 2,
    /// <summary>
    /// The expiry delivery event.
    /// </summary>
    ExpiryDeliveryEvent = 3,
    /// <summary>
    /// The customer reused delivery key with barcode.
    /// </summary>
    CustomerReusedDeliveryKeyWithBarcode = 4,
    /// <summary>
    /// The reminder event.
    /// </summary>
    ReminderEvent = 5,
    /// <summary>
    /// The expiry notification event.
    /// </summary>
    ExpiryNotificationEvent = 6,

    /// <summary>
    /// Values 7 to 10 have no summaries, unlike the earlier members.
    /// </summary>
    TooHeavyRetailRedirectMessage = 7,

    TooLargeRetailRedirectMessage = 8,

    ResendDeliveryData = 9,

    UnableToDelivery = 10
  }
}
