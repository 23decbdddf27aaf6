namespace EvdaFen.SelfServe.App.Core.Menus;

/// <summary>
/// A generic class for additional properties used when display information by selected from a list of options
/// </summary>
public class SelectLabelOption : SelectItemOption
{
    /// <summary>
    /// Indicates whether the instance is in it's selected state
    /// </summary>
    private bool _selected;
    /// <summary>
    /// Image depends on this flag, so its change notice must follow every real change here.
    /// </summary>
    public bool Selected
    {
        get => _selected;
        set
        {
            if (SetProperty(ref _selected, value))
            {
                OnPropertyChanged("Image");
            }
        }
    }

    /// <summary>
    /// Image icon to display
    /// </summary>
    public string Image
    {
        get
        {
            // The two icon names match the unselected and selected icons of
            // MultiStageSelectLabelOption.
            if (!Selected)
            {
                return "notselected_action";
            }
            else
            {
                return "selected_action";
            }
        }
    }
}
