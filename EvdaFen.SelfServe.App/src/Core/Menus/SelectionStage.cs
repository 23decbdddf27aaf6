namespace EvdaFen.SelfServe.App.Core.Menus
{
    /// <summary>
    /// The stages of a multi-stage option: not selected, in progress, selected and error.
    /// </summary>
    public enum SelectionStage
    {
        UnSelected,
        InProgress,
        Selected,
        Error
    }
}
