/*
 * Groups the items handed over at one site on one date, treats the delivery as successful only
 * when every item is, and prints date, site and items as text.
 */
using System;
using System.Linq;
using System.Text;

namespace EvdaFen.SelfServe.Core
{
	public class Delivery
	{
		public Delivery() { }

		public Delivery(DateTime date, NameAndId site, DeliveryItem[] deliveryItems)
		{
			Date = date;
			Site = site;
			DeliveryItems = deliveryItems;
		}

		public DateTime Date { get; set; }
		public NameAndId Site { get; set; }
		public DeliveryItem[] DeliveryItems { get; set; }
		public bool DeliveredSucessfully
		{
			get
			{
				// With no item array the delivery reports failure, but an empty array gives true
				// because All over no elements is true.
				if (DeliveryItems == null)
				{
					return false;
				}
				return DeliveryItems.All(x => x.DeliveredSucessfully);
			}
		}

		public override string ToString()
		{
			var sb = new StringBuilder();
			if (DeliveryItems == null)
				sb.Append("NULL");
			else
				DeliveryItems.ToList().ForEach(di => sb.AppendLine(di.ToString()));
			return string.Format("Date : {0:R}\tSite : {1}\nDeliveryItems :\n{2}", Date, (Site == null) ? "NULL" : Site.ToString(), sb);
		}
	}
}
