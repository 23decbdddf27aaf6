/*
 * Code-behind for a compiled XAML page whose bindings resolve against the view model exposed by
 * its generic base page.
 */
using EvdaFen.SelfServe.App.Controls;
using EvdaFen.SelfServe.App.Features.Dynamic;
using EvdaFen.SelfServe.App.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.DynamicCollections
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CollectionsLockerSearch : ExtendedContentPage<CollectionsLockerSearchViewModel>
    {
        public CollectionsLockerSearch()
        {
            InitializeComponent();
            // Bindings declared in the XAML read their values from this object.
            BindingContext = ViewModel;
        }
    }
}
