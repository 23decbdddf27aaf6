/*
 * Page code-behind that builds its XAML layout, then binds it to ViewModel.
 */
using Xamarin.Forms;

namespace EvdaFen.SelfServe.App.Pages
{
	public partial class UserProfile : ExtendedContentPage<Features.UserProfile.UserProfileViewModel>
	{
		public UserProfile ()
		{
			this.InitializeComponent ();

			// Bindings declared in the XAML resolve their paths against this ViewModel.
			this.BindingContext = ViewModel;
		}
	}
}
