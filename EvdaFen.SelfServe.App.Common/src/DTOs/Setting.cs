namespace EvdaFen.SelfServe.App.Common.DTOs
{
    /// <summary>
    /// A setting as the settings API sends it.
    /// </summary>
    public class Setting
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public string Type { get; set; }
    }
}
