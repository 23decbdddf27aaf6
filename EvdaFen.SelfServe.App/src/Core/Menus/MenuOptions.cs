using EvdaFen.SelfServe.App.Common.Core;


namespace EvdaFen.SelfServe.App.Core.Menus;

/// <summary>
/// Class that will be able to build up <see cref="MenuOption"/>s in a standardised way
/// </summary>
public abstract class MenuOptions
{
    /// <summary>
    /// <see cref="MenuOption"/> to view deliveries at the current site or region
    /// </summary>
    protected static MenuOption LatestDeliveriesMenuOption()
    {
        // Detail starts as the loading text, so the entry shows a placeholder until something else
        // replaces it.
        return new MenuOption
               {
                   Title          = Resources.LatestDeliveries_PageTitle,
                   Detail         = Resources.Common_Loading,
                   Image          = "home_menu_latest_deliveries",
                   MenuOptionName = MenuOptionName.ViewLatestDeliveries,
                   AutomationId   = "ViewLatestDeliveriesMenuOption"
               };
    }

    /// <summary>
    /// <see cref="MenuOption"/> to show my delivery location at the current site
    /// </summary>
    protected static MenuOption MyDeliveryLocationOptionLegacy()
    {
        // Shares Title, MenuOptionName and AutomationId with MyDeliveryLocationOption and differs
        // only in Image, so UI tests and navigation cannot tell the two apart.
        return new MenuOption
               {
                   Title          = Resources.SiteDetails_Title,
                   Image          = "home_menu_locker",
                   MenuOptionName = MenuOptionName.DefaultDeliveryLocation,
                   AutomationId   = "DefaultDeliveryMenuOption"
               };
    }
    
    /// <summary>
    /// <see cref="MenuOption"/> to show my delivery location at the current site
    /// </summary>
    protected static MenuOption MyDeliveryLocationOption()
    {
        // Same name and automation id as the legacy option; only the icon differs.
        return new MenuOption
               {
                   Title          = Resources.SiteDetails_Title,
                   Image          = "home_menu_my_delivery_location",
                   MenuOptionName = MenuOptionName.DefaultDeliveryLocation,
                   AutomationId   = "DefaultDeliveryMenuOption"
               };
    }

    /// <summary>
    /// <see cref="MenuOption"/> to open my locker with my phone using AppLockAccess
    /// </summary>
    protected static MenuOption OpenLockerWithMyPhoneOption()
    {
        // Reuses the OpenLockerWithMyPhone name and automation id that
        // SiteDetailsMenuOpenLockerWithMyPhoneOption also uses, so both lead to the same handling.
        return new MenuOption
               {
                   Title          = Resources.AppLockerDoorOpening_Title,
                   Image          = "home_menu_open_locker_with_my_phone",
                   MenuOptionName = MenuOptionName.OpenLockerWithMyPhone,
                   AutomationId   = "OpenLockerWithMyPhoneMenuOption"
               };
    }

    /// <summary>
    /// <see cref="MenuOption"/> to initiate the Pick Up My Delivery flow (reopen lockers with deliveries in that position)
    /// </summary>
    protected static MenuOption PickUpMyDelivery()
    {
        return new MenuOption
               {
                   Title          = Resources.Dynamic_PickUpMyDelivery,
                   Image          = "home_menu_pickup_my_delivery",
                   MenuOptionName = MenuOptionName.PickUpMyDelivery,
                   AutomationId   = "PickUpMyDeliveryMenuOption"
               };
    }

    /// <summary>
    /// <see cref="MenuOption"/> to initiate the Drop Off My Return flow (reopen return lockers in that position)
    /// </summary>
    protected static MenuOption DropOffMyReturn()
    {
        return new MenuOption
               {
                   Title          = Resources.Dynamic_DropOffMyReturn,
                   Image          = "home_menu_drop_off_my_return",
                   MenuOptionName = MenuOptionName.DropOffMyReturn,
                   AutomationId   = "DropOffMyReturnMenuOption"
               };
    }

    /// <summary>
    /// <see cref="MenuOption"/> to initiate the process to re-enter a locker PIN given to them on this device
    /// </summary>
    protected static MenuOption ReopenLockers()
    {
        return new MenuOption
               {
                   Title          = Resources.Dynamic_ReopenResetLocker,
                   Image          = "home_menu_reopen_locker",
                   MenuOptionName = MenuOptionName.ReopenLockers,
                   AutomationId   = "ReopenLastAccessedLockersMenuOption"
               };
    }

    /// <summary>
    /// <see cref="MenuOption"/> to initiate the process to order return labels
    /// </summary>
    protected static MenuOption OrderReturnLabelsOption()
    {
        return new MenuOption
               {
                   Title          = Resources.ReturnLabels_PageTitle,
                   Image          = "home_menu_order_return_labels",
                   MenuOptionName = MenuOptionName.OrderReturnLabels,
                   AutomationId   = "OrderReturnLabelsMenuOption"
               };
    }

