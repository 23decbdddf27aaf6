/*
 * Bindable locker bank holding a site external id and a list of door numbers.
 */
using System.Collections.Generic;

using Xamarin.CommunityToolkit.ObjectModel;

namespace EvdaFen.SelfServe.App.Workflows.DynamicReturns
{
    public class LockerBank : ObservableObject
    {
        string _siteExternalId;
        /// <summary>
        /// SetProperty raises a change notification only when the value differs.
        /// </summary>
        public string SiteExternalId
        {
            get
            {
                return _siteExternalId;
            }
            set
            {
                SetProperty(ref _siteExternalId, value);
            }
        }
        
        public ObservableRangeCollection<int> DoorNumbers { get; }

        /// <summary>
        /// The name argument is stored as SiteExternalId. DoorNumbers is fixed at construction,
        /// though its contents can still change.
        /// </summary>
        public LockerBank(string name, List<int> doorNumbers)
        {
            SiteExternalId = name;
            DoorNumbers = new ObservableRangeCollection<int>(doorNumbers);
        }
    }
}
