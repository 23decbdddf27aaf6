using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Themes
{
    /// <summary>
    /// The colours of the Legacy theme; ThemeManager and App merge it into the application
    /// resources, where DynamicResource users pick up its values.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LegacyTheme : ResourceDictionary
    {
        public LegacyTheme()
        {
            InitializeComponent();
        }
    }
}
