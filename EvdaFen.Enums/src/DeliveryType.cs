/*
 * Names 37 delivery kinds with explicit values 1 to 37. There are no gaps and no repeats, so a
 * plain int cast maps each number to one name. Prefixes such as Customer, FieldPerson, Consumer
 * and CorporateLoans group the members.
 */
namespace EvdaFen.Enums
{
  public enum DeliveryType
    {
      /// <summary>
      /// No member is 0. So default(DeliveryType), as found in an unset field or a new array
      /// element, matches no name, and Enum.IsDefined returns false for it.
      /// </summary>
      CustomerOneTimeDeliveryKey = 1,
      CustomerReusedDeliveryKey = 2,
      FieldPersonReusedDeliveryKey = 3,
      FieldPersonPairedBarcode = 4,
      FieldPersonReturnBarcode = 5,
      FieldPersonRequisitionDeliveryBarcode = 6,
      FieldPersonReturnBarcodeScannedItems = 7,
      CustomerReusedDeliveryKeyWithBarcode = 8,
      CustomerPairedBarcode = 9,
      FieldPersonLockbox = 10,
      FieldPersonReservation = 11,
      FieldPersonReservationDelivery = 12,
      FieldPersonDeliveryBarcode020 = 13,
      FieldPersonRequisitionDeliveryBarcode020 = 14,
      FieldPersonRequisitionDeliveryBarcode025 = 15,
      FieldPersonPreemptiveDelivery = 16,
      FieldPersonDeliveryBarcode024UnallocatedJob = 17,
      FieldPersonNextDayToSite = 18,
      FieldPersonDeliveryBarcode120 = 19,
      FieldPersonReturnBarcode121 = 20,
      FieldPersonConsumerDeliveryBarcode101 = 21,
      ConsumerReturnBarcode102 = 22,
      ConsumerBox2BoxBarcode103SenderDelivery = 23,
      ConsumerBox2BoxBarcode103RecipientDelivery = 24,
      CustomerDropOff = 25,
      UnidentifiedUserDelivery = 26,
      ConsumerPreAdvisedDelivery = 27,
      ConsumerPreAdvisedReturn = 28,
      CustomerPreAdvisedDelivery = 29,
      FieldPersonPreAdvisedDelivery = 30,
      UnallocatedJobBasedPreAdvisedDelivery = 31,
      MagicCodeDelivery = 32,
      ConsumerDropOff = 33,
      CorporateLoansGeneralDelivery = 34,
      CorporateLoansPersonallyAddressedDelivery = 35,
      CorporateLoansReturn = 36,
      /// <summary>
      /// The highest value is 37, so a new member should use 38 or above. C# accepts a repeated
      /// number without complaint, and the two names would then compare equal.
      /// </summary>
      CorporateMailDelivery = 37
    }
}
