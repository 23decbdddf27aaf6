namespace EvdaFen.Enums {
    /// <summary>
    /// Key/Value pair holiday 
    /// </summary>
    public enum HolidayType {
        /// <summary>
        /// PublicHoliday takes 2 from counting on, so inserting before it changes its stored
        /// number.
        /// </summary>
        CommonLawHoliday = 1,
        PublicHoliday 
    }
}
