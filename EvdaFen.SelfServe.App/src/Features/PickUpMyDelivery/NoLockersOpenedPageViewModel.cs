/*
 * Sets up the error page shown when no lockers opened; the cancel and search-again commands come
 * from the shared pickup base class.
 */
using EvdaFen.SelfServe.App.Controls;
using Xamarin.CommunityToolkit.ObjectModel;

namespace EvdaFen.SelfServe.App.Features.PickUpMyDelivery
{
	public class NoLockersOpenedPageViewModel : PickUpMyDeliveryViewModelBase
	{
		public NoLockersOpenedPageViewModel()
		{
			PageHeaderIcon = PageHeaderControl.Icons.Error;
			PageHeaderText = Resources.PickUpMyDelivery_NoLockersOpened;
		}
	}
}
