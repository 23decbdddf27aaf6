using System.Collections.Generic;
using System.Linq;

namespace EvdaFen.SelfServe.ReturnConditioning
{
    /// <summary>
    /// The returns being prepared: the scanned items, the site they are returned to and whether
    /// the return has started. Each tracking number is held once.
    /// </summary>
    public class ReturnItemsConditioningInstance
    {
        public List<ReturnItem> Items { get; set; } = new List<ReturnItem>();

        public Site ReturnSite { get; set; }

        public ReturnsInstanceState ReturnsInstanceState { get; set; }

        public bool ItemsHaveBeenScanned()
        {
            return Items.Any();
        }

        public bool SiteSelected()
        {
            return ReturnSite != null;
        }

        /// <summary>
        /// Adds a new item in the given condition; a tracking number already held throws
        /// <see cref="ItemAlreadyScannedException"/> and leaves the items unchanged.
        /// </summary>
        public void AddItem(string trackingNumber, ReturnItemState returnItemState)
        {
            if (Items.Any(x => x.TrackingNumber == trackingNumber))
            {
                throw new ItemAlreadyScannedException(trackingNumber);
            }

            Items.Add(new ReturnItem
            {
                TrackingNumber = trackingNumber,
                ReturnItemState = returnItemState
            });
        }
    }
}
