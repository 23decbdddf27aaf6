using Autofac;
using EvdaFen.SelfServe.App.Pages;
using Xamarin.Forms;

namespace EvdaFen.SelfServe.App.Features.DynamicReturns
{
    public partial class LockerNotSuitablePage : ExtendedContentPage<LockerNotSuitableViewModel>
    {
        /// <summary>
        /// The lookup result is passed straight to the base constructor; this page keeps no field
        /// of its own for it.
        /// </summary>
        public LockerNotSuitablePage(Common.Services.SuitableLockerFoundResult suitableLockerFound)
            : base(suitableLockerFound)
        {
            InitializeComponent();

            // Bindings declared in this page's markup resolve against this view model.
            BindingContext = ViewModel;
        }

        protected override bool OnBackButtonPressed()
        {
            // Do nothing. The physical button therefore will not go backwards i.e. a behaviour deemed unwanted in Regulated Flows.
            return true;
        }
    }
}
