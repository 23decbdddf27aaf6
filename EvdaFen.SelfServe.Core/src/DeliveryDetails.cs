/*
 * Flat record of one delivery item's outcome with its site and references, the type
 * LatestDeliveryDetails returns; ToString puts every field on one tab-separated line.
 */
using System;

namespace EvdaFen.SelfServe.Core
{
	public class DeliveryDetails
	{
		public int DeliveryItemId { get; set; }
		public DateTime DateTime { get; set; }
		public string SiteName { get; set; }
		public int SiteId { get; set; }
		public string CustRef { get; set; }
		public string TrackingNUmber { get; set; }
		public bool DeliveredSucessfully { get; set; }

		public override string ToString()
		{
			// The "r" specifier prints the DateTime in RFC 1123 form without converting it to UTC.
			return string.Format("DeliveryItemId : {0}\tDateTime : {1:r}\tSiteName : {2}\tSiteId : {3}\tCustRef : {4}\tTrackingNumber : {5}\tDeliveredSuccessfully : {6}", DeliveryItemId, DateTime, SiteName, SiteId, CustRef, TrackingNUmber, DeliveredSucessfully);
		}

	}
}
