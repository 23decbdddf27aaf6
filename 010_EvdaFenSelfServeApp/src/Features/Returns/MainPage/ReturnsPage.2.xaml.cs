using Autofac;
using EvdaFen.SelfServe.App.Devices.Interfaces;
using EvdaFen.SelfServe.App.Features.Common.RoutingPages;
using EvdaFen.SelfServe.App.Features.DoorControl;
using EvdaFen.SelfServe.App.Features.Returns.ItemScanning;
using EvdaFen.SelfServe.App.Features.Returns.Loading;
using EvdaFen.SelfServe.App.Pages;
using EvdaFen.SelfServe.App.Simulator.Simulations;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.Returns.MainPage {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ReturnsPage : ExtendedContentPage<ReturnsPageViewModel> {
		/// <summary>
		/// Page markup is compiled ahead of time via XamlCompilation, so XAML errors show up at
		/// build time rather than when this page is first opened.
		/// </summary>
		public ReturnsPage() {
			// This builds the visual tree. Controls referenced from XAML exist only after this
			// call, so any code that touches them must run after it.
			InitializeComponent();
		}
	}
}
