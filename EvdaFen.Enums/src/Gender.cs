namespace EvdaFen.Enums {

    /// <summary>
    /// Key/Value pair Gender
    /// </summary>
    public enum Gender {
        /// <summary>
        /// Zero is the default, so an unset gender reads as Unknown.
        /// </summary>
        Unknown = 0,
        Male = 1,
        Female = 2
    }
}
