/*
 * Drives the waiting page shown while the app searches for a locker and then opens it. When the
 * OTA manager raises its opening event, the caption and stop button switch from the searching
 * texts to the opening texts. The single stop command asks the manager to stop whichever phase the
 * page is in.
 */
using System.Windows.Input;
using EvdaFen.SelfServe.App.Controls;
using EvdaFen.SelfServe.App.ViewModels;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace EvdaFen.SelfServe.App.Features.OTA
{
    public class DoorOpeningPageViewModel : OtaViewModelBase
    {
        private string _caption;
        private string _button;
        /// <summary>
        /// Becomes true on the first opening event and is never set back, so any stop after that
        /// stops opening rather than searching.
        /// </summary>
        private bool IsOpening;

        public string Caption
        {
            get { return _caption; }
            set { SetProperty(ref _caption, value); }
        }

        public string Button
        {
            get { return _button; }
            set { SetProperty(ref _button, value); }
        }

        public ICommand StopSpinnerCommand { get; set; }

        public DoorOpeningPageViewModel()
        {
            Button = Resources.OTA_StopSearching;
            Caption = Resources.OTA_Searching;
        }

        public override void Init(object initData)
        {
            base.Init(initData);

            StopSpinnerCommand = CommandFactory.Create(StopOperation);
            OtaManager.OpeningLock += OtaManager_OpeningLock;
        }

        private void StopOperation()
        {
            if (IsOpening)
            {
                OtaManager.StopOpeningAsync();
            }
            else
            {
                OtaManager.StopSearchingAsync();
            }
        }

        private void OtaManager_OpeningLock(object sender, System.EventArgs e)
        {
            IsOpening = true;
            Button = Resources.OTA_StopOpening;
            Caption = Resources.OTA_Opening;
        }
    }
}
