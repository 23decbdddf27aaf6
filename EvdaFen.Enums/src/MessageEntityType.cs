namespace EvdaFen.Enums
{
    public enum MessageEntityType
    {
        /// <summary>
        /// Unknown and None both equal zero, so either name may print for a zero value.
        /// </summary>
        Unknown = 0,

        None = 0,
        // Must match ApplicableMessageType table entries.
        Delivery = 1,
        /// <summary>
        /// Values one to eight must stay equal to the numbers used in the ApplicableMessageType
        /// table noted above.
        /// </summary>
        Order = 2,
        Customer = 3,
        FieldPerson = 4,
        DeliveryItem = 5,
        Site = 6,
        FieldCompany = 7,
        DeliveryItemEvent = 8,

        /// <summary>
        /// The Carrier postcode a bpost parcel is assigned to (converted from the warehouse region depot code)
        /// </summary>
        BpostParcel = 9,

        /// <summary>
        /// The destination bpost Office Id a bpost parcel has been assigned to (converted from the destination city post code)
        /// </summary>
        BpostRetailOffice = 10
    }
}
