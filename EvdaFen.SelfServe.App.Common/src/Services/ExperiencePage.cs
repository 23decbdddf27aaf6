namespace EvdaFen.SelfServe.App.Common.Services
{
    /// <summary>
    /// The ways the app can take the user on once they choose a locker. DropOffMyReturn is the
    /// dynamic returns flow: search for a suitable locker and open it.
    /// </summary>
    public enum ExperiencePage
    {
        DropOffMyReturn = 0
    }
}
