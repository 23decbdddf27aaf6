/*
 * Sets up the error page's header with the error icon and the shared localized error text.
 */
using Xamarin.CommunityToolkit.ObjectModel;
using EvdaFen.SelfServe.App.Pages;

namespace EvdaFen.SelfServe.App.Features.DynamicReopen
{
	public class ErrorPageViewModel : ReopenViewModelBase
	{
		public ErrorPageViewModel()
		{
			PageHeaderIcon = Controls.PageHeaderControl.Icons.Error;
			PageHeaderText = Resources.Common_Error;
		}
	}
}
