using System;

namespace EvdaFen.SelfServe.App.Common.Models
{
    public class CollectionDoorState
    {
        /// <summary>
        /// The Id for this should be consistant across the fleet - different collectors may tell us about the opeing.
        /// </summary>
        public long LockId { get; set; }

        public int SiteId { get; set; }

        public DateTime EventDate { get; set; }

        public DeliveryCollectionState State { get; set; }

        /// <summary>
        /// Arguments come in the order lockId, siteId, eventDate, state and are stored as given,
        /// without checks.
        /// </summary>
        public CollectionDoorState(long lockId, int siteId, DateTime eventDate, DeliveryCollectionState state)
        {
            LockId = lockId;
            EventDate = eventDate;
            State = state;
            SiteId = siteId;
        }
    }
}
