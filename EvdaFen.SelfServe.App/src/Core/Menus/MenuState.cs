namespace EvdaFen.SelfServe.App.Core.Menus
{
    /// <summary>
    /// The state a menu option shows; Alert gives its detail the alert colour.
    /// </summary>
    public enum MenuState
    {
        Normal,
        Loading,
        Alert,
        AttentionRequired
    }
}
