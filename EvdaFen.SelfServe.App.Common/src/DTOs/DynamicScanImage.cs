namespace EvdaFen.SelfServe.App.Common.DTOs
{
    /// <summary>
    /// A field company's scan guidance image, shown while lockers are searched for, as base64
    /// image data.
    /// </summary>
    public class DynamicScanImage
    {
        public string Image { get; set; }
    }
}
