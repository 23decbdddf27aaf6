/*
 * Grid-based view whose layout comes from its XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.Dynamic
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImportantHighlight : Grid
    {
        public ImportantHighlight()
        {
            // Builds the children declared in XAML; without this call the grid stays empty.
            InitializeComponent();
        }
    }
}
