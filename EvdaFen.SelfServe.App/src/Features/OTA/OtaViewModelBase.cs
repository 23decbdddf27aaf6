/*
 * Base view model for OTA pages. It sets a default page title and holds the header icon and text.
 * Init takes the OTA manager from the init data and points Cancel at CancelOta. Subclasses call
 * base.Init first and may replace CancelCommand afterwards.
 */
using EvdaFen.SelfServe.App.Controls;
using EvdaFen.SelfServe.App.ViewModels;
using EvdaFen.SelfServe.App.Workflows.OTA;
using EvdaFen.SelfServe.Core;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace EvdaFen.SelfServe.App.Features.OTA
{
    public class OtaViewModelBase : SecureViewModelBase
    {
        /// <summary>
        /// Null until Init runs, and also null if the init data is not an IOtaManager.
        /// </summary>
        protected IOtaManager OtaManager;
        
        private PageHeaderControl.Icons _pageHeaderIcon;
        public PageHeaderControl.Icons PageHeaderIcon
        {
            get { return _pageHeaderIcon; }
            set { SetProperty(ref _pageHeaderIcon, value); }
        }

        private string _pageHeaderText;
        public string PageHeaderText
        {
            get { return _pageHeaderText; }
            set { SetProperty(ref _pageHeaderText, value); }
        }

        public OtaViewModelBase()
        {
            PageTitle = Resources.Dynamic_PickUpMyDelivery;
        }

        public override void Init(object initData)
        {
            base.Init(initData);

            OtaManager = (initData as IOtaManager);
            // The method group binds to the manager instance held at this moment.
            CancelCommand = CommandFactory.Create(OtaManager.CancelOta);
        }
    }
}
