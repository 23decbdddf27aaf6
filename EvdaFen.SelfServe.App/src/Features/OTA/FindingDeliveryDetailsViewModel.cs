/*
 * Backs the screen shown while deliveries are being searched for, and lets the user cancel that
 * search through the OTA manager after the base initialisation has run.
 */
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.App.ViewModels;
using EvdaFen.SelfServe.Configuration;
using Xamarin.CommunityToolkit.ObjectModel;

namespace EvdaFen.SelfServe.App.Features.OTA
{
    public class FindingDeliveryDetailsViewModel : OtaViewModelBase
    {
      
        static string ClassName => "[FindingDeliveryDetailsViewModel]";

        public FindingDeliveryDetailsViewModel()
        {
        }

        public override void Init(object initData)
        {
            base.Init(initData);

            // The method group binds to whatever OtaManager holds at this moment, so it has to be
            // created after base.Init rather than in the constructor.
            CancelCommand = CommandFactory.Create(OtaManager.CancelSearchForDeliveries);
        }

    }
}
