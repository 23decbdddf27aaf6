namespace EvdaFen.SelfServe.App.Common.DTOs
{
    /// <summary>
    /// A door's inside measurements in millimetres and the size category it belongs to.
    /// </summary>
    public class DoorSize
    {
        public int HeightMM { get; set; }
        public int WidthMM { get; set; }
        public int DepthMM { get; set; }
        public string Description { get; set; }
        public int Category { get; set; }
    }
}
