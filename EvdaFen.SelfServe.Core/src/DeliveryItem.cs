/*
 * One parcel in a delivery: tracking and customer references, outcome with failure text, the door
 * and site used, the intended field person, an optional expiry and a device-only collection state.
 * Delivery.DeliveredSucessfully combines these per-item flags, and ToString writes each field with
 * "NULL" for absent door, site or expiry.
 */
using System;
using EvdaFen.SelfServe.App.Common.Models;

namespace EvdaFen.SelfServe.Core
{
	public class DeliveryItem
	{
		public DeliveryItem() { }

		/// <summary>
		/// Sets every field except CollectionState, which keeps its default value.
		/// </summary>
		public DeliveryItem(string trackingNumber, string itemDescription, string customerReference, bool deliveredSuccessfully,
			string failureDescription, byte? doorNumber, int? siteId, int intendedFieldPersonId, DateTimeOffset? expiryDate)
		{
			TrackingNumber = trackingNumber;
			ItemDescription = itemDescription;
			CustomerReference = customerReference;
			DeliveredSucessfully = deliveredSuccessfully;
			FailureDescription = failureDescription;
			DoorNumber = doorNumber;
			SiteId = siteId;
			IntendedFieldPersonId = intendedFieldPersonId;
			ExpiryDate = expiryDate;
		}

		public string TrackingNumber { get; set; }
		public string ItemDescription { get; set; }
		public string CustomerReference { get; set; }
		public bool DeliveredSucessfully { get; set; }
		public string FailureDescription { get; set; }
		/// <summary>
		/// As a byte? the door number ranges from 0 to 255, and null prints as "NULL" in ToString.
		/// </summary>
		public byte? DoorNumber { get; set; }
		public int? SiteId { get; set; }
		public int IntendedFieldPersonId { get; set; }
		public DateTimeOffset? ExpiryDate { get; set; }

		/// <summary>
		/// How far the app got in collecting this item; kept on the device only.
		/// </summary>
		public DeliveryCollectionState CollectionState { get; set; }

		public override string ToString()
		{
			// String fields are concatenated directly, so a null reference or description leaves
			// an empty gap after its label rather than "NULL".
			return "Tracking Number : " + TrackingNumber + "\t Item Description : " + ItemDescription +
								"\t " + String.Format("Customer Reference : {0}\t Delivered Successfully : {1}\t ",
																	 CustomerReference, DeliveredSucessfully) +
								"Failure Description : " + FailureDescription + "\t Door Number : " + (DoorNumber.HasValue ? DoorNumber.ToString() : "NULL")
								+ "\tSiteId : " + (SiteId.HasValue ? SiteId.ToString() : "NULL") + "\t" + String.Format("IntendedFieldPersonId : {0}\t", IntendedFieldPersonId)
								+ "ExpiryDate : " + (ExpiryDate.HasValue ? ExpiryDate.ToString() : "NULL");
		}
	}
}
