/*
 * A menu option that also carries the delivery destination it stands for.
 */
using EvdaFen.SelfServe.App.Core.Menus;
using EvdaFen.Enums;

namespace EvdaFen.SelfServe.App.Features.Home
{
    public class DeliveryLocationOption : BaseOption
    {
        public DeliveryDestination DeliveryDestination { get; set; }
    }
}
