/*
 * Item list for one field company and collection code, the type GetDelivery returns.
 */
using System.Collections.Generic;

namespace EvdaFen.SelfServe.Core
{
	public class OtaDetails
	{
		public int FieldCompanyId { get; private set; }
		public string CollectionCode { get; private set; }
		public List<OtaDeliveryItem> Items { get; private set; }

		public OtaDetails(int fieldCompanyId, string collectionCode)
		{
			CollectionCode = collectionCode;
			FieldCompanyId = fieldCompanyId;
			// Items starts empty and cannot be reassigned from outside, so callers fill this list.
			Items = new List<OtaDeliveryItem>();
		}
	}
}
