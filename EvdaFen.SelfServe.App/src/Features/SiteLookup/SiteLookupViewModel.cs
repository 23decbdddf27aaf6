/*
 * Drives the site search screen. LookUpCommand clears the previous state, calls the lookup service
 * when connected and maps each result to a SelectItemOption. The option's detail shows the
 * available return-door count if known, otherwise the address. Setting SelectedSite either passes
 * the matching SiteSearchResult to App.OnUseSelectedSite or pushes a details page. The property
 * setters keep IsProcessing, SearchResultsPresent and EnableSearchButton in step with the data.
 */
using EvdaFen.SelfServe.App.Common;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.Common.Services.Analytics;
using EvdaFen.SelfServe.App.Core.Menus;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.App.ViewModels;
using MvvmHelpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace EvdaFen.SelfServe.App.Features.SiteLookup
{
    public class SiteLookupViewModel : SecureViewModelBase
    {
        private readonly IAnalyticsAdapter _analyticsAdapter;
        private readonly ISiteLookupService _siteLookupService;
        private readonly INavigationService _navigationService;
        private readonly IConnectivityService _connectivityService;

        /// <summary>
        /// Raw service results are kept so that a selection can be mapped back to the full
        /// SiteSearchResult by Id.
        /// </summary>
        private IList<SiteSearchResult> _siteSearchResults;
        private string _errorMessage;
        private bool _isProcessing;
        private SelectItemOption _selectedSite;
        private IList<SelectItemOption> _searchResults;
        private bool _searchResultsPresent;
        private bool _noResults;
        private string _searchText;
        public ICommand LookUpCommand { get; set; }
        public ICommand ItemSelectedCommand { get; set; }

        public string ErrorMessage
        {
            get => _errorMessage;
            set => SetProperty(ref _errorMessage, value);
        }

        public bool IsProcessing
        {
            get => _isProcessing;
            set => SetProperty(ref _isProcessing, value);
        }

        public SelectItemOption SelectedSite
        {
            get => _selectedSite;
            // HandleSiteSelected runs on every assignment, including null, which it ignores.
            set
            {
                SetProperty(ref _selectedSite, value);
                HandleSiteSelected();
            }
        }

        public IList<SelectItemOption> SearchResults
        {
            get => _searchResults;
            // The value must not be null, because Any() is called on it. Assigning results always
            // ends the processing state.
            set
            {
                SetProperty(ref _searchResults, value);
                SearchResultsPresent = _searchResults.Any();
                IsProcessing = false;
            }
        }

        public bool SearchResultsPresent
        {
            get => _searchResultsPresent;
            set => SetProperty(ref _searchResultsPresent, value);
        }
        public bool NoResults
        {
            get => _noResults;
            set => SetProperty(ref _noResults, value);
        }

        public string SearchText
        {
            get => _searchText;
            set
            {
                SetProperty(ref _searchText, value);
                OnPropertyChanged(nameof(EnableSearchButton));
            }
        }

        public bool EnableSearchButton
        {
            // Enabled from three characters: "abc" gives true, "ab" gives false.
            get => _searchText != null && _searchText.Length > 2;
            // The assigned value is ignored; this only raises a change notification, and the
            // getter still derives from the search text.
            set
            {
                OnPropertyChanged(nameof(EnableSearchButton));
            }
        }

        public SiteLookupViewModel(IAnalyticsAdapter analyticsAdapter,
            ISiteLookupService siteLookupService,
            INavigationService navigationService,
            IConnectivityService connectivityService)
        {
            _analyticsAdapter = analyticsAdapter;
            _siteLookupService = siteLookupService;
            _navigationService = navigationService;
            _connectivityService = connectivityService;

            // Item selection only clears SelectedSite; the null assignment passes through
            // HandleSiteSelected, which returns at once.
            ItemSelectedCommand = CommandFactory.Create<SelectItemOption>(SiteSelected);

            LookUpCommand = new AsyncCommand(async () => {
                SearchResultsPresent = false;
                // Flags are reset before the search so the previous result list and no-results
                // state disappear while it runs.
                IsProcessing = true;
                NoResults = false;
                _analyticsAdapter.TrackSiteSearchPerformed(SearchText);

                if (_connectivityService.IsConnected)
                {
                    // The no-results text is set before the call, so it is the message in place if
                    // the search comes back empty.
                    ErrorMessage = Resources.SiteSearch_NoResults;
                    _siteSearchResults = await _siteLookupService.GetByCriteria(SearchText);

                    // A null list from the service becomes an empty array, so the NoResults check
                    // below never sees null.
                    SearchResults = _siteSearchResults == null
                        ? new SelectItemOption[0]
                        : _siteSearchResults.Select(ssr =>
                        {
                            // Example: a door count of 1 gives the single-door text, 4 gives the
                            // formatted plural text with 4, and null falls back to the address.
                            return new SelectItemOption()
                            {
                                Title = ssr.Name,
                                Detail = ssr.AvailableReturnDoorCount != null
                                    ? GetAvailableDoorCountString(ssr.AvailableReturnDoorCount)
                                    : ssr.Address.AsString(),
                                Image = "locker_action",
                                Id = ssr.Id                                
                            };
                        }).ToList();
                    // This is reported as successful whenever the call returns, even when it
                    // returns no sites.
                    _analyticsAdapter.TrackSiteSearchSuccessful(SearchText);
                }
                else
                {
                    ErrorMessage = Resources.Common_NoSignal;
                    SearchResults = new SelectItemOption[0];
                    _analyticsAdapter.TrackSiteSearchFailed(SearchText);
                }

                // NoResults is set after both branches, so it is true offline as well as when a
                // search finds nothing.
                NoResults = !SearchResults.Any();
            });
        }

        /// <summary>
        /// The null arm cannot be reached from the mapping above, which only calls this with a
        /// non-null count.
        /// </summary>
        private string GetAvailableDoorCountString(int? doorCount) => doorCount switch
        {
            null => null,
            1 => Resources.SiteLookup_OneReturnDoorCurrentlyAvailable,
            _ => string.Format(Resources.SiteLookup_XReturnDoorsCurrentlyAvailable, doorCount)
        };

        private void HandleSiteSelected()
        {
            if (_selectedSite is null) return;

            if (App.OnUseSelectedSite is not null)
            {                
                // Single throws unless exactly one cached result has this Id.
                var selectedSite = _siteSearchResults.Where(site => site.Id == _selectedSite.Id).Single();
                App.OnUseSelectedSite(selectedSite);
            }
            else
            {
                // Without a registered callback, only the Id is passed on, and the details page is
                // pushed.
                _navigationService.PushAsync(new SiteDetails.SiteDetailsPage(_selectedSite.Id));
            }
        }

        private void SiteSelected(SelectItemOption sio)
        {
            SelectedSite = null;
        }
    }

    /// <summary>
    /// This adds the optional return-door count to the core Site. A null count makes the search
    /// list show the address instead.
    /// </summary>
    public class SiteSearchResult : EvdaFen.SelfServe.Core.Site
    {
        public int? AvailableReturnDoorCount { get; set; }
    }
}
