using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Themes
{
    /// <summary>
    /// The colours of the Light theme; ThemeManager and App merge it into the application
    /// resources, where DynamicResource users pick up its values.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LightTheme : ResourceDictionary
    {
        public LightTheme()
        {
            InitializeComponent();
        }
    }
}
