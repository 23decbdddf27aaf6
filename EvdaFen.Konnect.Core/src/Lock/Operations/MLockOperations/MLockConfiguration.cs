/*
 * Describes how a hub's doors map onto column links and physical grid positions, and builds
 * ready-made layouts for named configuration sets. GetPredefined fills a list of MLockDoorEntry
 * rows and wraps it in a configuration whose mode keeps its Mode1 default.
 * MLockSetConfigurationRequest turns such a configuration into a queue of hub commands: the door
 * count, then one table row per entry, then the mode. DoorCount accepts a null entry list, but
 * that request enumerates MLockDoorEntries directly, so it needs a non-null list.
 */
using System.Collections.Generic;
using System.Linq;
using EvdaFen.Konnect.Core.Lock.Locks;

namespace EvdaFen.Konnect.Core.Lock.Operations.MLockOperations
{
    public class MLockConfiguration
    {
        /// <summary>
        /// Any enumerable is accepted, and DoorCount and MLockSetConfigurationRequest each
        /// enumerate it again, so a lazy sequence is re-run every time.
        /// </summary>
        public IEnumerable<MLockDoorEntry> MLockDoorEntries { get; set; }

        /// <summary>
        /// Counts by full enumeration on every read, and reports 0 when no entry list has been set.
        /// </summary>
        public int DoorCount => MLockDoorEntries?.Count() ?? 0;

        /// <summary>
        /// Defaults to Mode1, so predefined sets and any configuration built without setting it
        /// send Mode1 in the closing set-mode step.
        /// </summary>
        public MLockMode MLockMode { get; set; } = MLockMode.Mode1;

        /// <summary>
        /// Column link addresses written into each entry: one active hub and three passive ones,
        /// shared by every predefined set below.
        /// </summary>
        const byte HUB_ACTIVE_ADDRESS = 1;
        const byte HUB_PASSIVE1_ADDRESS = 16;
        const byte HUB_PASSIVE2_ADDRESS = 32;
        const byte HUB_PASSIVE3_ADDRESS = 64;

