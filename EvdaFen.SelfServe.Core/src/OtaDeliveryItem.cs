/*
 * Status of one item tied to an optional site and door, with the time that status was set.
 */
using EvdaFen.SelfServe.Core.Enums;
using System;

namespace EvdaFen.SelfServe.Core
{
	public class OtaDeliveryItem
	{
		public OtaDeliveryItem()
		{
			// A new item starts as InTransit with DateTime.MinValue as its status time until a
			// real one is assigned.
			Status = OtaDeliveryStatus.InTransit;
			StatusDateTime = DateTime.MinValue;
		}

		public OtaDeliveryItem(int? siteId, int? doorNumber, OtaDeliveryStatus status, DateTime statusDateTime)
		{
			SiteId = siteId;
			DoorNumber = doorNumber;
			Status = status;
			StatusDateTime = statusDateTime;
		}

		public int? SiteId { get; set; }
		public int? DoorNumber { get; set; }
		public OtaDeliveryStatus Status { get; set; }
		public DateTime StatusDateTime { get; set; }
	}
}
