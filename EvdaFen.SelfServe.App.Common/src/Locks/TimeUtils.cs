namespace EvdaFen.SelfServe.App.Common.Locks
{
    public static class TimeUtils
    {
        /// <summary>
        /// Multiply seconds by this for milliseconds, e.g. 5 seconds gives 5000.
        /// </summary>
        public const int MillisecondsInSecond = 1000;
    }
}
