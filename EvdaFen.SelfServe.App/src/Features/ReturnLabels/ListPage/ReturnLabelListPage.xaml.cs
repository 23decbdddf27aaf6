/*
 * Builds the compiled XAML layout for the return label list and binds it to the view model that
 * the base page exposes.
 */
using EvdaFen.SelfServe.App.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.ReturnLabels.ListPage
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReturnLabelListPage : ExtendedContentPage<ReturnLabelListPageViewModel>
    {
        public ReturnLabelListPage()
        {
            InitializeComponent();
            // XAML bindings resolve against the base page's ViewModel once it becomes the binding
            // context.
            BindingContext = ViewModel;
        }
    }
}
