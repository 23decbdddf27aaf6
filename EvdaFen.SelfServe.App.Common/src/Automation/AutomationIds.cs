/*
 * String constants that name the app's menu options, each value identical to its constant name, so
 * the code that tags a menu item and the code that looks it up can share one identifier.
 */
namespace EvdaFen.SelfServe.App.Common.Automation
{
	/// <summary>
	/// Only constants are declared, so members are read as AutomationIds.Name without an instance;
	/// changing a constant's value would stop any lookup that matches the old string.
	/// </summary>
	public class AutomationIds
	{
		public const string ViewLatestDeliveriesMenuOption = "ViewLatestDeliveriesMenuOption";
		public const string DefaultDeliveryMenuOption = "DefaultDeliveryMenuOption";
		public const string OpenLockerWithMyPhoneMenuOption = "OpenLockerWithMyPhoneMenuOption";
		public const string PickUpMyDeliveryMenuOption = "PickUpMyDeliveryMenuOption";
		public const string DropOffMyReturnMenuOption = "DropOffMyReturnMenuOption";
		public const string ReopenLastAccessedLockersMenuOption = "ReopenLastAccessedLockersMenuOption";
		public const string OrderReturnLabelsMenuOption = "OrderReturnLabelsMenuOption";
		public const string VerifyCollectionsMenuOption = "VerifyCollectionsMenuOption";
		public const string VerifyReturnsMenuOption = "VerifyReturnsMenuOption";
		public const string UserProfileMenuOption = "UserProfileMenuOption";
		public const string HelpAndSupportMenuOption = "HelpAndSupportMenuOption";
        public const string OnlineHelpAndSupportMenuOption = "OnlineHelpAndSupportMenuOption";
		public const string SignOutMenuOption = "SignOutMenuOption";
		public const string TestCardMenuOption = "TestCardMenuOption";
		public const string SiteDetailsMapMenuOption = "SiteDetailsMapMenuOption";
		public const string SiteSearchOptionMenuOption = "SiteSearchOptionMenuOption";
	}
}
