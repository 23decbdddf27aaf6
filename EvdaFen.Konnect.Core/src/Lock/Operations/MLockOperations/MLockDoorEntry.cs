/*
 * One door-table row; MLockSetConfigurationRequest sends these five bytes, in declared order, as
 * one set-door-entry command.
 */
namespace EvdaFen.Konnect.Core.Lock.Operations.MLockOperations
{
    public class MLockDoorEntry
    {
        public byte DoorNumber { get; set; }
        public byte ColumnLinkAddress { get; set; }
        public byte ColumnDoorNumber { get; set; }
        public byte ColumnLocation { get; set; }
        public byte RowLocation { get; set; }
    }
}
