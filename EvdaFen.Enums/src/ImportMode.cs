using System;

namespace EvdaFen.Enums
{
    /// <summary>
    /// Enum for the Live column in the Import table
    /// </summary>
    public enum ImportMode
    {
        /// <summary>
        /// Members count up from 0, so the default value reads as Live.
        /// </summary>
        Live,
        Test,
        LiveAndTest
    }
}