    /// <summary>
    /// <see cref="MenuOption"/> to show the verify collections flow
    /// </summary>
    protected static MenuOption VerifyCollectionsOption(bool hasUnsentCollectionData)
    {
        // The unsent flag drives Detail and MenuState together, so the warning text and the
        // attention state always appear or clear as a pair.
        return new MenuOption
               {
                   Title          = Resources.Common_VerifyCollections,
                   Detail         = hasUnsentCollectionData ? Resources.Common_UnsentDataMessage : string.Empty,
                   Image          = "home_menu_verify_collections",
                   MenuOptionName = MenuOptionName.VerifyCollections,
                   MenuState      = hasUnsentCollectionData ? MenuState.AttentionRequired : MenuState.Normal,
                   AutomationId   = "VerifyCollectionsMenuOption"
               };
    }

    /// <summary>
    /// <see cref="MenuOption"/> to show the verify returns flow
    /// </summary>
    protected static MenuOption VerifyReturnsOption(bool hasUnsentReturnConditioningData)
    {
        // Same pairing as the collections option: with unsent data the entry gets the unsent
        // message and AttentionRequired, otherwise an empty Detail and Normal.
        return new MenuOption
               {
                   Title          = Resources.Common_VerifyReturns,
                   Detail         = hasUnsentReturnConditioningData ? Resources.Common_UnsentDataMessage : string.Empty,
                   Image          = "home_menu_verify_returns",
                   MenuOptionName = MenuOptionName.VerifyReturns,
                   MenuState      = hasUnsentReturnConditioningData ? MenuState.AttentionRequired : MenuState.Normal,
                   AutomationId   = "VerifyReturnsMenuOption"
               };
    }

    /// <summary>
    /// <see cref="MenuOption"/> to navigate to the user profile section
    /// </summary>
    protected static MenuOption UserProfileOption()
    {
        return new MenuOption
               {
                   Title          = Resources.UserProfileTitle,
                   Image          = "home_menu_user_profile",
                   MenuOptionName = MenuOptionName.UserProfile,
                   AutomationId   = "UserProfileMenuOption"
               };
    }

    /// <summary>
    /// <see cref="MenuOption"/> to navigate to the help and support section
    /// </summary>
    protected static MenuOption HelpAndSupportOption()
    {
        return new MenuOption
               {
                   Title          = Resources.Help_Title,
                   Image          = "home_menu_help_and_support",
                   MenuOptionName = MenuOptionName.Help,
                   AutomationId   = "HelpAndSupportMenuOption"
               };
    }

    /// <summary>
    /// <see cref="MenuOption"/> to navigate to the online help and support section
    /// </summary>
    protected static MenuOption OnlineHelpAndSupportOption()
    {
        // Uses the same image as HelpAndSupportOption, so the two entries differ only by title and
        // name.
        return new MenuOption
               {
                   Title          = Resources.OnlineHelpAndSupportTitle,
                   Image          = "home_menu_help_and_support",
                   MenuOptionName = MenuOptionName.OnlineHelpAndSupport,
                   AutomationId   = "OnlineHelpAndSupportMenuOption"
               };
    }

    /// <summary>
    /// <see cref="MenuOption"/> to proceed with our sign out flow
    /// </summary>
    protected static MenuOption SignOutOption()
    {
        return new MenuOption
               {
                   Title          = Resources.Common_SignOut,
                   Image          = "home_menu_sign_out",
                   MenuOptionName = MenuOptionName.SignOut,
                   AutomationId   = "SignOutMenuOption"
               };
    }

    /// <summary>
    /// <see cref="MenuOption"/> to navigate to the test card view
    /// </summary>
    protected static MenuOption TestCardOption()
    {
        // This is the only entry here with a literal title, so it stays the same in every
        // language.
        return new MenuOption
               {
                   Title          = "Test Card", // Intentionally not localised - internal only
                   Image          = "home_menu_test_card",
                   MenuOptionName = MenuOptionName.TestCard,
                   AutomationId   = "TestCardMenuOption"
               };
    }

    /// <summary>
    /// Redirection option to the Site's Map view
    /// </summary>
    internal static MenuOption ViewSiteMapOption()
    {
        // Unlike the home-menu builders, these internal options use the "_action" icon set and
        // keep the default Detail and MenuState.
        return new MenuOption
        {
            Title = Resources.SiteDetails_ViewMap,
            Image = "location_action",
            MenuOptionName = MenuOptionName.SiteDetailsMap,
            AutomationId = "SiteDetailsMapMenuOption"
        };
    }

    /// <summary>
    /// Option that leads to the site search view.
    /// </summary>
    internal static MenuOption SiteSearchOption()
    {
        return new MenuOption
        {
            Title = Resources.SiteSearch_Title,
            Image = "locker_action",
            MenuOptionName = MenuOptionName.SiteSearchOption,
            AutomationId = "SiteSearchOptionMenuOption"
        };
    }

    /// <summary>
    /// Same name and automation id as OpenLockerWithMyPhoneOption, with the action icon, so
    /// anything keyed on either value treats both entries alike.
    /// </summary>
    internal static MenuOption SiteDetailsMenuOpenLockerWithMyPhoneOption()
    {
        return new MenuOption
        {
            Title = Resources.AppLockerDoorOpening_Title,
            Image = "unlock_action",
            MenuOptionName = MenuOptionName.OpenLockerWithMyPhone,
            AutomationId = "OpenLockerWithMyPhoneMenuOption"
        };
    }
}
