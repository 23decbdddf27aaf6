/*
 * Holds one delivery row for display: a site's id, name and status time.
 */
using System;

namespace EvdaFen.SelfServe.App.Features.OTA
{
    public class DisplayDeliveryItem
    {
        public int SiteId { get; set; }
        public string SiteName { get; set; }
        public DateTime StatusDateTime { get; set; }
    }
}
