/*
 * Code-behind for a compiled XAML page that builds its layout, then binds it to its view model.
 */
using EvdaFen.SelfServe.App.Pages;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.TestCard
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TestCardPage : ExtendedContentPage<TestCardPageModel>
	{
		public TestCardPage()
		{
			this.InitializeComponent();

			// Set after InitializeComponent so the bindings declared in XAML resolve against the
			// view model.
			this.BindingContext = this.ViewModel;
		}
	}
}
