namespace EvdaFen.SelfServe.App.Features.PickUpMyDelivery
{
    using EvdaFen.SelfServe.App.Controls;

    /// <summary>
    /// Custom no lockers found page screen implementation for Pick Up my Delivery.
    /// </summary>
    public class NoLockersFoundPageViewModel : PickUpMyDeliveryViewModelBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NoLockersFoundPageViewModel"/> class.
        /// </summary>
        public NoLockersFoundPageViewModel()
        {
            // The Error icon and the no-lockers text are set once at construction and are never
            // changed afterwards.
            PageHeaderIcon = PageHeaderControl.Icons.Error;
            PageHeaderText = Resources.PickUpMyDelivery_NoLockersFound;
        }
    }
}