        /// <summary>
        /// An unmatched set name falls through the switch and yields an empty list, so DoorCount is
        /// 0 and no door table rows get sent.
        /// </summary>
        public static MLockConfiguration GetPredefined(MLockConfigurationSet setName)
        {
            var list = new List<MLockDoorEntry>();

            switch (setName)
            {
                // Eight doors on two links with four doors each; ColumnLocation follows the link
                // (1 for the active hub, 2 for the first passive) and RowLocation repeats the
                // per-link door number.
                case MLockConfigurationSet.DevKit:
                    list.Add(new MLockDoorEntry { DoorNumber = 1, ColumnLinkAddress = HUB_ACTIVE_ADDRESS, ColumnDoorNumber = 1, ColumnLocation = 1, RowLocation = 1 });
                    list.Add(new MLockDoorEntry { DoorNumber = 2, ColumnLinkAddress = HUB_ACTIVE_ADDRESS, ColumnDoorNumber = 2, ColumnLocation = 1, RowLocation = 2 });
                    list.Add(new MLockDoorEntry { DoorNumber = 3, ColumnLinkAddress = HUB_ACTIVE_ADDRESS, ColumnDoorNumber = 3, ColumnLocation = 1, RowLocation = 3 });
                    list.Add(new MLockDoorEntry { DoorNumber = 4, ColumnLinkAddress = HUB_ACTIVE_ADDRESS, ColumnDoorNumber = 4, ColumnLocation = 1, RowLocation = 4 });
                    list.Add(new MLockDoorEntry { DoorNumber = 5, ColumnLinkAddress = HUB_PASSIVE1_ADDRESS, ColumnDoorNumber = 1, ColumnLocation = 2, RowLocation = 1 });
                    list.Add(new MLockDoorEntry { DoorNumber = 6, ColumnLinkAddress = HUB_PASSIVE1_ADDRESS, ColumnDoorNumber = 2, ColumnLocation = 2, RowLocation = 2 });
                    list.Add(new MLockDoorEntry { DoorNumber = 7, ColumnLinkAddress = HUB_PASSIVE1_ADDRESS, ColumnDoorNumber = 3, ColumnLocation = 2, RowLocation = 3 });
                    list.Add(new MLockDoorEntry { DoorNumber = 8, ColumnLinkAddress = HUB_PASSIVE1_ADDRESS, ColumnDoorNumber = 4, ColumnLocation = 2, RowLocation = 4 });
                    break;
                // Four links with one door each, all in column 1; every door is door 1 on its own
                // link and takes rows 1 to 4 in link order.
                case MLockConfigurationSet.SingleColumn:
                    list.Add(new MLockDoorEntry { DoorNumber = 1, ColumnLinkAddress = HUB_ACTIVE_ADDRESS, ColumnDoorNumber = 1, ColumnLocation = 1, RowLocation = 1 });
                    list.Add(new MLockDoorEntry { DoorNumber = 2, ColumnLinkAddress = HUB_PASSIVE1_ADDRESS, ColumnDoorNumber = 1, ColumnLocation = 1, RowLocation = 2 });
                    list.Add(new MLockDoorEntry { DoorNumber = 3, ColumnLinkAddress = HUB_PASSIVE2_ADDRESS, ColumnDoorNumber = 1, ColumnLocation = 1, RowLocation = 3 });
                    list.Add(new MLockDoorEntry { DoorNumber = 4, ColumnLinkAddress = HUB_PASSIVE3_ADDRESS, ColumnDoorNumber = 1, ColumnLocation = 1, RowLocation = 4 });
                    break;
                // Sixteen doors, four per link, but DoorNumber order does not follow physical
                // columns: the active hub's doors 1 to 4 sit in column 3, the first passive's in
                // column 1, the second's in column 2 and the third's in column 4. For example,
                // door 13 is door 1 on the third passive link, at column 4, row 1.
                case MLockConfigurationSet.Standard16Door:
                    list.Add(new MLockDoorEntry { DoorNumber = 1, ColumnLinkAddress = HUB_ACTIVE_ADDRESS, ColumnDoorNumber = 1, ColumnLocation = 3, RowLocation = 1 });
                    list.Add(new MLockDoorEntry { DoorNumber = 2, ColumnLinkAddress = HUB_ACTIVE_ADDRESS, ColumnDoorNumber = 2, ColumnLocation = 3, RowLocation = 2 });
                    list.Add(new MLockDoorEntry { DoorNumber = 3, ColumnLinkAddress = HUB_ACTIVE_ADDRESS, ColumnDoorNumber = 3, ColumnLocation = 3, RowLocation = 3 });
                    list.Add(new MLockDoorEntry { DoorNumber = 4, ColumnLinkAddress = HUB_ACTIVE_ADDRESS, ColumnDoorNumber = 4, ColumnLocation = 3, RowLocation = 4 });
                    list.Add(new MLockDoorEntry { DoorNumber = 5, ColumnLinkAddress = HUB_PASSIVE1_ADDRESS, ColumnDoorNumber = 1, ColumnLocation = 1, RowLocation = 1 });
                    list.Add(new MLockDoorEntry { DoorNumber = 6, ColumnLinkAddress = HUB_PASSIVE1_ADDRESS, ColumnDoorNumber = 2, ColumnLocation = 1, RowLocation = 2 });
                    list.Add(new MLockDoorEntry { DoorNumber = 7, ColumnLinkAddress = HUB_PASSIVE1_ADDRESS, ColumnDoorNumber = 3, ColumnLocation = 1, RowLocation = 3 });
                    list.Add(new MLockDoorEntry { DoorNumber = 8, ColumnLinkAddress = HUB_PASSIVE1_ADDRESS, ColumnDoorNumber = 4, ColumnLocation = 1, RowLocation = 4 });
                    list.Add(new MLockDoorEntry { DoorNumber = 9, ColumnLinkAddress = HUB_PASSIVE2_ADDRESS, ColumnDoorNumber = 1, ColumnLocation = 2, RowLocation = 1 });
                    list.Add(new MLockDoorEntry { DoorNumber = 10, ColumnLinkAddress = HUB_PASSIVE2_ADDRESS, ColumnDoorNumber = 2, ColumnLocation = 2, RowLocation = 2 });
                    list.Add(new MLockDoorEntry { DoorNumber = 11, ColumnLinkAddress = HUB_PASSIVE2_ADDRESS, ColumnDoorNumber = 3, ColumnLocation = 2, RowLocation = 3 });
                    list.Add(new MLockDoorEntry { DoorNumber = 12, ColumnLinkAddress = HUB_PASSIVE2_ADDRESS, ColumnDoorNumber = 4, ColumnLocation = 2, RowLocation = 4 });
                    list.Add(new MLockDoorEntry { DoorNumber = 13, ColumnLinkAddress = HUB_PASSIVE3_ADDRESS, ColumnDoorNumber = 1, ColumnLocation = 4, RowLocation = 1 });
                    list.Add(new MLockDoorEntry { DoorNumber = 14, ColumnLinkAddress = HUB_PASSIVE3_ADDRESS, ColumnDoorNumber = 2, ColumnLocation = 4, RowLocation = 2 });
                    list.Add(new MLockDoorEntry { DoorNumber = 15, ColumnLinkAddress = HUB_PASSIVE3_ADDRESS, ColumnDoorNumber = 3, ColumnLocation = 4, RowLocation = 3 });
                    list.Add(new MLockDoorEntry { DoorNumber = 16, ColumnLinkAddress = HUB_PASSIVE3_ADDRESS, ColumnDoorNumber = 4, ColumnLocation = 4, RowLocation = 4 });
                    break;
            }

            // Only the entries are set, so MLockMode keeps its initializer value.
            return new MLockConfiguration { MLockDoorEntries = list };
        }
    }
}
