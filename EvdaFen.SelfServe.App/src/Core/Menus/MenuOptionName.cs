namespace EvdaFen.SelfServe.App.Core.Menus
{
    /// <summary>
    /// Names each menu entry, so a factory or page can find an option and give it its command.
    /// </summary>
    public enum MenuOptionName
    {
        PickUpMyDelivery,
        DropOffMyReturn,
        OpenLockerWithMyPhone,
        ReopenLockers,
        ViewLatestDeliveries,
        DefaultDeliveryLocation,
        SiteSearchOption,
        SiteDetailsMap,
        VerifyCollections,
        VerifyReturns,
        OrderReturnLabels,
        UserProfile,
        Help,
        OnlineHelpAndSupport,
        TestCard,
        SignOut
    }
}
