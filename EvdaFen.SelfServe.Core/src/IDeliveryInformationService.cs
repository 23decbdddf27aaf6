namespace EvdaFen.SelfServe.Core
{
	public interface IDeliveryInformationService
	{
		/// <summary>
		/// Returns Delivery records for the given field person, each holding its own item array.
		/// </summary>
		Delivery[] GetDeliveries(int fieldPersonId);

		/// <summary>
		/// Looks up one-time-access items by collection code, scoped to one field company.
		/// </summary>
		OtaDetails GetDelivery(int fieldCompanyId, string collectionCode);

		/// <summary>
		/// Return the latest delivery details of a particular field person.
		/// Use this function to check the status of the edelivery process.
		/// </summary>
		/// <param name="fieldPersonId">The id of the field person to check their latest delivery.</param>
		/// <returns>The details of the latest delivery this particular field person requested. You can then use that (especially the delivery item id) to determine what happened with that delivery item.</returns>
		DeliveryDetails LatestDeliveryDetails(int fieldPersonId);
	}
}
