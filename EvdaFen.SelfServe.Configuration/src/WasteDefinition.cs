/*
 * Describes one waste type and its container, keyed by Id.
 */
namespace EvdaFen.SelfServe.Configuration
{
    public class WasteDefinition
    {
        public int Id { get; set; }
        public string Description { get; set; }
        public string ContainerDescription { get; set; }
    }
}
