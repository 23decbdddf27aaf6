namespace EvdaFen.Barcodes.PackageBarcodes
{
    /// <summary>
    /// Turns a consignment code string into its versioned IConsignmentCode.
    /// </summary>
    public interface IConsignmentCodeParser
    {
        IConsignmentCode Parse(string consignmentCodeString);
    }
}
