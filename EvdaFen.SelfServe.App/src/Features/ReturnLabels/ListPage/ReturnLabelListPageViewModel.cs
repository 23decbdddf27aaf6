/*
 * Drives the page where a user picks return labels for their field company. Init builds the
 * instruction text, then runs LoadLabels on the main thread to fetch the company's label options
 * into LabelOptions. Each tap flips an option's Selected flag, and UpdateUi recomputes
 * ListHasItems and NextButtonEnabled from that array. Next passes the ids of the selected options
 * to the ordering service and, if the order begins, moves on to the delivery-location page. Cancel
 * clears the ordering service and returns to the root page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using EvdaFen.SelfServe.App.Common;
using EvdaFen.SelfServe.App.Core.Menus;
using EvdaFen.SelfServe.App.Features.ReturnLabels.DeliveryLocation;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.App.ViewModels;
using EvdaFen.SelfServe.Configuration;
using Xamarin.CommunityToolkit.ObjectModel;

namespace EvdaFen.SelfServe.App.Features.ReturnLabels.ListPage
{
    public class ReturnLabelListPageViewModel : SecureViewModelBase
    {
        private readonly IReturnLabelOrderingService _returnLabelOrderingService;
        private readonly IMainThreadService _mainThreadService;
        private readonly INavigationService _navigationService;

        private ICommand _returnLabelSelectedCommand;
        private ICommand _returnLabelTappedCommand;
        private ICommand _nextCommand;

        private string _instruction;

        private bool _listHasItems;
        private bool _listLoading;
        private bool _itemsNotFound;
        private bool _nextButtonEnabled;

        /// <summary>
        /// The loaded options array; its Selected flags are the only record of what the user
        /// picked, and both UpdateUi and OnNext read them.
        /// </summary>
        private SelectLabelOption[] _labelOptions;
        private SelectLabelOption _selectedReturnLabel;
        public ICommand ReturnLabelSelectedCommand
        {
            get => _returnLabelSelectedCommand;
            set => SetProperty(ref _returnLabelSelectedCommand, value);
        }

        public ICommand ReturnLabelTappedCommand
        {
            get => _returnLabelTappedCommand;
            set => SetProperty(ref _returnLabelTappedCommand, value);
        }

        public ICommand NextCommand
        {
            get => _nextCommand;
            set => SetProperty(ref _nextCommand, value);
        }

        public string Instruction
        {
            get => _instruction;
            set => SetProperty(ref _instruction, value);
        }

        public bool ListHasItems
        {
            get => _listHasItems;
            set => SetProperty(ref _listHasItems, value);
        }

        public bool ListLoading
        {
            get => _listLoading;
            set => SetProperty(ref _listLoading, value);
        }
        public bool ItemsNotFound
        {
            get => _itemsNotFound;
            set => SetProperty(ref _itemsNotFound, value);
        }
        public bool NextButtonEnabled
        {
            get => _nextButtonEnabled;
            set => SetProperty(ref _nextButtonEnabled, value);
        }

        public SelectLabelOption[] LabelOptions
        {
            get => _labelOptions;
            set => SetProperty(ref _labelOptions, value);
        }

        public SelectLabelOption SelectedReturnLabel
        {
            get => _selectedReturnLabel;
            set => SetProperty(ref _selectedReturnLabel, value);
        }

        public ReturnLabelListPageViewModel(IReturnLabelOrderingService returnLabelOrderingService, 
            IMainThreadService mainThreadService,
            INavigationService navigationService)
        {
            _returnLabelOrderingService = returnLabelOrderingService;
            _mainThreadService = mainThreadService;
            _navigationService = navigationService;
            

            PageTitle = Resources.ReturnLabels_PageTitle;

            CancelCommand = CommandFactory.Create(CancelOrder);
            ReturnLabelSelectedCommand = CommandFactory.Create<SelectLabelOption>(ReturnLabelSelected);
            ReturnLabelTappedCommand = CommandFactory.Create<SelectLabelOption>(ReturnLabelTapped);
            NextCommand = CommandFactory.Create(OnNext);
        }

        /// <summary>
        /// The instruction does not depend on the loaded labels, so it is set at once, while the
        /// label fetch is queued to run on the main thread.
        /// </summary>
        public override void Init(object initData)
        {
            base.Init(initData);
            SetUpInstruction();
            _mainThreadService.RunOnMainThread(LoadLabels);
        }

        private void SetUpInstruction()
        {
            // With ordering enabled and a default quantity of 5, Instruction becomes the pick
            // text, a newline, then the roll-quantity text formatted with 5; with ordering
            // disabled it is only the pick text.
            var configuration = Controller.FieldCompanyConfiguration.ReturnLabelOrdering;
            var instructionItems = new List<string>{ Resources.ReturnLabels_Pick_Instruction };
            if (configuration.ReturnLabelOrderingEnabled)
            {
                instructionItems.Add(string.Format(Resources.ReturnLabels_Pick_ReturnLabelRollQtyInfo, configuration.DefaultReturnLabelOrderQuantity));
            }
            Instruction = string.Join("\n", instructionItems);
        }

        private async void CancelOrder()
        {
            // Clearing the service drops any order state before leaving, so the flow starts fresh
            // next time.
            _returnLabelOrderingService.Clear();
            App.OnUseSelectedSite = null;
            await _navigationService.PopToRootAsync();
        }


        public override void OnAppearing()
        {
            LabelOptions = _labelOptions;
        }

        private async void LoadLabels()
        {
            // The flags are reset before the await so the page shows loading, hides the list and
            // disables Next while the fetch runs.
            ItemsNotFound = false;
            ListLoading = true;
            ListHasItems = false;
            NextButtonEnabled = false;
            var fieldCompanyId = Controller.UserInfo.FieldCompanyId.AsInt(0);
            LabelOptions = await _returnLabelOrderingService.GetReturnLabelsOptionsForCompany(fieldCompanyId);
            ListLoading = false;
            // A null or empty result both count as not found; UpdateUi then leaves ListHasItems
            // false and Next disabled.
            if (LabelOptions == null || !LabelOptions.Any())
            {
                ItemsNotFound = true;
            }
            UpdateUi();
        }

        public async void OnNext()
        {
            // This query is deferred, so the Selected flags are read when BeginOrder enumerates
            // the ids, not at this line.
            var labelIds = _labelOptions.Where(x => x.Selected).Select(x => x.Id);

            var orderBegun = await _returnLabelOrderingService.BeginOrder(labelIds);

            // On failure the page stays as it is with the current selection kept, so the user can
            // press Next again.
            if (!orderBegun)
            {
                Controller.DisplayPopUpMessage(Resources.Common_PleaseTryAgainLater);
                return;
            }

            await _navigationService.PushAsync(new SelectDeliveryLocation());
        }


        public void UpdateUi()
        {
            // For three options with one selected, ListHasItems and NextButtonEnabled are both
            // true; with none selected, Next stays disabled.
            ListHasItems = LabelOptions != null && LabelOptions.Any();
            NextButtonEnabled = LabelOptions != null && LabelOptions.Any(x => x.Selected);
        }

        private void ReturnLabelTapped(SelectLabelOption tappedItem)
        {
            if (tappedItem == null)
            {
                return;
            }
            // Tapping the same option twice selects and then deselects it, and UpdateUi refreshes
            // the Next button after each tap.
            tappedItem.Selected = !tappedItem.Selected;
            UpdateUi();
        }

        private void ReturnLabelSelected(SelectLabelOption selectedItem)
        {
            if (selectedItem == null)
            {
                return;
            }
            // Selecting an item leaves its Selected flag unchanged; only SelectedReturnLabel is
            // cleared, so ReturnLabelTapped alone changes which labels are chosen.
            SelectedReturnLabel = null;
        }

    }
}
