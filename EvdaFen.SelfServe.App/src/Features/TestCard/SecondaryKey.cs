namespace EvdaFen.SelfServe.App.Features.TestCard
{
    /// <summary>
    /// A named secondary key (free door or engineer) the test card can put on a lock or open it
    /// with.
    /// </summary>
    public class SecondaryKey
    {
        public SecondaryKeyType Type { get; set; }
        public string Name { get; set; }
        public string Key { get; set; }
    }
}
