namespace EvdaFen.SelfServe.App.Core
{
    /// <summary>
    /// Screen density buckets, lowest first.
    /// </summary>
    public enum ScreenDepth
    {
        LDPI,
        MDPI,
        HDPI,
        XHDPI,
        XXHDPI,
        XXXHDPI
    }
}
