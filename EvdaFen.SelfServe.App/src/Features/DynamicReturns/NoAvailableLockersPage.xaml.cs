/*
 * Builds the no-available-lockers layout and binds it to its view model, while the back button
 * keeps its default behaviour.
 */
using System.Runtime.CompilerServices;
using EvdaFen.SelfServe.App.Features.Dynamic;
using EvdaFen.SelfServe.App.Pages;
using Xamarin.Forms;
using Xamarin.Forms.StyleSheets;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.DynamicReturns
{
    public partial class NoAvailableLockersPage : ExtendedContentPage<NoAvailableLockersViewModel>
    {
        public NoAvailableLockersPage()
        {
            InitializeComponent();
            // Page-level XAML bindings resolve against the ViewModel inherited from
            // ExtendedContentPage.
            BindingContext = ViewModel;
        }
    }
}
