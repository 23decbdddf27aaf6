namespace EvdaFen.SelfServe.App.Core.Menus;

/// <summary>
/// A generic class for additional properties used when display information by selected from a list of options
/// </summary>
public class SelectItemOption : BaseOption
{
    /// <summary>
    /// An identifier for the Selectable Item
    /// </summary>
    public int? Id { get; set; }
}
