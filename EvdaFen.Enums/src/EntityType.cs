/*
 * Numbers 21 entity kinds from 1 to 21 without gaps, so a plain int cast maps each number to one
 * name.
 */
namespace EvdaFen.Enums
{
  public enum EntityType : int
  {
    /// <summary>
    /// No member is 0, so an uninitialised EntityType holds an unnamed value.
    /// </summary>
    Site = 1,
    ReturnSite = 2,
    FieldPerson = 3,
    FieldCompany = 4,
    CarrierServiceCentre = 5,
    CarrierRoute = 6,
    Supplier = 7,
    SiteLimited = 8,
    Country = 9,
    FieldCompanyGroup = 10,
    FieldCompanyProduct = 11,
    Carrier = 12,
    Customer = 13,
    Delivery = 14,
    DeliveryItem = 15,
    DeliveryItemEvent = 16,
    NotificationList = 17,
    FieldPersonOrder = 18,
    FieldPersonOrderItem = 19,
    BpostParcel = 20,
    BpostRetailOffice = 21
  }
}
