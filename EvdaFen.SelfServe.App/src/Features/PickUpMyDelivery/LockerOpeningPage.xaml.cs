/*
 * Code-behind that passes only the pickup manager to the generic base page, then builds its XAML
 * layout, which is compiled ahead of time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace EvdaFen.SelfServe.App.Features.PickUpMyDelivery
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class LockerOpeningPage : EvdaFen.SelfServe.App.Pages.PickUpMyDeliveryContentPage<LockerOpeningPageViewModel>
	{
		/// <summary>
		/// Takes just the manager and no lock result, unlike the locker-open page's tuple.
		/// </summary>
		public LockerOpeningPage(EvdaFen.SelfServe.App.Workflows.IPickUpMyDeliveryManager pickUpMyDeliveryManager) : base(pickUpMyDeliveryManager)
		{
			InitializeComponent ();
		}
	}
}
