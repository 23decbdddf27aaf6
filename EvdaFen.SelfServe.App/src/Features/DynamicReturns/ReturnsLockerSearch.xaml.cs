/*
 * Code-behind for a compiled XAML page that loads its layout and binds it to the view model held
 * by its generic base page.
 */
using EvdaFen.SelfServe.App.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.DynamicReturns
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReturnsLockerSearch : ExtendedContentPage<ReturnsLockerSearchViewModel>
    {
        /// <summary>
        /// initData goes straight to the base constructor; this class does nothing else with it.
        /// </summary>
        public ReturnsLockerSearch(object initData) : base(initData)
        {
            InitializeComponent();
            BindingContext = ViewModel;
        }
    }
}
