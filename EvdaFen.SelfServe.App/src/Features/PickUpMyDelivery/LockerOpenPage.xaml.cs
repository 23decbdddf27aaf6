/*
 * Code-behind that hands a pair, a door-lock open result and a pickup manager, to the generic base
 * page, then loads its XAML layout.
 */
using System;
using EvdaFen.SelfServe.App.Pages;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.App.Workflows;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.PickUpMyDelivery
{
	public partial class LockerOpenPage : PickUpMyDeliveryContentPage<LockerOpenPageViewModel>
	{
		public LockerOpenPage(Tuple<SiteDoorLockOpenResult, IPickUpMyDeliveryManager> initData) : base(initData)
		{
			// Runs after the base constructor, so the layout loads once base setup is done.
			InitializeComponent();
		}
	}
}
