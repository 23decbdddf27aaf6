/*
 * A Xamarin.Forms Grid whose content comes from compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.Dynamic
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DoorStillOpenHighlight : Grid
    {
        public DoorStillOpenHighlight()
        {
            // Loads the XAML-declared children; without this call the Grid stays empty.
            InitializeComponent();
        }
    }
}
