/*
 * A delivery to one site on one date, made of delivery items. It counts as delivered only when the
 * item array exists and every item reports success. ToString produces multi-line debug text with
 * NULL placeholders for absent parts.
 */
using System;
using System.Linq;
using System.Text;
using EvdaFen.SelfServe.Core;

namespace EvdaFen.SelfServe.App.Common.Models
{
    public class Delivery
    {
        public DateTime Date { get; set; }

        public NameAndId Site { get; set; }

        public DeliveryItem[] DeliveryItems { get; set; }

        public bool DeliveredSucessfully
        {
            get
            {
                // A null array counts as not delivered, but an empty array passes, because All
                // over no elements returns true.
                if (DeliveryItems == null)
                    return false;

                return DeliveryItems.All(x => x.DeliveredSucessfully);
            }
        }

        public Delivery()
        {
        }

        public Delivery(DateTime date, NameAndId site, DeliveryItem[] deliveryItems)
        {
            Date = date;
            Site = site;
            DeliveryItems = deliveryItems;
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            if (DeliveryItems == null)
                sb.Append("NULL");
            else
                foreach (var item in DeliveryItems)
                    sb.AppendLine("DeliveryItem [" + (item == null ? "NULL" : item.ToString()) + "]");

            // The R format prints RFC 1123 text and labels it GMT without converting the value, so
            // a local Date is shown as if it were UTC.
            return $"Date : {Date:R}\tSite : {(Site == null ? "NULL" : Site.ToString())}\nDeliveryItems :\n{sb}";
        }
    }
}
