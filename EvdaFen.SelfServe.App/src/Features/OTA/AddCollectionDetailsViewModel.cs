/*
 * Holds the state of a form where a letters-only company code and a digits-only collection code
 * are entered before a delivery search. Each code setter trims invalid trailing characters and
 * recomputes whether Continue is enabled. Init fills both fields and the error highlighting from
 * the shared OtaManager state, and the Continue command passes both codes to
 * OtaManager.SearchForDeliveries.
 */
using EvdaFen.SelfServe.App.ViewModels;
using System;
using System.Collections.Generic;
using System.Windows.Input;

using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.App.Features.OTA;
using EvdaFen.SelfServe.App.Common.Services;
using IApplicationController = EvdaFen.SelfServe.App.Common.Services.IApplicationController;
using static EvdaFen.SelfServe.App.Localization.AppResources;

namespace EvdaFen.SelfServe.App.Features.OTA
{
    public class AddCollectionDetailsViewModel : OtaViewModelBase
    {
        /// <summary>
        /// The company code must be exactly this long, and the collection code must be within the
        /// inclusive min–max range; UpdateContinueButtonEnabledState checks both.
        /// </summary>
        public static int CompanyCodeLength = 3;
        public static int MinCollectionCodeLength = 6;
        public static int MaxCollectionCodeLength = 20;

        /// <summary>
        /// Prefix for log messages, combined with the method name in ContinueWithCollectionCode.
        /// </summary>
        private static string ClassName
        {
            get
            {
                return "[AddCollectionDetailsViewModel]";
            }
        }

        private readonly INavigationService _navigationService;

        private Color _collectionCodeBorderColor;
        private Color _fieldCompanyBorderColor;

        private bool _showErrorLabel;

        private string _companyCode;
        private string _collectionCode;

        private bool _companyCodeIsReadOnly;

        private bool _continueButtonEnabled;
        private ICommand _flyoutMenuCommand;
        private ICommand _continueCommand;

        public Color CollectionCodeBorderColor
        {
            get => _collectionCodeBorderColor;
            set => SetProperty(ref _collectionCodeBorderColor, value);
        }

        public Color FieldCompanyBorderColor
        {
            get => _fieldCompanyBorderColor;
            set => SetProperty(ref _fieldCompanyBorderColor, value);
        }

        public bool ShowErrorLabel
        {
            get => _showErrorLabel;
            set => SetProperty(ref _showErrorLabel, value);

        }

        public bool CompanyCodeIsReadonly
        {
            get => _companyCodeIsReadOnly;
            set => SetProperty(ref _companyCodeIsReadOnly, value);
        }

        public string CompanyCode
        {
            get => _companyCode;
            set
            {
                // Continue is recomputed with the raw value first, then again by the recursive set
                // below once the value is trimmed.
                if (SetProperty(ref _companyCode, value))
                    UpdateContinueButtonEnabledState();

                try
                {
                    var isMatch = System.Text.RegularExpressions.Regex.IsMatch(_companyCode ?? "", @"^[a-zA-Z]+$");

                    // Drops the last character and sets again until the text matches or is empty,
                    // e.g. "AB1" becomes "AB", and "A1B" becomes "A1" then "A". A null value
                    // throws on Length here and the catch leaves it null.
                    if (_companyCode.Length > 0 && !isMatch)
                    {
                        CompanyCode = _companyCode.Remove(_companyCode.Length - 1);
                    }
                }
                catch
                {}
            }
        }
        public string CollectionCode
        {
            get => _collectionCode;
            set
            {

                if (SetProperty(ref _collectionCode, value))
                    UpdateContinueButtonEnabledState();

                try { 
                    // A null value throws inside IsMatch and is swallowed by the catch, so null is
                    // kept as is.
                    var isMatch = System.Text.RegularExpressions.Regex.IsMatch(_collectionCode, @"^[\d]+$");

                    if (_collectionCode.Length > 0 && !isMatch)
                    {
                        CollectionCode = _collectionCode.Remove(_collectionCode.Length - 1);
                    }
                }
                catch
                {}
            }
        }

        public bool ContinueButtonEnabled
        {
            get => _continueButtonEnabled;
            // Only UpdateContinueButtonEnabledState changes this.
            private set => SetProperty(ref _continueButtonEnabled, value);
        }

        public ICommand FlyoutMenuCommand
        {
            get => _flyoutMenuCommand;
            private set => SetProperty(ref _flyoutMenuCommand, value);
        }

        public ICommand ContinueCommand
        {
            get => _continueCommand;
            private set => SetProperty(ref _continueCommand, value);
        }

        public AddCollectionDetailsViewModel(INavigationService navigationService, IApplicationController applicationController)
        {
            _navigationService = navigationService;
            // Company code is locked when a non-blank user account id exists; a null UserInfo
            // leaves it editable.
            CompanyCodeIsReadonly = !string.IsNullOrWhiteSpace(applicationController.UserInfo?.UserAccountId);

            FlyoutMenuCommand = CommandFactory.Create(() =>
            {
                _navigationService.ToggleFlyoutState(true);
            });

            ContinueCommand = CommandFactory.Create(ContinueWithCollectionCode);
        }

        public override void Init(object initData)
        {
            base.Init(initData);

            // Without OtaManager the fields keep their defaults and no error is shown.
            if (OtaManager == null)
            {
                return;
            }

            CompanyCode = OtaManager.CompanyCode;

            // After a failed search both fields are outlined red, but the company field only when
            // it can be edited.
            if (OtaManager.SearchForDeliveriesError)
            {
                CollectionCodeBorderColor = Color.Red;

                if (!CompanyCodeIsReadonly)
                    FieldCompanyBorderColor = Color.Red;
            }

            ShowErrorLabel = OtaManager.SearchForDeliveriesError;
            // Set after CompanyCode so the final Continue state reflects both codes.
            CollectionCode = OtaManager.CollectionCode;
        }

        private void UpdateContinueButtonEnabledState()
        {
            // For example, "ABC" with "123456" enables Continue, while "ABC" with "12345" or "AB"
            // with "123456" does not.
            var isCompanyCodeValid = !string.IsNullOrWhiteSpace(CompanyCode) && CompanyCode.Length == CompanyCodeLength;
            var isCollectionCodeValid = !string.IsNullOrWhiteSpace(CollectionCode) && CollectionCode.Length >= MinCollectionCodeLength && CollectionCode.Length <= MaxCollectionCodeLength;

            ContinueButtonEnabled = isCompanyCodeValid && isCollectionCodeValid;
        }

        /// <summary>
        /// Logs entry, then awaits the search with the codes as they stand; this method itself does
        /// no validation and relies on ContinueButtonEnabled.
        /// </summary>
        private async void ContinueWithCollectionCode()
        {
            var methodName = ClassName + ".[ContinueWithCollectionCode]";
            Logger.LogDebug($"{methodName} Entered method");

            await OtaManager.SearchForDeliveries(CompanyCode, CollectionCode);
        }
    }
}
