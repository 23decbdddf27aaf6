namespace EvdaFen.SelfServe.Core.AppLocker
{
    /// <summary>
    /// Information necessary to interact with locks as a field user. These keys are real-time. So the user
    /// will be able to open a site if they have access in real-time.
    /// </summary>
    public class FieldUserAppLockerKey
    {
        /// <summary>
        /// A unique field user id. It is the user's user master key in Seldavan.
        /// </summary>
        public int FieldUserId { get; set; }
        /// <summary>
        /// For internal use.
        /// </summary>
        public string FieldUserKey { get; set; }
    }
}
